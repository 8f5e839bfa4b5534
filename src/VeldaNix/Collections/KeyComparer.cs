using System;
using System.Collections.Generic;

namespace VeldaNix.Collections
{
	/// <summary>
	/// キーの並び順を判定するクラスです。
	/// </summary>
	[Serializable]
	public class KeyComparer<TKey> : IComparer<TKey>
	{
		private IComparer<TKey> _comparer; // 比較に使う比較子。

		/// <summary>
		/// キーの既定の比較子で、KeyComparer&lt;TKey&gt;クラスの新しいインスタンスを初期化します。
		/// </summary>
		public KeyComparer() :
			this(Comparer<TKey>.Default)
		{
		}

		/// <summary>
		/// 指定した比較子で、KeyComparer&lt;TKey&gt;クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="comparer">キーを比較する System.Collections.Generic.IComparer&lt;T&gt; 実装。</param>
		public KeyComparer(IComparer<TKey> comparer)
		{
			_comparer = comparer;
		}

		/// <summary>
		/// 比較に使う比較子を取得します。
		/// </summary>
		public IComparer<TKey> IComparer { get { return _comparer; } }

		/// <summary>
		/// 2つのキーを比較します。
		/// </summary>
		public int Compare(TKey x, TKey y)
		{
			return _comparer.Compare(x, y);
		}
	}
}

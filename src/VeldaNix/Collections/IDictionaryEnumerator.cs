using System.Collections.Generic;

namespace VeldaNix.Collections
{
	/// <summary>
	/// ディクショナリの要素を反復処理する列挙子を表します。
	/// </summary>
	public interface IDictionaryEnumerator<TKey, TValue> : IEnumerator<KeyValuePair<TKey, TValue>>
	{
		/// <summary>
		/// 列挙子の現在の位置にある要素を取得します。
		/// </summary>
		IKeyValuePair<TKey, TValue> Entry { get; }

		/// <summary>
		/// 列挙子の現在の位置にある要素のキーを取得します。
		/// </summary>
		TKey Key { get; }

		/// <summary>
		/// 列挙子の現在の位置にある要素の値を取得します。
		/// </summary>
		TValue Value { get; }
	}
}

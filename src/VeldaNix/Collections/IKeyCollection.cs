using System.Collections;
using System.Collections.Generic;

namespace VeldaNix.Collections
{
	/// <summary>
	/// 挿入順序で並んだキーのコレクションを表します。
	/// </summary>
	public interface IKeyCollection<TKey> : ICollection<TKey>, ICollection
	{
		/// <summary>
		/// 指定したインデックスのキーを取得します。
		/// </summary>
		TKey this[int index] { get; }
	}
}

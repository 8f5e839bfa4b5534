using System.Collections;
using System.Collections.Generic;

namespace VeldaNix.Collections
{
	/// <summary>
	/// 挿入順序で並んだ値のコレクションを表します。
	/// </summary>
	public interface IValueCollection<TValue> : ICollection<TValue>, ICollection
	{
		/// <summary>
		/// 指定したインデックスの値を取得または設定します。
		/// </summary>
		TValue this[int index] { get; set; }
	}
}

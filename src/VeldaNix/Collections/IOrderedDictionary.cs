using System.Collections;
using System.Collections.Generic;

namespace VeldaNix.Collections
{
	/// <summary>
	/// 挿入順序が維持されるディクショナリを表します。
	/// </summary>
	public interface IOrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ICollection
	{
	}
}

namespace VeldaNix.Collections
{
	/// <summary>
	/// 値を設定できるキーと値のペアを表します。
	/// </summary>
	public interface IKeyValuePair<TKey, TValue>
	{
		/// <summary>
		/// キーを取得します。
		/// </summary>
		TKey Key { get; }

		/// <summary>
		/// 値を取得または設定します。
		/// </summary>
		TValue Value { get; set; }
	}
}

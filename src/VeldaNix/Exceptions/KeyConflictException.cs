/*
 * An ArgumentException with a fixed message; RedBlackTree.Add throws it when a key compares equal
 * to a stored one.
 */
using System;

namespace VeldaNix.Exceptions
{
	[Serializable]
	public class KeyConflictException : ArgumentException
	{
		private const string DefaultMessage = "同じキーを持つ要素が既に存在します。";

		/// <summary>
		/// KeyConflictExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		public KeyConflictException() :
			base(DefaultMessage) { }
	}
}

/*
 * An ArgumentException with a fixed message saying the argument's type is wrong, naming the
 * offending parameter; the tests expect CopyTo to raise it for array.
 */
using System;

namespace VeldaNix.Exceptions
{
	[Serializable]
	public class ArgumentInvalidTypeException : ArgumentException
	{
		private const string DefaultMessage = "指定された引数の型が正しくありません。";

		/// <summary>
		/// ArgumentInvalidTypeExceptionクラスの新しいインスタンスを初期化し、問題を起こした引数を指定します。
		/// </summary>
		/// <param name="paramName">問題を起こした引数の名前。</param>
		public ArgumentInvalidTypeException(string paramName) :
			base(DefaultMessage, paramName) { }
	}
}

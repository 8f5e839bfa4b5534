/*
 * Defines an ArgumentException for an argument that is too small. It uses a fixed default message
 * when none is given, and has pass-through constructors for a custom message, parameter name and
 * inner exception.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace VeldaNix.Exceptions
{
	[Serializable]
	public class ArgumentSmallOfSizeException : ArgumentException
	{
		/// <summary>
		/// Used only by the two constructors that take no message.
		/// </summary>
		private const string DefaultMessage = "指定された引数は、十分なサイズが確保されていません。";
 
		/// <summary>
		/// ArgumentSmallOfSizeExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		public ArgumentSmallOfSizeException() :
			base(DefaultMessage) { }

		/// <summary>
		/// ArgumentSmallOfSizeクラスの新しいインスタンスを初期化し、問題を起こした引数を指定します。
		/// </summary>
		/// <param name="paramName">問題を起こした引数の名前。</param>
		public ArgumentSmallOfSizeException(string paramName) :
			base(DefaultMessage, paramName) { }

		/// <summary>
		/// ArgumentSmallOfSizeクラスの新しいインスタンスを初期化し、エラー メッセージを指定します。
		/// </summary>
		/// <param name="message">エラー メッセージ。</param>
		/// <param name="innerException">現在の例外の原因である例外。内部例外が指定されていない場合は null。</param>
		public ArgumentSmallOfSizeException(string message, Exception innerException) :
			base(message, innerException){}

		public ArgumentSmallOfSizeException(string message, string paramName) :
			base(message, paramName){ }

		public ArgumentSmallOfSizeException(string message, string paramName, Exception innerException) :
			base(message, paramName, innerException){ }


		/// <summary>
		/// Lets a serialized instance be restored, in line with the Serializable attribute.
		/// </summary>
		protected ArgumentSmallOfSizeException(SerializationInfo info, StreamingContext context) :
			base(info, context){ }
	}
}

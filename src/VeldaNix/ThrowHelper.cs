using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using VeldaNix.Exceptions;

namespace VeldaNix
{
	public static class ThrowHelper
	{
		public static void NotSupportedException() { throw new NotSupportedException(); }
		public static void InvalidOperationException() { throw new InvalidOperationException(); }
		public static void KeyNotFoundException() { throw new System.Collections.Generic.KeyNotFoundException(); }
		public static void KeyConflictException() { throw new KeyConflictException(); }
		/// <summary>
		/// The message is always empty; only the parameter name identifies the argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ArgumentException(int index) { throw new ArgumentException(string.Empty, GetParameterName(index)); }
		public static void ArgumentException(string name) { throw new ArgumentException(string.Empty, name); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ArgumentNullException(int index) { throw new ArgumentNullException(GetParameterName(index)); }
		public static void ArgumentNullException(string name) { throw new ArgumentNullException(name); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ArgumentOutOfRangeException(int index) { throw new ArgumentOutOfRangeException(GetParameterName(index)); }
		public static void ArgumentOutOfRangeException(string name) { throw new ArgumentOutOfRangeException(name); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ArgumentSmallOfSizeException(int index) { throw new ArgumentSmallOfSizeException(GetParameterName(index)); }
		public static void ArgumentSmallOfSizeException(string name) { throw new ArgumentSmallOfSizeException(name); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ArgumentInvalidTypeException(int index) { throw new ArgumentInvalidTypeException(GetParameterName(index)); }
		public static void ArgumentInvalidTypeException(string name) { throw new ArgumentInvalidTypeException(name); }

		/// <summary>
		/// Frame 2 is the method that called the ThrowHelper method, so index picks that caller's
		/// parameter by position; the helper is never inlined, but the caller must be marked
		/// NoInlining as well, and this fails if called from a method with fewer parameters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetParameterName(int index)
		{
			return new System.Diagnostics.StackFrame(2).GetMethod().GetParameters()[index].Name;
		}
	}
}

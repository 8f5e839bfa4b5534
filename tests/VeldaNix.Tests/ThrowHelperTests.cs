/*
 * Checks that each ThrowHelper method throws its exception type. It also checks that the
 * argument-exception helpers name the parameter either from a given name or from a position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VeldaNix.Exceptions;
using Xunit;

namespace VeldaNix.Tests
{
	public class ThrowHelperTests
	{
		/// <summary>
		/// Caller is kept out of line so it stays a real stack frame. The int helper is called
		/// directly from it, and position 1 is expected to give Caller's parameter name "index".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Caller(string array, int index, Action<int> thrower)
		{
			thrower(1);
		}

		private static void AssertNamed<T>(Action<int> byPosition, Action<string> byName) where T : ArgumentException
		{
			Assert.Equal("index", Assert.Throws<T>(() => Caller(null, 0, byPosition)).ParamName);
			Assert.Equal("given", Assert.Throws<T>(() => byName("given")).ParamName);
		}

		[Fact]
		public void ThrowsNamedArgumentErrors()
		{
			AssertNamed<ArgumentException>(ThrowHelper.ArgumentException, ThrowHelper.ArgumentException);
			AssertNamed<ArgumentNullException>(ThrowHelper.ArgumentNullException, ThrowHelper.ArgumentNullException);
			AssertNamed<ArgumentOutOfRangeException>(ThrowHelper.ArgumentOutOfRangeException, ThrowHelper.ArgumentOutOfRangeException);
			AssertNamed<ArgumentSmallOfSizeException>(ThrowHelper.ArgumentSmallOfSizeException, ThrowHelper.ArgumentSmallOfSizeException);
			AssertNamed<ArgumentInvalidTypeException>(ThrowHelper.ArgumentInvalidTypeException, ThrowHelper.ArgumentInvalidTypeException);

			// The parameterless helpers are only checked for the exception type they throw.
			Assert.Throws<NotSupportedException>(ThrowHelper.NotSupportedException);
			Assert.Throws<InvalidOperationException>(ThrowHelper.InvalidOperationException);
			Assert.Throws<KeyNotFoundException>(ThrowHelper.KeyNotFoundException);
			Assert.Throws<KeyConflictException>(ThrowHelper.KeyConflictException);
		}
	}
}

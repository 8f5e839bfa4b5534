/*
 * Round-trips an OrderedDictionary through SerializeHelper's XML and binary forms, once through a
 * temporary file and once in memory. Each test checks that the copy keeps insertion order, key
 * order and lookups. Sample removes a key before serializing, so the stored tree has already been
 * through a deletion.
 */
using System.IO;
using System.Runtime.Serialization;
using VeldaNix.Collections;
using Xunit;

namespace VeldaNix.Tests
{
	public class SerializeHelperTests
	{
		private static OrderedDictionary<string, int> Sample()
		{
			var d = new OrderedDictionary<string, int>();
			foreach (var key in new[] { "m", "c", "x", "a", "q", "f" })
				d.Add(key, key[0]);
			d.Remove("c");
			return d;
		}

		private static OrderedDictionary<int, string> Numbers()
		{
			var d = new OrderedDictionary<int, string>();
			d.Add(2, "two");
			d.Add(1, "one");
			return d;
		}

		private static void AssertSame(OrderedDictionary<string, int> expected, OrderedDictionary<string, int> actual)
		{
			Assert.Equal(expected, actual);
			Assert.Equal(expected.KeyOrderedKeys, actual.KeyOrderedKeys);
			Assert.Equal('q', actual["q"]);
			actual["a"] = 1;
			// After "c" is removed the order is m, x, a, q, f, so "a" sits at position 2, and
			// setting it by key shows up there.
			Assert.Equal(1, actual[2]);
			Assert.False(actual.ContainsKey("c"));
		}

		[Fact]
		public void XmlRoundTrip()
		{
			var d = Sample();
			var path = Path.GetTempFileName();
			SerializeHelper.XmlSerialize(d, path, true);
			AssertSame(d, (OrderedDictionary<string, int>)SerializeHelper.XmlDeserialize(typeof(OrderedDictionary<string, int>), path, true));
			File.Delete(path);

			var copy = (OrderedDictionary<int, string>)SerializeHelper.XmlDeserialize(SerializeHelper.XmlSerialize(Numbers()), typeof(OrderedDictionary<int, string>));
			Assert.Equal(Numbers(), copy);
			Assert.Equal(new[] { 1, 2 }, copy.KeyOrderedKeys);
		}

		[Fact]
		public void BinaryRoundTrip()
		{
			var d = Sample();
			var path = Path.GetTempFileName();
			SerializeHelper.BinarySerialize(d, path);
			AssertSame(d, (OrderedDictionary<string, int>)SerializeHelper.BinaryDeserialize(typeof(OrderedDictionary<string, int>), path));
			File.Delete(path);

			var copy = (OrderedDictionary<int, string>)SerializeHelper.BinaryDeserialize(SerializeHelper.BinarySerialize(Numbers()), typeof(OrderedDictionary<int, string>));
			Assert.Equal(Numbers(), copy);
			Assert.Equal(new[] { "one", "two" }, copy.KeyOrderedValues);

			var other = SerializeHelper.BinarySerialize(new System.Collections.Generic.LinkedList<int>(new[] { 1 }));
			// Bytes of a different type must raise SerializationException.
			Assert.Throws<SerializationException>(() => SerializeHelper.BinaryDeserialize(other, typeof(OrderedDictionary<int, string>)));
		}
	}
}

/*
 * Exercises OrderedDictionary<string, int> through its own members and through the standard
 * collection interfaces. The tests check that insertion order, positional access and the
 * comparer-sorted key view stay consistent with each other. Most tests build their dictionary with
 * Make, so each key carries its insertion rank as its value. Several tests also check that failing
 * calls leave the contents unchanged, and that key and position reach the same shared entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VeldaNix.Collections;
using VeldaNix.Exceptions;
using Xunit;
using Dict = VeldaNix.Collections.OrderedDictionary<string, int>;

namespace VeldaNix.Tests
{
	public class OrderedDictionaryTests
	{
		/// <summary>
		/// "a" = 1, "b" = 2, ... の順に追加したディクショナリを作ります。
		/// </summary>
		private static Dict Make(params string[] keys)
		{
			var d = new Dict();
			foreach (var key in keys)
				d.Add(key, d.Count + 1);
			return d;
		}

		[Fact]
		public void KeepsInsertionOrder()
		{
			var d = new Dict();
			// Add returns the position of the new entry: 0 for the first and 1 for the second.
			Assert.Equal(0, d.Add("c", 1));
			Assert.Equal(1, d.Add("a", 2));
			// Setting a missing key appends it, while setting an existing key replaces its value
			// in place, so "c" stays first with 9.
			d["b"] = 3;
			d["c"] = 9;
			Assert.Equal(3, d.Count);
			Assert.Equal(new[] { KeyValuePair.Create("c", 9), KeyValuePair.Create("a", 2), KeyValuePair.Create("b", 3) }, d);
		}

		[Fact]
		public void LooksUpByKey()
		{
			var d = Make("a", "b");
			Assert.Equal(2, d["b"]);
			Assert.True(d.TryGetValue("a", out var value));
			Assert.Equal(1, value);
			Assert.True(d.ContainsKey("a"));

			Assert.Throws<KeyNotFoundException>(() => d["x"]);
			Assert.False(d.TryGetValue("x", out value));
			Assert.Equal(0, value);
			Assert.False(d.ContainsKey("x"));
		}

		[Fact]
		public void NullKeysAndDuplicateKeysAreRejected()
		{
			var d = Make("a");
			Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => d[null]).ParamName);
			Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => d.TryGetValue(null, out _)).ParamName);
			Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => d.ContainsKey(null)).ParamName);
			Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => d.Add(null, 1)).ParamName);
			Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => d.Remove(null)).ParamName);
			Assert.Throws<KeyConflictException>(() => d.Add("a", 2));
			// Insert rejects a duplicate too, and afterwards only "a" remains, so no failed call
			// left anything behind.
			Assert.Throws<KeyConflictException>(() => d.Insert(0, "a", 2));
			Assert.Equal(new[] { "a" }, d.Keys);
		}

		[Fact]
		public void WorksByPosition()
		{
			var d = Make("a", "b", "c");
			// Trace: a, b, c, then inserting x at 1 gives a, x, b, c, and inserting z at 4 (equal
			// to Count) appends it. RemoveAt(0) then drops a, leaving x, b, c, z. Setting position
			// 0 and value position 1 gives the values 11, 12, 3, 20.
			d.Insert(1, "x", 10);
			d.Insert(4, "z", 20);
			d.RemoveAt(0);
			d[0] = 11;
			d.Values[1] = 12;
			Assert.Equal(new[] { "x", "b", "c", "z" }, d.Keys);
			Assert.Equal(new[] { 11, 12, 3, 20 }, d.Values);
			Assert.Equal("c", d.Keys[2]);
			Assert.Equal(3, d.Values[2]);
			Assert.Equal(12, d["b"]);
		}

		[Fact]
		public void PositionsOutOfRangeAreRejected()
		{
			var d = Make("a", "b");
			Assert.Equal("capacity", Assert.Throws<ArgumentOutOfRangeException>(() => new Dict(-1)).ParamName);
			Assert.Throws<ArgumentOutOfRangeException>(() => d[2]);
			Assert.Throws<ArgumentOutOfRangeException>(() => d[-1]);
			Assert.Throws<ArgumentOutOfRangeException>(() => d[2] = 0);
			// Insert accepts an index up to Count, so with two entries 3 is one past the limit.
			Assert.Throws<ArgumentOutOfRangeException>(() => d.Insert(3, "x", 0));
			Assert.Throws<ArgumentOutOfRangeException>(() => d.Insert(-1, "x", 0));
			Assert.Throws<ArgumentOutOfRangeException>(() => d.RemoveAt(2));
			Assert.Throws<ArgumentOutOfRangeException>(() => d.Keys[2]);
			Assert.Throws<ArgumentOutOfRangeException>(() => d.Keys[-1]);
			Assert.Throws<ArgumentOutOfRangeException>(() => d.Values[2]);
			Assert.Equal(new[] { "a", "b" }, d.Keys);
		}

		[Fact]
		public void Removes()
		{
			var d = Make("a", "b", "c");
			Assert.True(d.Remove("a"));
			Assert.False(d.Remove("a"));
			// Removing the first key shifts the rest down: b moves to position 0, and c, with
			// value 3, moves to position 1.
			Assert.Equal("b", d.Keys[0]);
			Assert.Equal(3, d[1]);
			Assert.False(d.ContainsKey("a"));
			Assert.Throws<KeyNotFoundException>(() => d["a"]);

			d.Clear();
			Assert.Equal(0, d.Count);
			Assert.False(d.TryGetValue("b", out _));
			Assert.Empty(d.KeyOrderedKeys);
		}

		[Fact]
		public void SeesEntriesInKeyOrder()
		{
			var d = Make("pear", "apple", "fig");
			Assert.Equal(new[] { "apple", "fig", "pear" }, d.KeyOrderedKeys);
			// Values follow their keys into comparer order: apple is 2, fig is 3 and pear is 1.
			Assert.Equal(new[] { 2, 3, 1 }, d.KeyOrderedValues);
		}

		[Fact]
		public void KeyOrderHoldsAfterManyAddsAndRemovesWithACustomComparer()
		{
			// This is a descending ordinal comparer, and the tree must order by it rather than by
			// the default string order.
			var descending = Comparer<string>.Create((x, y) => string.CompareOrdinal(y, x));
			var d = new Dict(descending);
			var random = new Random(7);
			// Keys are zero-padded to three digits, so the ordinal order of the strings equals
			// numeric order.
			var keys = Enumerable.Range(0, 300).OrderBy(i => random.Next()).Select(i => i.ToString("D3")).ToList();
			foreach (var key in keys)
				d.Add(key, -int.Parse(key));
			// 中ほどのキーは子を2つ持つ節になる。
			var removed = keys.Where(k => int.Parse(k) % 3 != 0).ToList();
			// This removes the 200 keys not divisible by 3, leaving 100, and then the first 50 of
			// the removed keys are added back.
			foreach (var key in removed)
				Assert.True(d.Remove(key));
			for (int i = 0; i < 50; i++)
				d.Add(removed[i], -int.Parse(removed[i]));

			// Expected insertion order: the survivors in their shuffled order, followed by the 50
			// re-added keys appended at the end.
			var expected = keys.Where(k => int.Parse(k) % 3 == 0).Concat(removed.Take(50)).ToList();
			var sorted = expected.OrderByDescending(k => k, StringComparer.Ordinal).ToList();
			Assert.Equal(sorted, d.KeyOrderedKeys);
			Assert.Equal(sorted.Select(k => -int.Parse(k)), d.KeyOrderedValues);
			Assert.Equal(expected, d.Keys);
			foreach (var key in expected)
				Assert.Equal(-int.Parse(key), d[key]);
			Assert.False(d.ContainsKey(removed[50]));

			// 木と挿入順序のリストは同じ要素を共有している。
			for (int i = 0; i < expected.Count; i++)
			{
				// Each step writes by key and reads by position, then does the reverse, so both
				// paths must reach the same entry object.
				d[expected[i]] = i;
				Assert.Equal(i, d[i]);
				d[i] = i + 1000;
				Assert.Equal(i + 1000, d[expected[i]]);
			}
		}

		[Fact]
		public void AComparerDecidesKeyEquality()
		{
			var d = new Dict(StringComparer.OrdinalIgnoreCase);
			d.Add("b", 1);
			d.Add("A", 2);
			// The case-insensitive comparer alone decides equality: "a" finds "A", "B" conflicts
			// with "b", and Remove("B") deletes "b".
			Assert.Equal(2, d["a"]);
			Assert.Throws<KeyConflictException>(() => d.Add("B", 3));
			Assert.True(d.Remove("B"));
			Assert.Equal(new[] { "A" }, d.KeyOrderedKeys);
		}

		[Fact]
		public void SortsByValue()
		{
			var d = Make("a", "b", "c", "d");
			// Make gives keys a to d with values 1 to 4; Sort(true) reverses that order and Sort()
			// restores it.
			d.Sort(true);
			Assert.Equal(new[] { "d", "c", "b", "a" }, d.Keys);
			d.Sort();
			Assert.Equal(new[] { "a", "b", "c", "d" }, d.Keys);
			d.Sort((x, y) => y.Key.CompareTo(x.Key));
			Assert.Equal(new[] { "d", "c", "b", "a" }, d.Keys);
			var byValue = Comparer<IKeyValuePair<string, int>>.Create((x, y) => x.Value.CompareTo(y.Value));
			// Only positions 1 and 2 are sorted: from d, c, b, a with values 4, 3, 2, 1, c(3) and
			// b(2) swap, giving d, b, c, a.
			d.Sort(1, 2, byValue);
			Assert.Equal(new[] { "d", "b", "c", "a" }, d.Keys);
			d.Sort(byValue);
			Assert.Equal(new[] { 1, 2, 3, 4 }, d.Values);
			// Sorting reorders only the insertion list, so key order and lookups are unchanged.
			Assert.Equal(new[] { "a", "b", "c", "d" }, d.KeyOrderedKeys);
			Assert.Equal(3, d["c"]);
		}

		[Fact]
		public void ViewsShowInsertionOrderAndAreReadOnly()
		{
			var d = Make("b", "a");
			ICollection<string> keys = d.Keys;
			ICollection<int> values = d.Values;
			Assert.Equal(new[] { "b", "a" }, keys);
			Assert.Equal(2, values.Count);
			Assert.True(keys.Contains("a"));
			Assert.False(keys.Contains("x"));
			Assert.True(values.Contains(2));
			Assert.False(values.Contains(5));
			Assert.True(d.ContainsValue(1));

			var typed = new string[3];
			keys.CopyTo(typed, 1);
			Assert.Equal(new[] { null, "b", "a" }, typed);
			var boxed = new object[2];
			((ICollection)d.Values).CopyTo(boxed, 0);
			Assert.Equal(new object[] { 1, 2 }, boxed);
			// The non-generic CopyTo rejects an array whose element type cannot hold the items and
			// names array in the exception.
			Assert.Equal("array", Assert.Throws<ArgumentInvalidTypeException>(() => ((ICollection)d.Values).CopyTo(new string[2], 0)).ParamName);
			Assert.Equal("array", Assert.Throws<ArgumentInvalidTypeException>(() => ((ICollection)d.Keys).CopyTo(new int[2], 0)).ParamName);

			Assert.Throws<NotSupportedException>(() => keys.Add("x"));
			Assert.Throws<NotSupportedException>(() => keys.Remove("a"));
			Assert.Throws<NotSupportedException>(() => keys.Clear());
			Assert.Throws<NotSupportedException>(() => values.Add(1));
			Assert.Throws<NotSupportedException>(() => values.Remove(1));
			Assert.Throws<NotSupportedException>(() => values.Clear());
			// The views refuse every change, and the dictionary keeps both entries.
			Assert.Equal(2, d.Count);
		}

		[Fact]
		public void WorksAsAStandardCollection()
		{
			IDictionary<string, int> d = Make("a");
			ICollection<KeyValuePair<string, int>> pairs = d;
			d.Add("b", 2);
			pairs.Add(KeyValuePair.Create("c", 3));
			// Both add paths, by key and by pair, reject an existing key.
			Assert.Throws<KeyConflictException>(() => d.Add("a", 5));
			Assert.Throws<KeyConflictException>(() => pairs.Add(KeyValuePair.Create("b", 5)));
			Assert.True(pairs.Contains(KeyValuePair.Create("b", 2)));
			// Contains on a pair needs both key and value to match, so ("b", 5) and ("x", 0) are
			// both false.
			Assert.False(pairs.Contains(KeyValuePair.Create("b", 5)));
			Assert.False(pairs.Contains(KeyValuePair.Create("x", 0)));
			Assert.True(pairs.Remove(KeyValuePair.Create("a", 1)));
			Assert.Equal(new[] { "b", "c" }, d.Keys);

			var typed = new KeyValuePair<string, int>[2];
			pairs.CopyTo(typed, 0);
			Assert.Equal(pairs, typed);
			var boxed = new object[3];
			((ICollection)d).CopyTo(boxed, 1);
			// The boxed copy starts at offset 1, so slot 0 stays null and the pairs follow in
			// insertion order.
			Assert.Equal(new object[] { null, KeyValuePair.Create("b", 2), KeyValuePair.Create("c", 3) }, boxed);
			((ICollection)d).CopyTo(typed, 0);
			Assert.Equal(pairs, typed);
		}

		[Fact]
		public void CopyToChecksItsArguments()
		{
			ICollection d = Make("a", "b");
			ICollection<KeyValuePair<string, int>> pairs = Make("a", "b");
			Assert.Equal("array", Assert.Throws<ArgumentNullException>(() => d.CopyTo(null, 0)).ParamName);
			Assert.Equal("array", Assert.Throws<ArgumentNullException>(() => pairs.CopyTo(null, 0)).ParamName);
			Assert.Equal("array", Assert.Throws<ArgumentInvalidTypeException>(() => d.CopyTo(new object[2, 2], 0)).ParamName);
			// index must lie within the array: 3 exceeds the length of 2, and -1 is negative.
			Assert.Equal("index", Assert.Throws<ArgumentOutOfRangeException>(() => d.CopyTo(new object[2], 3)).ParamName);
			Assert.Equal("index", Assert.Throws<ArgumentOutOfRangeException>(() => d.CopyTo(new object[2], -1)).ParamName);
			// Two entries need two slots, but from index 1 an array of length 2 has only one;
			// likewise for length 3 from index 2.
			Assert.Equal("array", Assert.Throws<ArgumentSmallOfSizeException>(() => d.CopyTo(new object[2], 1)).ParamName);
			Assert.Equal("array", Assert.Throws<ArgumentSmallOfSizeException>(() => pairs.CopyTo(new KeyValuePair<string, int>[3], 2)).ParamName);
			Assert.Equal("array", Assert.Throws<ArgumentInvalidTypeException>(() => d.CopyTo(new string[2], 0)).ParamName);
			Assert.Equal("array", Assert.Throws<ArgumentInvalidTypeException>(() => d.CopyTo(new int[2], 0)).ParamName);
		}

		[Fact]
		public void EnumeratorsFailAfterAChangeButNotAfterAValueIsSet()
		{
			var d = Make("a", "b");
			var entries = d.GetEnumerator();
			var keys = ((IEnumerable<string>)d.Keys).GetEnumerator();
			var values = ((IEnumerable<int>)d.Values).GetEnumerator();
			Assert.True(entries.MoveNext() && keys.MoveNext() && values.MoveNext());
			// Setting a value by key or by position does not invalidate enumerators, and the next
			// item shows the new value.
			d["a"] = 5;
			d[1] = 6;
			Assert.True(entries.MoveNext() && keys.MoveNext() && values.MoveNext());
			Assert.Equal(KeyValuePair.Create("b", 6), entries.Current);
			Assert.False(entries.MoveNext());

			// Each structural change, including Sort, invalidates all three enumerators taken just
			// before it.
			foreach (Action change in new Action[] { () => d.Add("c", 3), () => d.Remove("c"), () => d.Sort(), () => d.RemoveAt(0), () => d.Clear() })
			{
				entries = d.GetEnumerator();
				keys = ((IEnumerable<string>)d.Keys).GetEnumerator();
				values = ((IEnumerable<int>)d.Values).GetEnumerator();
				change();
				Assert.Throws<InvalidOperationException>(() => entries.MoveNext());
				Assert.Throws<InvalidOperationException>(() => keys.MoveNext());
				Assert.Throws<InvalidOperationException>(() => values.MoveNext());
			}
		}

		[Fact]
		public void DictionaryEnumeratorGivesTheEntry()
		{
			var d = Make("a");
			// The entry enumerator also implements IDictionaryEnumerator. Writing Entry.Value
			// reaches the dictionary, and past the end MoveNext stays false while Key throws.
			var e = (IDictionaryEnumerator<string, int>)d.GetEnumerator();
			Assert.True(e.MoveNext());
			Assert.Equal("a", e.Key);
			Assert.Equal(1, e.Value);
			e.Entry.Value = 7;
			Assert.Equal(7, d["a"]);
			Assert.False(e.MoveNext());
			Assert.False(e.MoveNext());
			Assert.Throws<InvalidOperationException>(() => e.Key);
		}

		[Fact]
		public void ClonesIndependently()
		{
			var d = new Dict(StringComparer.OrdinalIgnoreCase);
			d.Add("b", 1);
			d.Add("a", 2);
			// Clone keeps the comparer, as shown by other["A"] finding "a", and changes to the
			// copy leave the source untouched.
			var copy = d.Clone();
			var other = (Dict)((ICloneable)d).Clone();
			copy["B"] = 5;
			copy.Add("c", 3);
			Assert.Equal(new[] { KeyValuePair.Create("b", 5), KeyValuePair.Create("a", 2), KeyValuePair.Create("c", 3) }, copy);
			Assert.Equal(new[] { "a", "b", "c" }, copy.KeyOrderedKeys);
			Assert.Equal(new[] { KeyValuePair.Create("b", 1), KeyValuePair.Create("a", 2) }, d);
			Assert.Equal(d, other);
			Assert.Equal(2, other["A"]);
		}

		private sealed class Disposable : Dict
		{
			public bool IsDisposed { get { return Disposed; } }
		}

		[Fact]
		public void DisposeReleases()
		{
			var d = new Disposable();
			d.Add("a", 1);
			Assert.False(d.IsDisposed);
			d.Dispose();
			Assert.True(d.IsDisposed);
		}
	}
}

/*
 * Adds three entries, prints them in insertion order and in key order, sorts them, then prints a
 * copy rebuilt from the dictionary's XML.
 */
using System;
using VeldaNix;
using VeldaNix.Collections;

namespace OrderedDictionary
{
	/// <summary>
	/// OrderedDictionary&lt;TKey, TValue&gt; の使用例です。
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			var stock = new OrderedDictionary<string, int>();
			stock.Add("banana", 3);
			stock.Add("apple", 5);
			stock.Add("cherry", 1);
			Print("挿入順序", stock);
			Console.WriteLine("キー順序: " + string.Join(", ", stock.KeyOrderedKeys));

			stock.Sort();
			Print("値で並び替え", stock);

			var xml = SerializeHelper.XmlSerialize(stock);
			// XmlDeserialize takes the target type as a value, so its result is cast back to the
			// dictionary type.
			var copy = (OrderedDictionary<string, int>)SerializeHelper.XmlDeserialize(xml, typeof(OrderedDictionary<string, int>));
			Print("XMLから復元", copy);
		}

		private static void Print(string title, OrderedDictionary<string, int> dictionary)
		{
			Console.WriteLine(title + ": " + string.Join(", ", dictionary));
		}
	}
}

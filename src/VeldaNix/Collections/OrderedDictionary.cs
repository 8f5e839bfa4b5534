/*
 * Keeps key/value pairs in two structures at once: a red-black tree for key lookups and
 * key-ordered views, and a list of entries that sets insertion order and positional access. Add
 * and Insert put the entry returned by the tree into the list, and Remove, RemoveAt and Clear take
 * entries out of both, so the two hold the same keys. A version counter, bumped on structural
 * changes and on sorts, lets the nested enumerators detect modification. Key and value collections
 * are live views over the list, and XML serialization writes and reads capacity, comparer and
 * items in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace VeldaNix.Collections
{
	/// <summary>
	/// 挿入順序が維持されるディクショナリです。
	/// </summary>
	[
		Serializable,
		DebuggerDisplay("Count = {Count}")
	]
	public partial class OrderedDictionary<TKey, TValue> : IOrderedDictionary<TKey, TValue>, IXmlSerializable, IDisposable, ICloneable where TKey : IComparable
	{
		/// <summary>
		/// Zero means the list starts with no preallocated slots; the parameterless and
		/// comparer-only constructors pass it on.
		/// </summary>
		private const int DefaultInitialCapacity = 0; // デフォルトの初期容量。

		/// <summary>
		/// Handles key lookup: the key indexer, Find, TryGetValue and ContainsKey go here, and
		/// KeyOrderedKeys and KeyOrderedValues read its sorted order.
		/// </summary>
		private RedBlackTree<TKey, TValue> _tree; // ディクショナリの項目を持つ赤黒木。
		/// <summary>
		/// Holds the entry objects returned by the tree, in insertion order or in the order left by
		/// the last Sort; Count, the positional indexers, enumeration, copying and serialization
		/// all read this list.
		/// </summary>
		private List<IKeyValuePair<TKey, TValue>> _list; // 挿入順序を保持するリスト。
		/// <summary>
		/// Created on first access to Keys and then reused; it reads _list directly rather than
		/// holding a copy.
		/// </summary>
		private KeyCollection _keys; // キーのコレクション。
		/// <summary>
		/// Created on first access to Values and then reused; it reads _list directly rather than
		/// holding a copy.
		/// </summary>
		private ValueCollection _values; // 値のコレクション。
		/// <summary>
		/// Wraps the comparer given to the constructor; IndexOfKey matches keys with it, Clone
		/// passes its IComparer on, and its being null is what Disposed reports.
		/// </summary>
		private KeyComparer<TKey> _keyComparer; // キーの並び順を判定するオブジェクト。
		/// <summary>
		/// Kept so that Clone and WriteXml can pass it on; changing it does not resize the list.
		/// </summary>
		private int _capacity; // 容量の指定値。
		/// <summary>
		/// Incremented by Add, Insert, Remove, RemoveAt, Clear and every Sort, and enumerators
		/// compare against it; setting a value on an existing entry through an indexer leaves it
		/// unchanged.
		/// </summary>
		private int _version; // 内部バージョン。


		/// <summary>
		/// デフォルトの初期化処理を行い、OrderedDictionary&lt;TKey, TValue&gt;クラスの新しいインスタンスを初期化します。
		/// </summary>
		public OrderedDictionary() :
			this(DefaultInitialCapacity, Comparer<TKey>.Default)
		{
		}

		/// <summary>
		/// 指定した容量を持つOrderedDictionaryクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="capacity">OrderedDictionaryが初期状態で格納することができる項目の数。</param>
		public OrderedDictionary(int capacity) :
			this(capacity, Comparer<TKey>.Default)
		{
		}

		/// <summary>
		/// 指定した比較子で、状態でOrderedDictionaryクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="comparer">名前の比較をする場合の System.Collections.Generic.IComparer&lt;T&gt; 実装。</param>
		public OrderedDictionary(IComparer<TKey> comparer) :
			this(DefaultInitialCapacity, comparer)
		{
		}

		/// <summary>
		/// 指定した比較子で、状態でOrderedDictionaryクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="capacity">OrderedDictionaryが初期状態で格納することができる項目の数。</param>
		/// <param name="comparer">名前の比較をする場合の System.Collections.Generic.IComparer&lt;T&gt; 実装。</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public OrderedDictionary(int capacity, IComparer<TKey> comparer)
		{
			// A negative capacity is rejected before any field is set; ThrowHelper finds the
			// parameter name by position on this method's own stack frame, which is why the
			// constructor is marked NoInlining.
			if (capacity < 0)
				ThrowHelper.ArgumentOutOfRangeException(0);

			// The tree and _keyComparer are built from the same comparer, so key lookups and
			// IndexOfKey agree on which keys are equal.
			_tree = new RedBlackTree<TKey, TValue>(comparer);
			_list = new List<IKeyValuePair<TKey, TValue>>(capacity);
			_keys = null;
			_values = null;
			_keyComparer = new KeyComparer<TKey>(comparer);
			_capacity = capacity;
			_version = 0;
		}


		/// <summary>
		/// 全てのリソースを解放します。
		/// </summary>
		public virtual void Dispose()
		{
			// Clearing _keyComparer is what makes Disposed return true; the entries themselves are
			// only released, not changed.
			_tree = null;
			_list = null;
			_keys = null;
			_values = null;
			_keyComparer = null;

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// 解放済みか否かです。
		/// </summary>
		[Browsable(false)]
		protected bool Disposed { get { return _keyComparer == null; } }

		/// <summary>
		/// 指定したインデックスにある要素の値を取得または設定します。
		/// </summary>
		/// <param name="index">取得する要素の挿入順序。</param>
		/// <returns>指定したインデックス内にある値。</returns>
		public TValue this[int index]
		{
			// NoInlining keeps this accessor as its own stack frame, so ThrowHelper can name its
			// parameter by position.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Valid positions run from 0 to Count - 1; with 3 entries, both 3 and -1 throw.
				if (index >= Count || index < 0)
					ThrowHelper.ArgumentOutOfRangeException(0);

				// Position means insertion order, or the order left by the most recent Sort.
				return _list[index].Value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (index >= Count || index < 0)
					ThrowHelper.ArgumentOutOfRangeException(0);

				// Writes the new value onto the list entry without bumping _version, so
				// enumerators that are already open keep running.
				_list[index].Value = value;
			}
		}

		/// <summary>
		/// 指定したキーに関連付けられている値を取得または設定します。
		/// </summary>
		/// <param name="key">取得または設定する値のキー。</param>
		/// <returns>指定したキーに関連付けられている値。指定したキーが見つからない場合、get 操作で System.Collections.Generic.KeyNotFoundException がスローされ、 set 操作で新しい要素が作成されます。</returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">指定したキーがディクショナリ内に存在しない場合</exception>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		public TValue this[TKey key]
		{
			// Goes straight to the tree, so the result does not depend on the order of the list.
			get { return _tree[key]; }
			set
			{
				// An existing key keeps its position and only its value changes; a new key goes
				// through Add, so it is appended at the end and bumps _version.
				var p = _tree.Find(key);
				if (p == null)
					Add(key, value);
				else
					p.Value = value;
			}
		}

		/// <summary>
		/// OrderedDictionaryに格納されている要素の数を取得します。
		/// </summary>
		public int Count { get { return _list.Count; } }

		/// <summary>
		/// OrderedDictionary&lt;TKey,TValue&gt; 内のキーのコレクションを取得します。
		/// </summary>
		public IKeyCollection<TKey> Keys
		{
			get
			{
				// Created once and cached; it reads the dictionary live, so it stays valid after
				// later changes.
				if (_keys == null)
					_keys = new KeyCollection(this);
				return _keys;
			}
		}

		/// <summary>
		/// 挿入順序の値のコレクションを取得します。
		/// </summary>
		public IValueCollection<TValue> Values
		{
			get
			{
				// Created once and cached; like Keys, it reflects later changes because it reads
				// _list directly.
				if (_values == null)
					_values = new ValueCollection(this);
				return _values;
			}
		}

		/// <summary>
		/// キーの順序のキーのコレクションを取得します。
		/// </summary>
		public ICollection<TKey> KeyOrderedKeys { get { return _tree.Keys; } }

		/// <summary>
		/// キーの順序の値のコレクションを取得します。
		/// </summary>
		public ICollection<TValue> KeyOrderedValues { get { return _tree.Values; } }

		/// <summary>
		/// キーの並び順を判定するオブジェクトを取得します。
		/// </summary>
		public IComparer<TKey> KeyComparer { get { return _keyComparer; } }
		
		/// <summary>
		/// 読み取り専用であるか否かを取得します
		/// </summary>
		public bool IsReadOnly { get { return false; } }


		/// <summary>
		/// 指定したキーと値をディクショナリに追加します。
		/// </summary>
		/// <param name="key">追加する要素のキー。</param>
		/// <param name="value">追加する要素の値。値には nullnull参照を入れることができます。</param>
		/// <returns>指定されたキーと値の挿入順序。</returns>
		/// <exception cref="System.ArgumentNullException">key は null です。</exception>
		/// <exception cref="VeldaNix.Exceptions.KeyConflictException">指定した key の要素が既にディクショナリ内に存在します。</exception>
		public int Add(TKey key, TValue value)
		{
			// Bumped first, so open enumerators see the change.
			_version++;
			// The tree keeps keys unique; the entry it returns is the object that the list stores.
			var p = _tree.Add(key, value);
			_list.Add(p);
			// The new entry is last, so with 4 entries already present this returns 4.
			return _list.Count - 1;
		}

		/// <summary>
		/// NoInlining lets ThrowHelper name the index parameter by reading this method's stack
		/// frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, TKey key, TValue value)
		{
			// index may equal Count, which appends: with 2 entries, Insert(2, k, v) acts like Add,
			// while 3 throws.
			if (index > Count || index < 0)
				ThrowHelper.ArgumentOutOfRangeException(0);

			_version++;
			// The key goes into the tree first, so a key the tree rejects never reaches the list.
			var p = _tree.Add(key, value);
			_list.Insert(index, p);
		}

		/// <summary>
		/// 指定したキーを持つ値をディクショナリから削除します。
		/// </summary>
		/// <param name="key">削除するキー。</param>
		/// <returns>削除に成功した場合は、System.True。削除に失敗した場合は、System.False。</returns>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		public bool Remove(TKey key)
		{
			// IndexOfKey scans the list linearly and throws on a null key, so Remove takes time
			// that grows with Count even though the tree could find the key itself.
			int index = IndexOfKey(key);
			// A missing key returns false and leaves _version alone, so open enumerators can
			// continue.
			if (index < 0)
				return false; // 見つからなかった

			_version++;
			// Both removals are needed to keep the tree and the list holding the same keys.
			_tree.Remove(key);
			_list.RemoveAt(index);

			return true;
		}

		/// <summary>
		/// 指定したインデックスの値をOrderedDictionaryから削除します。
		/// </summary>
		/// <param name="index">削除するインデックス。</param>
		/// <exception cref="System.ArgumentOutOfRangeException">index が OrderedDictionary の妥当な索引でない場合。</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index)
		{
			// Valid positions run from 0 to Count - 1, checked before anything changes.
			if (index >= Count || index < 0)
				ThrowHelper.ArgumentOutOfRangeException(0);

			_version++;
			// The key has to be read before RemoveAt shifts the later entries down.
			var key = _list[index].Key;
			_tree.Remove(key);
			_list.RemoveAt(index);
		}

		/// <summary>
		/// OrderedDictionary&lt;TKey,TValue&gt; からすべての要素を削除します。
		/// </summary>
		public void Clear()
		{
			// Clearing both structures keeps them in step; an empty dictionary still bumps
			// _version.
			_version++;
			_tree.Clear();
			_list.Clear();
		}

		/// <summary>
		/// 指定したキーがディクショナリ内に存在するかどうかを示す値を返します。
		/// </summary>
		/// <param name="key">検出するキー。</param>
		/// <returns>指定したキーがディクショナリ内に存在する場合は System.True。存在しない場合は System.False。</returns>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		public bool ContainsKey(TKey key)
		{
			return _tree.ContainsKey(key);
		}

		/// <summary>
		/// 指定した値がディクショナリ内に存在するかどうかを示す値を返します。
		/// </summary>
		/// <param name="value">検出する値。</param>
		/// <returns>指定した値がディクショナリ内に存在する場合は System.True。存在しない場合は System.False。</returns>
		public bool ContainsValue(TValue value)
		{
			// Linear scan in list order using default equality for TValue, so a null value matches
			// a stored null.
			var comparer = EqualityComparer<TValue>.Default;
			foreach (var item in _list)
				if (comparer.Equals(item.Value, value))
					return true;
			return false;
		}

		/// <summary>
		/// 格納されている順に System.Collections.Generic.KeyValuePair&lt;TKey,TValue&gt; を反復処理する列挙子を返します。
		/// </summary>
		/// <returns>格納されている順に System.Collections.Generic.KeyValuePair&lt;TKey,TValue&gt; を反復処理する列挙子。</returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// Always asks for KeyValuePair as the type handed out by the non-generic Current.
			return new Enumerator(this, Enumerator.EnumeratorRetType.KeyValuePair);
		}

		/// <summary>
		/// 指定したキーに関連付けられている値を取得します。
		/// </summary>
		/// <param name="key">値を取得する対象のキー。</param>
		/// <param name="value">key パラメーターが見つかった場合、指定したキーに関連付けられている値が格納されます。それ以外の場合は、既定値 (value 型の default(value)) が格納されます。このパラメーターは初期化せずに渡されます。</param>
		/// <returns>key が見つかった場合は true。それ以外の場合は false。</returns>
		public bool TryGetValue(TKey key, out TValue value)
		{
			return _tree.TryGetValue(key, out value);
		}

		/// <summary>
		/// OrderedDictionary&lt;TKey, TValue&gt; 内の値を並び替えます。この操作にはValueTypeがIComparible&lt;ValueType&gt;を実装している必要があります。
		/// </summary>
		/// <exception cref="System.InvalidOperationException">処理中に、丸OrderedDictionaryが変更された場合。</exception>
		public void Sort()
		{
			// Only the list is reordered; the tree and KeyOrderedKeys keep key order, while
			// _version changes so open enumerators stop.
			_version++;
			_list.Sort(
				delegate(IKeyValuePair<TKey, TValue> x, IKeyValuePair<TKey, TValue> y)
				{
					// Each value is cast to IComparable<TValue> and compared with the other
					// entry's value.
					return (x.Value as IComparable<TValue>).CompareTo(y.Value);
				});
		}
		
		public void Sort(bool descending)
		{
			_version++;
			// order flips the sign of each comparison: when descending, a CompareTo result of 1
			// becomes -1, so larger values come first.
			int order = descending ? -1 : 1;
			_list.Sort(
				delegate(IKeyValuePair<TKey, TValue> x, IKeyValuePair<TKey, TValue> y)
				{
					return (x.Value as IComparable<TValue>).CompareTo(y.Value) * order;
				});
		}

		/// <summary>
		/// 要素を並び替えます。
		/// </summary>
		/// <param name="comparison">要素を比較するインスタンス。内部で使われるのはkeyではなくvalueです。</param>
		/// <exception cref="System.InvalidOperationException">処理中に、丸OrderedDictionaryが変更された場合。</exception>
		public void Sort(Comparison<IKeyValuePair<TKey, TValue>> comparison)
		{
			// Entries are passed whole, so the comparison can look at Key as well as Value.
			_version++;
			_list.Sort(comparison);
		}
		
		/// <summary>
		/// 要素群を比較して並び替えます。
		/// </summary>
		/// <param name="comparer">要素を比較するインスタンス。内部で使われるのはValue。</param>
		/// <exception cref="System.InvalidOperationException">処理中に、丸OrderedDictionaryが変更された場合。</exception>
		public void Sort(IComparer<IKeyValuePair<TKey, TValue>> comparer)
		{
			_version++;
			_list.Sort(comparer);
		}
		
		/// <summary>
		/// Sorts only count entries starting at index, so index 2 and count 3 reorders positions 2
		/// to 4; the range is checked by List.Sort.
		/// </summary>
		public void Sort(int index, int count, IComparer<IKeyValuePair<TKey, TValue>> comparer)
		{
			_version++;
			_list.Sort(index, count, comparer);
		}

		/// <summary>
		/// OrderedDictionary&lt;TKey, TValue&gt;のコピーを作成します。
		/// </summary>
		/// <returns>作成されたOrderedDictionary&lt;TKey, TValue&gt;のコピー。</returns>
		public OrderedDictionary<TKey, TValue> Clone()
		{
			// The copy is rebuilt through Add in list order, so it keeps the current ordering and
			// gets fresh entries and its own version counter; values are assigned, not
			// deep-copied.
			var ret = new OrderedDictionary<TKey,TValue>(_capacity, _keyComparer.IComparer);
			foreach (var item in _list)
				ret.Add(item.Key, item.Value);
			return ret;
		}


		/// <summary>
		/// 指定したキーのインデックスを返します。指定したキーが存在しない場合には-1を返します。
		/// </summary>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int IndexOfKey(TKey key)
		{
			// A null key is rejected here, so Remove throws on null instead of returning false.
			if (key == null)
				ThrowHelper.ArgumentNullException(0);

			int ret = -1;
			for (int i = 0; i < _list.Count; i++)
			{
				var item = _list[i];
				// A match means Compare returns zero under _keyComparer, the same comparer the
				// tree was built with, not a call to Equals.
				if (_keyComparer.Compare(item.Key, key) == 0)
				{
					ret = i;
					// Stops at the first match; the tree keeps keys unique, so there is at most
					// one.
					break;
				}
			}

			// Returns -1 when nothing matched, including when the dictionary is empty.
			return ret;
		}

		/// <summary>
		/// OrderedDictionaryを配列にコピーします。
		/// </summary>
		/// <param name="array">コピー先の配列。</param>
		/// <param name="index">コピー先の配列の開始インデックス。</param>
		/// <exception cref="System.ArgumentNullException">コピー先の配列がnull。</exception>
		/// <exception cref="System.ArgumentException">コピー先の配列が1次元でない。</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">オフセットがコピー先の配列の範囲外。</exception>
		/// <exception cref="VeldaNix.Exceptions.ArgumentSmallOfSizeException">OrderedDiectionaryがコピー先の配列に収まりきらない。</exception>
		private void CopyTo(KeyValuePair<TKey, TValue>[] array, int index)
		{
			// 例外チェック
			CopyToArrayCheck(array, index);

			// コピー
			int count = _list.Count;
			// Each entry becomes a new KeyValuePair, so later changes to the dictionary do not
			// show up in the array.
			for (int i = 0; i < count; i++)
				array[index++] = new KeyValuePair<TKey, TValue>(_list[i].Key, _list[i].Value);
		}

		/// <summary>
		/// NoInlining lets ThrowHelper name this method's parameters from its stack frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CopyTo(object[] array, int index)
		{
			CopyToArrayCheck(array, index);

			int count = _list.Count;
			// A covariant array, such as a string[] passed as object[], throws
			// ArrayTypeMismatchException on a store; the catch turns it into
			// ArgumentInvalidTypeException.
			try
			{
				for (int i = 0; i < count; i++)
					array[index++] = new KeyValuePair<TKey, TValue>(_list[i].Key, _list[i].Value);
			}
			catch (ArrayTypeMismatchException)
			{
				ThrowHelper.ArgumentInvalidTypeException(0);
			}
		}

		/// <summary>
		/// Used by every CopyTo here and in both view collections; NoInlining lets ThrowHelper name
		/// array or index, which are parameters 0 and 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CopyToArrayCheck(Array array, int index)
		{
			if (array == null) ThrowHelper.ArgumentNullException(0);
			if (array.Rank != 1) ThrowHelper.ArgumentInvalidTypeException(0);
			// index may equal the end of the array, which passes the next check only when there is
			// nothing to copy.
			if (index < 0 || index > array.GetLowerBound(0) + array.Length) ThrowHelper.ArgumentOutOfRangeException(1);
			// Checks for room: with Length 5, index 3 and 3 entries, 5 - 3 = 2 < 3, so it throws
			// before anything is written.
			if (array.Length - index < _list.Count) ThrowHelper.ArgumentSmallOfSizeException(0);
		}

		#region ICloneable メンバ
		/// <summary>
		/// Returns the typed Clone, so the result is a complete OrderedDictionary.
		/// </summary>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

		#region IXmlSerializable メンバ

		/// <summary>
		/// このメソッドは常にnullを返します。 この代わりに、System.Xml.Serialization.XmlSchemaProviderAttribute でディクショナリの XML シリアル化スキーマを指定できます。
		/// </summary>
		/// <returns>XmlSchema。</returns>
		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Expects the layout that WriteXml produces inside the wrapper element: Capacity, then
		/// KeyComparer, then zero or more Item elements, each holding Key and Value.
		/// </summary>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// An empty wrapper element has no content, so nothing is read.
			if (!reader.IsEmptyElement)
			{
				var keySerializer = new XmlSerializer(typeof(TKey));
				var valueSerializer = new XmlSerializer(typeof(TValue));
				// Moves from the wrapper start tag to its first child.
				reader.Read();

				// 容量の読み込み
				reader.ReadStartElement("Capacity");
				// Only the stored capacity changes; the list is not reallocated.
				this._capacity = (int)new XmlSerializer(typeof(int)).Deserialize(reader);
				reader.ReadEndElement();

				// キーの比較インスタンスの読み込み
				reader.MoveToContent();
				reader.ReadStartElement("KeyComparer");
				// Replaces _keyComparer, which IndexOfKey uses; the tree keeps the comparer it was
				// built with in the constructor.
				this._keyComparer = new XmlSerializer(typeof(KeyComparer<TKey>)).Deserialize(reader) as KeyComparer<TKey>;
				reader.ReadEndElement();

				// 要素を読み込む
				reader.MoveToContent();
				// Reading stops at the wrapper's end tag; the MoveToContent at the end of each
				// pass skips whitespace, so this test sees the next Item or that end tag.
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.ReadStartElement("Item");

					reader.ReadStartElement("Key");
					var key = (TKey)keySerializer.Deserialize(reader);
					reader.ReadEndElement();

					reader.ReadStartElement("Value");
					var value = (TValue)valueSerializer.Deserialize(reader);
					reader.ReadEndElement();

					// Items go through Add, so they are appended in document order and the tree
					// checks each key the same way as in code.
					Add(key, value);

					reader.ReadEndElement();

					reader.MoveToContent();
				}
				// Consumes the wrapper's end tag.
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Writes inside the wrapper element that XmlSerializer has already opened, in the order
		/// ReadXml reads back.
		/// </summary>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			// The serializers are built once and reused for every item.
			var keySerializer = new XmlSerializer(typeof(TKey));
			var valueSerializer = new XmlSerializer(typeof(TValue));

			// 容量
			writer.WriteStartElement("Capacity");
			new XmlSerializer(typeof(int)).Serialize(writer, _capacity);
			writer.WriteEndElement();

			// キーの比較インスタンス
			writer.WriteStartElement("KeyComparer");
			new XmlSerializer(typeof(KeyComparer<TKey>)).Serialize(writer, _keyComparer);
			writer.WriteEndElement();

			// 要素
			foreach (var item in _list)
			{
				// Items are written in list order, so a round trip keeps the insertion order.
				writer.WriteStartElement("Item");

				writer.WriteStartElement("Key");
				keySerializer.Serialize(writer, item.Key);
				writer.WriteEndElement();

				writer.WriteStartElement("Value");
				valueSerializer.Serialize(writer, item.Value);
                writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}

		#endregion

		#region IDictionary<TKey,TValue> メンバ

		/// <summary>
		/// Returns the same cached view as Keys.
		/// </summary>
		ICollection<TKey> IDictionary<TKey, TValue>.Keys
		{
			get
			{
				return Keys;
			}
		}

		/// <summary>
		/// Returns the same cached view as Values.
		/// </summary>
		ICollection<TValue> IDictionary<TKey, TValue>.Values
		{
			get
			{
				return Values;
			}
		}

		void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
		{
			Add(key, value);
		}

		#endregion

		#region ICollection<KeyValuePair<TKey,TValue>> メンバ

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		/// <summary>
		/// Removes by key alone; item.Value is not compared.
		/// </summary>
		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			return Remove(item.Key);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
		{
			// True only when the key exists and its value equals item.Value under default
			// equality.
			var p = _tree.Find(item.Key);
			return p != null && EqualityComparer<TValue>.Default.Equals(p.Value, item.Value);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index)
		{
			// Makes the same copy as the private CopyTo overload for KeyValuePair arrays.
			CopyToArrayCheck(array, index);

			int count = _list.Count;
			for (int i = 0; i < count; i++)
				array[index++] = new KeyValuePair<TKey, TValue>(_list[i].Key, _list[i].Value);
		}

		#endregion

		#region ICollection メンバ

		bool ICollection.IsSynchronized { get { return false; } }

		/// <summary>
		/// Locking uses the list's SyncRoot, and the key and value views return this same object.
		/// </summary>
		object ICollection.SyncRoot { get { return ((ICollection)_list).SyncRoot; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection.CopyTo(Array array, int index)
		{
			// Checks shape and room first, then dispatches on element type; any other array type,
			// such as int[], is rejected.
			CopyToArrayCheck(array, index);

			if (array is KeyValuePair<TKey, TValue>[])
				CopyTo((KeyValuePair<TKey, TValue>[])array, index);
			else if (array is object[])
				CopyTo((object[])array, index);
			else
				ThrowHelper.ArgumentInvalidTypeException(0);
		}

		#endregion

		#region IEnumerable<KeyValuePair<TKey,TValue>> メンバ

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IEnumerable メンバ

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion


		#region class Enumerator

		/// <summary>
		/// OrderedDictionary&lt;TKey, TValue&gt; の要素を反復処理する列挙子。
		/// </summary>
		[
			Serializable,
			DebuggerDisplay("Current = {Current}")
		]
		private sealed class Enumerator : IDictionaryEnumerator<TKey,TValue>
		{
			/// <summary>
			/// 列挙子がどの型を返すべきか決定する型
			/// </summary>
			public enum EnumeratorRetType
			{
				/// <summary>
				/// Decides what the non-generic Current hands back.
				/// </summary>
				DictionaryEntry,  // System.Collections.DictionaryEntry
				KeyValuePair,     // KeyValuePair
				IKeyValuePair     // IKeyValuePair
			};


			private OrderedDictionary<TKey, TValue> _dictionary;
			/// <summary>
			/// Captured once at construction; changes to the dictionary are detected through
			/// _version, not by comparing lists.
			/// </summary>
			private List<IKeyValuePair<TKey, TValue>> _list;
			private IKeyValuePair<TKey, TValue> _current;
			private int _index;
			private EnumeratorRetType _type;
			/// <summary>
			/// Copy of the dictionary's _version; MoveNext and Reset throw when the two differ.
			/// </summary>
			private int _version;


			public Enumerator(OrderedDictionary<TKey, TValue> dictionary, EnumeratorRetType type)
			{
				// 初期設定
				_dictionary = dictionary;
				_list = dictionary._list;
				_type = type;
				_version = dictionary._version;
				// The versions match at this point, so Reset only clears the position.
				Reset();
			}

			/// <summary>
			/// リソースを解放します。
			/// </summary>
			public void Dispose()
			{
				// Reset puts the position back to the start before the list reference is dropped.
				Reset();
				_list = null;
				GC.SuppressFinalize(this);
			}


			#region KeyValuePair実装
			/// <summary>
			/// 列挙子の現在の位置にある要素を取得します。
			/// </summary>
			public KeyValuePair<TKey, TValue> Current
			{
				get
				{
					// After MoveNext has returned false, _index is Count + 1, so reading Current
					// at that point throws.
					if (_index > _list.Count)
						ThrowHelper.InvalidOperationException();

					return new KeyValuePair<TKey, TValue>(_current.Key, _current.Value);
				}
			}

			/// <summary>
			/// 列挙子を、OrderedDictionary&lt;TKey, TValue&gt; の次の要素に進めます。
			/// </summary>
			/// <returns>列挙子が、コレクションの末尾を越えて次の位置に進もうとする場合は System.True。それ以外の場合は System.False。</returns>
			public bool MoveNext()
			{
				if (_version != _dictionary._version)
					ThrowHelper.InvalidOperationException();

				// Trace with 2 entries: calls return true (index 1, entry 0), then true (index 2,
				// entry 1), then false (index 3, _current null).
				if (_index < _list.Count)
					_current = _list[_index];
				else
					_current = null;

				_index++;
				// _index is now one past the entry just loaded, so this is true exactly when a
				// real entry was loaded.
				return _index <= _list.Count;
			}

			/// <summary>
			/// 列挙子をコレクションの最初としてその初期位置に設定します。
			/// </summary>
			public void Reset()
			{
				// A changed dictionary makes Reset throw as well.
				if (_version != _dictionary._version)
					ThrowHelper.InvalidOperationException();

				_current = null;
				_index = 0;
			}

			#endregion

			#region IDictionaryEnumerator実装
			/// <summary>
			/// KeyValuePairを反復処理します
			/// MoveNextメソッドを使って、_indexに最大値(コレクションのCount+1の値)が入っていない限り_indexの要素を返します
			/// _indexに最大値が入っている場合は例外を投げます
			/// </summary>
			IKeyValuePair<TKey, TValue> IDictionaryEnumerator<TKey, TValue>.Entry
			{
				get
				{
					if (_index > _list.Count)
						ThrowHelper.InvalidOperationException();

					// Returns the entry object itself, not a copy, so setting its Value here
					// changes the dictionary.
					return _current;
				}
			}

			/// <summary>
			/// 列挙子の現在の位置にある要素のキーを取得します。
			/// </summary>
			TKey IDictionaryEnumerator<TKey, TValue>.Key
			{
				get
				{
					if (_index > _list.Count)
						ThrowHelper.InvalidOperationException();

					return _current.Key;
				}
			}

			/// <summary>
			/// 列挙子の現在の位置にある要素の値を取得します。
			/// </summary>
			TValue IDictionaryEnumerator<TKey, TValue>.Value
			{
				get
				{
					if (_index > _list.Count)
						ThrowHelper.InvalidOperationException();

					return _current.Value;
				}
			}
			#endregion

			#region IEnumerator実装
			/// <summary>
			/// 列挙子のMoveNext
			/// </summary>
			bool IEnumerator.MoveNext()
			{
				return MoveNext();
			}

			/// <summary>
			/// 列挙子のReset
			/// </summary>
			void IEnumerator.Reset()
			{
				Reset();
			}

			/// <summary>
			/// 列挙子の現在の位置にある要素を取得します。
			/// </summary>
			object IEnumerator.Current
			{
				get
				{
					if (_index > _list.Count)
						ThrowHelper.InvalidOperationException();

					// _type is fixed at construction, and GetEnumerator always passes
					// KeyValuePair.
					switch (_type)
					{
						case EnumeratorRetType.DictionaryEntry:
							return new DictionaryEntry(_current.Key, _current.Value);

						case EnumeratorRetType.KeyValuePair:
							return new KeyValuePair<TKey, TValue>(_current.Key, _current.Value);

						case EnumeratorRetType.IKeyValuePair:
							return _current;

						default:
							return null; // 無いはず
					}
				}
			}
			#endregion
		}


		#endregion

		#region class KeyCollection

		/// <summary>
		/// OrderedDictionary&lt;TKey, TValue&gt; の要素のキーのコレクションを表します。
		/// </summary>
		[
			Serializable,
			DebuggerDisplay("Count = {Count}")
		]
		public sealed class KeyCollection : IKeyCollection<TKey>
		{
			/// <summary>
			/// The view holds only this reference, so every member reads the dictionary's current
			/// state.
			/// </summary>
			private OrderedDictionary<TKey, TValue> _dictionary;

			public KeyCollection(OrderedDictionary<TKey, TValue> dictionary)
			{
				_dictionary = dictionary;
			}

			/// <summary>
			/// リソースを解放します。
			/// </summary>
			public void Dispose()
			{
				_dictionary = null;
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// 指定したインデックスのキーを取得します。
			/// </summary>
			public TKey this[int index]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Same range rule as the dictionary: 0 to Count - 1.
					if (index >= _dictionary.Count || index < 0)
						ThrowHelper.ArgumentOutOfRangeException(0);
					// Returns the key at that insertion position.
					return _dictionary._list[index].Key;
				}
			}

			/// <summary>
			/// 所属するOrderedDictionary&lt;TKey, TValue&gt;に格納されている要素数を取得します。
			/// </summary>
			public int Count { get { return _dictionary.Count; } }

			/// <summary>
			/// 指定した配列に、他方の配列の要素をコピーします。
			/// </summary>
			public void CopyTo(TKey[] array, int index)
			{
				// Validation uses the dictionary's check, so the room test compares against its
				// entry count.
				_dictionary.CopyToArrayCheck(array, index);

				var list = _dictionary._list;
				int count = list.Count;
				for (int i = 0; i < count; i++)
					array[index++] = list[i].Key;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void CopyTo(object[] array, int index)
			{
				_dictionary.CopyToArrayCheck(array, index);

				var list = _dictionary._list;
				int count = list.Count;
				// A covariant array that cannot hold TKey raises ArrayTypeMismatchException, which
				// is reported as ArgumentInvalidTypeException.
				try
				{
					for (int i = 0; i < count; i++)
						array[index++] = list[i].Key;
				}
				catch (ArrayTypeMismatchException)
				{
					ThrowHelper.ArgumentInvalidTypeException(0);
				}
			}


			#region ICollection&lt;TKey&gt; メンバ

			/// <summary>
			/// ICollection&lt;T&gt;が読み取り専用であるか否かを示す値を取得します。
			/// </summary>
			bool ICollection<TKey>.IsReadOnly { get { return true; } }

			/// <summary>
			/// The view is read-only: Add, Remove and Clear all throw NotSupportedException.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			void ICollection<TKey>.Add(TKey item)
			{
				ThrowHelper.NotSupportedException();
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ICollection<TKey>.Remove(TKey item)
			{
				ThrowHelper.NotSupportedException();
				// Never reached, because ThrowHelper always throws; the method still needs a
				// return statement to compile.
				return false;
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			void ICollection<TKey>.Clear()
			{
				ThrowHelper.NotSupportedException();
			}

			bool ICollection<TKey>.Contains(TKey item)
			{
				// Uses the tree lookup rather than a scan of the list.
				return _dictionary.ContainsKey(item);
			}
			#endregion

			#region ICollection メンバ
			/// <summary>
			/// ICollectionへのアクセスが同期されているか否かを取得します。
			/// </summary>
			bool ICollection.IsSynchronized { get { return false; } }

			/// <summary>
			/// ICollectionへのアクセスを同期するために使用できるオブジェクトを取得します。
			/// </summary>
			object ICollection.SyncRoot { get { return ((ICollection)_dictionary).SyncRoot; } }

			/// <summary>
			/// 指定した配列に、OrderedDictionaryが持つキーの配列をコピーします。
			/// </summary>
			/// <param name="array">コピー先の配列。</param>
			/// <param name="index">コピー先の配列の開始インデックス。</param>
			/// <exception cref="System.ArgumentNullException">コピー先の配列がnull。</exception>
			/// <exception cref="System.ArgumentException">コピー先の配列が1次元でない。</exception>
			/// <exception cref="System.ArgumentOutOfRangeException">オフセットがコピー先の配列の範囲外。</exception>
			/// <exception cref="VeldaNix.Exceptions.ArgumentSmallOfSizeException">OrderedDiectionaryがコピー先の配列に収まりきらない。</exception>
			/// <exception cref="VeldaNix.Exceptions.ArgumentInvalidTypeException">src が割り当て可能な要素の型に種類ではなく、コピー先配列の型が正しくない。</exception>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void ICollection.CopyTo(Array array, int index)
			{
				_dictionary.CopyToArrayCheck(array, index);

				// Dispatches on element type after the shared check; any other array type is
				// rejected.
				if (array is TKey[])
					CopyTo((TKey[])array, index);
				else if (array is object[])
					CopyTo((object[])array, index);
				else
					ThrowHelper.ArgumentInvalidTypeException(0);
			}
			#endregion

			#region IEnumerable<TKey> メンバ
			/// <summary>
			/// KeyCollectionのEnumeratorを作成します。
			/// </summary>
			/// <returns>KeyCollectionのEnumerator。</returns>
			IEnumerator<TKey> IEnumerable<TKey>.GetEnumerator()
			{
				// Returned through the interface, so the struct enumerator is boxed.
				return new Enumerator(_dictionary);
			}
			#endregion

			#region IEnumerable メンバ
			/// <summary>
			/// Enumeratorを作成します。
			/// </summary>
			/// <returns>OrderedDictionaryのEnumerator。</returns>
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new Enumerator(_dictionary);
			}
			#endregion


			#region struct Enumerator
			/// <summary>
			/// KeyCollection の要素を反復処理します。
			/// </summary>
			[
				Serializable,
				DebuggerDisplay("Current = {Current}")
			]
			public struct Enumerator : IEnumerator<TKey>
			{
				private OrderedDictionary<TKey, TValue> _dictionary;
				private List<IKeyValuePair<TKey, TValue>> _list;
				private TKey _current;
				private int _index;
				private int _version;

				public Enumerator(OrderedDictionary<TKey, TValue> dictionary)
				{
					// 初期化
					_dictionary = dictionary;
					// The list and version are captured now, and the struct compares versions on
					// each step.
					_list = dictionary._list;
					_current = default(TKey);
					_index = 0;
					_version = dictionary._version;
				}

				/// <summary>
				/// リソースを解放します。
				/// </summary>
				public void Dispose()
				{
					Reset();
					_list = null;
					GC.SuppressFinalize(this);
				}


				/// <summary>
				/// 列挙子の現在の位置にあるキーを取得します。
				/// </summary>
				public TKey Current
				{
					get
					{
						// Throws only after MoveNext has gone past the end, when _index is Count +
						// 1.
						if (_index > _list.Count)
							ThrowHelper.InvalidOperationException();
						return _current;
					}
				}


				/// <summary>
				/// 列挙子を、OrderedDictionary&lt;TKey, TValue&gt; の次の要素に進めます。
				/// </summary>
				/// <returns>列挙子が、コレクションの末尾を越えて次の位置に進もうとする場合は System.True。それ以外の場合は System.False。</returns>
				public bool MoveNext()
				{
					if (_version != _dictionary._version)
						ThrowHelper.InvalidOperationException();

					// Steps the same way as the dictionary enumerator: with 1 entry, MoveNext
					// returns true with that key, then false with default(TKey).
					if (_index < _list.Count)
						_current = _list[_index].Key;
					else
						_current = default(TKey);

					_index++;
					return _index <= _list.Count;
				}

				/// <summary>
				/// 列挙子をコレクションの最初としてその初期位置に設定します。
				/// </summary>
				public void Reset()
				{
					// A dictionary changed since construction makes Reset throw.
					if (_version != _dictionary._version)
						ThrowHelper.InvalidOperationException();

					_current = default(TKey);
					_index = 0;
				}

				/// <summary>
				/// 列挙子の現在の位置にあるキーを取得します。
				/// </summary>
				object IEnumerator.Current { get { return Current; } }
			}
			#endregion
		}

		#endregion

		#region class ValueCollection

		/// <summary>
		/// OrderedDictionary&lt;TKey, TValue&gt; の要素の値のコレクションを表します。
		/// </summary>
		[
			Serializable,
			DebuggerDisplay("Count = {Count}")
		]
		public sealed class ValueCollection : IValueCollection<TValue>
		{
			/// <summary>
			/// The view holds only this reference, so every member reads the dictionary's current
			/// state.
			/// </summary>
			private OrderedDictionary<TKey, TValue> _dictionary;

			public ValueCollection(OrderedDictionary<TKey, TValue> dictionary)
			{
				_dictionary = dictionary;
			}

			/// <summary>
			/// リソースを解放します。
			/// </summary>
			public void Dispose()
			{
				_dictionary = null;
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// 指定したのインデックスの値を取得します。
			/// </summary>
			public TValue this[int index]
			{
				// Delegates to the dictionary's positional indexer, which does the range check;
				// setting does not change _version.
				get { return _dictionary[index]; }
				set { _dictionary[index] = value; }
			}

			/// <summary>
			/// 所属するOrderedDictionary&lt;TKey, TValue&gt;に格納されている要素数を取得します。
			/// </summary>
			public int Count { get { return _dictionary.Count; } }

			/// <summary>
			/// 指定した配列に、他方の配列の要素をコピーします。
			/// </summary>
			public void CopyTo(TValue[] array, int index)
			{
				// Validation uses the dictionary's check, so the room test compares against its
				// entry count.
				_dictionary.CopyToArrayCheck(array, index);

				var list = _dictionary._list;
				int count = list.Count;
				for (int i = 0; i < count; i++)
					array[index++] = list[i].Value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void CopyTo(object[] array, int index)
			{
				_dictionary.CopyToArrayCheck(array, index);

				var list = _dictionary._list;
				int count = list.Count;
				// A covariant array that cannot hold TValue raises ArrayTypeMismatchException,
				// which is reported as ArgumentInvalidTypeException.
				try
				{
					for (int i = 0; i < count; i++)
						array[index++] = list[i].Value;
				}
				catch (ArrayTypeMismatchException)
				{
					ThrowHelper.ArgumentInvalidTypeException(0);
				}
			}


			#region ICollection&lt;TValue&gt; メンバ

			/// <summary>
			/// ICollection&lt;T&gt;が読み取り専用であるか否かを示す値を取得します。
			/// </summary>
			bool ICollection<TValue>.IsReadOnly { get { return true; } }

			/// <summary>
			/// The view is read-only: Add, Remove and Clear all throw NotSupportedException.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			void ICollection<TValue>.Add(TValue item)
			{
				ThrowHelper.NotSupportedException();
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			bool ICollection<TValue>.Remove(TValue item)
			{
				ThrowHelper.NotSupportedException();
				// Never reached, because ThrowHelper always throws; the method still needs a
				// return statement to compile.
				return false;
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			void ICollection<TValue>.Clear()
			{
				ThrowHelper.NotSupportedException();
			}

			bool ICollection<TValue>.Contains(TValue item)
			{
				// A linear scan through ContainsValue, unlike the key view's tree lookup.
				return _dictionary.ContainsValue(item);
			}
			#endregion
			#region ICollection メンバ
			/// <summary>
			/// ICollectionへのアクセスが同期されているか否かを取得します。
			/// </summary>
			bool ICollection.IsSynchronized { get { return false; } }

			/// <summary>
			/// ICollectionへのアクセスを同期するために使用できるオブジェクトを取得します。
			/// </summary>
			object ICollection.SyncRoot { get { return ((ICollection)_dictionary).SyncRoot; } }

			/// <summary>
			/// 指定した配列に、OrderedDictionaryが持つ値の配列をコピーします。
			/// </summary>
			/// <param name="array">コピー先の配列。</param>
			/// <param name="index">コピー先の配列の開始インデックス。</param>
			/// <exception cref="System.ArgumentNullException">コピー先の配列がnull。</exception>
			/// <exception cref="System.ArgumentException">コピー先の配列が1次元でない。</exception>
			/// <exception cref="System.ArgumentOutOfRangeException">オフセットがコピー先の配列の範囲外。</exception>
			/// <exception cref="VeldaNix.Exceptions.ArgumentSmallOfSizeException">OrderedDiectionaryがコピー先の配列に収まりきらない。</exception>
			/// <exception cref="VeldaNix.Exceptions.ArgumentInvalidTypeException">src が割り当て可能な要素の型に種類ではなく、コピー先配列の型が正しくない。</exception>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void ICollection.CopyTo(Array array, int index)
			{
				_dictionary.CopyToArrayCheck(array, index);

				// Dispatches on element type after the shared check; any other array type is
				// rejected.
				if (array is TValue[])
					CopyTo((TValue[])array, index);
				else if (array is object[])
					CopyTo((object[])array, index);
				else
					ThrowHelper.ArgumentInvalidTypeException(0);
			}
			#endregion

			#region IEnumerable&lt;TValue&gt; メンバ
			/// <summary>
			/// ValueCollectionのEnumeratorを作成します。
			/// </summary>
			/// <returns>ValueCollectionのEnumerator。</returns>
			IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
			{
				// Returned through the interface, so the struct enumerator is boxed.
				return new Enumerator(_dictionary);
			}
			#endregion

			#region IEnumerable メンバ
			/// <summary>
			/// Enumeratorを作成します。
			/// </summary>
			/// <returns>Valueのの列挙子。</returns>
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new Enumerator(_dictionary);
			}
			#endregion


			#region struct Enumerator
			/// <summary>
			/// ValueCollection の要素を反復処理します。
			/// </summary>
			[
				Serializable,
				DebuggerDisplay("Current = {Current}")
			]
			public struct Enumerator : IEnumerator<TValue>
			{
				private OrderedDictionary<TKey, TValue> _dictionary;
				private List<IKeyValuePair<TKey, TValue>> _list;
				private TValue _current;
				private int _index;
				private int _version;

				public Enumerator(OrderedDictionary<TKey, TValue> dictionary)
				{
					_dictionary = dictionary;
					_list = dictionary._list;
					_current = default(TValue);
					_index = 0;
					// Copy of the dictionary's version, checked by MoveNext and Reset.
					_version = dictionary._version;
				}

				/// <summary>
				/// リソースを解放します。
				/// </summary>
				public void Dispose()
				{
					Reset();
					_list = null;
					GC.SuppressFinalize(this);
				}


				/// <summary>
				/// 列挙子の現在の位置にある値を取得します。
				/// </summary>
				public TValue Current
				{
					get
					{
						// Throws only after MoveNext has gone past the end, when _index is Count +
						// 1.
						if (_index > _list.Count)
							ThrowHelper.InvalidOperationException();
						return _current;
					}
				}

				/// <summary>
				/// 列挙子を、OrderedDictionary&lt;TKey, TValue&gt; の次の要素に進めます。
				/// </summary>
				/// <returns>列挙子が、コレクションの末尾を越えて次の位置に進もうとする場合は System.True。それ以外の場合は System.False。</returns>
				public bool MoveNext()
				{
					if (_version != _dictionary._version)
						ThrowHelper.InvalidOperationException();

					// With 1 entry, MoveNext returns true with that value, then false with
					// default(TValue).
					if (_index < _list.Count)
						_current = _list[_index].Value;
					else
						_current = default(TValue);

					_index++;
					return _index <= _list.Count;
				}

				/// <summary>
				/// 列挙子をコレクションの最初としてその初期位置に設定します。
				/// </summary>
				public void Reset()
				{
					// A dictionary changed since construction makes Reset throw.
					if (_version != _dictionary._version)
						ThrowHelper.InvalidOperationException();

					_current = default(TValue);
					_index = 0;
				}

				/// <summary>
				/// 列挙子の現在の値を取得します。
				/// </summary>
				object IEnumerator.Current { get { return Current; } }
			}
			#endregion
		}

		#endregion
	}
}

/*
 * Keeps entries sorted by a comparer in a red-black tree whose nodes are themselves the entries
 * handed out by Add and Find. Add walks down from the root, hangs a red leaf and lets AddFixup
 * repair colors with rotations. Remove unlinks the node with Transplant and calls RemoveFixup when
 * a black node left its place. Rotate and Transplant keep every Parent link and _root in step, and
 * both fixups rely on that. The tree keeps no count, so Keys and Values rebuild their lists by an
 * in-order walk on each access.
 */
using System;
using System.Collections.Generic;

namespace VeldaNix.Collections
{
	/// <summary>
	/// キーの順序で要素を保持する赤黒木です。
	/// </summary>
	[Serializable]
	internal sealed class RedBlackTree<TKey, TValue>
	{
		/// <summary>
		/// This comparer also decides key equality: a Compare result of 0 counts as the same key,
		/// so a case-insensitive comparer makes "a" and "A" one key.
		/// </summary>
		private IComparer<TKey> _comparer; // キーの比較子。
		private Node _root; // 根の節。


		/// <summary>
		/// 指定した比較子で、RedBlackTree&lt;TKey, TValue&gt;クラスの新しいインスタンスを初期化します。
		/// </summary>
		public RedBlackTree(IComparer<TKey> comparer)
		{
			_comparer = comparer;
		}


		/// <summary>
		/// 指定したキーに関連付けられている値を取得します。
		/// </summary>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">指定したキーが存在しない場合</exception>
		public TValue this[TKey key]
		{
			get
			{
				var p = FindNode(key);
				if (p == null)
					ThrowHelper.KeyNotFoundException();
				return p.Value;
			}
		}

		/// <summary>
		/// キーの順序のキーのコレクションを取得します。
		/// </summary>
		public ICollection<TKey> Keys { get { return InOrder().ConvertAll(p => p.Key).AsReadOnly(); } }

		/// <summary>
		/// キーの順序の値のコレクションを取得します。
		/// </summary>
		public ICollection<TValue> Values { get { return InOrder().ConvertAll(p => p.Value).AsReadOnly(); } }


		/// <summary>
		/// 指定したキーと値を追加します。
		/// </summary>
		/// <returns>追加された要素。</returns>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		/// <exception cref="VeldaNix.Exceptions.KeyConflictException">指定した key の要素が既に存在する場合</exception>
		public IKeyValuePair<TKey, TValue> Add(TKey key, TValue value)
		{
			if (key == null)
				ThrowHelper.ArgumentNullException("key");

			Node parent = null;
			var p = _root;
			// After the loop, c holds the last comparison, which tells on which side of parent the
			// new leaf goes.
			int c = 0;
			while (p != null)
			{
				c = _comparer.Compare(key, p.Key);
				// This throws before anything is linked, so a duplicate key leaves the tree
				// unchanged.
				if (c == 0)
					ThrowHelper.KeyConflictException();
				parent = p;
				p = c < 0 ? p.Left : p.Right;
			}

			// A red leaf keeps every path's black count, so only a red-under-red conflict can
			// arise, and AddFixup repairs that.
			var node = new Node(key, value) { Parent = parent, IsRed = true };
			if (parent == null)
				_root = node;
			else if (c < 0)
				parent.Left = node;
			else
				parent.Right = node;

			AddFixup(node);
			return node;
		}

		/// <summary>
		/// 指定したキーの要素を返します。存在しない場合にはnullを返します。
		/// </summary>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		public IKeyValuePair<TKey, TValue> Find(TKey key)
		{
			return FindNode(key);
		}

		/// <summary>
		/// 指定したキーが存在するかどうかを示す値を返します。
		/// </summary>
		/// <exception cref="System.ArgumentNullException">keyがnull参照の場合</exception>
		public bool ContainsKey(TKey key)
		{
			return FindNode(key) != null;
		}

		/// <summary>
		/// 指定したキーに関連付けられている値を取得します。
		/// </summary>
		/// <returns>key が見つかった場合は true。それ以外の場合は false。</returns>
		public bool TryGetValue(TKey key, out TValue value)
		{
			var p = FindNode(key);
			value = p == null ? default(TValue) : p.Value;
			return p != null;
		}

		/// <summary>
		/// 指定したキーの要素を削除します。
		/// </summary>
		/// <returns>削除に成功した場合は true。キーが見つからなかった場合は false。</returns>
		public bool Remove(TKey key)
		{
			var z = FindNode(key);
			if (z == null)
				return false;

			// 子を2つ持つ節は、値を写さずに後継の節そのものを z の位置へ移す。
			// 同じ節が OrderedDictionary の挿入順序のリストにも入っているため。
			Node x, xParent;
			// This tracks the color that actually leaves its position, because removing a red node
			// keeps the black heights and needs no fixup.
			bool removedRed = z.IsRed;
			if (z.Left == null)
			{
				x = z.Right;
				xParent = z.Parent;
				Transplant(z, z.Right);
			}
			else if (z.Right == null)
			{
				x = z.Left;
				xParent = z.Parent;
				Transplant(z, z.Left);
			}
			else
			{
				var y = z.Right;
				while (y.Left != null)
					y = y.Left;
				// The successor leaves its own spot and takes z's color, so the color lost from
				// the tree is y's.
				removedRed = y.IsRed;
				x = y.Right;
				// x may be null, so its parent is tracked separately; when y is z's own right
				// child, x stays under y.
				if (y.Parent == z)
					xParent = y;
				else
				{
					xParent = y.Parent;
					Transplant(y, y.Right);
					y.Right = z.Right;
					y.Right.Parent = y;
				}
				Transplant(z, y);
				y.Left = z.Left;
				y.Left.Parent = y;
				y.IsRed = z.IsRed;
			}

			if (!removedRed)
				RemoveFixup(x, xParent);
			return true;
		}

		/// <summary>
		/// すべての要素を削除します。
		/// </summary>
		public void Clear()
		{
			_root = null;
		}


		/// <summary>
		/// 指定したキーの節を返します。存在しない場合にはnullを返します。
		/// </summary>
		private Node FindNode(TKey key)
		{
			if (key == null)
				ThrowHelper.ArgumentNullException("key");

			var p = _root;
			while (p != null)
			{
				int c = _comparer.Compare(key, p.Key);
				if (c == 0)
					break;
				p = c < 0 ? p.Left : p.Right;
			}
			return p;
		}

		/// <summary>
		/// キーの順序で全ての節を返します。
		/// </summary>
		private List<Node> InOrder()
		{
			var ret = new List<Node>();
			var stack = new Stack<Node>();
			var p = _root;
			while (p != null || stack.Count > 0)
			{
				// Push the left spine, take the smallest pending node, then continue in its right
				// subtree; the stack never holds more nodes than the tree height.
				for (; p != null; p = p.Left)
					stack.Push(p);
				p = stack.Pop();
				ret.Add(p);
				p = p.Right;
			}
			return ret;
		}

		/// <summary>
		/// 追加した赤い節から、赤が続かないように色を塗り替えて回転します。
		/// </summary>
		private void AddFixup(Node node)
		{
			while (IsRed(node.Parent))
			{
				var parent = node.Parent;
				var grand = parent.Parent; // 親が赤なので根ではない。
				bool left = parent == grand.Left;
				var uncle = left ? grand.Right : grand.Left;
				// With a red uncle, recolor and move the conflict up to the grandparent, which may
				// now be red under a red parent.
				if (IsRed(uncle))
				{
					parent.IsRed = false;
					uncle.IsRed = false;
					grand.IsRed = true;
					node = grand;
					continue;
				}

				// 内側の孫なら、先に親で回して外側に揃える。
				if (node == (left ? parent.Right : parent.Left))
				{
					Rotate(parent, left);
					parent = node;
				}
				// Rotating the grandparent away from the parent's side makes parent the subtree
				// root, and painting it black and grand red restores both rules.
				Rotate(grand, !left);
				parent.IsRed = false;
				grand.IsRed = true;
				break;
			}
			_root.IsRed = false;
		}

		/// <summary>
		/// 黒い節を取り除いた後、x の側に足りない黒を補います。
		/// </summary>
		private void RemoveFixup(Node x, Node parent)
		{
			// x carries one missing black, and the loop ends when x is red (it is painted black
			// below) or when x is the root.
			while (x != _root && !IsRed(x))
			{
				bool left = x == parent.Left;
				var w = left ? parent.Right : parent.Left; // 兄弟。黒の高さから null ではない。
				// A red sibling is rotated above parent so that the new sibling is black, which
				// lets the cases below apply.
				if (w.IsRed)
				{
					w.IsRed = false;
					parent.IsRed = true;
					Rotate(parent, left);
					w = left ? parent.Right : parent.Left;
				}

				var near = left ? w.Left : w.Right;
				var far = left ? w.Right : w.Left;
				// When both nephews are black, making w red evens the two sides, and the shortfall
				// moves up to parent.
				if (!IsRed(near) && !IsRed(far))
				{
					w.IsRed = true;
					x = parent;
					parent = x.Parent;
					continue;
				}

				// When near is red and far is black, rotating at w brings near up as the sibling,
				// with the old w as its red far child.
				if (!IsRed(far))
				{
					near.IsRed = false;
					w.IsRed = true;
					Rotate(w, !left);
					far = w;
					w = near;
				}
				// When the far nephew is red, rotating at parent adds one black on x's side, and
				// setting x to the root ends the loop.
				w.IsRed = parent.IsRed;
				parent.IsRed = false;
				far.IsRed = false;
				Rotate(parent, left);
				x = _root;
			}
			if (x != null)
				x.IsRed = false;
		}

		private static bool IsRed(Node node)
		{
			return node != null && node.IsRed;
		}

		private void Rotate(Node node, bool left)
		{
			if (left)
				RotateLeft(node);
			else
				RotateRight(node);
		}

		private void RotateLeft(Node x)
		{
			var y = x.Right;
			x.Right = y.Left;
			if (y.Left != null)
				y.Left.Parent = x;
			Transplant(x, y);
			y.Left = x;
			x.Parent = y;
		}

		private void RotateRight(Node x)
		{
			var y = x.Left;
			x.Left = y.Right;
			if (y.Right != null)
				y.Right.Parent = x;
			Transplant(x, y);
			y.Right = x;
			x.Parent = y;
		}

		/// <summary>
		/// u の位置に v を付け替えます。
		/// </summary>
		private void Transplant(Node u, Node v)
		{
			if (u.Parent == null)
				_root = v;
			else if (u == u.Parent.Left)
				u.Parent.Left = v;
			else
				u.Parent.Right = v;
			if (v != null)
				v.Parent = u.Parent;
		}


		#region class Node
		/// <summary>
		/// 赤黒木の節です。OrderedDictionary の挿入順序のリストと共有される要素でもあります。
		/// </summary>
		[Serializable]
		private sealed class Node : IKeyValuePair<TKey, TValue>
		{
			public Node(TKey key, TValue value)
			{
				Key = key;
				Value = value;
			}

			/// <summary>
			/// The key cannot change after construction because the node's place in the tree
			/// depends on it; Value can change because it takes no part in ordering.
			/// </summary>
			public TKey Key { get; private set; }
			public TValue Value { get; set; }
			public Node Left { get; set; }
			public Node Right { get; set; }
			public Node Parent { get; set; }
			public bool IsRed { get; set; }
		}
		#endregion
	}
}

/*
 * Holds the child ShellItem entries of one owning ShellItem in an ArrayList and finds them by
 * position, by display text or by relative PIDL. Text lookups ignore case and PIDL lookups compare
 * pointer values. Both scan in order and stop at the first match, so later duplicates are never
 * reached. Adding and removing are internal, while reading, searching and sorting are public.
 */
using System;
using System.Collections;

namespace TelbeLia.Controls.FileBrowser
{
	internal class ShellItemCollection : IEnumerable
	{
		private ArrayList items;
		private ShellItem shellItem;

		#region Constructors

		public ShellItemCollection(ShellItem shellItem)
		{
			this.shellItem = shellItem;
			items = new ArrayList();
		}
		#endregion

		#region Public Properties/Methods

		/// <summary>
		/// The ShellItem to which this ShellItemCollection belongs.
		/// </summary>
		public ShellItem ShellItem
		{
			get { return this.shellItem; }
		}

		/// <summary>
		/// The number of items contained withing this collection.
		/// </summary>
		public int Count
		{
			get{return items.Count;}
		}

		/// <summary>
		/// Sorts the collection.
		/// </summary>
		public void Sort()
		{
			// ArrayList.Sort uses the default comparer, so the items' own comparison decides the
			// order, and it throws if the items cannot be compared.
			items.Sort();
		}

		#endregion

		#region Internal/Private Properties/Methods

		internal int Capacity
		{
			get{return items.Capacity;}
			set{items.Capacity = value;}
		}

		internal int Add(ShellItem value)
		{
			return items.Add(value);
		}

		internal void Clear()
		{
			items.Clear();
		}

		public bool Contains(ShellItem value)
		{
			return items.Contains(value);
		}

		public bool Contains(string name)
		{
			foreach(ShellItem o in this)
			{
				// The third argument true makes the comparison ignore case, so "Docs" matches
				// "docs".
				if(String.Compare(o.Text, name, true) == 0)
					return true;
			}
			return false;
		}

		public bool Contains(IntPtr pidl)
		{
			foreach(ShellItem o in this)
			{
				// Compares the stored relative PIDL handle with the given one by pointer value,
				// not by the contents it points to.
				if(o.PIDLRel.Equals(pidl))
					return true;
			}
			return false;
		}

		public int IndexOf(ShellItem value)
		{
			return items.IndexOf(value);
		}

		public int IndexOf(string name)
		{
			for(int i=0; i < items.Count; i++)
			{
				if(String.Compare(this[i].Text , name, true) == 0)
					return i;
			}
			return -1;
		}

		public int IndexOf(IntPtr pidl)
		{
			for(int i=0; i < items.Count; i++)
			{
				if(this[i].PIDLRel.Equals(pidl))
					return i;
			}
			return -1;
		}

		internal void Insert(int index, ShellItem value)
		{
			items.Insert(index, value);
		}

		public bool IsFixedSize
		{
			get{return items.IsFixedSize;}
		}

		public bool IsReadOnly
		{
			get{return items.IsReadOnly;}
		}

		internal void Remove(ShellItem value)
		{
			items.Remove(value);
		}

		internal void Remove(string name)
		{
			int index;

			// Only the first item whose text matches is removed; when nothing matches, the
			// collection is left unchanged.
			if((index = this.IndexOf(name)) > -1)
				this.RemoveAt(index);
		}

		internal void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		#endregion

		#region ShellItemCollection default Indexer

		public ShellItem this[int index]
		{
			get
			{
                // An out-of-range index yields null instead of an exception, so callers can probe
                // past Count; the setter below still throws.
                try
                {

                    return (ShellItem)items[index];
                }
                catch(ArgumentOutOfRangeException)
                {
                    return null;
                }
			}
			set{items[index] = value;}
		}

		public ShellItem this[string name]
		{
			get
			{
				int index;
				if((index = this.IndexOf(name)) > -1)
					return (ShellItem)items[index];
				else
					return null;
			}
			set
			{
				int index;
				// When no item has this name, the assignment is silently dropped rather than
				// appended.
				if((index = this.IndexOf(name)) > -1)
					items[index] = value;
			}
		}

		public ShellItem this[IntPtr pidl]
		{
			get
			{
				int index;
				if((index = this.IndexOf(pidl)) > -1)
					return (ShellItem)items[index];
				else
					return null;
			}
			set
			{
				int index;
				if((index = this.IndexOf(pidl)) > -1)
					items[index] = value;
			}
		}


		#endregion

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

	}
}

/*
 * Keeps an ordered list of id/name pairs in an ArrayList, addressed by position. Callers read or
 * change each field of an entry through the paired ID and Name overloads.
 */
namespace TelbeLia.Database
{
	using System;
	using System.Collections;

	/// <summary>
	/// Summary description for NameIDList.
	/// </summary>
	public class NameIDList
	{
		private ArrayList m_list = new ArrayList();

		class NameIDItem
		{
			public long m_id;
			public string m_name;
		}

		public NameIDList()
		{
		}

		public void Clear()
		{
			m_list.Clear();
		}

		public int AddItem(long id, string name)
		{
			// Appends the pair and returns its index, which is the count before the call.
			return InsertItem(m_list.Count, id, name);
		}

		/// <summary>
		/// The index must be between 0 and Count inclusive; entries at and after it shift up by
		/// one, and the same index is returned.
		/// </summary>
		public int InsertItem(int index, long id, string name)
		{
			NameIDItem item = new NameIDItem();
			item.m_id = id;
			item.m_name = name;

			m_list.Insert(index, item);

			return index;
		}

		public void RemoveItem(int index)
		{
			m_list.RemoveAt(index);
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		public long ID(int index)
		{
			NameIDItem item = (NameIDItem) m_list[index];
			return item.m_id;
		}

		public string Name(int index)
		{
			NameIDItem item = (NameIDItem) m_list[index];
			return item.m_name;
		}

		public void ID(int index, long id)
		{
			NameIDItem item = (NameIDItem) m_list[index];
			item.m_id = id;
		}

		public void Name(int index, string name)
		{
			NameIDItem item = (NameIDItem) m_list[index];
			item.m_name = name;
		}
	}
}

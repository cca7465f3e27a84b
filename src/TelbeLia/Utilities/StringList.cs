/*
 * Extends ArrayList with string lookups: counting equal items, and privately adding a string only
 * when no equal one exists.
 */
using System.Collections;

namespace TelbeLia.Utilities
{
	public class StringList: ArrayList
	{
		private bool Exist(string str)
		{
			for (int i = 0;i<Count;i++)
				if ((string)this[i] == str)
					return true;
			return false;
		}

		private void AddUnique (string str)
		{
			if (Exist(str)) 
				return;
			Add(str);
		}

		public int CountStr (string str)
		{
			int c = 0;
			// Scans every item by value, so each duplicate counts; a non-string item makes the
			// cast throw.
			for (int i  = 0; i<Count; i++)
				if ((string)this[i] == str)
					c++;
			return c;
		}

	}
}

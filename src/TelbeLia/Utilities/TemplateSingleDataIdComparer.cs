/*
 * Orders TemplateSingleData objects by ascending ID. Any other object type makes the cast throw
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using TelbeLia.Objects;
using System.Windows.Forms;
using System.Collections;

namespace TelbeLia.Utilities
{
	public class TemplateSingleDataIdComparer : IComparer
	{
		private long GetId(object x)
		{
			return ((TemplateSingleData)x).ID;
		}

		#region IComparer Members

		public int Compare(object x, object y)
		{
			return GetId(x).CompareTo(GetId(y));
		}

		#endregion
	}

}

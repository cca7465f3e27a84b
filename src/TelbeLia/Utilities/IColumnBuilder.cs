/*
 * Defines a single hook that adds columns to a given ListView.
 */
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public interface IColumnBuilder
	{
		void BuildColumns(ListView ListView);
	}
}

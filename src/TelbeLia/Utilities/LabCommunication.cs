/*
 * Declares a public class that has no members and holds no state.
 */
using TelbeLia.Database;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TelbeLia.Utilities
{
	public class LabCommunication
	{
	}
}

/*
 * Holds a selection's horizontal alignment, text colour and back colour as plain get/set values.
 * Until the three-argument constructor or the setters replace them, the defaults are left
 * alignment, black text and a white background.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
	internal class RichTextProperties  
	{
		#region Private Fields
		private HorizontalAlignment m_CurrentAlignment  = HorizontalAlignment.Left;
		private Color m_SelectionColor = Color.Black;
		private Color m_SelectionBackColor = Color.White;
		#endregion
		#region Public Properties
		public HorizontalAlignment SelectionAlignment
		{
			get
			{
				return m_CurrentAlignment;
			}
			set
			{
				m_CurrentAlignment = value;
		}
		}
		public Color SelectionColor
		{
			get
			{
				return m_SelectionColor;
			}
			set
			{
				m_SelectionColor = value;
			}
		}
		public Color SelectionBackColor
		{
			get
			{
				return m_SelectionBackColor;
			}
			set
			{
				m_SelectionBackColor = value;
		}
		}
		#endregion
		#region Ctor
		public RichTextProperties()
		{
		}
		/// <summary>
		/// Copies the three values unchanged with no checks, so Color.Empty or any alignment value
		/// is stored as given.
		/// </summary>
		public RichTextProperties(HorizontalAlignment allignment,Color TextColor,Color BackColor)
		{
			m_CurrentAlignment = allignment;
			m_SelectionColor = TextColor;
			m_SelectionBackColor = BackColor;
		}
		#endregion
	}
}

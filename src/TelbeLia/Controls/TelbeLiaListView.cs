/*
 * Offers the property set of an image list view, but every getter returns a fixed value
 * (Color.Empty, zero or a new empty ArrayList) and every setter discards its value, so nothing
 * assigned is kept or drawn. Clear does nothing either.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace TelbeLia.Controls
{
    public class TelbeLiaListView : Control
    {
        public Color FrameColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
            }
        }

        public Color SelBgColor
        {
            set
            {
            }
            get
            {
                return Color.Empty;
            }
        }

        public Color TextColor
        {
            set
            {
            }
            get
            {
                return Color.Empty;
            }
        }

        public Color SelectedTextColor
        {
            set
            {
            }
            get
            {
                return Color.Empty;
            }
        }


        public Color SelColor
        {
            set
            {
            }
            get
            {
                return Color.Empty;
            }
        }

        public int Rows
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        public int Cols
        {
            set
            {
            }
            get
            {
                return 0;
            }

        }

        /// <summary>
        /// Can be assigned, yet the getter returns 0 whatever was set.
        /// </summary>
        public int Count
        {
            set
            {
            }
            get
            {
                return 0;
            }

        }


        public int ImageCount
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }


        public int YSpace
        {
            set
            {
            }
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Each read builds a new empty ArrayList, so items added to the returned list are not
        /// stored and two reads give different instances.
        /// </summary>
        public ArrayList SelectedItems
        {
            set
            {
            }
            get
            {
                return new ArrayList();
            }
        }

        public void Clear()
        {
        }
    }
}

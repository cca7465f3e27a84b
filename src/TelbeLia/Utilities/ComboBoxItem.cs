#if WINDOWS_BUILD
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Controls;

namespace TelbeLia.Utilities
{
    public class ComboBoxItem
    {
        private string _text = string.Empty;
        private object _tag = null;

        public string Text { get { return _text; } set { _text = value; } }
        public object Tag { get { return _tag; } set { _tag = value; } }

        public ComboBoxItem() { _tag = null; _text = string.Empty; }
        public ComboBoxItem(string Text, object Tag) { _tag = Tag; _text = Text; }

        public override string ToString()
        {
            return _text;
        }
    }
}
#endif

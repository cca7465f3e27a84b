using System.Windows.Forms;
using TelbeLia.HaspUtil;
using Xunit;

namespace AlbumMaker.Tests
{
    public class UICustomisationTests
    {
        [Fact]
        public void TheSkinEditorStopsAtTheDongleCheckWhenTheUserGivesUp()
        {
            // With no key the editor asks for it; the user cancels, and the editor does not open.
            Timer cancel = new Timer { Interval = 100 };
            bool asked = false;
            cancel.Tick += delegate
            {
                foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
                    if (form is InsertHaspDlg) { asked = true; form.DialogResult = DialogResult.Cancel; }
            };
            cancel.Start();
            bool opened = UI_Customisation.UIEditorLoader.RunEditor(null);
            cancel.Stop();

            Assert.True(asked);
            Assert.False(opened);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TelbeLia.HaspUtil;
using TelbeLia.Utilities;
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

        [Fact]
        public void PastTheCheckTheSkinEditorListsTheShippedSkinsElementsAndSavesTheDesignIntoTheSkin()
        {
            // What RunEditor does once the key is there: the editor on the skin Main picks, shown
            // (on a copy of the shipped data, which Save Design writes into).
            CrossPlatform.OsUtils.ApplicationStartup = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // The lab's database, absent here, names the texts' folder: the shipped one, for the tests after this one too.
            MPRAppTexts.Init(Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "Lang"), "English");
            List<SkinConfig> skins = SkinConfig.BuildSkinConfigList(AlbumEditorTests.CopyOfShippedData());
            Assert.True(File.Exists(Path.Combine(skins[0].DataFolder, "Config.ini")));
            SkinData skin = new SkinData(ConfigUtil.GetLangName(skins[0], "English"), skins[0].DataFolder, skins[0].ResourcesFolder);

            Type editorType = typeof(UI_Customisation.UIEditorLoader).Assembly.GetType("UI_Customisation.CustomUI");
            Form editor = (Form)Activator.CreateInstance(editorType, true);
            editorType.GetProperty("CurrentSkin").SetValue(editor, skin, null);
            editor.Show();
            TreeView tree = (TreeView)editorType.GetField("m_DialogsList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
            List<string> areas = new List<string>();
            foreach (TreeNode area in tree.Nodes)
                areas.Add(area.Text);
            TreeNode[] found = tree.Nodes.Find("AddPage", true);
            string addPage = found.Length == 1 ? found[0].FullPath : null;
            string design = Path.Combine(skins[0].ResourcesFolder, "UIConfig.dat");
            File.Delete(design);
            ((Button)editorType.GetField("m_BinaryCreate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor)).PerformClick();
            editor.Hide();
            editor.Dispose();

            Assert.Equal(new[] { "Album_Preview", "MainScreen", "WelcomeDialog", "Wizards" }, areas);
            Assert.Equal("MainScreen\\AlbumButtons\\AddPage", addPage);
            Assert.True(File.Exists(design));
        }

        [Fact]
        public void RemovingTheLastBannersTimeLeavesNoButtonOnTheTimeLine()
        {
            // The multi-banner panel's time line: one button a banner, none once the last is removed.
            Type panelType = typeof(UI_Customisation.UIEditorLoader).Assembly.GetType("UI_Customisation.TimeLinePanel");
            Panel timeLine = (Panel)Activator.CreateInstance(panelType, true);
            timeLine.Size = new System.Drawing.Size(400, 10);
            panelType.GetMethod("InsertTimeLine", new[] { typeof(int) }).Invoke(timeLine, new object[] { 5 });
            Assert.Equal(1, timeLine.Controls.Count);
            panelType.GetMethod("RemoveTimeLine").Invoke(timeLine, new object[] { 0 });

            Assert.Equal(0, timeLine.Controls.Count);
            timeLine.Dispose();
        }

        [Fact]
        public void ADesignThatFailsToOpenGetsNothingOfThePreviousDesignSavedIntoIt()
        {
            // the shipped skin open, then a design whose Data/Config.ini is missing: it does not open, and Save Design writes nothing into it
            CrossPlatform.OsUtils.ApplicationStartup = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            MPRAppTexts.Init(Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "Lang"), "English");
            List<SkinConfig> skins = SkinConfig.BuildSkinConfigList(AlbumEditorTests.CopyOfShippedData());
            string broken = Path.Combine(Path.GetTempPath(), "skin-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(broken, "Data"));
            Directory.CreateDirectory(Path.Combine(broken, "Skin"));

            Type editorType = typeof(UI_Customisation.UIEditorLoader).Assembly.GetType("UI_Customisation.CustomUI");
            Form editor = (Form)Activator.CreateInstance(editorType, true);
            editorType.GetProperty("CurrentSkin").SetValue(editor, new SkinData("Main", skins[0].DataFolder, skins[0].ResourcesFolder), null);
            editor.Show();
            editorType.GetProperty("CurrentSkin").SetValue(editor, new SkinData("Broken", Path.Combine(broken, "Data"), Path.Combine(broken, "Skin")), null);
            editorType.GetMethod("LoadAffiliate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
            ((Button)editorType.GetField("m_BinaryCreate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor)).PerformClick();
            editor.Hide();
            editor.Dispose();

            Assert.False(File.Exists(Path.Combine(broken, "Skin", "UIConfig.dat")));
            Directory.Delete(broken, true);
        }
    }
}

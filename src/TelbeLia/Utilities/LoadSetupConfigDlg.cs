/*
 * Keeps a history of past setup builds and lets the user choose one of them. SaveHistory stores
 * each build in a folder under the version's ConfigFolder\History, holding a SetupConfig.ini with
 * the setup path and a copy of EndCustomerContent.ini. On load, the dialog scans those folders for
 * every entry in Versions and lists them grouped by version. When OK is pressed with exactly one
 * valid row selected, that row's EndCustomerContent.ini path is exposed through ConfigFile. Delete
 * removes whole history folders from disk along with their rows, and Versions must be assigned
 * before the dialog loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Objects;
using System.IO;
using System.Text;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// This dialog is used to load a setup configuration file to the one previously used.
    /// </summary>
    public partial class LoadSetupConfigDlg : Form
    {
        #region Private data

        /// <summary>
        /// OnLoad reads Count on this list without a null check.
        /// </summary>
        private List<CustomerVersionConfig> m_versions;
        /// <summary>
        /// Set only in OnClosing when the dialog closes with OK; otherwise it stays empty.
        /// </summary>
        private string m_configFile = string.Empty;
        /// <summary>
        /// Passed with each version to ConfigUtil.GetLangName to build the group headers.
        /// </summary>
        private string m_displayLang = string.Empty;

        #endregion

        #region Public static functions

        /// <summary>
        /// Static function to register the setup configuration file to the register of the
        /// setup history.
        /// </summary>
        /// <param name="setupPath">Setup folder path.</param>
        /// <param name="createSetupDlg">Create setup dialog box object.</param>
        public static void SaveHistory(string setupPath, CreateSetupDlg createSetupDlg)
        {
            // Any exception ends the save without notice to the caller, and steps already done,
            // such as a created folder, are left in place.
            try
            {
                // Get the history folder

                string historyConfigFolder = Path.Combine(
                    Path.Combine(createSetupDlg.VersionConfig.ConfigFolder, "History"),
                    Path.GetFileName(Path.GetDirectoryName(setupPath))
                );

                // The subfolder is named after the setup path's parent folder: setupPath
                // C:\Out\Job\Setup gives History\Job. A later save with the same parent name
                // reuses this folder, and CreateDirectory does nothing if the folder already
                // exists.
                Directory.CreateDirectory(historyConfigFolder);

                // Set the setup config file down

                string setupConfigFile = Path.Combine(historyConfigFolder, "SetupConfig.ini");

                // Writes key SETUP_PATH in section SETUP through the Win32 profile API, replacing
                // any earlier value. OnLoad reads it back from the same section and key.
                Win32Api.WritePrivateProfileString("SETUP", "SETUP_PATH", setupPath, setupConfigFile);

                // The copy overwrites any existing file. The presence of this file is what makes
                // GetConfigFilesHistory list the folder.
                File.Copy(Path.Combine(createSetupDlg.VersionConfigFolder, "EndCustomerContent.ini"), Path.Combine(historyConfigFolder, "EndCustomerContent.ini"), true);
            }
            catch
            {
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Set/Get customer versions.
        /// </summary>
        public List<CustomerVersionConfig> Versions { get => m_versions; set => m_versions = value; }
        /// <summary>
        /// Set/Get display language.
        /// </summary>
        public string DisplayLang { get => m_displayLang; set => m_displayLang = value; }
        /// <summary>
        /// Config file
        /// </summary>
        public string ConfigFile => m_configFile;
        #endregion

        #region Helper functions

        /// <summary>
        /// Set text constants.
        /// </summary>
        private void SetTexts()
        {
            Text = ApplicationTexts.Global.Text(60464); // Load history
            lblCaption.Text = ApplicationTexts.Global.Text(60464); // Load history
            groupBox2.Text = ApplicationTexts.Global.Text(60464); // Load history
            button1.Text = ApplicationTexts.Global.Text(4602); // Delete
            btnOk.Text = ApplicationTexts.Global.Text(8); // OK
            btnCancel.Text = ApplicationTexts.Global.Text(5); // Cancel
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Dialog box object constructor.
        /// </summary>
        public LoadSetupConfigDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must follow InitializeComponent, because it writes to the controls that call
            // creates.
            SetTexts();

            VersionManagementBaseDlg.SetRightToLeft(this);
        }
        
        #endregion

        #region EventCenter

        /// <summary>
        /// Caption paint event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameters.</param>
        private void pnlCaption_Paint(object sender, PaintEventArgs e)
        {
            // Draws an etched separator along the bottom edge: a dark line with a light line just
            // below it. With the designer height of 73 and pens of width 1, the dark line lands at
            // y 71 and the light line at y 72.
            if (sender is Panel)
            {
                Panel ctl = sender as Panel;

                e.Graphics.DrawLine(SystemPens.ControlDark,
                    0,
                    (ctl.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width),
                    ctl.ClientRectangle.Width,
                    (ctl.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width)
                );

                e.Graphics.DrawLine(SystemPens.ControlLight,
                    0,
                    (ctl.ClientRectangle.Height - SystemPens.ControlLight.Width),
                    ctl.ClientRectangle.Width,
                    (ctl.ClientRectangle.Height - SystemPens.ControlLight.Width)
                );
            }
        }

        /// <summary>
        /// Returns the full path of EndCustomerContent.ini in each direct subfolder of the
        /// version's History folder, skipping subfolders without that file, in the order
        /// GetDirectories gives. A missing History folder gives an empty list. An exception goes to
        /// ConfigUtil.OnException, and the paths found so far are still returned.
        /// </summary>
        protected List<string> GetConfigFilesHistory(CustomerVersionConfig versionConfig)
        {
            List<string> configFilesHistory = new List<string>();
            try
            {
                string historyFolder = Path.Combine(versionConfig.ConfigFolder, "History");
                if (Directory.Exists(historyFolder))
                {
                    string[] subFolders = Directory.GetDirectories(historyFolder);
                    for (int i = 0; i < subFolders.Length; i++)
                    {
                        string configFile = Path.Combine(subFolders[i], "EndCustomerContent.ini");
                        if (File.Exists(configFile))
                        {
                            configFilesHistory.Add(configFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigUtil.OnException(ex);
            }
            return configFilesHistory;
        }

        private void EnableCtls()
        {
            // OK needs exactly one selected row, matching what GetConfig() accepts, while Delete
            // works on any non-empty selection.
            btnOk.Enabled = listView1.SelectedIndices.Count == 1;
            button1.Enabled = listView1.SelectedIndices.Count > 0;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            listView1.Groups.Clear();
            listView1.Items.Clear();

            for (int i = 0; i < m_versions.Count; i++)
            {
                ListViewGroup group = new ListViewGroup(ConfigUtil.GetLangName(m_versions[i], m_displayLang));
                listView1.Groups.Add(group);

                List<string> configFiles = GetConfigFilesHistory(m_versions[i]);
                ListViewItem item;

                // A version with no history gets a placeholder row with no Tag. GetConfig returns
                // empty for that row, so OK on it keeps the dialog open, and Delete only removes
                // the row.
                if (configFiles.Count == 0)
                {
                    item = new ListViewItem(new string[]
                    {
                        string.Empty,
                        ApplicationTexts.Global.Text(56085) // The history list is empty.
                    });
                    item.Group = group;
                    listView1.Items.Add(item);
                }
                else
                {
                    for (int j = 0; j < configFiles.Count; j++)
                    {
                        string setupPath = string.Empty;
                        string scriptPath = Path.Combine(Path.GetDirectoryName(configFiles[j]), "SetupConfig.ini");

                        // GetPrivateProfileString returns the number of characters copied, so 0
                        // means the key or file is missing and the third column stays blank.
                        // Longer values are cut to fit the 1024-character buffer.
                        StringBuilder setupPathBuilder = new StringBuilder(1024);
                        if (Win32Api.GetPrivateProfileString("SETUP", "SETUP_PATH", string.Empty, setupPathBuilder, setupPathBuilder.Capacity, scriptPath) > 0)
                        {
                            setupPath = setupPathBuilder.ToString();
                        }

                        // The cells are an empty first cell, the history folder's name, and the
                        // last part of the stored setup path. The Tag keeps the full INI path that
                        // GetConfig checks later.
                        item = new ListViewItem(new string[]
                        {
                            string.Empty,
                            Path.GetFileName(Path.GetDirectoryName(configFiles[j])),
                            string.IsNullOrEmpty(setupPath) ? string.Empty : Path.GetFileName(setupPath)
                        });

                        item.Group = group;
                        item.Tag = configFiles[j];

                        listView1.Items.Add(item);
                    }
                }
            }

            // The rebuilt rows start unselected, so this disables both OK and Delete.
            EnableCtls();
        }

        /// <summary>
        /// Returns the item's Tag only if it is a string naming a file that still exists.
        /// Otherwise, or on any exception, the result is an empty string.
        /// </summary>
        protected string GetConfig(ListViewItem item)
        {
            string configFile = string.Empty;
            try
            {
                if(item != null)
                {
                    if(item.Tag != null && item.Tag is string)
                    {
                        if(File.Exists(item.Tag as string))
                        {
                            configFile = item.Tag as string;
                        }
                    }
                }
            }
            catch
            {
                configFile = string.Empty;
            }
            return configFile;
        }

        /// <summary>
        /// Any selection other than exactly one row gives an empty string.
        /// </summary>
        protected string GetConfig()
        {
            string configFile = string.Empty;
            try
            {
                if(listView1.SelectedItems.Count == 1)
                {
                    configFile = GetConfig(listView1.SelectedItems[0]);
                }
            }
            catch
            {
                configFile = string.Empty;
            }
            return configFile;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // On OK, this stores the selected path and cancels the close when the path is empty.
            // The dialog then stays open until a valid row is chosen or it is cancelled.
            if(DialogResult == DialogResult.OK)
            {
                e.Cancel = string.IsNullOrEmpty(m_configFile = GetConfig());
            }
        }

        /// <summary>
        /// Button OK shortcut.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">Event parameters.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Button Cancel shortcut.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">Event parameters.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableCtls();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                // Asks for confirmation with No as the default button; nothing is deleted unless
                // Yes is chosen.
                if(MessageBox.Show(ApplicationTexts.Global.Text(56086), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    string configFile = string.Empty;
                    // Walks the selected indices from last to first, so removing a row never
                    // shifts the positions of the selected rows still to be handled.
                    for (int i = listView1.SelectedIndices.Count - 1; i >= 0; i--)
                    {
                        if (!string.IsNullOrEmpty(configFile = GetConfig(listView1.Items[listView1.SelectedIndices[i]])))
                        {
                            try
                            {
                                // Deletes the whole history folder holding the INI file, including
                                // its SetupConfig.ini.
                                configFile = Path.GetDirectoryName(configFile);
                                if (Directory.Exists(configFile))
                                {
                                    Directory.Delete(configFile, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                ConfigUtil.OnException(ex);
                                // When a delete fails, the error is reported and the row stays in
                                // the list.
                                continue;
                            }
                        }
                        // Also reached for rows without a valid Tag, such as the empty-history
                        // placeholder or an entry whose file has gone. These rows are removed from
                        // the list without touching disk.
                        listView1.Items.RemoveAt(listView1.SelectedIndices[i]);
                        listView1.Refresh();
                    }
                }
            }
        }
        #endregion
    }
}

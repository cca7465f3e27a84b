using System.Drawing;

namespace TelbeLia.Controls
{
    /// <summary>
    /// This class generates a control which creates an album, and
    /// enables the user to browse throw its page
    /// </summary>
    public partial class AlbumViewPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AlbumViewPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "AlbumViewPanel";
            this.Size = new System.Drawing.Size(283, 165);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;
using TelbeLia.Shipment;
using static TelbeLia.Utilities.ApplicationTexts;

namespace AlbumMaker
{
    partial class SelectShipmentMethodCtrl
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                m_selectShipmentMethodFrm.Dispose();
                m_toolTip.Dispose();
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
            // SelectShipmentCtrlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SelectShipmentCtrlEx";
            this.Size = new System.Drawing.Size(317, 28);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

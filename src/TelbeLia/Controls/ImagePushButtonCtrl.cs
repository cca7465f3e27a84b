using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace TelbeLia.Controls {
    [DefaultEvent("Click")]
    public class ImagePushButtonCtrl : PictureBox {
        public enum ImagePushButtonState { Normal, Active, Pushed, Inactive };

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.Name = "ImagePushButtonCtrl";
            this.Size = new System.Drawing.Size(32, 32);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ResumeLayout(false);
        }

        [DefaultValue(null)]
        public Image ImageNormal {
            get { return m_imageNormal; }
            set {
                m_imageNormal = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        [DefaultValue(null)]
        public Image ImageActive {
            get { return m_imageActive; }
            set {
                m_imageActive = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        [DefaultValue(null)]
        public Image ImagePushed {
            get { return m_imagePushed; }
            set {
                m_imagePushed = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        [DefaultValue(null)]
        public Image ImageInactive {
            get { return m_imageInactive; }
            set {
                m_imageInactive = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        public Color ColorNormal {
            get { return m_colorNormal; }
            set {
                m_colorNormal = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        public Color ColorActive {
            get { return m_colorActive; }
            set {
                m_colorActive = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        public Color ColorPushed {
            get { return m_colorPushed; }
            set {
                m_colorPushed = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        public Color ColorInactive {
            get { return m_colorInactive; }
            set {
                m_colorInactive = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        [DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment TextAlignment {
            get { return m_textAlignment; }
            set {
                m_textAlignment = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        public override RightToLeft RightToLeft {
            get { return m_rightToLeft; }
            set {
                m_rightToLeft = value;
                if ((m_rightToLeft == RightToLeft.Yes) && (m_textAlignment == ContentAlignment.MiddleLeft)) m_textAlignment = ContentAlignment.MiddleRight;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        [SettingsBindable(true), DefaultValue(null), Browsable(true)]
        public override string Text {
            get { return m_text; }
            set {
                m_text = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        [Browsable(true)]
        [SettingsBindable(true)]
        public Font Font {
            get { return base.Font; }
            set {
                base.Font = value;
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected ImagePushButtonState m_buttonState = ImagePushButtonState.Normal;
        protected ContentAlignment m_textAlignment = ContentAlignment.MiddleCenter;
        private RightToLeft m_rightToLeft = RightToLeft.Inherit;
        protected string m_text = String.Empty;

        protected Image m_imageNormal = null;
        protected Image m_imageActive = null;
        protected Image m_imagePushed = null;
        protected Image m_imageInactive = null;

        protected Color m_colorNormal = SystemColors.WindowText;
        protected Color m_colorActive = SystemColors.WindowText;
        protected Color m_colorPushed = SystemColors.WindowText;
        protected Color m_colorInactive = SystemColors.GrayText;

        public ImagePushButtonCtrl() {
            InitializeComponent();
            this.BackColor = Color.Transparent;
            this.SetStyle(ControlStyles.StandardClick, false);
        }

        protected virtual Image GetPaintImage(ImagePushButtonState buttonState) {
            Image paintImage = null;
            
            switch (buttonState) {
                case ImagePushButtonState.Normal:
                    paintImage = m_imageNormal;
                    break;
                case ImagePushButtonState.Active:
                    paintImage = m_imageActive;
                    break;
                case ImagePushButtonState.Pushed:
                    paintImage = m_imagePushed;
                    break;
                case ImagePushButtonState.Inactive:
                    paintImage = m_imageInactive;
                    break;
                default:
                    paintImage = m_imageNormal;
                    break;
            }
            
            return paintImage;
        }

        protected virtual Color GetTextColor(ImagePushButtonState buttonState) {
            Color textColor = m_colorNormal;
            switch (buttonState) {
                case ImagePushButtonState.Normal:
                    textColor = m_colorNormal;
                    break;
                case ImagePushButtonState.Active:
                    textColor = m_colorActive;
                    break;
                case ImagePushButtonState.Pushed:
                    textColor = m_colorPushed;
                    break;
                case ImagePushButtonState.Inactive:
                    textColor = m_colorInactive;
                    break;
                default:
                    textColor = m_colorNormal;
                    break;
            }
            return textColor;
        }

        protected ButtonState GetButtonState(ImagePushButtonState buttonState) {
            ButtonState borderButtonState = ButtonState.Normal;
            switch (buttonState) {
                case ImagePushButtonState.Normal:
                    borderButtonState = ButtonState.Normal;
                    break;
                case ImagePushButtonState.Active:
                    borderButtonState = ButtonState.Normal;
                    break;
                case ImagePushButtonState.Pushed:
                    borderButtonState = ButtonState.Pushed;
                    break;
                case ImagePushButtonState.Inactive:
                    borderButtonState = ButtonState.Inactive;
                    break;
                default:
                    borderButtonState = ButtonState.Normal;
                    break;
            }
            return borderButtonState;
        }

        protected void OnPaintImagePushText(PaintEventArgs e) {
            try {
                if (m_text != String.Empty) {
                    SizeF sizeText = e.Graphics.MeasureString(m_text, Font, Width, StringFormat.GenericDefault);
                    float x = 0.0f, y = 0.0f;
                    switch (m_textAlignment) {
                        case ContentAlignment.BottomCenter:
                            x = (Width - sizeText.Width) / 2.0f;
                            y = Height - sizeText.Height;
                            break;
                        case ContentAlignment.BottomLeft:
                            x = 0.0f;
                            y = Height - sizeText.Height;
                            break;
                        case ContentAlignment.BottomRight:
                            x = Width - sizeText.Width;
                            y = Height - sizeText.Height;
                            break;

                        case ContentAlignment.MiddleCenter:
                            x = (Width - sizeText.Width) / 2.0f;
                            y = (Height - sizeText.Height) / 2.0f;
                            break;
                        case ContentAlignment.MiddleLeft:
                            x = 0.0f;
                            y = (Height - sizeText.Height) / 2.0f;
                            break;
                        case ContentAlignment.MiddleRight:
                            x = Width - sizeText.Width;
                            y = (Height - sizeText.Height) / 2.0f;
                            break;

                        case ContentAlignment.TopCenter:
                            x = (Width - sizeText.Width) / 2.0f;
                            y = 0.0f;
                            break;
                        case ContentAlignment.TopLeft:
                            x = 0.0f;
                            y = 0.0f;
                            break;
                        case ContentAlignment.TopRight:
                            x = Width - sizeText.Width;
                            y = 0.0f;
                            break;
                    }

                    using (SolidBrush textBrush = new SolidBrush(GetTextColor(m_buttonState))) {
                        if (m_rightToLeft == RightToLeft.Yes)
                            using (StringFormat rtlFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft))
                                e.Graphics.DrawString(m_text, Font, textBrush, new RectangleF(x, y, sizeText.Width, sizeText.Height), rtlFormat);
                        else
                            e.Graphics.DrawString(m_text, Font, textBrush, new RectangleF(x, y, sizeText.Width, sizeText.Height), StringFormat.GenericDefault);
                    }
                }
            } catch (Exception ex) {
                Debug.WriteLine(ex.Message);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            if (Image != null) {
                base.OnPaint(e);
            } else {
                ControlPaint.DrawButton(e.Graphics, this.ClientRectangle, GetButtonState(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive));
            }

            OnPaintImagePushText(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            base.Image = GetPaintImage(this.Enabled ? (m_buttonState = ImagePushButtonState.Pushed) : ImagePushButtonState.Inactive);
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if (this.Enabled) {
                bool fireClickEvent = false;
                if (fireClickEvent = (new Rectangle(0, 0, this.Width, this.Height).Contains(e.X, e.Y))) {
                    fireClickEvent = (e.Button == MouseButtons.Left);
                    m_buttonState = ImagePushButtonState.Active;
                    this.Focus();
                } else {
                    m_buttonState = ImagePushButtonState.Normal;
                }
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();

                if (fireClickEvent) {
                    OnClick(e);
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            base.Image = GetPaintImage(this.Enabled ? (m_buttonState = ImagePushButtonState.Active) : ImagePushButtonState.Inactive);
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            base.Image = GetPaintImage(this.Enabled ? (m_buttonState = ImagePushButtonState.Normal) : ImagePushButtonState.Inactive);
            this.Invalidate();
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            if (m_text != String.Empty) {
                base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
                this.Invalidate();
            }
        }

        protected override void OnEnabledChanged(EventArgs e) {
            base.OnEnabledChanged(e);
            base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
            this.Invalidate();
        }

        protected override void OnParentEnabledChanged(EventArgs e) {
            base.OnParentEnabledChanged(e);
            base.Image = GetPaintImage(this.Enabled ? m_buttonState : ImagePushButtonState.Inactive);
            this.Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.KeyValue == 13) {
                OnClick(new MouseEventArgs(MouseButtons.Left,1,0,0,0));
                Invalidate();
            }
        }
    }
}

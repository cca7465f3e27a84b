/*
 * Manual crop of a picture placed in a frame (or of a background picture): the picture is shown
 * with the part that will be printed marked. The mark is dragged with the mouse, and when
 * AllowResize it is made smaller or larger with the slider; for a Cut frame it keeps the frame's
 * proportions. The crop goes in and out as the parts cut off each side, as fractions of the
 * picture (0..1) of the unflipped picture; the picture is shown flipped as it is on the page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class ManualCropDlg : Form
	{
		private PictureBox picImage;
		private TrackBar trackSize;
		private Button btnOK;
		private Button btnCancel;

		private Image m_image;
		private bool m_flipHorizontal;
		private bool m_flipVertical;
		private SizeF m_placeHolderSize = SizeF.Empty;
		private AutoTrimTypes m_autoTrim = AutoTrimTypes.Cut;
		private bool m_allowResize = true;

		// the crop, in pixels of the unflipped picture
		private RectangleF m_crop;
		private float m_aspect;
		private Point m_dragStart;
		private RectangleF m_dragStartCrop;
		private bool m_dragging = false;

		public ManualCropDlg(Image image, float cropLeft, float cropTop, float cropRight, float cropBottom, bool flipHorizontal, bool flipVertical)
		{
			m_image = image;
			m_flipHorizontal = flipHorizontal;
			m_flipVertical = flipVertical;
			float width = image.Width * (1 - cropLeft - cropRight);
			float height = image.Height * (1 - cropTop - cropBottom);
			if (width <= 0 || height <= 0)
				m_crop = new RectangleF(0, 0, image.Width, image.Height);
			else
				m_crop = new RectangleF(image.Width * cropLeft, image.Height * cropTop, width, height);
			m_aspect = m_crop.Width / m_crop.Height;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		private void InitializeComponent()
		{
			picImage = new PictureBox();
			trackSize = new TrackBar();
			btnOK = new Button();
			btnCancel = new Button();
			((System.ComponentModel.ISupportInitialize)picImage).BeginInit();
			((System.ComponentModel.ISupportInitialize)trackSize).BeginInit();
			SuspendLayout();

			picImage.Name = "picImage";
			picImage.Location = new Point(8, 8);
			picImage.Size = new Size(480, 360);
			picImage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			picImage.BackColor = Color.Gray;
			picImage.Paint += new PaintEventHandler(picImage_Paint);
			picImage.MouseDown += new MouseEventHandler(picImage_MouseDown);
			picImage.MouseMove += new MouseEventHandler(picImage_MouseMove);
			picImage.MouseUp += (sender, e) => m_dragging = false;
			picImage.Resize += (sender, e) => picImage.Invalidate();

			trackSize.Name = "trackSize";
			trackSize.Location = new Point(8, 376);
			trackSize.Size = new Size(300, 45);
			trackSize.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			trackSize.Minimum = 5;
			trackSize.Maximum = 100;
			trackSize.TickFrequency = 5;
			trackSize.Scroll += new EventHandler(trackSize_Scroll);

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(332, 384);
			btnOK.Size = new Size(75, 25);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(413, 384);
			btnCancel.Size = new Size(75, 25);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "ManualCropDlg";
			Text = "Crop";
			ClientSize = new Size(496, 417);
			Controls.AddRange(new Control[] { picImage, trackSize, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)picImage).EndInit();
			((System.ComponentModel.ISupportInitialize)trackSize).EndInit();
			ResumeLayout(false);
		}

		#region Properties

		/// <summary>
		/// Size of the frame the picture fills; for a Cut frame the crop keeps its proportions.
		/// </summary>
		public SizeF PicturePlaceHolderSize
		{
			get { return m_placeHolderSize; }
			set { m_placeHolderSize = value; ApplyAspect(); }
		}

		public AutoTrimTypes PictureAutoTrim
		{
			get { return m_autoTrim; }
			set { m_autoTrim = value; ApplyAspect(); }
		}

		public bool AllowResize
		{
			get { return m_allowResize; }
			set { m_allowResize = trackSize.Enabled = value; }
		}

		public float CropLeft { get { return m_crop.Left / m_image.Width; } }
		public float CropTop { get { return m_crop.Top / m_image.Height; } }
		public float CropRight { get { return (m_image.Width - m_crop.Right) / m_image.Width; } }
		public float CropBottom { get { return (m_image.Height - m_crop.Bottom) / m_image.Height; } }

		#endregion

		#region Crop geometry

		/// <summary>
		/// For a Cut frame, gives the crop the frame's proportions around its centre.
		/// </summary>
		private void ApplyAspect()
		{
			if (m_autoTrim == AutoTrimTypes.Cut && m_placeHolderSize.Width > 0 && m_placeHolderSize.Height > 0)
			{
				m_aspect = m_placeHolderSize.Width / m_placeHolderSize.Height;
				SetCropScale(CropScale());
			}
		}

		/// <summary>
		/// The largest crop of the current proportions that fits the picture.
		/// </summary>
		private SizeF MaxCropSize()
		{
			if ((float)m_image.Width / m_image.Height > m_aspect)
				return new SizeF(m_image.Height * m_aspect, m_image.Height);
			return new SizeF(m_image.Width, m_image.Width / m_aspect);
		}

		private float CropScale()
		{
			return Math.Min(1f, Math.Max(0.05f, m_crop.Width / MaxCropSize().Width));
		}

		private void SetCropScale(float scale)
		{
			SizeF max = MaxCropSize();
			PointF centre = new PointF(m_crop.Left + m_crop.Width / 2, m_crop.Top + m_crop.Height / 2);
			SizeF size = new SizeF(max.Width * scale, max.Height * scale);
			m_crop = new RectangleF(centre.X - size.Width / 2, centre.Y - size.Height / 2, size.Width, size.Height);
			m_crop = KeepInside(m_crop);
			trackSize.Value = Math.Min(trackSize.Maximum, Math.Max(trackSize.Minimum, (int)Math.Round(scale * 100)));
			picImage.Invalidate();
		}

		private RectangleF KeepInside(RectangleF rect)
		{
			float x = Math.Min(Math.Max(rect.Left, 0), m_image.Width - rect.Width);
			float y = Math.Min(Math.Max(rect.Top, 0), m_image.Height - rect.Height);
			return new RectangleF(Math.Max(0, x), Math.Max(0, y), rect.Width, rect.Height);
		}

		/// <summary>
		/// Where the (flipped) picture is drawn in the picture box, and its scale.
		/// </summary>
		private RectangleF ImageBounds(out float scale)
		{
			scale = Math.Min((float)picImage.ClientSize.Width / m_image.Width, (float)picImage.ClientSize.Height / m_image.Height);
			float width = m_image.Width * scale;
			float height = m_image.Height * scale;
			return new RectangleF((picImage.ClientSize.Width - width) / 2, (picImage.ClientSize.Height - height) / 2, width, height);
		}

		/// <summary>
		/// The crop as shown: mirrored like the picture.
		/// </summary>
		private RectangleF ShownCrop(RectangleF bounds, float scale)
		{
			float x = m_flipHorizontal ? m_image.Width - m_crop.Right : m_crop.Left;
			float y = m_flipVertical ? m_image.Height - m_crop.Bottom : m_crop.Top;
			return new RectangleF(bounds.Left + x * scale, bounds.Top + y * scale, m_crop.Width * scale, m_crop.Height * scale);
		}

		#endregion

		#region Event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			trackSize.Value = Math.Min(trackSize.Maximum, Math.Max(trackSize.Minimum, (int)Math.Round(CropScale() * 100)));
		}

		private void trackSize_Scroll(object sender, EventArgs e)
		{
			if (m_allowResize)
				SetCropScale(trackSize.Value / 100f);
		}

		private void picImage_Paint(object sender, PaintEventArgs e)
		{
			float scale;
			RectangleF bounds = ImageBounds(out scale);
			GraphicsState state = e.Graphics.Save();
			e.Graphics.TranslateTransform(bounds.Left + (m_flipHorizontal ? bounds.Width : 0), bounds.Top + (m_flipVertical ? bounds.Height : 0));
			e.Graphics.ScaleTransform(m_flipHorizontal ? -1 : 1, m_flipVertical ? -1 : 1);
			e.Graphics.DrawImage(m_image, 0, 0, bounds.Width, bounds.Height);
			e.Graphics.Restore(state);

			RectangleF crop = ShownCrop(bounds, scale);
			using (Region outside = new Region(bounds))
			using (Brush shade = new SolidBrush(Color.FromArgb(140, Color.Black)))
			{
				outside.Exclude(crop);
				e.Graphics.FillRegion(shade, outside);
			}
			using (Pen pen = new Pen(Color.White, 2))
			{
				e.Graphics.DrawRectangle(pen, crop.X, crop.Y, crop.Width, crop.Height);
			}
		}

		private void picImage_MouseDown(object sender, MouseEventArgs e)
		{
			float scale;
			RectangleF crop = ShownCrop(ImageBounds(out scale), scale);
			if (e.Button == MouseButtons.Left && crop.Contains(e.Location))
			{
				m_dragging = true;
				m_dragStart = e.Location;
				m_dragStartCrop = m_crop;
			}
		}

		private void picImage_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_dragging)
				return;
			float scale;
			ImageBounds(out scale);
			float dx = (e.X - m_dragStart.X) / scale * (m_flipHorizontal ? -1 : 1);
			float dy = (e.Y - m_dragStart.Y) / scale * (m_flipVertical ? -1 : 1);
			m_crop = KeepInside(new RectangleF(m_dragStartCrop.Left + dx, m_dragStartCrop.Top + dy, m_dragStartCrop.Width, m_dragStartCrop.Height));
			picImage.Invalidate();
		}

		#endregion
	}
}

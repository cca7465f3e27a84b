/*
 * Makes small JPEG copies (thumbs) of the pictures of an order folder, in a "Thumbs" folder beside
 * them, so that the colour correction can browse the order quickly. Thumbs that are newer than
 * their picture are kept. Finished is raised when all are done.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using TelbeLia.Controls;

namespace TelbeLia.Utilities
{
	public class CreateThumbsSupport
	{
		public const string THUMBS_FOLDER = "Thumbs";
		public const int THUMB_SIZE = 256;
		private static readonly string[] s_extensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff", ".gif" };

		public event EventHandler Finished;

		/// <summary>
		/// Makes the thumbs of the pictures in folder (and its sub-folders when recursive),
		/// showing the progress when showProgress.
		/// </summary>
		public void Start(string folder, bool recursive, bool showProgress)
		{
			List<string> pictures = new List<string>();
			if (Directory.Exists(folder))
				CollectPictures(folder, recursive, pictures);

			ProgressManager progress = null;
			if (showProgress && pictures.Count > 0)
			{
				progress = new ProgressManager();
				progress.InitProgressDisplay(0, pictures.Count, 1, THUMBS_FOLDER, ApplicationTexts.Global == null || !ApplicationTexts.Global.RightToLeft);
			}
			try
			{
				foreach (string picture in pictures)
				{
					CreateThumb(picture);
					if (progress != null)
						progress.UpdateProgress();
				}
			}
			finally
			{
				if (progress != null)
					progress.CleanProgressDisplay();
			}
			if (Finished != null)
				Finished(this, EventArgs.Empty);
		}

		private static void CollectPictures(string folder, bool recursive, List<string> pictures)
		{
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Array.IndexOf(s_extensions, Path.GetExtension(file).ToLowerInvariant()) != -1)
					pictures.Add(file);
			}
			if (recursive)
			{
				foreach (string sub in Directory.GetDirectories(folder))
				{
					if (string.Compare(Path.GetFileName(sub), THUMBS_FOLDER, true) != 0)
						CollectPictures(sub, true, pictures);
				}
			}
		}

		private static void CreateThumb(string picture)
		{
			try
			{
				string thumbFolder = Path.Combine(Path.GetDirectoryName(picture), THUMBS_FOLDER);
				string thumb = Path.Combine(thumbFolder, Path.GetFileNameWithoutExtension(picture) + ".jpg");
				if (File.Exists(thumb) && File.GetLastWriteTimeUtc(thumb) >= File.GetLastWriteTimeUtc(picture))
					return;
				Directory.CreateDirectory(thumbFolder);
				using (Image image = Image.FromFile(picture))
				{
					double scale = Math.Min(1.0, (double)THUMB_SIZE / Math.Max(image.Width, image.Height));
					int width = Math.Max(1, (int)(image.Width * scale));
					int height = Math.Max(1, (int)(image.Height * scale));
					using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
					{
						using (Graphics graphics = Graphics.FromImage(bitmap))
						{
							graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
							graphics.DrawImage(image, 0, 0, width, height);
						}
						bitmap.Save(thumb, ImageFormat.Jpeg);
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("Thumb of " + picture + ": " + ex.Message);
			}
		}
	}
}

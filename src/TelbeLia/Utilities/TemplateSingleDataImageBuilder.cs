/*
 * Resolves the sample-image path of a template: a folder chosen by template type, then the
 * template's name as a subfolder, then SampleImage.jpg. The four folders are cached in static
 * fields. They are read from the common configuration in the database and made absolute against
 * the application startup folder.
 */
using TelbeLia.Objects;
using System.IO;
using CrossPlatform;
using TelbeLia.Database;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// class to build sample image names of templates
	/// </summary>
	public class TemplateSingleDataImageBuilder : IImageBuilder
	{
		protected static string _frame_folder = string.Empty;
		protected static string _package_folder = string.Empty;
		protected static string _special_folder = string.Empty;
		protected static string _copmosite_base_folder = string.Empty;
		/// <summary>
		/// Returns false and leaves the cache unchanged when the database does not open. Close is
		/// called only after a successful open.
		/// </summary>
		protected static bool ReadFolders()
		{
			bool result = false;
			DBDatabase database = new DBDatabase();
			if (result = database.Open())
			{
				// read folders
				CommonConfigData common_data = new CommonConfigData();
				new DBCommonConfig(database.Handle).ReadConfig(common_data);
				// convert all relative folders to absolute
				common_data.RelativeToAbsoluteFolders(OsUtils.ApplicationStartup);

				_frame_folder = common_data.FrameFolder;
				_package_folder = common_data.PackageFolder;
				_special_folder = common_data.SpecialFolder;
				_copmosite_base_folder = common_data.CompositeBaseFolder;

                database.Close();
            }
            return result;
        }
        /// <summary>
        /// gets folder name by given album element type
        /// </summary>
        /// <param name="type">type to specify search folder</param>
        public static string GetFolder(TemplateSingleTypes type)
        {
            // If any folder is still empty, for example because the database could not be opened
            // or a folder is not configured, every call reads the database again.
            if (_frame_folder == string.Empty ||
                _package_folder == string.Empty ||
                _special_folder == string.Empty ||
                _copmosite_base_folder == string.Empty)
                ReadFolders();

            string result = string.Empty;

            // Any type other than the four cases gives an empty folder, so the combined path
            // becomes relative, e.g. Name\SampleImage.jpg.
            switch (type)
            {
                case TemplateSingleTypes.Frame:
                    result = _frame_folder;
                    break;
                case TemplateSingleTypes.Package:
                    result = _package_folder;
                    break;
                case TemplateSingleTypes.Special:
                    result = _special_folder;
                    break;
                case TemplateSingleTypes.Composite:
                    result = _copmosite_base_folder;
                    break;
            }

            return result;
        }
        public static string GetSampleName(TemplateSingleData data)
        {
            // For a frame folder C:\Frames and name Oak, this gives C:\Frames\Oak\SampleImage.jpg.
            return Path.Combine(GetFolder(data.TemplateType), Path.Combine(data.Name, "SampleImage.jpg"));
        }

		#region IImageBuilder Members

		public override string GetSampleName(object obj)
		{
			// Objects that are not TemplateSingleData get an empty string instead of a path.
			if (obj is TemplateSingleData)
				return GetSampleName((TemplateSingleData)obj);
			else
				return string.Empty;
		}

		#endregion
    }
}

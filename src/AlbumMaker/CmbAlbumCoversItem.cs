using System.Drawing;
using System.IO;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using AlbumMaker.Utils;

namespace AlbumMaker
{
    /// <summary>
    /// Represents an item in the album covers combo box
    /// (album covers are a part of templates)
    /// </summary>
    public class CmbAlbumCoversItem
    {
		private string m_name = string.Empty;
		private object m_coverData = null;
		private bool m_isEditableCover = true;
		private Image m_preview = null;
		private string m_previewLocation = string.Empty;
		private string m_description = string.Empty;

		/// <summary>
		/// Constructor 
		/// (editable cover, priced as the default cover)
		/// </summary>
		/// <param name="templateFileAlbumType">Album type of the template</param>
		/// <param name="commonData">Common application data</param>
		/// <param name="name">Name of the cover</param>
		/// <param name="editableCoverPath">Folder of the editable cover</param>
		/// <param name="index">Number shown in the description, if greater than zero</param>
		public CmbAlbumCoversItem(TemplateFileAlbumType templateFileAlbumType, CommonData commonData, string name,
			string editableCoverPath, int index)
        {
			m_name = name;
			m_isEditableCover = true;
			m_coverData = editableCoverPath;
			double price = OrderPriceData.GetCoverPrice(
				OrderPriceData.GetAlbumPriceData(commonData.Prices,
					templateFileAlbumType.AlbumTypeData.Name,
					commonData.CustomerData.Number),
					string.Empty, string.Empty);
			string priceStr = "";
			if (commonData.LocalConfig.HidePrice)
				priceStr = "";
			else if (price != 0)
				priceStr = " " + commonData.GetPriceWithCurrency(price);
			m_description = ApplicationTexts.Global.Text(40016) + " " +
				(index > 0 ? index.ToString() + " " : string.Empty) + priceStr;
			m_previewLocation = Path.Combine(editableCoverPath, "SampleImage.jpg");
        }

		/// <summary>
		/// Constructor another cover, with need for different price calc
		/// </summary>
		public CmbAlbumCoversItem(TemplateFileAlbumType templateFileAlbumType, CommonData commonData, string name, 
			AlbumCoverData albumCoverData)
        {
			m_name = name;
			m_isEditableCover = false;
			m_coverData = albumCoverData;
			double price = OrderPriceData.GetCoverPrice(
				OrderPriceData.GetAlbumPriceData(commonData.Prices, 
					templateFileAlbumType.AlbumTypeData.Name, 
					commonData.CustomerData.Number),
				albumCoverData.Material, albumCoverData.Color);
			string priceStr = "";
			if (commonData.LocalConfig.HidePrice)
				priceStr = "";
			else if (price != 0)
				priceStr = ", " + commonData.GetPriceWithCurrency(price);
			m_description = string.Format("{0}, {1}{2}", albumCoverData.Material, albumCoverData.Color, priceStr);
			m_previewLocation = Path.Combine(commonData.ConfigData.AlbumFolder, 
				Path.Combine(templateFileAlbumType.AlbumTypeData.Name, albumCoverData.PictureFileName));
        }

        /// <summary>
        /// Location of the preview image of the album cover
        /// </summary>
        public string PreviewLocation
        {
            get { return m_previewLocation; }
        }

        /// <summary>
        /// Name of the album cover
        /// </summary>
        public string Name
		{
            get { return m_name; }
        }

        /// <summary>
        /// Preview of the album cover
        /// </summary>
        public System.Drawing.Image Preview
		{
            get { return m_preview; }
        }


        /// <summary>
        /// Whether the album cover is not an editable cover
        /// </summary>
        public bool IsExternalCover
		{
            get { return !m_isEditableCover; }
        }

        /// <summary>
        /// Whether the album cover is an editable cover
        /// </summary>
        public bool IsSpeadCover
		{
            get { return m_isEditableCover; }
        }

        /// <summary>
        /// description
        /// </summary>
        public string Description
		{
            get { return m_description; }
        }

        /// <summary>
        /// cover data
        /// </summary>
		public object CoverData
		{
            get { return m_coverData; }
        }

		public override string ToString()
		{
			return m_description;
		}
    }
}

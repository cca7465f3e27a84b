/*
 * Holds plain price records for single prints, photo albums, album covers and shipping methods.
 * Each record is a set of get/set properties over protected fields, with no validation or
 * computation. Fields start at empty strings, zero prices and a matt paper surface, so a newly
 * constructed record is usable without setup. AlbumPriceData is the only composite record: it
 * carries an untyped Covers list and a typed list of finishing-method prices.
 */
using System.Collections.Generic;

namespace TelbeLia.Objects
{
    public class PicturePriceData
    {
        /// <summary>
        /// With these defaults an unset record reads as a matt picture priced at zero.
        /// </summary>
        protected OutputTypes m_outputType = OutputTypes.Pictures;
        protected PaperSurfaces m_paperSurface = PaperSurfaces.Matt;
        protected string m_name = "";
        protected double m_price = 0;
        protected string m_inchName = "";

        public PicturePriceData() { }

        public OutputTypes OutputType
        {
            get { return m_outputType; }
            set { m_outputType = value; }
        }
        public PaperSurfaces PaperSurface
        {
            get { return m_paperSurface; }
            set { m_paperSurface = value; }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public string InchName
        {
            get { return m_inchName; }
            set { m_inchName = value; }
        }
        public double Price
        {
            get { return m_price; }
            set { m_price = value; }
        }
    }

    public class AlbumPriceData
    {
        protected PaperSurfaces m_paperSurface = PaperSurfaces.Matt;
        protected string m_name = "";
        /// <summary>
        /// Page counts and prices come as a basic pair and an additional pair; this class does not
        /// combine them into a total.
        /// </summary>
        protected int m_basicPageCount = 0;
        protected double m_basicPrice = 0;
        protected int m_addPageCount = 0;
        protected double m_addPrice = 0;
        /// <summary>
        /// Untyped list: elements are stored as object, nothing restricts what type is added, and
        /// readers must cast them.
        /// </summary>
        protected System.Collections.ArrayList m_covers = new System.Collections.ArrayList();
        protected List<AlbumFinishingPriceData> m_finishingMethods = new List<AlbumFinishingPriceData>();

        public AlbumPriceData()
        {
        }

        public PaperSurfaces PaperSurface
        {
            get { return m_paperSurface; }
            set { m_paperSurface = value; }
        }
        public string Name 
        { 
            get { return m_name; }
            set { m_name = value; }
        }
        public double BasicPrice
        {
            get { return m_basicPrice; }
            set { m_basicPrice = value; }
        }
        public double AddPrice
        {
            get { return m_addPrice; }
            set { m_addPrice = value; }
        }
        public int BasicPageCount
        {
            get { return m_basicPageCount; }
            set { m_basicPageCount = value; }
        }
        public int AddPageCount
        {
            get { return m_addPageCount; }
            set { m_addPageCount = value; }
        }
        /// <summary>
        /// The getter returns the live list, not a copy, so changes made by callers alter this
        /// record; the setter accepts null, which replaces the non-null default.
        /// </summary>
        public System.Collections.ArrayList Covers
        {
            get { return m_covers; }
            set { m_covers = value; }
        }
        /// <summary>
        /// Shares like Covers: callers get this record's own list instance.
        /// </summary>
        public List<AlbumFinishingPriceData> FinishingMethods
        {
            get { return m_finishingMethods; }
            set { m_finishingMethods = value; }
        }
    }

    public class AlbumCoverPriceData
    {
        protected string m_color = "";
        protected string m_material = "";
        protected double m_price = 0;
        public AlbumCoverPriceData()
        { 
        }

        public string Material
        {
            get { return m_material; }
            set { m_material = value; }
        }
        public string Color
        {
            get { return m_color; }
            set { m_color = value; }
        }
        /// <summary>
        /// Price is a double, so sums of several prices carry binary rounding.
        /// </summary>
        public double Price
        {
            get { return m_price; }
            set { m_price = value; }
        }
    }

    public class AlbumFinishingPriceData
    {
        protected string m_name = "";
        protected double m_price = 0;
        public AlbumFinishingPriceData()
        {
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public double Price
        {
            get { return m_price; }
            set { m_price = value; }
        }
    }

    public class NonPrintablePriceData
    {
        /// <summary>
        /// Kinds of priced items that are not printed; the value is stored as an int in Prices.dat.
        /// </summary>
        public enum NonPrintableTypes
        {
            AutoColorCorrect = 0,
            ProColorCorrect = 1,
            CDOutput = 2
        }

        protected NonPrintableTypes m_itemType = NonPrintableTypes.AutoColorCorrect;
        protected string m_name = "";
        protected double m_price = 0;
        public NonPrintablePriceData()
        {
        }

        public NonPrintableTypes ItemType
        {
            get { return m_itemType; }
            set { m_itemType = value; }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public double Price
        {
            get { return m_price; }
            set { m_price = value; }
        }
    }

    public class ShipmentPriceData
    {
        protected string m_method = "";
        protected double m_price = 0;
        public ShipmentPriceData()
        {
        } 
        
        public string Method
        {
            get { return m_method; }
            set { m_method = value; }
        }
        public double Price
        {
            get { return m_price; }
            set { m_price = value; }
        }
    }
}

/*
 * Holds a named price group with three lists for picture prices, album prices and customers, each
 * starting empty so a new group's getters return lists rather than null.
 */
using System.Collections;

namespace TelbeLia.Files
{
    public class PriceGroup
    {
        #region Members ( C )
        protected string m_groupName = "";
        /// <summary>
        /// Setters replace a list outright, so the caller's ArrayList becomes the one this group
        /// holds and later edits through either reference show in both.
        /// </summary>
        protected ArrayList m_picturePrices = new ArrayList();
        protected ArrayList m_albumPrices = new ArrayList();
        protected ArrayList m_customers = new ArrayList();
        #endregion

        #region Construction ( C )
        public PriceGroup()
        {
        }
        #endregion

        #region Getters-Setters ( C ) 
        public string GroupName { get { return m_groupName; } set { m_groupName = value; } }
        public ArrayList PicturePrices { get { return m_picturePrices; } set { m_picturePrices = value; } }
        public ArrayList AlbumPrices { get { return m_albumPrices; } set { m_albumPrices = value; } }
        public ArrayList Customers { get { return m_customers; } set { m_customers = value; } }
        #endregion
    }
}

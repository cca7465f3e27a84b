/*
 * One tax line of the shopping basket: the tax's name and the amount it adds to the price.
 * Its users (ShoppingBasket, ShoppingBasketInfo, the ticket serializer and the report writer)
 * are in namespace AlbumMaker, so the class lives there.
 */
namespace AlbumMaker
{
  public class TaxInfo
  {
    private string m_taxName = string.Empty;
    private float m_taxValue = 0;

    public string TaxName
    {
      get { return m_taxName; }
      set { m_taxName = value; }
    }

    public float TaxValue
    {
      get { return m_taxValue; }
      set { m_taxValue = value; }
    }
  }
}

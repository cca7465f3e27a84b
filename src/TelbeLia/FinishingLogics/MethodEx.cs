/*
 * Holds a name, a price and a free-of-charge flag as plain stored values, with no validation and
 * nothing tying the flag to the price.
 */
namespace TelbeLia.FinishingLogics
{
  public class MethodEx
  {
    #region Construction
    /// <summary>
    /// Leaves Name null, FreeOfCharge false and Price 0 until the properties are set.
    /// </summary>
    public MethodEx()
    { }
    public MethodEx(string name, bool freeOfCharge, double price)
    {
      Name = name;
      FreeOfCharge = freeOfCharge;
      // Price is stored as given even when freeOfCharge is true.
      Price = price;
    }
    #endregion


    #region Properties
    string m_name;
    public string Name
    {
      get
      {
        return m_name;
      }
      set
      {
        m_name = value;
      }
    }

    bool m_freeOfCharge;
    public bool FreeOfCharge
    {
      get { return m_freeOfCharge; }
      set { m_freeOfCharge = value; }
    }

    double m_price;
    public double Price
    {
      get { return m_price; }
      set { m_price = value; }
    }
    #endregion
  }
}

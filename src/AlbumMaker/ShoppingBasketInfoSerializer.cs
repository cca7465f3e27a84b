using System;
namespace AlbumMaker {
  /// <summary>
  /// Базовый класс с общим описанием сериализатора информации о заказе
  /// </summary>
  public abstract class ShoppingBasketInfoSerializer {

    #region Methods of the ShoppingBasketInfoSerializer object
    // сериализация данных о локализации
    protected abstract bool SerializeLocalizationInfo(ShoppingBasketInfo shoppingBasketInfo);
    
    // десериализация данных о локализации
    protected abstract bool DeserializeLocalizationInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных об идентификаторе заказа покупателя
    protected abstract bool SerializeIdInfo(ShoppingBasketInfo shoppingBasketInfo);

    // десериализация данных об идентификаторе заказа покупателя
    protected abstract bool DeserializeIdInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных о датах создания и последней корректировки заказа
    protected abstract bool SerializeDateInfo(ShoppingBasketInfo shoppingBasketInfo);

    // десериализация данных о датах создания и последней корректировки заказа
    protected abstract bool DeserializeDateInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных о покупателе
    protected abstract bool SerializeCustomerInfo(ShoppingBasketInfo shoppingBasketInfo);

    // десериализация данных о покупателе
    protected abstract bool DeserializeCusomerInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных о поставщике
    protected abstract bool SerializeSupplierInfo(ShoppingBasketInfo shoppingBasketInfo);

    // десериализация данных о поставщике
    protected abstract bool DeserializeSupplierInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация альбомов корзины заказов
    protected abstract bool SerializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo);

    // десериализация альбомов корзины заказов
    protected abstract bool DeserializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных о способе доставки
    protected abstract bool SerializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo);
    
    // десериализация данных о способе доставки
    protected abstract bool DeserializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных о ценах альбомов корзины заказов
    protected abstract bool SerializePricesInfo(ShoppingBasketInfo shoppingBasketInfo);

    // десериализация данных о ценах альбомов корзины заказов
    protected abstract bool DeserializePricesInfo(ShoppingBasketInfo shoppingBasketInfo);

    // сериализация данных о способе(и) оплаты
    protected abstract bool SerializePaymentInfo(ShoppingBasketInfo shoppingBasketInfo);
    
    // десериализация данных о способе (и) оплаты
    protected abstract bool DeserializePaymentInfo(ShoppingBasketInfo shoppingBasketInfo);
    #endregion

    #region Properties of the ShoppingBasketInfoSerializer object
    public string LastError { get { return m_lastError; } }
    #endregion

    #region InnerMethods of the ShoppingBasketInfoSerializer object
    // внутренний метод записи(сериализации) информации о заказе
    protected virtual bool InnerSerialize(ShoppingBasketInfo shoppingBasketInfo) {
      bool bRetVal = true;
      m_lastError = string.Empty;

      // сериализация данных о локализации
      if (bRetVal) bRetVal = SerializeLocalizationInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize localization's info";

      // сериализация данных о датах создания и последней корректировки заказа
      if (bRetVal) bRetVal = SerializeDateInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize date's info";

      // сериализация данных об идентификаторе заказа покупателя
      if (bRetVal) bRetVal = SerializeIdInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize shopping basket id's info";

      // сериализация данных о покупателе
      if (bRetVal) bRetVal = SerializeCustomerInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize customer's info";

      // сериализация данных о поставщике
      if (bRetVal) bRetVal = SerializeSupplierInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize supplier's info";

      // сериализация альбомов корзины заказов
      if (bRetVal) bRetVal = SerializeAlbumsInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine+ "failed to serialize albums's info";

      // сериализация данных о способе доставки
      if (bRetVal) bRetVal = SerializeDeliveryInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine+ "failed to serialize shipmets's info";

      // сериализация данных о ценах альбомов корзины заказов
      if (bRetVal) bRetVal = SerializePricesInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize prices's info";

      // сериализация данных о способах и(или) более способах оплаты
      if (bRetVal) bRetVal = SerializePaymentInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Serialization error" + Environment.NewLine + "failed to serialize payment's info";

      return bRetVal;
    }

    // внутренний метод чтения(десериализации) информации о заказе
    protected virtual ShoppingBasketInfo InnerDeserialize() {
      ShoppingBasketInfo shoppingBasketInfo = new ShoppingBasketInfo();
      bool bRetVal = true;
      m_lastError = string.Empty;
     
      // десериализация данных о локализации
      if (bRetVal) bRetVal = DeserializeLocalizationInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize localization's info";

      // десериализация данных о датах создания и последней корректировки заказа
      if (bRetVal) bRetVal = DeserializeDateInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize date's info";

      // десериализация данных об идентификаторе заказа покупателя
      if (bRetVal) bRetVal = DeserializeIdInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize shopping basket id's info";

      // десериализация данных о покупателе
      if (bRetVal) bRetVal = DeserializeCusomerInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize customer's info";

      // десериализация данных о поставщике
      if (bRetVal) bRetVal = DeserializeSupplierInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize supplier's info";

      // десериализация альбомов корзины заказов
      if (bRetVal) bRetVal = DeserializeAlbumsInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize albums's info";

      // десериализация данных о способе доставки
      if (bRetVal) bRetVal = DeserializeDeliveryInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize shipmets's info";

      // десериализация данных о ценах альбомов корзины заказов
      if (bRetVal) bRetVal = DeserializePricesInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize prices's info";

      // десериализация данных о способах и(или) более способах оплаты
      if (bRetVal) bRetVal = DeserializePaymentInfo(shoppingBasketInfo);
      if (!bRetVal && m_lastError.Length == 0) m_lastError = "Deserialization error" + Environment.NewLine + "failed to deserialize payment's info";

      if (!bRetVal) shoppingBasketInfo = null;
      return shoppingBasketInfo;
    }
    #endregion

    #region OutputMethods of the ShoppingBasketInfoSerializer object
    // записывает(сериализует) информацию о заказе
    public bool Serialize(ShoppingBasketInfo shoppingBasketInfo) {
      bool bRetVal = true;

      bRetVal = InnerSerialize(shoppingBasketInfo);
      
      return bRetVal;
    }

    // читает(десериализует) информацию о заказе
    public ShoppingBasketInfo Deserialize() {

      ShoppingBasketInfo retVal = null;
      
      retVal = InnerDeserialize();
      
      return retVal;
    }
    #endregion

    #region fields of the ShoppingBasketInfoSerializer object
    protected string m_lastError = string.Empty;
    #endregion

  }
}

namespace TelbeLia.Utilities
{
	// Ids of language texts (Lang/<lang>/MPR.txt, id=text) that the code names instead of
	// giving the number. Each holder has a block of its own in 90000..90999, a range that no
	// text id given as a number in the code takes.

	/// <summary>
	/// Text ids of the lab dialogs (ConfigurationDeleteDlg) and their common captions.
	/// </summary>
	public sealed class TI
	{
		public const int Common_Title_Confirmation = 90000;
		public const int Common_Button_Delete = 90001;
		public const int Common_Button_Cancel = 90002;
		public const int ConfigurationDeleteDlg_Title = 90010;
		public const int ConfigurationDeleteDlg_GroupBox = 90011;
		public const int ConfigurationDeleteDlg_List_ConfigColumn = 90012;
	}

	/// <summary>
	/// Text ids of the lab's setup creation.
	/// </summary>
	public enum LabTexts
	{
		FckYourSelf = 90100,
		CopyingFilesLable = 90101
	}

	/// <summary>
	/// Text ids of the effect sample list.
	/// </summary>
	public sealed class TelbeLiaTextId
	{
		public const int EffectName = 90200;
		public const int Sample = 90201;
	}

	/// <summary>
	/// Text ids of the coupon editors (stair coupon grid).
	/// </summary>
	public sealed class GlobalTextID
	{
		public const int Quantity = 90300;
		public const int Discount = 90301;
		public const int Add = 90302;
		public const int Insert = 90303;
		public const int Delete = 90304;
		public const int MoveUp = 90305;
		public const int MoveDown = 90306;
		public const int DeleteRows = 90307;
		public const int Confirmation = 90308;
		public const int Stair_Empty = 90310;
		public const int Stair_Incomplete = 90311;
		public const int Stair_WrongQuantity = 90312;
		public const int Stair_WrongQuantity_Zero = 90313;
		public const int Stair_WrongDiscount = 90314;
		public const int Stair_WrongDiscount_Negative = 90315;
		public const int Stair_WrongOrder = 90316;
		public const int Stair_DuplicateQuantity = 90317;
	}

	/// <summary>
	/// Text ids of the shipment price grid and the upload engine.
	/// </summary>
	public sealed class EnumApplicationTexts
	{
		public const int ERROR = 90400;
		public const int PRICE = 90401;
		public const int PRICE_NO_CURRENCY = 90402;
		public const int PRICE_HAS_TO_BE_FILLED = 90403;
		public const int PRICE_NEG_ERROR = 90404;
		public const int INVALID_PRICE_01 = 90405;
		public const int QUANTITY_FROM = 90410;
		public const int QUANTITY_TO = 90411;
		public const int XXX_AND_HIGHER = 90412;
		public const int TO_SHOULD_BE_FILLED = 90413;
		public const int TO_SHOULD_BE_GREATER_THAN_ZERO = 90414;
		public const int TO_ALREADY_EXIST = 90415;
		public const int INVALID_TO_01 = 90416;
		public const int QUANTITIES_NOT_SEQUENCE = 90417;
		public const int AT_LEAST_ONE_QUANTITY_REQUIRED = 90418;
		public const int ADD_QUANTITY = 90420;
		public const int INSERT_QUANTITY = 90421;
		public const int DELETE_QUANTITY = 90422;
		public const int DELETE_ROW = 90423;
		public const int MOVE_UP_QUANTITY = 90424;
		public const int MOVE_DOWN_QUANTITY = 90425;
		public const int DO_YOU_WANT_DELETE = 90426;
		public const int NO_UPLOAD_ENGINE_ERROR = 90430;
	}

	/// <summary>
	/// Text ids of the shipment editors and the album type wizard.
	/// </summary>
	public sealed class TextConstants
	{
		public const int ShipmentPriceTag = 90500;
		public const int ShipmentInvalidPrice = 90501;
		public const int Video = 90510;
		public const int DoublePageWithTransparentBack = 90511;
		public const int InvalidFileExtension = 90512;
		public const int ErrorCaption = 90513;
	}

	/// <summary>
	/// Text ids of the shipment method selection.
	/// </summary>
	public sealed class ApplicationTextsId
	{
		public const int ShipmentButtonTextAfterPress = 90600;
	}

	/// <summary>
	/// Text ids by category: customer details and shopping.
	/// </summary>
	public sealed class TextCategory
	{
		public enum Customer
		{
			FirstName = 90800,
			MiddleName,
			LastName,
			Phone1,
			Phone2,
			Email,
			EmailFormat,
			Street,
			Neighborhood,
			City,
			State,
			Zip,
			Country,
			Proper
		}

		public enum Shopping
		{
			MandatoryField = 90900
		}
	}

	/// <summary>
	/// Debug levels of LogWriter.WriteLog: a message is written when its level is at most
	/// LogWriter.DefaultDebugLevel; Details is the most detailed level the code writes.
	/// </summary>
	public enum LogLevels
	{
		Details = 5
	}
}

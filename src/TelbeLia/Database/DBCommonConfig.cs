/*
 * Loads and stores the Common_Config settings, all under config id 1, moving each named key
 * between its stored text and a typed field of a CommonConfigData. ReadConfig and SaveConfig hand
 * a private worker, named by string, to an inherited invoke helper. Each worker walks the keys in
 * order through retrying ReadParam/SaveParam wrappers and stops at the first key that fails.
 * Reading parses the text into doubles, integers, enums, an Int64 or booleans, and many keys get a
 * default first. Saving writes booleans as "1"/"0", enums as integers and doubles through
 * CultureSupport. A static cache, filled once by opening its own database connection, backs
 * GetCommonFolder.
 */
using System;
using System.Data.Odbc;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	/// <summary>
	/// Each setting is addressed by key name plus CONFIG_ID. Adding a setting needs a key constant
	/// and matching steps in both InternalReadConfig and InternalSaveConfig. With only one of them,
	/// the value is loaded but never saved, or saved but never loaded.
	/// </summary>
	public class DBCommonConfig : DBParamTable
	{
		/// <summary>
		/// The ReadParam and SaveParam wrappers pass this id with every key, so this class only
		/// ever reads or writes config id 1.
		/// </summary>
		protected const long CONFIG_ID = 1;
		/// <summary>
		/// These strings are the stored key names, and reads and saves share each constant.
		/// Changing a string's value makes reads look up a name that existing stored settings are
		/// not under.
		/// </summary>
		protected const string AUTO_LEVELS_LOW = "AUTO_LEVELS_LOW";
		protected const string AUTO_LEVELS_HIGH = "AUTO_LEVELS_HIGH";
		protected const string AUTO_CONTRAST_LOW = "AUTO_CONTRAST_LOW";
		protected const string AUTO_CONTRAST_HIGH = "AUTO_CONTRAST_HIGH";
		protected const string USE_MONITOR_ICC = "USE_MONITOR_ICC";
		protected const string UNIT = "UNIT";
		protected const string CURRENCY = "CURRENCY";
		protected const string AUTO_TRIM_TYPE = "AUTO_TRIM_TYPE";
		protected const string HIRES_FOLDER_NAME = "HIRES_FOLDER_NAME";
		protected const string LOWRES_FOLDER_NAME = "LOWRES_FOLDER_NAME";
		protected const string HILOW_PHOTOSHOP_MODE = "HILOW_PHOTOSHOP_MODE";
		protected const string SUPPORT_SHIPMENT = "SUPPORT_SHIPMENT";
		protected const string PROFILE_DIRNAME = "PROFILE_DIRNAME";
		protected const string EFFECT_DIRNAME = "EFFECT_DIRNAME";
		protected const string ICC_PROFILE_DIRNAME = "ICC_PROFILE_DIRNAME";
		protected const string FRAME_DIRNAME = "FRAME_DIRNAME";
		protected const string TEMP_FOLDER = "TEMP_FOLDER";
		protected const string AUTO_CONTRAST_L_LOW = "AUTO_CONTRAST_L_LOW";
		protected const string AUTO_CONTRAST_L_HIGH = "AUTO_CONTRAST_L_HIGH";	

		protected const string PACKAGE_FOLDER = "PACKAGE_FOLDER";

		protected const string SPECIAL_FOLDER = "SPECIAL_FOLDER";
		protected const string COMPOSITE_FOLDER = "COMPOSITE_FOLDER";

		protected const string ALBUM_FOLDER = "ALBUM_FOLDER";

		protected const string TEMPLATE_SET_FOLDER = "TEMPLATE_SET_FOLDER";

		protected const string INDEX_PAGE_FOLDER = "INDEX_PAGE_FOLDER";

		protected const string SAMPLE_IMAGE_FOLDER = "SAMPLE_IMAGE_FOLDER";

		protected const string MASK_FOLDER = "MASK_FOLDER";
		protected const string BACKGROUND_FOLDER = "BACKGROUND_FOLDER";
		protected const string CLIPART_FOLDER = "CLIPART_FOLDER";
		protected const string ORDERS_FOLDER = "ORDERS_FOLDER";

		protected const string DEFAULT_MACHINE_ID = "DEFAULT_MACHINE_ID";

		protected const string GREEN_SCREEN_FOLDER = "GREEN_SCREEN_FOLDER";

		protected const string IMPORT_SEGMENT_FOLDER = "IMPORT_SEGMENT_FOLDER";

		protected const string MONACO_PATH = "MONACO_PATH";

		protected const string SLIDER_LARGE_CHANGE = "SLIDER_LARGE_CHANGE";
		
		protected const string DEFAULT_PAPER_SURFACE = "DEFAULT_PAPER_SURFACE";

		protected const string SEP_SHEET = "SEP_SHEET";
		protected const string CONFIRM_MACHINE = "CONFIRM_MACHINE";
		protected const string SEQ_EXEC_PER_MACHINE = "SEQ_EXEC_PER_MACHINE";
		protected const string SEQ_EXEC_MAX_NUM = "SEQ_EXEC_MAX_NUM";
		protected const string EXEC_ON_SERVER = "EXEC_ON_SERVER";
		protected const string LANG = "LANG";
		protected const string LANG_FOLDER = "LANG_FOLDER";

		protected const string COMMON_FOLDER = "COMMON_FOLDER";
		protected const string ALBUM_BASE_FOLDER = "ALBUM_BASE_FOLDER";
		protected const string ALBUM_MAKER_SKELETON_FOLDER = "ALBUM_MAKER_SKELETON_FOLDER";

		protected const string SCR_PACKAGER_EXIST = "SCR_PACKAGER_EXIST";
		protected const string SCR_PACKAGER_FOLDER = "SCR_PACKAGER_FOLDER";
		protected const string SCR_PACKAGER_LINE1 = "SCR_PACKAGER_LINE1";
		protected const string SCR_PACKAGER_LINE2 = "SCR_PACKAGER_LINE2";
		protected const string SCR_PACKAGER_LINE3 = "SCR_PACKAGER_LINE3";
		protected const string SCR_PACKAGER_LINE4 = "SCR_PACKAGER_LINE4";


		#region FTP 關連字串
		protected const string FTP_ADDRESS = "FTP_ADDRESS";
		protected const string FTP_PORT = "FTP_PORT";
		protected const string FTP_USER = "FTP_USER";
		protected const string FTP_PWD = "FTP_PWD";
		protected const string FTP_CONFIG_DIR = "FTP_CONFIG_DIR";
		protected const string FTP_ORDERS_DIR = "FTP_ORDERS_DIR";
		protected const string FTP_ALBUM_ORDERS_DIR = "FTP_ALBUM_ORDERS_DIR";
		protected const string FTP_USE_RELATIVE_PATH = "FTP_USE_RELATIVE_PATH";
		protected const string FTP_ACTIVE_MODE = "FTP_ACTIVE_MODE";
		protected const string FTP_ACTIVE_AUTO_PORT = "FTP_ACTIVE_AUTO_PORT";
		protected const string FTP_ACTIVE_LOW_PORT = "FTP_ACTIVE_LOW_PORT";
		protected const string FTP_ACTIVE_HIGH_PORT = "FTP_ACTIVE_HIGH_PORT";
		#endregion


		protected const string SENT_PIC_DPI = "SENT_PIC_DPI";
		protected const string SENT_PIC_JPG_COMP = "SENT_PIC_JPG_COMP";
		protected const string LOW_PIC_DPI = "LOW_PIC_DPI";
		protected const string MEDIUM_PIC_DPI = "MEDIUM_PIC_DPI";
		protected const string ZIP_PASSWORD = "ZIP_PASSWORD";


		#region SMTP
		protected const string MAIL_USE_AUTHENTICATION = "MAIL_USE_AUTHENTICATION";
		protected const string MAIL_USER_NAME = "MAIL_USER_NAME";
		protected const string MAIL_PASSWORD = "MAIL_PASSWORD";
		protected const string MAIL_USE_SSL = "MAIL_USE_SSL";
		protected const string MAIL_USE_SPA = "MAIL_USE_SPA";
		protected const string MAIL_SERVER_ADDRESS = "MAIL_SERVER_ADDRESS";
		protected const string MAIL_SERVER_PORT = "MAIL_SERVER_PORT";

		protected const string MAIL_FROM_NAME = "MAIL_FROM_NAME";
		protected const string MAIL_FROM_EMAIL = "MAIL_FROM_EMAIL";

		protected const string MAIL_TIMEOUT = "MAIL_TIMEOUT";
		#endregion

		/// <summary>
		/// Sets the inherited table and id-column names before any read or save on this instance.
		/// Init opens the database before it constructs one of these on its handle.
		/// </summary>
		public DBCommonConfig(OdbcConnection MyConnection) : base (MyConnection)
		{
			m_TABLE_NAME = "Common_Config";
			m_ID_COL_NAME = "Config_Id";
		}

		/// <summary>
		/// 讀取Common Configurations
		/// </summary>
		/// <param name="config"> 保存讀取出來的資料 </param>
		/// <returns> True if succeeded </returns>
		public bool ReadConfig(TelbeLia.Objects.CommonConfigData config)
		{
            // InternalReadConfig is named by a string here. Renaming the private method without
            // changing this string breaks the call.
            return SafeInvokeBoolCommand(typeof(DBTable.Bool_CCD), "InternalReadConfig", config);
		}
        /// <summary>
        /// Fills config in place, key by key. Any false read or any exception returns false. The
        /// fields assigned before that point keep their new values and the rest are untouched, so a
        /// false result can come with a half-filled config.
        /// </summary>
        private bool InternalReadConfig(TelbeLia.Objects.CommonConfigData config)
        {
            
			// sparam is reused for every key. A key that is not preset just before its read starts
			// with whatever the previous key left in it.
			string sparam = "";

			try
			{
				// Each ReadParam makes up to six attempts. A false result ends the whole load at
				// once, so one unreadable key blocks every key after it.
				if (!this.ReadParam(AUTO_LEVELS_LOW, ref sparam)) return false;
				// Parsed through CultureSupport, matching the FromDouble formatting that
				// InternalSaveConfig uses for the same keys.
				config.AutoLevelsLow = CultureSupport.ToDouble(sparam);

				if (!this.ReadParam(AUTO_LEVELS_HIGH, ref sparam)) return false;
				config.AutoLevelsHigh = CultureSupport.ToDouble(sparam);

				if (!this.ReadParam(AUTO_CONTRAST_LOW, ref sparam)) return false;
				config.AutoContrastLow = CultureSupport.ToDouble(sparam);

				if (!this.ReadParam(AUTO_CONTRAST_HIGH, ref sparam)) return false;
				config.AutoContrastHigh = CultureSupport.ToDouble(sparam);

				if (!this.ReadParam(AUTO_CONTRAST_L_LOW, ref sparam)) return false;
				config.AutoContrastLowL = CultureSupport.ToDouble(sparam);

				if (!this.ReadParam(AUTO_CONTRAST_L_HIGH, ref sparam)) return false;
				config.AutoContrastHighL = CultureSupport.ToDouble(sparam);


				if (!this.ReadParam(USE_MONITOR_ICC, ref sparam)) return false;
				// Zero means false and any other number means true, so "-1" gives true and null
				// gives 0, which is false. Non-numeric text throws FormatException and text
				// outside the Int16 range throws OverflowException. The catch below turns both
				// into a failed load.
				if (Convert.ToInt16(sparam) == 0) config.UseMonitorICC = false; else config.UseMonitorICC = true;

				if (!this.ReadParam(UNIT, ref sparam)) return false;
				// The integer is cast to the enum without a range check. A stored number with no
				// matching UnitTypes member is kept as that raw value.
				config.Unit = (UnitTypes) Convert.ToInt32(sparam);

				if (!this.ReadParam(CURRENCY, ref sparam)) return false;
				config.Currency = sparam;

				if (!this.ReadParam(HIRES_FOLDER_NAME, ref sparam)) return false;
				config.HiresFolderName = sparam;

				if (!this.ReadParam(LOWRES_FOLDER_NAME, ref sparam)) return false;
				config.LowresFolderName = sparam;

				if (!this.ReadParam(HILOW_PHOTOSHOP_MODE, ref sparam)) return false;
				// The same unchecked cast applies here: the stored Int16 becomes a PhotoShopModes
				// value whether or not a member has that number.
				config.PhotoshopMode = (CommonConfigData.PhotoShopModes) Convert.ToInt16(sparam);

				if (!this.ReadParam(SUPPORT_SHIPMENT, ref sparam)) return false;
				if (Convert.ToInt16(sparam) == 0) config.SupportShipment = false; else config.SupportShipment = true;

				if (!this.ReadParam(PROFILE_DIRNAME, ref sparam)) return false;
				config.ProfileFolder = sparam;

				// Preset with Leave's integer text, so a read that succeeds without writing sparam
				// still yields AutoTrimTypes.Leave.
				sparam = ((int)AutoTrimTypes.Leave).ToString();
				if (!this.ReadParam(AUTO_TRIM_TYPE, ref sparam)) return false;
				config.AutoTrimType = (AutoTrimTypes) Convert.ToInt32(sparam);

				// This preset only covers EFFECT_DIRNAME. The next four folder keys have no preset
				// of their own and start from whatever the previous read left in sparam.
				sparam = ".\\Effects";

				if (!this.ReadParam(EFFECT_DIRNAME, ref sparam)) return false;
				config.EffectFolder = sparam;

				if (!this.ReadParam(ICC_PROFILE_DIRNAME, ref sparam)) return false;
				config.ICCProfileFolder = sparam;

				if (!this.ReadParam(FRAME_DIRNAME, ref sparam)) return false;
				config.FrameFolder = sparam;

				if (!this.ReadParam(TEMP_FOLDER, ref sparam)) return false;
				config.TempFolder = sparam;

				if (!this.ReadParam(PACKAGE_FOLDER, ref sparam)) return false;
				config.PackageFolder = sparam;

				sparam = ".\\Special";
				if (!this.ReadParam(SPECIAL_FOLDER, ref sparam)) return false;
				config.SpecialFolder = sparam;

				sparam = ".\\Composites";
				if (!this.ReadParam(COMPOSITE_FOLDER, ref sparam)) return false;
				config.CompositeFolder = sparam;

				sparam = ".\\Albums";
				if (!this.ReadParam(ALBUM_FOLDER, ref sparam)) return false;
				config.AlbumFolder = sparam;

				sparam = ".\\TemplateSets";
				if (!this.ReadParam(TEMPLATE_SET_FOLDER, ref sparam)) return false;
				config.TemplateSetFolder = sparam;

				sparam = ".\\Masks";
				if (!this.ReadParam(MASK_FOLDER, ref sparam)) return false;
				config.MaskFolder = sparam;

				sparam = ".\\Backgrounds";
				if (!this.ReadParam(BACKGROUND_FOLDER, ref sparam)) return false;
				config.BackgroundFolder = sparam;

				sparam = ".\\Cliparts";
				if (!this.ReadParam(CLIPART_FOLDER, ref sparam)) return false;
				config.ClipartFolder = sparam;

				// ORDERS_FOLDER, INDEX_PAGE_FOLDER and SAMPLE_IMAGE_FOLDER have no preset and
				// start from the clipart text or the previous read.
				if (!this.ReadParam(ORDERS_FOLDER, ref sparam)) return false;
				config.OrdersFolder = sparam;

				if (!this.ReadParam(INDEX_PAGE_FOLDER, ref sparam)) return false;
				config.IndexPageFolder = sparam;

				if (!this.ReadParam(SAMPLE_IMAGE_FOLDER, ref sparam)) return false;
				config.SampleImageFolder = sparam;

				if (!this.ReadParam(DEFAULT_MACHINE_ID, ref sparam)) return false;
				// Unlike the Convert calls, Int64.Parse throws on null as well as on empty or
				// non-numeric text. ReadDefaultMachineId reads this same key through an Int32
				// conversion.
				config.DefaultMachineID = Int64.Parse(sparam);

				if (!this.ReadParam(GREEN_SCREEN_FOLDER, ref sparam)) return false;
				config.GreenScreenFolder = sparam;

				if (!this.ReadParam(IMPORT_SEGMENT_FOLDER, ref sparam)) return false;
				config.ImportSegmentFolder = sparam;

				if (!this.ReadParam(MONACO_PATH, ref sparam)) return false;
				config.MonacoPath = sparam;

				if (!this.ReadParam(SLIDER_LARGE_CHANGE, ref sparam)) return false;
				config.SliderLargeChange = Convert.ToInt32(sparam);

				if (!this.ReadParam(DEFAULT_PAPER_SURFACE, ref sparam)) return false;
				config.DefaultPaperSurface = (PaperSurfaces) Convert.ToInt32(sparam);

				if (!this.ReadParam(SEP_SHEET, ref sparam)) return false; 
				// Only values above zero count as true here, so "-1" gives false, whereas
				// USE_MONITOR_ICC and SUPPORT_SHIPMENT treat it as true. InternalSaveConfig only
				// writes "1" or "0", and for those two texts every check agrees.
				config.CreateSeparationSheet	= Convert.ToInt16(sparam) > 0;

				if (!this.ReadParam(CONFIRM_MACHINE, ref sparam)) return false; 
				config.ConfirmMachine	= Convert.ToInt16(sparam) > 0;
				
				if (!this.ReadParam(CONFIRM_MACHINE, ref sparam)) return false; 
				config.ConfirmMachine	= Convert.ToInt16(sparam) > 0;

				sparam = "0";
				if (!this.ReadParam(SEQ_EXEC_PER_MACHINE, ref sparam)) return false; 
				config.SeqExecPerMachine = Convert.ToInt16(sparam) > 0;

				sparam = "3";
				if (!this.ReadParam(SEQ_EXEC_MAX_NUM, ref sparam)) return false; 
				config.SeqExecMaxNum = Convert.ToInt32(sparam);

				// The default is the short 0 as text, "0". The parsed number is cast to
				// ExecOnServerTypes without a range check.
				sparam = ((short)0).ToString();
				if (!this.ReadParam(EXEC_ON_SERVER, ref sparam)) return false; 
				config.ExecOnServer = (ExecOnServerTypes)Convert.ToInt16(sparam);

				// LANG defaults to "english". The text is stored exactly as read, with no case or
				// value check.
				sparam = "english";
				if (!this.ReadParam(LANG, ref sparam)) return false; 
				config.Lang = sparam;


				sparam = "0"; 
				if (!this.ReadParam(SCR_PACKAGER_EXIST, ref sparam)) return false; 
				config.ScrPackagerExist	= Convert.ToInt16(sparam) > 0;
				
				// Each packager key is reset to empty before its read, so one key's text cannot
				// carry into the next.
				sparam = "";
				if (!this.ReadParam(SCR_PACKAGER_FOLDER, ref sparam)) return false;
				config.ScrPackagerFolder = sparam;

				sparam = "";
				if (!this.ReadParam(SCR_PACKAGER_LINE1, ref sparam)) return false;
				config.ScrPackagerLine1 = sparam;

				sparam = "";
				if (!this.ReadParam(SCR_PACKAGER_LINE2, ref sparam)) return false;
				config.ScrPackagerLine2 = sparam;
				
				sparam = "";
				if (!this.ReadParam(SCR_PACKAGER_LINE3, ref sparam)) return false;
				config.ScrPackagerLine3 = sparam;
				
				sparam = "";
				if (!this.ReadParam(SCR_PACKAGER_LINE4, ref sparam)) return false;
				config.ScrPackagerLine4 = sparam;


				sparam = "";
				if (!this.ReadParam(FTP_ADDRESS, ref sparam)) return false;
				config.FtpAddress = sparam;

				// FTP_PORT defaults to 21, the standard FTP control port. The value is not
				// range-checked, so 0 or 70000 is stored as given.
				sparam = "21";
				if (!this.ReadParam(FTP_PORT, ref sparam)) return false;
				config.FtpPort = Convert.ToInt32(sparam);

				sparam = "";
				if (!this.ReadParam(FTP_USER, ref sparam)) return false;
				config.FtpUser = sparam;

				sparam = "";
				if (!this.ReadParam(FTP_PWD, ref sparam)) return false;
				config.FtpPwd = sparam;

				sparam = "";
				if (!this.ReadParam(FTP_CONFIG_DIR, ref sparam)) return false;
				config.FtpConfigDir = sparam;

				sparam = "";
				if (!this.ReadParam(FTP_ORDERS_DIR, ref sparam)) return false;
				config.FtpOrdersDir = sparam;

				sparam = "";
				if (!this.ReadParam(FTP_ALBUM_ORDERS_DIR, ref sparam)) return false;
				config.FtpAlbumOrdersDir = sparam;




				// This read's result is ignored, so a failure here does not end the load. Only
				// text exactly equal to "1" turns the flag on; "01", " 1" and "true" all give
				// false. SaveConfig writes "1" or "0".
				sparam = "";
				if (!this.ReadParam(FTP_USE_RELATIVE_PATH, ref sparam)) { };
				config.FtpUseRelativePath = sparam == "1";

				sparam = "0";
				if ( !this.ReadParam(FTP_ACTIVE_MODE, ref sparam)) return false;
				// Any non-zero number enables the flag. The same != 0 rule applies to the other
				// FTP and mail flags below.
				config.FtpActiveMode = Convert.ToInt32(sparam) != 0;

				sparam = "1";
				if ( !this.ReadParam(FTP_ACTIVE_AUTO_PORT, ref sparam)) return false;
				config.FtpActiveAutoPort = Convert.ToInt32(sparam) != 0;

				// The active-mode port range defaults to 5000 and 6000. Nothing here checks that
				// the low port is below the high one.
				sparam = "5000";
				if ( !this.ReadParam(FTP_ACTIVE_LOW_PORT, ref sparam)) return false;
				config.FtpActiveLowPort = Convert.ToInt32(sparam);

				sparam = "6000";
				if ( !this.ReadParam(FTP_ACTIVE_HIGH_PORT, ref sparam)) return false;
				config.FtpActiveHighPort = Convert.ToInt32(sparam);



				// Picture defaults are 300 DPI with a JPEG compression value of 95. The low and
				// medium DPI that follow default to 72 and 150.
				sparam = "300";
				if ( !this.ReadParam(SENT_PIC_DPI, ref sparam)) return false;
				config.SentPicDPI = Convert.ToInt32(sparam);

				sparam = "95";
				if ( !this.ReadParam(SENT_PIC_JPG_COMP, ref sparam)) return false;
				config.SentPicJpgCompression = Convert.ToInt32(sparam);


				sparam = "72";
				if ( !this.ReadParam(LOW_PIC_DPI, ref sparam)) return false;
				config.LowDPI = Convert.ToInt32(sparam);

				sparam = "150";
				if ( !this.ReadParam(MEDIUM_PIC_DPI, ref sparam)) return false;
				config.MediumDPI = Convert.ToInt32(sparam);

				sparam = "";
				if ( !this.ReadParam(ZIP_PASSWORD, ref sparam)) return false;
				config.ZipPassword = sparam;


				sparam = "0";
				if ( !this.ReadParam(MAIL_USE_AUTHENTICATION, ref sparam)) return false;
				config.MailUseAuthentication = Convert.ToInt32(sparam) != 0;

				sparam = "";
				if ( !this.ReadParam(MAIL_USER_NAME, ref sparam)) return false;
				config.MailUserName = sparam;

				sparam = "";
				if ( !this.ReadParam(MAIL_PASSWORD, ref sparam)) return false;
				config.MailPassword = sparam;

                sparam = "";
				if ( !this.ReadParam(MAIL_SERVER_ADDRESS, ref sparam)) return false;
				config.MailServerAddress = sparam;
				
				sparam = "0";
				if ( !this.ReadParam(MAIL_USE_SSL, ref sparam)) return false;
				config.MailUseSSLEncryption = Convert.ToInt32(sparam) != 0;

				sparam = "0";
				if ( !this.ReadParam(MAIL_USE_SPA, ref sparam)) return false;
				config.MailUseSPA = Convert.ToInt32(sparam) != 0;

				// MAIL_SERVER_PORT defaults to 25 and MAIL_TIMEOUT to 10. Neither value is
				// range-checked.
				sparam = "25";
				if ( !this.ReadParam(MAIL_SERVER_PORT, ref sparam)) return false;
				config.MailServerPort = Convert.ToInt32(sparam);

				sparam = "";
				if ( !this.ReadParam(MAIL_FROM_NAME, ref sparam)) return false;
				config.MailFromName = sparam;

				sparam = "";
				if ( !this.ReadParam(MAIL_FROM_EMAIL, ref sparam)) return false;
				config.MailFromEMail = sparam;

				sparam = "10";
				if ( !this.ReadParam(MAIL_TIMEOUT, ref sparam)) return false;
				config.MailTimeout = Convert.ToInt32(sparam);

				// The last four folder keys have no preset. If a read does not write sparam, it
				// keeps the MAIL_TIMEOUT text or the previous folder's text.
				if (!this.ReadParam(LANG_FOLDER, ref sparam)) return false;
				config.LangFolder = sparam;

				if (!this.ReadParam(COMMON_FOLDER, ref sparam)) return false;
				config.CommonFolder = sparam;

				if (!this.ReadParam(ALBUM_BASE_FOLDER, ref sparam)) return false;
				config.AlbumBaseFolder = sparam;

				if (!this.ReadParam(ALBUM_MAKER_SKELETON_FOLDER, ref sparam)) return false;
				config.AlbumMakerSkeletonFolder = sparam;


			}
			catch (Exception ex)
			{
				// Any parse or conversion exception, or one thrown by ReadParam, is only written
				// to the console and becomes a false result.
				Console.WriteLine(ex.Message);
                return false;
			}

			return true;
		}

		/// <summary>
		/// 儲存Common Configurations
		/// </summary>
		/// <param name="config"></param>
		/// <returns> True if  successed </returns>
		public bool SaveConfig(TelbeLia.Objects.CommonConfigData config)
		{
            return SafeInvokeBoolCommand(typeof(DBTable.Bool_CCD), "InternalSaveConfig", config);
        }
        /// <summary>
        /// Writes every key in order and has no try/catch of its own. It stops at the first
        /// SaveParam that returns false. Keys saved before that point stay saved, so a failure can
        /// leave the table with a mix of new and old values.
        /// </summary>
        private bool InternalSaveConfig(TelbeLia.Objects.CommonConfigData config)
        {
            
				if (!this.SaveParam(AUTO_LEVELS_LOW, CultureSupport.FromDouble(config.AutoLevelsLow))) return false;
				if (!this.SaveParam(AUTO_LEVELS_HIGH, CultureSupport.FromDouble(config.AutoLevelsHigh))) return false;
				if (!this.SaveParam(AUTO_CONTRAST_LOW, CultureSupport.FromDouble(config.AutoContrastLow))) return false;
				if (!this.SaveParam(AUTO_CONTRAST_HIGH, CultureSupport.FromDouble(config.AutoContrastHigh))) return false;
				if (!this.SaveParam(AUTO_CONTRAST_L_LOW, CultureSupport.FromDouble(config.AutoContrastLowL))) return false;
				if (!this.SaveParam(AUTO_CONTRAST_L_HIGH, CultureSupport.FromDouble(config.AutoContrastHighL))) return false;

				// Booleans are written as 1 or 0, which every boolean check in InternalReadConfig
				// reads back the same way.
				int iUseMonitorICC = config.UseMonitorICC?1:0;
				if (!this.SaveParam(USE_MONITOR_ICC, iUseMonitorICC.ToString())) return false;

				// Enums are stored as their integer value, matching the integer casts on read.
				if (!this.SaveParam(UNIT, ((int)config.Unit).ToString())) return false;
				if (!this.SaveParam(CURRENCY, Convert.ToString(config.Currency))) return false;
				if (!this.SaveParam(AUTO_TRIM_TYPE, ((int)config.AutoTrimType).ToString())) return false;
				if (!this.SaveParam(HIRES_FOLDER_NAME, Convert.ToString(config.HiresFolderName))) return false;
				if (!this.SaveParam(LOWRES_FOLDER_NAME, Convert.ToString(config.LowresFolderName))) return false;
				if (!this.SaveParam(HILOW_PHOTOSHOP_MODE, ((int)config.PhotoshopMode).ToString())) return false; 
				if (!this.SaveParam(SUPPORT_SHIPMENT, config.SupportShipment?"1":"0")) return false;
				if (!this.SaveParam(PROFILE_DIRNAME, config.ProfileFolder)) return false;
				if (!this.SaveParam(EFFECT_DIRNAME, config.EffectFolder)) return false;
				if (!this.SaveParam(ICC_PROFILE_DIRNAME, config.ICCProfileFolder)) return false;
				if (!this.SaveParam(FRAME_DIRNAME, config.FrameFolder)) return false;
				if (!this.SaveParam(TEMP_FOLDER, config.TempFolder)) return false;
				if (!this.SaveParam(PACKAGE_FOLDER, config.PackageFolder)) return false;

				// The save order differs from the read order. Each value goes to its own key, so
				// order only decides which keys are already written when a save fails.
				if (!this.SaveParam(SPECIAL_FOLDER, config.SpecialFolder)) return false;
				if (!this.SaveParam(COMPOSITE_FOLDER, config.CompositeFolder)) return false;

				if (!this.SaveParam(ALBUM_FOLDER, config.AlbumFolder)) return false;
				if (!this.SaveParam(MASK_FOLDER, config.MaskFolder)) return false;
				
				if (!this.SaveParam(BACKGROUND_FOLDER, config.BackgroundFolder)) return false;
				if (!this.SaveParam(CLIPART_FOLDER, config.ClipartFolder)) return false;
				if (!this.SaveParam(ORDERS_FOLDER, config.OrdersFolder)) return false;
				if (!this.SaveParam(TEMPLATE_SET_FOLDER, config.TemplateSetFolder)) return false;

				if (!this.SaveParam(INDEX_PAGE_FOLDER, config.IndexPageFolder)) return false;
				if (!this.SaveParam(SAMPLE_IMAGE_FOLDER, config.SampleImageFolder)) return false;
				// Written with Int64.ToString, which Int64.Parse in InternalReadConfig reads back.
				// ReadDefaultMachineId converts the same text only while it fits in Int32.
				if (!this.SaveParam(DEFAULT_MACHINE_ID, config.DefaultMachineID.ToString())) return false;
				if (!this.SaveParam(GREEN_SCREEN_FOLDER, config.GreenScreenFolder)) return false;
				if (!this.SaveParam(IMPORT_SEGMENT_FOLDER, config.ImportSegmentFolder)) return false;

				if (!this.SaveParam(MONACO_PATH, config.MonacoPath)) return false;

				if (!this.SaveParam(SLIDER_LARGE_CHANGE, config.SliderLargeChange.ToString())) return false;

				if (!this.SaveParam(DEFAULT_PAPER_SURFACE, ((int)config.DefaultPaperSurface).ToString())) return false;

				if (!this.SaveParam(SEP_SHEET, (config.CreateSeparationSheet)?"1":"0")) return false;

				if (!this.SaveParam(CONFIRM_MACHINE, (config.ConfirmMachine)?"1":"0")) return false;

				if (!this.SaveParam(SEQ_EXEC_PER_MACHINE, (config.SeqExecPerMachine)?"1":"0")) return false;
				
				if (!this.SaveParam(SEQ_EXEC_MAX_NUM, config.SeqExecMaxNum.ToString())) return false;
				
				if (!this.SaveParam(EXEC_ON_SERVER, ((int)config.ExecOnServer).ToString())) return false;

				if (!this.SaveParam(LANG, config.Lang)) return false;


				if (!this.SaveParam(SCR_PACKAGER_EXIST, (config.ScrPackagerExist)?"1":"0")) return false;
				
				if (!this.SaveParam(SCR_PACKAGER_FOLDER, config.ScrPackagerFolder)) return false;

				if (!this.SaveParam(SCR_PACKAGER_LINE1, config.ScrPackagerLine1)) return false;
				
				if (!this.SaveParam(SCR_PACKAGER_LINE2, config.ScrPackagerLine2)) return false;

				if (!this.SaveParam(SCR_PACKAGER_LINE3, config.ScrPackagerLine3)) return false;
				
				if (!this.SaveParam(SCR_PACKAGER_LINE4, config.ScrPackagerLine4)) return false;


				if (!this.SaveParam(FTP_ADDRESS, config.FtpAddress)) return false;

				if (!this.SaveParam(FTP_PORT, config.FtpPort.ToString())) return false;

				if (!this.SaveParam(FTP_USER, config.FtpUser)) return false;

				if (!this.SaveParam(FTP_PWD, config.FtpPwd)) return false;

				if (!this.SaveParam(FTP_CONFIG_DIR, config.FtpConfigDir)) return false;

				if (!this.SaveParam(FTP_ORDERS_DIR, config.FtpOrdersDir)) return false;

				if (!this.SaveParam(FTP_ALBUM_ORDERS_DIR, config.FtpAlbumOrdersDir)) return false;


				if (!this.SaveParam(FTP_ACTIVE_MODE, config.FtpActiveMode?"1":"0")) return false;
				
				if (!this.SaveParam(FTP_ACTIVE_AUTO_PORT, config.FtpActiveAutoPort?"1":"0")) return false;

				if (!this.SaveParam(FTP_ACTIVE_LOW_PORT, config.FtpActiveLowPort.ToString())) return false;

				if (!this.SaveParam(FTP_ACTIVE_HIGH_PORT, config.FtpActiveHighPort.ToString())) return false;

				// Saved as "1" or "0", and on read only the exact text "1" counts as true.
				if (!this.SaveParam(FTP_USE_RELATIVE_PATH, config.FtpUseRelativePath?"1":"0")) return false;

					
				if (!this.SaveParam(SENT_PIC_DPI, config.SentPicDPI.ToString())) return false;

				if (!this.SaveParam(SENT_PIC_JPG_COMP, config.SentPicJpgCompression.ToString())) return false;
				

				if (!this.SaveParam(LOW_PIC_DPI, config.LowDPI.ToString())) return false;
				
				if (!this.SaveParam(MEDIUM_PIC_DPI, config.MediumDPI.ToString())) return false;
				
				if (!this.SaveParam(ZIP_PASSWORD, config.ZipPassword)) return false;
				
                
				if (!this.SaveParam(MAIL_USE_AUTHENTICATION, config.MailUseAuthentication?"1":"0")) return false;

				if (!this.SaveParam(MAIL_USER_NAME, config.MailUserName)) return false;

				if (!this.SaveParam(MAIL_PASSWORD, config.MailPassword)) return false;

				if (!this.SaveParam(MAIL_SERVER_ADDRESS, config.MailServerAddress)) return false;

				if (!this.SaveParam(MAIL_USE_SSL, config.MailUseSSLEncryption?"1":"0")) return false;

				if (!this.SaveParam(MAIL_USE_SPA, config.MailUseSPA?"1":"0")) return false;

				if (!this.SaveParam(MAIL_SERVER_PORT, config.MailServerPort.ToString())) return false;

				if (!this.SaveParam(MAIL_FROM_NAME, config.MailFromName)) return false;

				if (!this.SaveParam(MAIL_FROM_EMAIL, config.MailFromEMail)) return false;

				if (!this.SaveParam(MAIL_TIMEOUT, config.MailTimeout.ToString())) return false;

				if (!this.SaveParam(LANG_FOLDER, config.LangFolder)) return false;

				if (!this.SaveParam(COMMON_FOLDER, config.CommonFolder)) return false;

				if (!this.SaveParam(ALBUM_BASE_FOLDER, config.AlbumBaseFolder)) return false;

				if (!this.SaveParam(ALBUM_MAKER_SKELETON_FOLDER, config.AlbumMakerSkeletonFolder)) return false;

			
			
			// Reached only when every key has been written.
			return true;
		}


		/// <summary>
		/// 讀取Default Machine ID
		/// </summary>
		/// <returns>Default Machine ID</returns>
		public long ReadDefaultMachineId()
		{
            // InternalReadDefaultMachineId is named by string, as in ReadConfig, and the helper's
            // result is cast to long.
            return (long)SafeInvokeLongCommand(typeof(DBTable.Long_), "InternalReadDefaultMachineId");
        }
        /// <summary>
        /// Reads only DEFAULT_MACHINE_ID, and a failed read returns 0. A successful read goes
        /// through Int32: "12" gives 12 and null gives 0. Empty or non-numeric text throws
        /// FormatException and a value above 2147483647 throws OverflowException; neither is caught
        /// here.
        /// </summary>
        private long InternalReadDefaultMachineId()
        {
            string sparam = "";

			if (!this.ReadParam(DEFAULT_MACHINE_ID, ref sparam)) return 0;

			return Convert.ToInt32(sparam);
		}

    
		#region Read/Save From Table

        /// <summary>
        /// Wraps the base read for CONFIG_ID. tries counts from 5 down to 0, so it makes up to six
        /// attempts. It sleeps 100 ms after each failure, including the last, so a key that never
        /// reads blocks the thread about 600 ms before false is returned.
        /// </summary>
        protected bool ReadParam(String paramName, ref String paramValue)
		{
			
			for (int tries = 5; tries >= 0; tries--)
			{
				if (ReadParam(CONFIG_ID, paramName, ref paramValue))
					return(true);

				System.Threading.Thread.Sleep(100);
			}

			return(false);

		}

        /// <summary>
        /// Uses the same six-attempt, 100 ms retry as ReadParam against the base save for
        /// CONFIG_ID. A key that never saves costs about 600 ms before false comes back.
        /// </summary>
        protected bool SaveParam(String paramName, String paramValue)
		{
			for (int tries = 5; tries >= 0; tries--)
			{
				if (SaveParam(CONFIG_ID, paramName, paramValue))
					return(true);

				System.Threading.Thread.Sleep(100);
			}
			return(false);
		}

		#endregion

        // Singleton object config data for static access
        static TelbeLia.Objects.CommonConfigData m_singletonConfigData = null;
        /// <summary>
        /// Loads the shared config on first need. It opens its own DBDatabase, reads through a
        /// fresh DBCommonConfig, closes the connection and only then publishes the result. Any
        /// failure leaves the cache null, so the next call tries the whole load again.
        /// </summary>
        static private void Init()
        {
            if (m_singletonConfigData == null)
            {
                try
                {
                    DBDatabase database = new DBDatabase();
                    // A failed Open is turned into an exception so the catch below handles it the
                    // same way as a failed read.
                    if (!database.Open())
                        throw new Exception("Cannot open database");
                    DBCommonConfig dbconfig = new DBCommonConfig(database.Handle);
                    TelbeLia.Objects.CommonConfigData config = new TelbeLia.Objects.CommonConfigData();
                    if (!dbconfig.ReadConfig(config))
                    {
                        // The connection is closed before throwing, so a false ReadConfig does not
                        // leave it open.
                        database.Close();
                        throw new Exception("Cannot read config");
                    }
                    database.Close();
                    // Assigned only after a complete, successful read, so the cache never holds a
                    // half-filled config. Nothing in this class resets it, so later SaveConfig
                    // calls are not seen through the cache.
                    m_singletonConfigData = config;
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;

                    m_singletonConfigData = null;
                }
            }
        }
        /// <summary>
        /// Returns the cached CommonFolder, or null when the config could not be loaded. Each call
        /// made while the cache is still empty repeats the full database load.
        /// </summary>
        public static string GetCommonFolder()
        {
            Init();
            if (m_singletonConfigData == null)
                return null;
            else
                return m_singletonConfigData.CommonFolder;
        }

       
    }
}

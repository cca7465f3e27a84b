using System;
using TelbeLia.Utilities;
using System.IO;
using System.Drawing;
using TelbeLia.Controls;
using TelbeLia.Files;

namespace AlbumMaker
{
	public class AlbumMakerRuntimeEnvironment
	{
		public static Icon AlbumMakerRuntimeIcon
		{
			get
			{
				if( _albumMakerIconTry && _albumMakerIcon == null )
				{
					try
					{
						// Load the application icon file from the startup folder

						string iconPath = Path.Combine( CrossPlatform.OsUtils.ApplicationStartup, _albumMakerIconFileName );
						if( File.Exists( iconPath ) )
						{
							using( FileStream stm = new FileStream( iconPath, FileMode.Open, FileAccess.Read, FileShare.Read ) )
							{
								_albumMakerIcon = new Icon( stm );
								stm.Close();
							}
						}
					}
					catch (Exception e)
					{
						System.Diagnostics.Debug.WriteLine(e.Message);
						// Ignore any custom UI setting for this, the default icon will be used instead
					}
					finally
					{
						_albumMakerIconTry = false;
					}
				}

				return _albumMakerIcon;
			}
		}

		public const String CUSTOM_UI_FILE_NAME = "UIConfig.dat";

		/// Icon handling for AlbumMaker application
		private static string _albumMakerIconFileName = "App.ico";
		private static Icon _albumMakerIcon = null;
		private static Boolean _albumMakerIconTry = true;

		private static Boolean m_tryLoad = true;

		private static string m_customUIFileName = String.Empty;

		private static BinaryCustomUIFileParser m_customUIMenager = null;

		public static String CustomUIFileName
		{
			get
			{
				return m_customUIFileName;
			}
			set
			{
				// read and Process CustomUI file to the list
				try
				{
					m_tryLoad = !(m_customUIMenager = new BinaryCustomUIFileParser()).Load(m_customUIFileName = value);

					if (true == m_tryLoad)
					{
						m_customUIMenager = null;//clear all previous tables
					}
				}
				catch (Exception e)
				{
					AlbumMaker.Utils.GeneralUtils.OnException(e);

					m_tryLoad = false;
					
					//clear all previous tables
					m_customUIMenager = null;
				}
			}
		}

		/// <summary>
		/// Returns the value of the given property of a custom UI element,
		/// or an empty string if the element or the property does not exist.
		/// </summary>
		public static string GetCustomUIElementProperty( string elementName, string property )
		{
			CustomUIElement element = GetCustomUIElement( elementName );

			if (null == element)
			{
				CrossPlatform.Tracer.SetLastError( "GetCustomUIElementProperty: could not load element '" + elementName + "'" );
				return string.Empty;
			}

			CfgFileData[] properties = element.SaveData( false );
			int propIndex = -1;
			for (int i = 0; i < properties.Length; i++)
			{
				if (properties[i].Name == property)
				{
					propIndex = i;
					break;
				}
			}

			if (propIndex == -1)
			{
				CrossPlatform.Tracer.SetLastError( "GetCustomUIElementProperty: property '" + property + "' does not exist in '" + elementName + "'" );
				return string.Empty;
			}

			return properties[propIndex].Data;
		}

		/// <summary>
		/// Returns the custom UI element with the given name.
		/// The custom UI file is loaded on first use.
		/// </summary>
		public static CustomUIElement GetCustomUIElement( string elementName )
		{
			try
			{
				if( true == m_tryLoad )
				{
					m_tryLoad = false;
					// read and Process CustomUI file to the list
					if( !( m_customUIMenager = new BinaryCustomUIFileParser() ).Load( m_customUIFileName ) )
					{
						m_customUIMenager = null;//clear all previous tables
					}
				}

				return m_customUIMenager != null ? m_customUIMenager.GetElement(elementName) : null;
			}
			catch (Exception e)
			{
				AlbumMaker.Utils.GeneralUtils.OnException(e);

				// To prevent infitite loop with custom file
				m_tryLoad = false;
				//clear all previous tables
				m_customUIMenager = null;

				return null;
			}
		}

		/// <summary>
		/// Applies the custom images of a button element to the given button
		/// </summary>
		public static void SetButtonImages( ImagePushButtonCtrl button, string elementName )
		{
			if( null != button )
			{
				CustomUIElement element = null;
				if( null != ( element = GetCustomUIElement( elementName ) ) )
				{
					if( element is CustomUIElementButton )
					{
						CustomUIElementButton btnElem = ( CustomUIElementButton )element;
						if( null != btnElem.NormalPic )
						{
							button.ImageNormal = btnElem.NormalPic;
						}

						if( null != btnElem.HiglightPic )
						{
							button.ImageActive = btnElem.HiglightPic;
						}

						if( null != btnElem.DisabledPic )
						{
							button.ImageInactive = btnElem.DisabledPic;
						}

						if( null != btnElem.DownPic )
						{
							button.ImagePushed = btnElem.DownPic;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the color of a custom color element
		/// </summary>
		public static Color GetElementColor( string elementName )
		{
			Color elementColor = Color.Empty;
			CustomUIElement element = null;
			if( null != ( element = GetCustomUIElement( elementName ) ) )
			{
				//retrieve custom element of pick up color type
				if( element is CustomUIElementColor )
				{
					elementColor = ( ( CustomUIElementColor )element ).Color;
				}
			}

			return elementColor;
		}

		/// <summary>
		/// Returns the image of a custom picture element
		/// </summary>
		public static Image GetElementImage( string elementName )
		{
			Image elementImage = null;
			CustomUIElement element = null;
			if( null != ( element = GetCustomUIElement( elementName ) ) )
			{
				//retrieve custom element of picture type
				if( element is CustomUIElementPicture )
				{
					elementImage = ( ( CustomUIElementPicture )element ).Picture;
				}
			}

			return elementImage;
		}

		/// <summary>
		/// Returns the named raw data stored in the custom UI file
		/// </summary>
		public static MemoryStream GetElementRawData( string rawDataName )
		{
			if (true == m_tryLoad)
			{
				m_tryLoad = false;
				// read and Process CustomUI file to the list
				if (!(m_customUIMenager = new BinaryCustomUIFileParser()).Load(m_customUIFileName))
				{
					m_customUIMenager = null;//clear all previous tables
				}
			}

			if (null == m_customUIMenager)
				return null;

			return m_customUIMenager.GetRawData(rawDataName);
		}

		/// <summary>
		/// Returns the link and image addresses of a custom banner element
		/// </summary>
		public static bool GetElementBanner( string elementName, ref string linkUrl, ref string imageUrl )
		{
			bool bnnrExists = false;
			CustomUIElement element = null;
			if( null != ( element = GetCustomUIElement( elementName ) ) )
			{
				//retrieve custom element of banner type
				if( bnnrExists = ( element is CustomUIElementBanner ) )
				{
					CustomUIElementBanner bnr = ( CustomUIElementBanner )element;
					linkUrl = bnr.BannerLinkUrl;
					imageUrl = bnr.BannerUrl;
				}
			}

			return bnnrExists;
		}

		/// <summary>
		/// Returns the set of banners for a given UI page
		/// </summary>
		public static CustomUIElementMultiBanner.BannerData[] GetElementMultiBanner(string elementName)
		{
			CustomUIElementMultiBanner.BannerData[] pageBanners = null;
			CustomUIElement element = null;
			if (null != (element = GetCustomUIElement(elementName)))
			{
				//retrieve custom element of banner type
				if (element is CustomUIElementMultiBanner)
				{
					pageBanners = (element as CustomUIElementMultiBanner).Banners;
				}
			}

			return pageBanners;
		}
	}
}

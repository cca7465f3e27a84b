/*
 * Replaces the lab configuration from a zip package and checks that existing orders still fit the
 * new content. The replace methods unzip into a fixed extraction folder under the application
 * path, then call CheckExistingOrders. It reads the package's album types, template sets and the
 * orders on disk into shared fields. RemoveExistingOrders and ApplyContentUpdate then install the
 * content, after which RefreshConfig reloads the albums and the package file name is saved. The
 * remaining helpers validate single orders against old and new template sets, open a log file, or
 * build a prices file and launch the external prices program.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.IO;

using TelbeLia.Objects;
using TelbeLia.Database;
using TelbeLia.Files;
using TelbeLia.Utilities;
using CrossPlatform;
using System.Security.Cryptography;

namespace AlbumMaker.Utils
{
   /// <summary>
   /// Holds per-instance state between calls: the order lists set by CheckExistingOrders are read
   /// later by RemoveExistingOrders, so one instance must serve both calls.
   /// </summary>
   public class ConfigUtils
   {
      #region Define Constants

      /// <summary>
      /// Fixed file and folder names; within this class only PRICES_FILE_NAME is used, combined
      /// with the common data folder in ShowPricesApplication.
      /// </summary>
      public const String TEMP_ZIP_FOLDER = "TempAlbumZipFolder";
      public const String LAB_CONFIG_FILENAME = "LabConfig.ini";
      public const String PRICES_FILE_NAME = "Prices.dat";
      public const String COMBOS_FILE_NAME = "Combos.ini";
      public const String ORDER_FINISH_TEXT_FILE = "finishOrder.txt";
      public const String SPLASH_TEXT_FILE = "splash.txt";
      public const String WELCOME_TEXT_FILE = "welcome.txt";
      public const String ALBUM_MAKER_INI_FILE_NAME = "AlbumMaker.ini";
      public const String PANEL_BG_FILE_NAME = "PanelBG.jpg";
      public const String LOGO_FILE_NAME = "logo.jpg";
      public const String HELP_FILE_NAME = "AlbumMakerHelp.htm";
      public const String SPLASH_SCREEN_IMAGE = "splashBG.jpg";
      public const String WELCOME_BG_IMAGE = "welcomeBG.jpg";
      public const String NONPRINT_AREA_IMAGE = "NonPrintableArea.jpg";
      public const String DISTRIBUTOR_IMAGE = "distributor.bmp";

      #endregion


      #region Private Members fields

      /// <summary>
      /// Content folders copied from the configuration data in the constructor; they stay null when
      /// the constructor receives null.
      /// </summary>
      protected String m_albumFolder;
      protected String m_masksFolder;
      protected String m_bgFolder;
      protected String m_templateSetsFolder;
      protected String m_framesFolder;
      protected String m_effectsFolder;
      protected String m_clipartsFolder;

      protected CommonData m_commonData = null;
      protected String m_lastError = "";

      protected StringCollection m_folders = null;
      protected StringCollection m_renamedFolders = null;
      protected StringCollection m_files = null;
      protected StringCollection m_renamedFiles = null;
      protected String           RENAMED_PREFIX = "TempAlbum_";


      /// <summary>
      /// Names of the template sets found in the last package checked by CheckExistingOrders,
      /// rebuilt on every call.
      /// </summary>
      protected StringList m_importedTemplateSets = null;
      protected ArrayList m_importedTemplateSetFiles = null;

      /// <summary>
      /// Non-sample orders whose physical album type is missing from the last package checked;
      /// reset on each CheckExistingOrders call that finds at least one order.
      /// </summary>
      private ArrayList ordersToRemove = new ArrayList();
      /// <summary>
      /// All orders read from disk by the last CheckExistingOrders call; RemoveExistingOrders walks
      /// this list, so calling it first finds an empty list and deletes nothing.
      /// </summary>
      private ArrayList orders = new ArrayList();
      #endregion
      
      #region Constructor
      /// <summary>
      /// A null argument only skips copying the folder paths; every other method here dereferences
      /// m_commonData, so they need a non-null instance.
      /// </summary>
      public ConfigUtils( CommonData commonData )
      {
         m_commonData = commonData;

         if( commonData == null )
            return;

         m_albumFolder    = m_commonData.ConfigData.AlbumFolder;
         m_bgFolder       = m_commonData.ConfigData.BackgroundFolder;
         m_masksFolder    = m_commonData.ConfigData.MaskFolder;
         m_templateSetsFolder = m_commonData.ConfigData.TemplateSetFolder;
         m_framesFolder   = m_commonData.ConfigData.FrameFolder;
         m_effectsFolder  = m_commonData.ConfigData.EffectFolder;
         m_clipartsFolder = m_commonData.ConfigData.ClipartFolder;
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Errors from the replace methods are reported through Tracer.SetLastError, not through this
      /// property.
      /// </summary>
      public String LastError
      {
         get
         {
            return m_lastError; 
         }
      }

      #endregion

      #region Private Methods

      //*****************************************************************************************************
      protected bool RefreshConfig()
      {
         // Albums are cleared before rereading so that types removed by the new configuration
         // don't stay in memory.
         m_commonData.PhysAlbums.Clear(); // clear for refreshing

         AlbumTypeUtils utils = new AlbumTypeUtils(m_commonData);

         if( !utils.ReadPhysicalAlbumsData() )
            return false;

         // A display type other than None makes the refresh report failure even after a successful
         // read; the replace methods call this without checking the result, so it doesn't change
         // their outcome.
         if( m_commonData.DisplayType != DisplayTypes.None )
            return false;

         return true;

      } // protected bool RefreshConfig()

      //*****************************************************************************************************
      protected bool CheckExistingOrders( string tempFolder )
      {
         // Reads the package contents extracted under tempFolder, then the orders already on disk.
         // It fails when any non-sample order refers to a physical album type that the package
         // lacks.
         AlbumMakerIO fileIO = new AlbumMakerIO(m_commonData);
         // Read Physycal albums from the zip file
         AlbumTypeUtils physAlbumUtils = new AlbumTypeUtils(m_commonData);
         ArrayList newPhysAlbums = new ArrayList();
         // The album types come from the package's Albums subfolder into a local list, so the
         // album types currently loaded are not touched.
         if( !physAlbumUtils.ReadPhysicalAlbumsData(Path.Combine(tempFolder, "Albums"), newPhysAlbums, false) )
        {
            return false;
         }

         // Read template sets from the zip file
         ArrayList tmplSetFiles = new ArrayList();
         if( !fileIO.ReadTemplateSetsFromDisk(tempFolder + OsUtils.DirSepStr + "TemplateSets", tmplSetFiles, false) )
         {

            return false;
         }

         m_importedTemplateSets = new StringList();
         for( int i=0; i<tmplSetFiles.Count; i++ )
         {
            FileTemplateSet tmplSetFile = (FileTemplateSet)tmplSetFiles[i];
            // Only the set names are kept; the parsed template set files are discarded once this
            // loop ends.
            m_importedTemplateSets.Add( tmplSetFile.TemplateSet.Name );
         }
         
         // The field is replaced before reading, so even a failed read leaves a fresh list rather
         // than orders from an earlier call.
         orders = new ArrayList();
         if( !fileIO.ReadOrdersFromDisk( orders, true, true, true ) )
         {
            // An unreadable order store stops the whole replacement, with a message box shown here
            // rather than a Tracer error.
            CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text(10229), ApplicationTexts.Global.Text(2) );
            return false;
         }

         // No orders means nothing can be orphaned, so any package is accepted.
         if( orders.Count == 0 )
            return true;

         bool      foundOrphanPhysAlbum = false;
         ordersToRemove = new ArrayList();
         // The message starts with a localized heading, and each orphan adds a line with the order
         // number and description; for order 12 described as Wedding the line reads "12-Wedding".
         String    orphanPhysAlbumNames = ApplicationTexts.Global.Text(10299);
         for(int i=0; i<orders.Count; i++ )
         {
            AlbumOrderData order = (AlbumOrderData)orders[i];

            // Sample albums are not checked against the album types; RemoveExistingOrders deletes
            // their folders instead.
            if( order.SampleAlbum )
               continue;

            // The loop keeps going after a match so that the message lists every orphan order, not
            // only the first.
            if( !CheckIfAlbumTypeExist( order, newPhysAlbums ) )
            {
               foundOrphanPhysAlbum=true;
               orphanPhysAlbumNames += "\n";
               orphanPhysAlbumNames += order.OrderData.Number + "-" + order.OrderData.Description;
               ordersToRemove.Add( order );
            }
         }

         if( foundOrphanPhysAlbum )
         {
            orphanPhysAlbumNames += "\n" + ApplicationTexts.Global.Text(10008);

            // The message is handed to Tracer rather than shown, so the caller decides how to
            // present it.
            Tracer.SetLastError( orphanPhysAlbumNames, 0 );
            return false;
         }
         return true;
      } // protected bool CheckExistingOrders( string tempFolder )

        /// <summary>
        /// Deletes the folder named by the order number under the local base folder for each
        /// sample-album order read by the last CheckExistingOrders call. Non-sample orders are left
        /// alone, and the method always returns true.
        /// </summary>
        protected bool RemoveExistingOrders()
        {
            for (int i = 0; i < orders.Count; i++)
            {
                AlbumOrderData order = (AlbumOrderData)orders[i];
                if (order.SampleAlbum)
                {
                    string path = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + order.OrderData.Number;
                    TelbeLia.Utilities.FileSupport.DeleteDirectory(path, false, false);
                }
            }
            return true;
        }

        //*****************************************************************************************************
        protected bool CheckFramesAndEffects( AlbumOrderData order, ArrayList orderPages, string tempFolder, StreamWriter log )
      {
         // Scans every picture element of every page and logs each frame or effect it finds.
         // Scanning doesn't stop at the first hit, so the log lists every use, and the result is
         // false if any was found.
         bool   ok = true;

         // check pages
         for( int j=0; j<orderPages.Count; j++ )
         {
            TemplateFileSingle tmplFile = (TemplateFileSingle)orderPages[j];
            for( int k=0; k<tmplFile.Elements.Count; k++ )
            {
               // Pages can hold null element slots, which are skipped before the cast.
               if( tmplFile.Elements[k] == null )
                  continue;

               TmplFileElement el = (TmplFileElement)tmplFile.Elements[k];
               if( el.Type == TmplFileElement.ElTypes.Pic )
               {
                  // The element type checked above is what makes this cast valid; other element
                  // types are ignored.
                  PicInstance ph = (PicInstance)el;

                  // An empty string means no frame; any other name is logged together with the
                  // order number.
                  if( ph.FrameName != "" )
                  {
                     log.WriteLine( ApplicationTexts.Global.Text(10648) + ": " + ph.FrameName +
                                   ApplicationTexts.Global.Text(10230) + order.OrderData.Number +
                                   ApplicationTexts.Global.Text(87) );
                     ok = false;
                  }

                  if( ph.Effect != "" )
                  {
                     log.WriteLine( ApplicationTexts.Global.Text(10649) + ": " + ph.Effect +
                                    ApplicationTexts.Global.Text(10230) + order.OrderData.Number +
                                    ApplicationTexts.Global.Text(87) );
                     ok = false;
                  }

               } // if( el.Type == TmplFileElement.ElTypes.Pic )
            }
         }

         return ok;
      } // protected bool CheckFramesAndEffects( AlbumOrderData order, ArrayList orderPages, string tempFolder, StreamWriter log )

      //*****************************************************************************************************
      protected bool CheckIfAlbumTypeExist( AlbumOrderData order, ArrayList newPhysAlbums )
      {
         // Uses a linear search by name. The loop index is compared with the count afterward to
         // tell a match from running off the end.
         TemplateFileAlbumType newPhysAlbum = null;
         int   j=0;
         for( ; j<newPhysAlbums.Count; j++ )
         {
            newPhysAlbum = (TemplateFileAlbumType)newPhysAlbums[j];
            // A plain string comparison, so it is case-sensitive; an empty album list always
            // yields false.
            if( newPhysAlbum.AlbumTypeData.Name == order.PhysicalAlbumName )
            {
               break;
            }
         }

         if( j == newPhysAlbums.Count )
         {
            // The physical album isn't exist
            return false;
         }
         return true;

      } //protected bool CheckIfAlbumTypeExist( AlbumOrderData order, ArrayList newPhysAlbums )

      //*****************************************************************************************************
      protected bool CheckTemplateSet( AlbumOrderData order, ArrayList newTemplateSets, 
                                       ArrayList oldTemplateSets, StreamWriter log )
      {
         // find the appropriate template set in the new list
         FileTemplateSet newTemplateSet = null;
         // Finds the order's template set in the new list, then in the old one. A missing new set
         // fails the order, while a missing old set is accepted as new.
         int   j=0;
         for( ; j<newTemplateSets.Count; j++ )
         {
            newTemplateSet = (FileTemplateSet)newTemplateSets[j];
            if( newTemplateSet.TemplateSet.Name == order.TemplateSetName )
            {
               break;
            }
         }

         if( j == newTemplateSets.Count )
         {
            log.WriteLine( ApplicationTexts.Global.Text(10531) + ": " + order.PhysicalAlbumName +
                           ApplicationTexts.Global.Text(10230) + order.OrderData.Number +
                           ApplicationTexts.Global.Text(87) );
            // Only a template set absent from the new content rejects the order; the checks below
            // just log.
            return false;
         }

         // find the appropriate template set in the old list
         FileTemplateSet oldTemplateSet = null;
         for(j=0; j<oldTemplateSets.Count; j++ )
         {
            oldTemplateSet = (FileTemplateSet)oldTemplateSets[j];
            if( oldTemplateSet.TemplateSet.Name == order.TemplateSetName )
            {
               break;
            }
         }

         // An order whose set is absent from the old list has nothing to compare against, so it
         // passes.
         if( j == oldTemplateSets.Count )
            return true;

         // A change in binding method is logged, but the order is still accepted.
         if( oldTemplateSet.TemplateSet.BindingMethod != newTemplateSet.TemplateSet.BindingMethod  )
         {
            log.WriteLine( ApplicationTexts.Global.Text(10531) + ": " + order.PhysicalAlbumName +
                           ApplicationTexts.Global.Text(10231) + order.OrderData.Number +
                           ApplicationTexts.Global.Text(87) );
         }

         // A size change smaller than 0.01 counts as equal, so a width going from 20.0 to 20.005
         // is not logged, while 20.0 to 20.02 is; a logged change still returns true.
         if( Math.Abs(oldTemplateSet.TemplateSet.SizeX - newTemplateSet.TemplateSet.SizeX) > 0.01 ||
               Math.Abs(oldTemplateSet.TemplateSet.SizeY - newTemplateSet.TemplateSet.SizeY) > 0.01 )
         {
            log.WriteLine( ApplicationTexts.Global.Text(10531) + ": " + order.PhysicalAlbumName +
                           ApplicationTexts.Global.Text(10232) + order.OrderData.Number +
                           ApplicationTexts.Global.Text(87) );
         }

         return true;
      } // protected bool CheckTemplateSet( AlbumOrderData order, ArrayList newTemplateSets, ArrayList oldTemplateSets, StreamWriter log )

      //*****************************************************************************************************
      protected void DisplayLog( String logFile )
      {
         // Opens the log with the shell "open" verb, so the program registered for its file type
         // shows it; a failure only prints to the console.
         try
         {
            // Open the log file with its associated program
            Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", logFile, null, null, Win32Api.Shell.SW_SHOWNORMAL);
         }
         catch( Exception ex )
         {
            Console.WriteLine("Exception Occurred :{0},{1}",ex.Message,ex.StackTrace.ToString());
         }
      }

        #endregion




        #region External Methods

        /// <summary>
        /// Uses a fresh extraction folder, checks existing orders, removes sample-album folders,
        /// applies the content, then deletes the folder and records the package name. Failures are
        /// reported by message box or Tracer, and the result is false.
        /// </summary>
        public bool ReplaceLabConfigWithCheckExistingOrders( string configPath )
      {
         bool replaceOk = false;
         string extractPath = string.Empty;

         try
         {
             extractPath = OsUtils.GetApplicationPath();
             extractPath = Path.Combine(extractPath, "M-Photo");
             extractPath = Path.Combine(extractPath, "AlbumMakerConfiguration");
             // Content left over from an earlier run is removed first so that the check reads only
             // this package; a failed delete is ignored.
             if (!string.IsNullOrEmpty(extractPath) && Directory.Exists(extractPath))
             {
                 try
                 {
                     Directory.Delete(extractPath, recursive: true);
                 }
                 catch
                 {
                 }
             }
             replaceOk = Directory.CreateDirectory(extractPath).Exists;
             if (replaceOk)
             {
                 // A zip that can't be extracted stops the process here and shows a localized
                 // message instead of a Tracer error.
                 replaceOk = new ZipCreator().UnZip(configPath, extractPath, true);
                 if (replaceOk)
                 {
                     // Runs before any content is applied, so an orphan order leaves the installed
                     // configuration untouched.
                     replaceOk = CheckExistingOrders(extractPath);
                     if (replaceOk)
                     {
                         replaceOk = RemoveExistingOrders();
                         if (replaceOk)
                         {
                             replaceOk = new AlbumMakerSetupCreator( null, m_commonData.ConfigData, null ).ApplyContentUpdate( extractPath, OsUtils.ApplicationStartup, true );
                             if (replaceOk)
                             {
                                 if (!string.IsNullOrEmpty(extractPath) && Directory.Exists(extractPath))
                                 {
                                     try
                                     {
                                         Directory.Delete(extractPath, recursive: true);
                                     }
                                     catch
                                     {
                                     }
                                 }
                                 // Reloads the albums from the newly applied content before the
                                 // package file name is saved to the local configuration.
                                 RefreshConfig();
                                 m_commonData.LocalConfig.LastConfigName = System.IO.Path.GetFileName(configPath);
                                 m_commonData.LocalConfig.WriteToFile();
                             }
                             else
                             {
                                 // A generic text is set only when ApplyContentUpdate left no
                                 // error of its own, so a more specific message isn't overwritten.
                                 if (String.IsNullOrEmpty(Tracer.GetLastError()))
                                    Tracer.SetLastError("Error on 'ApplyContentUpdate'");
                             }
                         }
                     }
                     else
                     {
                         // This exit skips the cleanup below, leaving the extracted package in
                         // place; ReplaceLabConfigWithoutCheckExistingOrders later applies that
                         // same folder without unzipping again.
                         return false;
                     }
                 }
                 else
                 {
                     CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10228), ApplicationTexts.Global.Text(2));
                 }
             }
             else
             {
                 CultureSupport.ShowMessageBox("Error creating folder " + extractPath);
             }
         }
         catch (Exception ex)
         {
             GeneralUtils.OnException(ex);

             replaceOk = false;
         }

         return replaceOk;
      } // public bool ReplaceLabConfigWithCheckExistingOrders( string configPath )

        /// <summary>
        /// Doesn't unzip; it applies whatever a previous ReplaceLabConfigWithCheckExistingOrders
        /// call left in the extraction folder. It relies on that call's order list when removing
        /// sample-album folders, so it must run on the same instance afterward.
        /// </summary>
        public bool ReplaceLabConfigWithoutCheckExistingOrders(string configPath)
        {
            bool replaceOk = false;
            string extractPath = string.Empty;

            try
            {
                extractPath = OsUtils.GetApplicationPath();
                extractPath = Path.Combine(extractPath, "M-Photo");
                extractPath = Path.Combine(extractPath, "AlbumMakerConfiguration");

                // Sample-album folders are removed before the content is applied, using the orders
                // read during the earlier check.
                replaceOk = RemoveExistingOrders();
                if (replaceOk)
                {
                    replaceOk = new AlbumMakerSetupCreator( null, m_commonData.ConfigData, null ).ApplyContentUpdate( extractPath, OsUtils.ApplicationStartup, true );
                    if (replaceOk)
                    {
                        if (!string.IsNullOrEmpty(extractPath) && Directory.Exists(extractPath))
                        {
                            try
                            {
                                Directory.Delete(extractPath, recursive: true);
                            }
                            catch
                            {
                            }
                        }
                        RefreshConfig();
                        m_commonData.LocalConfig.LastConfigName = System.IO.Path.GetFileName(configPath);
                        m_commonData.LocalConfig.WriteToFile();
                    }
                }
                else {
                    Tracer.SetLastError("Error removing existing orders");
                    return false;
                }
            }
            catch (Exception ex)
            {
                GeneralUtils.OnException(ex);

                replaceOk = false;
            }
            finally {
                // The extraction folder is removed on every exit, including a failed apply or an
                // exception, so a second call finds nothing to apply.
                if (!string.IsNullOrEmpty(extractPath) && Directory.Exists(extractPath))
                {
                    try
                    {
                        Directory.Delete(extractPath, recursive: true);
                    }
                    catch
                    {
                    }
                }
            }

            return replaceOk;
        } // public bool ReplaceLabConfigWithoutCheckExistingOrders( string configPath )



        /// <summary>
        /// Like the checked variant but without removing sample-album folders and without clearing
        /// the extraction folder first; unzipping on top of it relies on the UnZip call's third
        /// argument.
        /// </summary>
        public bool ReplaceLabConfig(String configPath)
      {
         bool replaceOk = false;
         string extractPath = string.Empty;

         try
         {
            extractPath = OsUtils.GetApplicationPath();
            extractPath = Path.Combine( extractPath, "M-Photo" );
            extractPath = Path.Combine( extractPath, "AlbumMakerConfiguration" );

            replaceOk = Directory.CreateDirectory(extractPath).Exists;
            if( replaceOk )
            {

               replaceOk = new ZipCreator().UnZip(configPath, extractPath, true);
              
               if( replaceOk )
               {
                  // check if there are orders from before the replacement
                  replaceOk = CheckExistingOrders(extractPath);
                  if (replaceOk )
                  {
                     // replace configuration
                     replaceOk = new AlbumMakerSetupCreator( null, m_commonData.ConfigData, null ).ApplyContentUpdate( extractPath, OsUtils.ApplicationStartup, true );
                     if( replaceOk )
                     {
                        RefreshConfig();
                        m_commonData.LocalConfig.LastConfigName = System.IO.Path.GetFileName( configPath );
                        m_commonData.LocalConfig.WriteToFile();
                     }

                  }
               }
               else
               {
                  CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text(10228), ApplicationTexts.Global.Text(2) );
               }
            }
         }
         catch( Exception ex )
         {
            GeneralUtils.OnException( ex );

            replaceOk = false;
         }
         finally
         {

             // Runs on every exit path, including a failed order check, so the extracted package
             // never survives this method.
             if ( !string.IsNullOrEmpty(extractPath) && Directory.Exists(extractPath) )
             {
                 //delete all the content from the AlbumMakerConfiguration directory
                 try
                 {
                     Directory.Delete(extractPath, true);

                 }
                 catch
                 {
                 }
             }

         }

         return replaceOk;
      } // public bool ReplaceLabConfig( String configPath )

        //*****************************************************************************************************
        public void ShowPricesApplication()
      {
         // Writes a prices file from the database into the common data folder, then starts the
         // external prices program with language, unit and currency arguments. A failure at either
         // step shows a message box and returns.
         string pricesFile       = Path.Combine( m_commonData.ConfigData.CommonDataFolder, PRICES_FILE_NAME );
         string shipmentFile     = Path.Combine( m_commonData.ConfigData.CommonConfigFolder, "ShipmentMethodFile.ini" );
         ConfigurationBuilder configBld = new ConfigurationBuilder( m_commonData.DataBase );
         
         // The prices file must be written before the program starts, because the program is given
         // no path and only receives the settings below.
         if( ! configBld.CreatePricesFile(pricesFile, shipmentFile) )
         {
            CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text(4340), ApplicationTexts.Global.Text(2) );
            return;
         }

         string pricesExeFile = Path.Combine( OsUtils.ApplicationStartup, "PricesApplication.exe" );
         // Looks for the executable only in the application startup folder; if it is missing, its
         // full path appears in the message.
         if( !File.Exists(pricesExeFile) )
         {
            CultureSupport.ShowMessageBox( ApplicationTexts.Global.Text(911) + ": " + pricesExeFile, ApplicationTexts.Global.Text(2) );
            return;
         }

         try
         {

            // Flags and values are joined with no space between them; language en, centimeters and
            // currency USD give "-len -ucm -cUSD". Any unit other than Inch is sent as cm.
            string pricesArgs = "-l" + m_commonData.ConfigData.Lang +
                                " -u" + ((m_commonData.ConfigData.Unit==UnitTypes.Inch)?"inch":"cm")+
                                " -c" + m_commonData.ConfigData.Currency;

                new ExtenalComponentUtility(pricesExeFile).Start(pricesArgs);

         }
         catch( Exception ex )
         {
            // A launch failure shows the exception text instead of propagating it.
            CultureSupport.ShowMessageBox( ex.Message, ApplicationTexts.Global.Text(2) );
         }
      }

      #endregion

   } // public class ConfigUtils
} // namespace AlbumMaker.Utils

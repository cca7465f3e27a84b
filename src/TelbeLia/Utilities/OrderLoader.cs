using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Globalization;
using CrossPlatform;
using TelbeLia.Objects;
using TelbeLia.Database;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// 
    /// Transfers an Order from a client folder to our sever folder
    /// 
    /// The following steps are taken:
    /// 
    /// Validation - must exist:
    ///   1) Orders\Order-Pkt_File.txt
    ///   2) Order_Files.txt
    ///   3) User.ini
    ///   4) Customer Id exists in TELBELIA.CUSTOMER
    /// 
    /// Verify that lab in Order-Pkt_File.txt file is actually this lab
    /// 
    /// Create TELBELIA.ORDER with:
    ///   Header in Order-Pkt_File.txt
    ///   Customer from fields in User.ini
    ///   EndCustomer new row in table
    ///   Create ORDER_FILE from order-files.txt files
    ///   Create OUTPUT_SET for each new width/height
    ///   Create JOB for each new Packet on each order
    /// 
    /// </summary>
    public class OrderLoader
    {
        /// <summary>
        /// 
        /// This name is always the same.
        /// 
        /// </summary>
        public const string ORDER_MAKER_REPORT_NAME = "OrderReport.html";

        /// <summary>
        /// 
        /// Added to the client order folder once it has been loaded at the lab
        /// 
        /// </summary>
        protected const string LOADED_EXTENSION = "_Loaded";

        /// <summary>
        /// 
        /// Local DB
        /// 
        /// </summary>
        protected DBDatabase m_database;

        protected PresetDataList m_presets;

        /// <summary>
        /// 
        /// The previously loaded order
        /// 
        /// </summary>
        public OrderData LoadedOrder
        {
            get { return m_order; }
        }

        /// <summary>
        /// 
        /// ID of the newly loaded order
        /// 
        /// </summary>
        public long OrderID
        {
            get { return m_order.ID; }
        }

        /// <summary>
        /// 
        /// base folder for all orders
        /// 
        /// </summary>
        protected string m_baseFolder = "";

        /// <summary>
        /// Folder being imported
        /// 
        /// </summary>
        protected string m_orderFolder = "";

        /// <summary>
        /// 
        /// filename of Order-Pkg_File.txt
        /// 
        /// </summary>
        protected string m_orderFilename = "";

        /// <summary>
        /// 
        /// filename of order_files.txt
        /// 
        /// </summary>
        protected string m_orderFilesFilename = "";

        /// <summary>
        /// 
        /// Name of the photo lab in the order file
        /// 
        /// </summary>
        protected string m_labName = "";

        /// <summary>
        /// 
        /// Base folder to save all OPI files in - this folder
        /// is sent to OPI Server to save the final JPEG files
        /// 
        /// </summary>
        protected string m_OPIBaseFolder = "";

        /// <summary>
        /// 
        /// Set to true if processing OPI orders
        /// 
        /// </summary>
        protected bool m_OPIWorkflow = false;

        /// <summary>
        /// 
        /// Set to true if we want to allow non-share based improts.  Used at the
        /// lab when manually loading an order.
        /// 
        /// </summary>
        protected bool m_allowNonShare = false;

        /// <summary>
        /// 
        /// Display a progress bar when working with the OPI thumb gallery at the
        /// beginning of the workflow
        /// 
        /// </summary>
        protected bool m_showProgressBar = false;

        /// <summary>
        /// 
        /// Parent form for progress bar and setting cursor
        /// 
        /// </summary>
        protected Form m_parentForm = null;

        /// <summary>
        /// 
        /// True to allow OPI orders
        /// 
        /// </summary>
        protected bool m_unlimitedUsers = false;

        /// <summary>
        /// 
        /// Order that is related to the client
        /// 
        /// </summary>
        protected OrderData m_order = new OrderData();

        /// <summary>
        /// 
        /// All output sets used in an order
        /// 
        /// </summary>
        protected ArrayList m_orderOutputsets = new ArrayList();

        /// <summary>
        /// 
        /// All order Folders parsed - contains all files used in an order
        /// 
        /// </summary>
        protected ArrayList m_orderFolders = new ArrayList();

        /// <summary>
        /// 
        /// Create a new order helper
        /// 
        /// </summary>
        /// <param name="database">Local database</param>
        public OrderLoader(DBDatabase database, PresetDataList presets, bool allowNonShare, bool unLimitedUser)
        {
            m_database = database;
            m_presets = presets;
            m_allowNonShare = allowNonShare;
            m_unlimitedUsers = unLimitedUser;
        }

        /// <summary>
        /// 
        /// Loads a new order into the photolab.
        /// If not successful it will display a message to the user!
        /// 
        /// </summary>
        /// <param name="baseFolder">where all photo orders are stored</param>
        /// <param name="folderName">name of order folder to load</param>
        /// <param name="showProgressBar">to create thumbs for opi workflow</param>
        /// <returns>True true on success.</returns>
        public bool LoadOrder(string baseFolder, string folderName, bool showProgressBar)
        {
            m_baseFolder = baseFolder;
            m_orderFolder = folderName;
            m_showProgressBar = showProgressBar;
            return InternalLoadOrder();
        }

        /// <summary>
        /// 
        /// Loads an order
        /// 
        /// </summary>
        /// <returns>true on success</returns>
        protected bool InternalLoadOrder()
        {
            try
            {
                // Make sure that the folder name and the folder where this is is the same!
                // Needed in case the OrderMaker didn't create a good temp folder!
                string folderName = Path.GetFileName( m_orderFolder );
                string expectedFolder = m_baseFolder + OsUtils.DirSepStr + folderName;                
                string currentFolder = m_orderFolder;
                expectedFolder = ShareCollection.UncToPathEx( expectedFolder, true );
                currentFolder = ShareCollection.UncToPathEx( currentFolder, true );
                if ( String.Compare( currentFolder, expectedFolder, true, CultureInfo.InvariantCulture ) != 0 )
                {
                    if ( Directory.Exists( expectedFolder ) ) 
                    {
                        FileSupport.DeleteDirectory( expectedFolder, false, true );
                    }

                    Directory.Move( currentFolder, expectedFolder );
                }

                // Use the correct folder name 
                m_orderFolder = m_baseFolder + OsUtils.DirSepStr + folderName;                        
            }
            catch ( Exception exc )
            {
                System.Console.WriteLine( exc.Message );
                return false;
            }

           
            if ( ! GetOrderFilename())
            {
                return UndoChangeOrderFolderName();
            }

            if ( ! ReadOrder())
            {
                return UndoChangeOrderFolderName();
            }

            if ( ! CheckOrder())
            {
                return UndoChangeOrderFolderName();
            }

            if ( ! AddOrSaveOrder())
            {
                return UndoChangeOrderFolderName();
            }

            if ( ! PathToSpecialPath())
            {
                return UndoChangeOrderFolderName();
            }
            else
            {
                if ( ! AddOrUpdateFiles())
                {
                    return UndoChangeOrderFolderName();
                }
                else
                {
                    if ( ! AddJobs())
                    {
                        return UndoChangeOrderFolderName();
                    }
                    else
                    {
                        // Create html order report
                        ShowOrderMakerReport( m_orderFolder );

                        if ( m_order.RequestColorCorrect == ColorCorrectTypes.Pro )
                        {
                            CreateThumbs();
                        }
                                    
                        DBOrder dbOrders = new DBOrder( m_database.Handle );
                                                               
                        // Mark this order as loaded                        
                        m_order.Status = OrderStatusTypes.Loaded;
                        dbOrders.UpdateOrderStatus( m_order.ID, OrderStatusTypes.Loaded );
                        
                        // reset cursor
                        if ( m_parentForm != null )
                        {
                            m_parentForm.Cursor = Cursors.Default;
                        }

                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// Resets the cursor after a failed load
        /// 
        /// </summary>
        /// <returns>false</returns>
        protected bool UndoChangeOrderFolderName()
        {
            // reset cursor
            if ( m_parentForm != null )
            {
                m_parentForm.Cursor = Cursors.Default;
            }
            return false;
        }

        /// <summary>
        /// 
        /// Adds or removes the order loaded extension from the folder name
        /// 
        /// This is done so multiple clients can pull orders all in the same folder at almost the
        /// same time while the server is still copying the order over to the folder.
        /// 
        /// </summary>
        /// <param name="loaded">true if order loaded</param>
        /// <returns>true on success</returns>
        protected bool ChangeOrderFolderName( bool loaded )
        {            
            string newFolder = "";

            if ( loaded )
            {
                newFolder = m_orderFolder + LOADED_EXTENSION;
            }
            else
            {
                // Remove _LOADED
                newFolder = m_orderFolder.Substring( 0, m_orderFolder.Length - LOADED_EXTENSION.Length );
            }

            bool done = false;
 
            try
            {
                if ( Directory.Exists(newFolder) )
                {
                    FileSupport.DeleteDirectory( newFolder );
                }
 
                Directory.Move( m_orderFolder, newFolder );
                done = true;
            }
            catch
            {
                // Do nothing
            }

            if ( ! done )
            {
                // Could not rename the folder!
                MessageBox.Show( ApplicationTexts.Global.Text( 1120 ), ApplicationTexts.Global.Text( 2 )); //PHAPP-1484
                return false;
            }

            m_orderFolder = newFolder;           
            return true;
        }

        /// <summary>
        /// 
        /// Cleans up any data stored form the order
        /// 
        /// </summary>
        protected void Clean()
        {
            m_orderFilename         = "";
            m_orderFilesFilename    = "";
            m_labName               = "";
            m_OPIBaseFolder         = ""; 
            m_OPIWorkflow           = false;
            m_order                 = new OrderData();
            m_orderOutputsets       = new ArrayList();
            m_orderFolders          = new ArrayList();
        }

        /// <summary>
        /// 
        /// Creates a new dynamic thumb database to speed up the Color Correct
        /// 
        /// </summary>
        protected void CreateThumbs()
        {
            CreateThumbsSupport createThumbsSupport = new CreateThumbsSupport();
            createThumbsSupport.Finished += new EventHandler(ThumbsCreationFinished);
            createThumbsSupport.Start( m_orderFolder, true, m_showProgressBar );
        }

        /// <summary>
        /// 
        /// Fires when CreateThumbsSupport delegate is finished
        /// 
        /// </summary>
        protected void ThumbsCreationFinished(object serder, EventArgs e)
        {
            // Nothing to do
        }

        #region "Get Order"

        /// <summary>
        /// 
        /// Finds order-pkg_file.txt in the local folder
        /// Displays a message and returns false if it does not exist
        /// 
        /// </summary>
        /// <returns>true if exists</returns>
        protected bool GetOrderFilename()
        {
            m_orderFilename = ClientOrderFile.GetOrderFilename( m_orderFolder );
            if ( m_orderFilename == "" )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1076 ), ApplicationTexts.Global.Text( 2 ));
                return false;  
            }

            m_orderFilesFilename = ClientOrderFile.GetOrderFilesFilename( m_orderFolder );
            if ( m_orderFilesFilename == "" )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1076 ), ApplicationTexts.Global.Text( 2 ));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 
        /// Reads Order-Pkt_File.txt and parses it 
        /// 
        /// </summary>
        /// <returns>true on success</returns>
        protected bool ReadOrder()
        {
            ClientOrderData clientOrder   = new ClientOrderData();
            string          orderNumber   = m_order.Number;

            if ( ! ClientOrderFile.ReadOrderFromFile( m_orderFilename, clientOrder, m_orderOutputsets, ref m_labName ))
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1077), ApplicationTexts.Global.Text( 2 ));
                return false;
            }            

            m_order.Copy( clientOrder.OrderDataObject );
            

            // If OPI workflow.  Folder is overwritten in sharesever.SaveClientOrderFiles method so it should
            // always be correct.
            m_order.Folder = m_orderFolder + OsUtils.DirSepStr + clientOrder.OrderDataObject.Folder;
            if ( m_OPIWorkflow ) 
            {
                m_order.Number = orderNumber;
            }

            if ( ! ClientOrderFile.ReadOrderFilesFromFile( m_orderFilesFilename, m_orderFolders ))
            {
                MessageBox.Show(  ApplicationTexts.Global.Text( 1078), ApplicationTexts.Global.Text( 2 ));
                return false;
            }            

            return true;
        }        

        /// <summary>
        /// 
        /// Converts all relative paths to absolute special paths for a JOB
        /// 
        /// </summary>
        /// <returns>true on success</returns>
        protected bool PathToSpecialPath()
        {
            if ( m_orderFolders.Count == 0 )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1079), ApplicationTexts.Global.Text( 2 ));
                return false;
            }

            ClientOrderData.OrderFolder orderFolder = null;

            for( int i = 0; i < m_orderFolders.Count; i++ )
            {
                orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[i];

                string drive = ""; 
                string folderMinusDrive = OsUtils.DirSepStr + orderFolder.m_folder;
                if ( orderFolder.m_folder.IndexOf(":") == 1 )
                {
                    drive = OsUtils.DirSepStr + orderFolder.m_folder.Substring( 0,1 );
                    folderMinusDrive = orderFolder.m_folder.Substring( 2, orderFolder.m_folder.Length - 2 );
                }                  
              
                if ( ! m_OPIWorkflow )
                {                 
                    orderFolder.m_folder = m_orderFolder + drive + folderMinusDrive;
                }
                else
                {
                    string folderSubDir = "";

                    int i2 = m_order.Folder.Length;
                    if ( i2 < orderFolder.m_folder.Length )
                    {
                        folderSubDir = orderFolder.m_folder.Substring( i2, orderFolder.m_folder.Length - i2 );
                    }

                    // Base folder is now different since we're in the workflow
                    orderFolder.m_folder = m_OPIBaseFolder + folderSubDir;
                }
            }        
            
            orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[0];

            if ( m_order.Description.Length > 2 &&
                 m_order.Description.IndexOf(":\\") == 1 ) 
            {
                m_order.Description = orderFolder.m_folder;
            }

            m_order.Folder = orderFolder.m_folder;
            DBOrder dbOrders = new DBOrder( m_database.Handle );
            dbOrders.UpdateOrder( m_order );
           
            return true;
        }

        /// <summary>
        /// 
        /// Checks to make sure the order has an authorized ID
        /// 
        /// </summary>
        /// <returns></returns>
        protected bool CheckOrder()
        {
            DBContact           dbContact    = new DBContact( m_database.Handle );
            PhotoLabData        photoLab     = new PhotoLabData();

            dbContact.ReadPhotoLab( photoLab );
            if ( photoLab.Company != m_labName )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1081 ), ApplicationTexts.Global.Text( 2 ));
                return false;
            }            

            // Read the person who placed the order
            CustomerData customer = new CustomerData();
            string userFilename = m_orderFolder + "\\User.ini";   
            if ( ! ContactDetailsFile.ReadContactData( userFilename, (ContactData)customer, true ) )
            {              
                MessageBox.Show( ApplicationTexts.Global.Text( 942 ) + ": " + userFilename, ApplicationTexts.Global.Text( 2 ));
                return false;
            }
             
            if ( customer.Number != "" )
            {
                // A pre-registered user
                CustomerData customerData = new CustomerData();
                customerData.ID = dbContact.ReadCustomerId( customer.Number );
 
                if (customerData.ID == 0 || !dbContact.IsContactPermitted(customerData.ID, CustomerPermitType.OrderMaker ))
                {
                    MessageBox.Show( ApplicationTexts.Global.Text( 10207 ), ApplicationTexts.Global.Text( 2 ));
                    return false;
                }

                m_order.CustomerId      = customerData.ID;
                m_order.CustomerNumber  = customer.Number;
            }
            else
            {
                // A dynamic user
                // Allow a user that hasn't been created yet to place
                // an order.  If this is the case create that user now
            }
                       
            // Default customer is New Customer - we always create a new one
            DBContact           dbContact2   = new DBContact( m_database.Handle );
            customer.Number = ""; // Force it to re-generate a new one
            dbContact2.NewDynamicCustomer( customer );            
            m_order.EndCustomerId = customer.ID;
            return true;
        }

        /// <summary>
        /// 
        /// Checks if an order already exists.  Displays a message and
        /// returns false if it does.
        /// NOTE - NOT CURRENTLY USED!
        /// 
        /// </summary>
        /// <returns>true if ordered exists!</returns>
        protected bool CheckOrderExists( string orderNumber )
        {
            DBOrder dbOrder = new DBOrder( m_database.Handle );
            m_order.ID = dbOrder.ReadOrderID( orderNumber );
            if ( ! m_OPIWorkflow && m_order.ID != 0 )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1084 ), ApplicationTexts.Global.Text( 2 ));
                return false;                
            } 
            else if ( m_OPIWorkflow && m_order.ID == 0 )
            {                
                MessageBox.Show( ApplicationTexts.Global.Text( 1085 ), ApplicationTexts.Global.Text( 2 ));
                return false;
            }

            return true;            
        }     

        /// <summary>
        /// 
        /// Adds an order
        /// 
        /// </summary>
        /// <returns></returns>
        protected bool AddOrSaveOrder()
        {
            DBOrder dbOrder = new DBOrder( m_database.Handle );

            if ( ! m_OPIWorkflow )
            {
                // OPI RELATED
                m_order.Status = OrderStatusTypes.Init;

                if ( dbOrder.NewOrder( m_order ) == 0 )
                {
                    return false;
                }
            }
            else
            {
                OrderData orderData = new OrderData();

                // Load the current order data that was imported from the MPD file
                orderData.ID = m_order.ID;

                if ( ! dbOrder.ReadOrder( orderData ) ) 
                {
                    return false;
                }

                m_OPIBaseFolder = orderData.Folder;
            }

            return true;
        }

        /// <summary>
        /// 
        /// Add all files and corrections from the order
        /// 
        /// </summary>
        /// <returns>true on success</returns>
        protected bool AddOrUpdateFiles()
        {
            DBFile          dbFile    = new DBFile( m_database.Handle );
            DBOrder       dbOrder   = new DBOrder( m_database.Handle );

            ClientOrderData.OrderFolder orderFolder = null;

            for( int i = 0; i < m_orderFolders.Count; i++ )
            {
                // Keep track of the first file in the duplicate pair
                int first = 0;
                
                orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[i];
                
                // Iterate all of the files in the folder
                for( int j = 0; j < orderFolder.m_orderFiles.Count; j++ )
                {                
                    bool copy = true;

                    // Get the reference to the current file.
                    ClientOrderData.OrderFile orderFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[j];

                    if ( orderFile.m_dup == 0 )
                    {
                        // Not a duplicate - track as first in pair
                        first = j;                        
                    }
                    else
                    {
                        // This is a duplicate.  Copy the original file!  All corrections will be the same!
                        ClientOrderData.OrderFile firstFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[first];                        
                        
                        // Make sure the settings are the same!
                        if ( FilesEqualExceptSize( orderFile, firstFile ) )
                        {
                            // Make sure that the file has the filename of the original file
                            orderFile.m_fileName = firstFile.m_fileName;
                            copy = false;
                        }
                        else
                        {
                            // Important - files exist at lab but not in client.  Even in the following scenario!
                            // bug PHAPP-2129

                            // 1.  canon.jpg (copies = 1, size 8x10)
                            // 2.  canon.jpg (copies = 1, size 4x6)   <== same file!

                            // Create the file!
                            CreateDupFile( orderFolder.m_folder, orderFile.m_fileName, firstFile.m_fileName );                            
                        }
                    }                  
                    
                    // Add the file
                    FileData file   = new FileData();
                    file.Name       = orderFile.m_fileName;
                    file.Folder     = orderFolder.m_folder;
                    
                    // Note a retouch request in the comment
                    if ( orderFile.m_retouch )
                    {
                        file.Comment = ApplicationTexts.Global.Text( 1506 ) + "\r\n";
                    }
                    
                    file.Comment    += orderFile.m_comment;
                    file.CommentApproved = false;

                    // if it already exists then reset the corrections!
                    file.ID = dbFile.ReadFileID( file.Folder, file.Name );
                    if ( file.ID == 0 )
                    {
                        dbFile.NewFile( file );
                    }
                    orderFile.m_id = file.ID;

                    if ( ! copy )
                    {
                        continue;
                    }


                    // Add the file to the order
                    dbOrder.NewOrderFile( m_order.ID, file.ID );

                    // Get Order corrections
                    GetFileCorrections( file, orderFile );

                    // Add/update file corrections
                    dbFile.NewFileCorrections( file ); // Does an update if exists
                }
            }
                
            return true;
        }

        /// <summary>
        /// 
        /// Compares two files and return true if all settings are the
        /// same, excluding size, and copies
        /// 
        /// </summary>
        /// <param name="orderFile"></param>
        /// <param name="firstFile"></param>
        /// <returns></returns>
        protected bool FilesEqualExceptSize( ClientOrderData.OrderFile orderFile,
                                             ClientOrderData.OrderFile firstFile )        
        {
            if ( orderFile.Effects.Count != firstFile.Effects.Count )
            {
                return false;
            }

            for( int i = 0; i < orderFile.Effects.Count; i++ )
            {
                string front = (string)orderFile.Effects[ i ];
                string end   = (string)firstFile.Effects[ i ];

                if ( front != end ) 
                {
                    return false;
                }
            }

            if ( orderFile.m_autoTrim != firstFile.m_autoTrim ||
                 orderFile.m_color    != firstFile.m_color    ||
                 orderFile.m_cropBottom != firstFile.m_cropBottom ||
                 orderFile.m_cropLeft   != firstFile.m_cropLeft   ||
                 orderFile.m_cropTop   != firstFile.m_cropTop ||
                 orderFile.m_cropRight != firstFile.m_cropRight ||
                 orderFile.m_frame     != firstFile.m_frame     ||
                 orderFile.m_retouch   != firstFile.m_retouch   ||
                 orderFile.m_comment   != firstFile.m_comment   ||
                 orderFile.m_rotate    != firstFile.m_rotate )
            {
                return false;
            }            

            return true;
        }

        /// <summary>
        /// 
        /// Creates a copy of a file
        /// 
        /// </summary>
        /// <param name="fileName">new filename</param>
        /// <param name="firstFilename">original file.  Assumes in same folder!</param>
        /// <returns></returns>
        protected bool CreateDupFile( string folder, string fileName, string firstFilename )
        {
            try
            {
                string source = folder + OsUtils.DirSepStr + firstFilename;
                string target = folder + OsUtils.DirSepStr + fileName;

                if ( ! IsPathInFolder( folder, source ) || ! IsPathInFolder( folder, target ) )
                {
                    MessageBox.Show( ApplicationTexts.Global.Text( 1086 ) + fileName, ApplicationTexts.Global.Text( 2 ));
                    return false;
                }

                File.Copy( source, target, true );
            }
            catch( Exception exc )
            {
                MessageBox.Show( ApplicationTexts.Global.Text( 1086 ) + exc.Message, ApplicationTexts.Global.Text( 2 ));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 
        /// Returns true if the path resolves to a location below the folder
        /// 
        /// </summary>
        private static bool IsPathInFolder( string folder, string path )
        {
            string baseFull = Path.GetFullPath( folder ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath( path );
            return full.StartsWith( baseFull, StringComparison.OrdinalIgnoreCase );
        }

        /// <summary>
        /// 
        /// Adds new jobs and job files
        /// 
        /// </summary>
        /// <returns></returns>
        protected bool AddJobs()
        {   
            // Unpack all combo items 
            UnpackOrderCombos();

            // Get all output widths and heights and create new OUTPUT_SETS
            // and create corresponding machines
            GetOrderOutputSet();

            // I'll create a parallel ArrayList of lists in here
            ArrayList jobs              = new ArrayList();
            ArrayList listOfFilesInJobs = new ArrayList();
            ArrayList filesInJob        = null;
            JobData   job               = null;

            //
            // Get all jobs - every file has an output set and type
            // Makes a parallel list of job lists (handled above)
            //
            ClientOrderData.OrderFolder orderFolder = null;
            for( int i = 0; i < m_orderFolders.Count; i++ )
            {
                orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[i];

                // Iterate all of the files in the folder
                for( int i2 = 0; i2 < orderFolder.m_orderFiles.Count; i2++ )
                {                
                    // Get the reference to the current file.
                    ClientOrderData.OrderFile orderFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[i2];
                    
                    // Create a job for each of the output types in the order
                    for( int i3 = 0; i3 < orderFile.OrderItems.Count; i3++ )                   
                    {
                        ClientOrderData.OrderItem orderItem = (ClientOrderData.OrderItem)orderFile.OrderItems[ i3 ];

                        job = null;
                        for( int i4 = 0; i4 < jobs.Count; i4++ )
                        {
                            job = (JobData)jobs[ i4 ];
                            filesInJob = (ArrayList)listOfFilesInJobs[ i4 ];

                            // The folder, outputtype, paper surface and outputset must be the same
                            if ( job.Folder == orderFolder.m_folder &&
                                 job.OutputType == orderItem.m_outputType &&
                                 job.PaperSurface == orderItem.m_paperSurface &&
                                 job.OutputSetId == orderItem.m_outputsetId )
                            {
                                // And if output type is package or special - additionally the template must be the same
                                if ( ( job.OutputType == OutputTypes.Package ||
                                       job.OutputType == OutputTypes.Special ) &&
                                     job.TemplateName   == orderItem.m_templateName )
                                {
                                    break;
                                }
                                else
                                {
                                    // output type is pictures
                                    if ( job.OutputType == OutputTypes.Pictures )
                                    {
                                        break;
                                    }
                                }
                            }

                            job = null;
                        }

                        if ( job == null )
                        {
                            job = new JobData();
                            job.OutputType      = orderItem.m_outputType;
                            job.PaperSurface    = orderItem.m_paperSurface;
                            job.OutputSetId     = orderItem.m_outputsetId;
                            job.TemplateName    = orderItem.m_templateName;
                            job.TemplateId      = orderItem.m_templateId;
                            job.OrderId         = m_order.ID;
                            job.Folder          = orderFolder.m_folder;
                            job.Copies          = 1; // Always one copy here!
                            job.AutoArrange     = false;
                            job.Comment         = "";                            

                            jobs.Add( job );
                            
                            filesInJob = new ArrayList();
                            listOfFilesInJobs.Add( filesInJob );
                        }

                        // Add this file to the job
                        JobFileData jobFile = new JobFileData();
                        jobFile.ID = orderFile.m_id;
                        jobFile.Copies = orderItem.m_copies;

                        filesInJob.Add( jobFile );
                    }                    
                }
            }


            // Do actual insertions now
            bool ok = true;
            for( int i = 0; i < jobs.Count; i++ )
            {
                job = (JobData)jobs[ i ];
                filesInJob = (ArrayList)listOfFilesInJobs[ i ];

                // Empty job - ignore
                if ( filesInJob.Count > 0 )
                {                    
                    if ( ok = AddNewJob( job ) )
                    {
                        ok = AddJobFiles( job, filesInJob );
                    }                    
                }

                if ( ! ok ) 
                {
                    break;
                }
            }

            return ok;
        }

        /// <summary>
        /// 
        /// Adds a job to an order
        /// 
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        protected bool AddNewJob( JobData job )
        {
            // Add machine settings
            DBMachine           dbMachine     = new DBMachine( m_database.Handle );
            ArrayList           machinePapers = new ArrayList( );
            Int64               machineId     = dbMachine.ReadDefaultMachineId( job.OutputSetId, job.PaperSurface );
            job.MachineId = machineId;
        
            dbMachine.ReadMachineWidth( machineId, machinePapers );

            for( int i = 0; i < machinePapers.Count; i++ )
            {
                MachineData.MachineWidth machineWidth = (MachineData.MachineWidth)machinePapers[ i ];

                if ( machineWidth.OutputSetId == job.OutputSetId )
                {
                    job.MachineWidth = machineWidth.Width;
                    break;
                }
            }
            
            DBJob dbJobs = new DBJob( m_database.Handle );
            if ( dbJobs.NewJob( job ) == 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 
        /// Adds files to a job
        /// 
        /// </summary>
        /// <param name="job">job where files go</param>
        /// <param name="filesInJob">files to put in the job</param>
        /// <returns>true on success</returns>
        protected bool AddJobFiles( JobData job, ArrayList filesInJob )
        {            
            bool           ok          = false;
            DBJob          dbJobs      = new DBJob( m_database.Handle );
     
            foreach( JobFileData jobFile in filesInJob )
            {                
                if ( ! ( ok = dbJobs.NewJobFile( job.ID, jobFile )))
                {
                    break;
                }
            }

            return ok;

        }

        /// <summary>
        /// 
        /// Gets the order output set based on width and height
        /// 
        /// </summary>
        protected bool GetOrderOutputSet()
        {
            // Create an order output set
            DBOutputSet     dbOutputSet = new DBOutputSet( m_database.Handle );
            DBPackage       dbPackages  = new DBPackage( m_database.Handle );
            DBSpecialPhoto  dbSpecialPhotos = new DBSpecialPhoto( m_database.Handle );
            DBTemplate      dbTemplate = null;

            // Iterate all of the folders
            for( int i = 0; i < m_orderFolders.Count; i++ )
            {
                ClientOrderData.OrderFolder orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[i];

                // Iterate all of the files in the folder
                for( int j = 0; j < orderFolder.m_orderFiles.Count; j++ )
                {                
                    // Get the reference to the current file.
                    ClientOrderData.OrderFile orderFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[j];
                    
                    // Create the items in the order
                    for( int i2 = 0; i2 < orderFile.OrderItems.Count; i2++ )                   
                    {
                        ClientOrderData.OrderItem orderItem = (ClientOrderData.OrderItem)orderFile.OrderItems[ i2 ];
                                                
                        TemplateData template = new TemplateData();
                        template.Name = orderItem.m_templateName;

                        if ( orderItem.m_outputType == OutputTypes.Pictures )
                        {
                            if ( orderItem.m_outputsetId == 0 )
                            {
                                orderItem.m_outputsetId = dbOutputSet.ReadOutputSetID( orderItem.m_cmDisplay );
                            }
                        }
                        else if ( orderItem.m_outputType == OutputTypes.Package  ||
                                  orderItem.m_outputType == OutputTypes.Special  )
                        {                            
                            if ( orderItem.m_outputType == OutputTypes.Package )
                            {
                                dbTemplate = dbPackages;
                            }
                            else
                            {
                                dbTemplate = dbSpecialPhotos;
                            }

                            if ( orderItem.m_templateId != 0 )
                            {
                                template.ID = orderItem.m_templateId;
                            }
                            else
                            {
                                template.ID = dbTemplate.ReadTemplateID( template.Name );
                            }

                            if ( ! dbTemplate.ReadTemplate( template ) )
                            {
                                MessageBox.Show( "Error reading template " + template.Name, ApplicationTexts.Global.Text( 2 ));
                            }
                            else
                            {
                                OutputSetData outputSet = new OutputSetData();
                                if ( ! dbOutputSet.ReadOutputSet( template.Width, 
                                                                  template.Height,
                                                                  .5,
                                                                  outputSet ) )
                                {
                                    MessageBox.Show( "Error reading output set for template " + template.Name, ApplicationTexts.Global.Text( 2 ));
                                }
                                else
                                {                                
                                    orderItem.m_outputsetId     = outputSet.ID;
                                    orderItem.m_templateId      = template.ID;
                                    orderItem.m_cmDisplay       = outputSet.CmDisplay;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 
        /// Machine a combo photo into all new individual prints.  This is done because
        /// the photo lab may not have the same combo names as the client!
        /// 
        /// If a file is in a combo photo two new combo photo results.  Delete the 
        /// original combo photo.
        /// 
        /// </summary>
        /// <returns></returns>
        protected bool UnpackOrderCombos()
        {
            // Create an order output set
            DBSegment       dbSegment = new DBSegment( m_database.Handle );
            DBPackage       dbPackages = new DBPackage( m_database.Handle );
            DBSpecialPhoto  dbSpecialPhotos = new DBSpecialPhoto( m_database.Handle );

            // Iterate all of the folders
            for( int i = 0; i < m_orderFolders.Count; i++ )
            {
                ClientOrderData.OrderFolder orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[i];

                // Iterate all of the files in the folder
                for( int j = 0; j < orderFolder.m_orderFiles.Count; j++ )
                {                
                    // Get the reference to the current file.
                    ClientOrderData.OrderFile orderFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[j];
                    
                    // Create the items in the order
                    for( int i2 = 0; i2 < orderFile.OrderItems.Count; i2++ )                   
                    {
                        ClientOrderData.OrderItem orderItem = (ClientOrderData.OrderItem)orderFile.OrderItems[ i2 ];

                        // Got a combo - we need to expand all of the items found in the phots
                        if ( orderItem.m_outputType == OutputTypes.Combo )
                        {
                            SegmentComboData combo = new SegmentComboData();
                            combo.ID = dbSegment.ReadComboId( 0, orderItem.m_templateName );
                            if ( ! dbSegment.ReadCombo( combo ) )
                            {
                                MessageBox.Show( "Error reading combo " + combo.Name, ApplicationTexts.Global.Text( 2 ));
                            }
                            else
                            {
                                // Create the separated prints                                
                                for( int i3 = 0; i3 < combo.Items.Count; i3++ )
                                {
                                    SegmentComboItemData item = (SegmentComboItemData)combo.Items[ i3 ];
                                    ClientOrderData.OrderItem newItem = new ClientOrderData.OrderItem();
                                    
                                    if ( item.PrintType == OutputTypes.Pictures  )
                                    {
                                        newItem.m_cmDisplay = item.CmDisplay;
                                        newItem.m_outputsetId = item.DetailsId;
                                    }
                                    else if ( item.PrintType == OutputTypes.Package  )
                                    {
                                        item.TemplateName = dbPackages.ReadTemplateName( item.DetailsId );
                                        newItem.m_templateId = item.DetailsId;
                                    }
                                    else if (  item.PrintType == OutputTypes.Special  )
                                    {
                                        item.TemplateName = dbSpecialPhotos.ReadTemplateName( item.DetailsId );
                                        newItem.m_templateId = item.DetailsId;
                                    }

                                    newItem.m_outputType    = item.PrintType;
                                    newItem.m_copies        = (int)item.Copies * orderItem.m_copies;
                                    newItem.m_paperSurface  = item.PaperSurface;
                                    newItem.m_templateName  = item.TemplateName;

                                    orderFile.OrderItems.Add( newItem );
                                }                               
                            }
                        }                        
                    }
                }
            }

            // Remove all the combo prints
            for( int i = 0; i < m_orderFolders.Count; i++ )
            {
                ClientOrderData.OrderFolder orderFolder = (ClientOrderData.OrderFolder)m_orderFolders[i];

                // Iterate all of the files in the folder
                for( int j = 0; j < orderFolder.m_orderFiles.Count; j++ )
                {                
                    // Get the reference to the current file.
                    ClientOrderData.OrderFile orderFile = (ClientOrderData.OrderFile)orderFolder.m_orderFiles[j];
                    
                    // Create the items in the order
                    for( int i2 = orderFile.OrderItems.Count - 1; i2 >= 0; i2-- )                   
                    {
                        ClientOrderData.OrderItem orderItem = (ClientOrderData.OrderItem)orderFile.OrderItems[ i2 ];

                        // Got a combo - we need to remove it
                        if ( orderItem.m_outputType == OutputTypes.Combo )
                        {
                            orderFile.OrderItems.RemoveAt( i2 );
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 
        /// Gets all corrections for a file
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="orderFile"></param>
        protected void GetFileCorrections( FileData file, 
                                           ClientOrderData.OrderFile            orderFile )
        {
            GetFlipCorrection( file, orderFile );
            GetCropCorrection( file, orderFile );
            GetRotateCorrection( file, orderFile );
            GetAutoTrimCorrection( file, orderFile );
            GetColorCorrection( file, orderFile );
            GetFrameCorrection( file, orderFile );
        }

        /// <summary>
        /// 
        /// Gets a cropping correction for a file
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="orderFile"></param>
        protected void GetCropCorrection( FileData file,
                                          ClientOrderData.OrderFile           orderFile )
        {
            if ( ! orderFile.m_crop )
            {
                // Not cropped
                return;
            }

            FileCorrection              correction = new FileCorrection();
            correction.Type = FileCorrectTypes.TRIM_ID; 
            correction.Param = CultureSupport.FromDouble( orderFile.m_cropLeft ) + " " +
                               CultureSupport.FromDouble( orderFile.m_cropTop ) + " " +
                               CultureSupport.FromDouble( orderFile.m_cropRight ) + " " +
                               CultureSupport.FromDouble( orderFile.m_cropBottom ) + " " + 
                               "1";
            
            file.Corrections.Add( correction );
        }

        /// <summary>
        /// 
        /// Gets a rotate correction for a file
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="orderFile"></param>
        protected void GetRotateCorrection( FileData file, ClientOrderData.OrderFile orderFile )
        {            
            if ( orderFile.m_rotate == RotateTypes.NONE  )            
            {
                // No rotation
                return;
            }

            FileCorrection correction = new FileCorrection();
            correction.Type  = FileCorrectTypes.ROTATE_ID;
            correction.Param = ((int)orderFile.m_rotate).ToString();

            file.Corrections.Add( correction );
        }

        /// <summary>
        /// 
        /// Gets a flip correction for a file
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="orderFile"></param>
        protected void GetFlipCorrection( FileData file, ClientOrderData.OrderFile orderFile )
        {            
            if ( orderFile.m_flip == ClientOrderData.OrderFlip.None  )            
            {
                // No flip
                return;
            }

            FileCorrection correction = new FileCorrection();
            correction.Type  = FileCorrectTypes.FLIP_ID;
            correction.Param = String.Format( "{0} {1}", 
                (orderFile.m_flip == ClientOrderData.OrderFlip.Horizontal ? 1 : 0),
                (orderFile.m_flip == ClientOrderData.OrderFlip.Vertical   ? 1 : 0)
                );

            file.Corrections.Add( correction );
        }

        /// <summary>
        /// 
        /// Gets an autotrim correction for a file
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="orderFile"></param>
        protected void GetAutoTrimCorrection( FileData file,
                                              ClientOrderData.OrderFile           orderFile )
        {
            if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.NONE )
            {
                // No autotrim
                return;
            }

            FileCorrection              correction = new FileCorrection();
            correction.Type = FileCorrectTypes.P_AUTOTRIM_ID;

            if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.CUT_BOTH_ID )
            {
                correction.Param = "1 0";
            }
            else if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.CUT_LEFT_ID  )
            {
                correction.Param = "1 2";
            }
            else if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.CUT_RIGHT_ID  )
            { 
                correction.Param = "1 1";
            }
            else if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.PAD_BOTH_ID  )
            {
                correction.Param = "0 0";
            }
            else if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.PAD_LEFT_ID  )
            {
                correction.Param = "0 2";
            }
            else if ( orderFile.m_autoTrim == ClientOrderData.OrderAutoTrim.PAD_RIGHT_ID  )
            {
                correction.Param = "0 1";
            }

            file.Corrections.Add( correction );
        }

        /// <summary>
        /// 
        /// Gets any effects associated with a file
        /// 
        /// </summary>
        protected void GetColorCorrection( FileData file,
                                           ClientOrderData.OrderFile orderFile )
        {
            string   name;
            int      index;

            for( int i = 0; i < orderFile.Effects.Count; i++ )
            {
                name = (string)orderFile.Effects[ i ];

                index = m_presets.FindPreset( name );
                if ( index == -1 )
                {
                    MessageBox.Show( String.Format( ApplicationTexts.Global.Text( 1088 ), name ),
                        ApplicationTexts.Global.Text( 2 ));
                    return;
                }
                                
                PresetData preset = m_presets[ index ];
                for( int j = 0; j < preset.FileCorrections.Count; j++ )
                {
                    FileCorrection effect = new FileCorrection( preset.FileCorrections[ j ] );
                    file.Corrections.Add( effect ); 
                }
            }
        }

        /// <summary>
        /// 
        /// Gets a frame corrections for a file
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="orderFile"></param>
        protected void GetFrameCorrection( FileData file,
                                           ClientOrderData.OrderFile           orderFile )
        {
            if ( orderFile.m_frame == "" )
            {
                // No frame
                return;
            }

            DBFrame frameDB = new DBFrame( m_database.Handle );
            FrameData frame = new FrameData();
            frame.ID = frameDB.ReadFrameID( orderFile.m_frame );
            if ( frame.ID == 0 )
            {
                MessageBox.Show( String.Format( ApplicationTexts.Global.Text( 1089 ),
                                 orderFile.m_frame ), ApplicationTexts.Global.Text( 2 ));
                return;
            }
            frameDB.ReadFrame( frame );


            if ( orderFile.m_frame == FrameData.BORDER_FRAME_NAME )
            {
                // Should already have user picked a width :) - web order maker support
                frame.Width = orderFile.m_frameW;
            }

            FileCorrection correction = new FileCorrection();
            correction.Type     = FileCorrectTypes.FRAME_ID;
            correction.Param    = CultureSupport.FromDouble( frame.Width ) + " " + frame.Name;
            correction.Param    = ImageAction.GetFrameParamStr( orderFile.m_frameW,
                                                                orderFile.m_frame,
                                                                orderFile.m_frameColor,
                                                                orderFile.m_frameMethod );

            file.Corrections.Add( correction );
        }
       
        /// <summary>
        /// 
        /// Displays the Order Maker html file that was created with the order to the client.
        /// Only called when the progress bar is shown.
        /// 
        /// </summary>
        /// <param name="path">path of the subject</param>
        public void ShowOrderMakerReport( string path )
        {
            if ( m_showProgressBar )
            {
                // If the file doesn't exist it throws an exception...no harm on that.
                // HTML files are order maker reports
                string fileName = path + OsUtils.DirSepStr + ORDER_MAKER_REPORT_NAME;

                // Calling shellexecute is similar to a double click on windows (associated 
                // windows program will launch).
                Win32Api.Shell.ShellExecute( new IntPtr(0), "open", fileName, null, null, 
                                             (int)Win32Api.Shell.ShowCommands.SW_SHOWNORMAL );
            }
        }
        #endregion          
    }
}

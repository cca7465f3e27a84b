using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;

using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using AlbumMaker.Utils;
using System.Globalization;
using TelbeLia.HaspUtil;
using CrossPlatform;

namespace AlbumMaker
{
	public class AlbumMakerIO : IDisposable {

        //we save this dictionary for fast access instead of reading text elements default texts from every language file each time
        //when we check if a text element is a default text
        private static Dictionary<string, string> m_textElementDefaultTexts = null;

        protected RichTextBox m_richTextBox;

        private CaseInsensitiveComparer _caseInsensitiveComparer = new CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture);
        
        private CommonData m_commonData = null;
		private TemplateSetCommonData m_templateSetData = null;
		private System.Windows.Forms.PictureBox m_displayPictureBox1 = null;
		public TemplateVisualEditor m_visualEditor = new TemplateVisualEditor(true);
		protected int m_dpi = 96;
		protected Form m_form = null;


        //the size of the album display in pixels (we keep two: one for the cover and one for all the rest)
		protected int m_albumDisplayX = 0;
		protected int m_albumDisplayY = 0;

        protected int m_albumCoverDisplayX = 0;
        protected int m_albumCoverDisplayY = 0;

        protected string m_lastError = string.Empty;

        private bool m_allowWebPhotoSharing = false;

        private static char m_defultChar = '_';
        private static int m_maxFileNameLength = 54;

        public string LastError
        {

            get { return m_lastError; }

        }

        /// <summary>
        /// splits a "key=value" line into its key and value
        /// </summary>
        private static bool ParseLine(string line, string separator, ref string key, ref string value)
        {
            bool parsed = false;
            if (parsed = (!string.IsNullOrEmpty(line) && !string.IsNullOrEmpty(separator)))
            {
                int index = -1;
                if (parsed = ((index = line.IndexOf(separator)) != -1))
                {
                    try
                    {
                        key = line.Substring(0, index).Trim();
                        value = line.Substring(index + separator.Length).Trim();
                    }
                    catch
                    {
                        parsed = false;
                    }
                }
            }
            return parsed;
        }

        /// <summary>
        /// reads lines until the line with the given numeric key is found and returns its value
        /// </summary>
        private static string ReadValue(StreamReader reader, int key)
        {
            string res = string.Empty;
            while (reader.Peek() >= 0)
            {
                string lineKey = string.Empty;
                string lineValue = string.Empty;
                if (ParseLine(reader.ReadLine(), "=", ref lineKey, ref lineValue))
                {
                    try
                    {
                        if (int.Parse(lineKey) == key)
                        {
                            res = lineValue;
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return res;
        }

        private static string ReadTextElementDefaultText(string file)
        {
            string res = string.Empty;
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                StreamReader reader = null;
                try
                {
                    res = ReadValue(reader = new StreamReader(file), 963);
                }
                catch
                {
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            return res;
        }

        private static string GetTextElementDefaultText(string directory)
        {
            string res = string.Empty;
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                res = ReadTextElementDefaultText(Path.Combine(directory, "MPR.txt"));
            }
            return res;
        }

        /// <summary>
        /// builds a dictionary of language folder name to the default text of text elements in that language
        /// </summary>
        private static Dictionary<string, string> BuildTextElementDefaultTextsDictionary(string langsFolder)
        {
            Dictionary<string, string> texts = null;
            if (!string.IsNullOrEmpty(langsFolder) && Directory.Exists(langsFolder))
            {
                string[] langFolders = Directory.GetDirectories(langsFolder);
                if (langFolders.Length > 0)
                {
                    texts = new Dictionary<string, string>();
                    for (int i = 0; i < langFolders.Length; i++)
                    {
                        string text = string.Empty;
                        if (!string.IsNullOrEmpty(text = GetTextElementDefaultText(langFolders[i])))
                        {
                            texts.Add(Path.GetFileName(langFolders[i]), text);
                        }
                    }
                }
            }
            return texts;
        }

        private bool ReadWebPhotoSharePermissionFromHasp()
        {
            bool allowed = false;
            if (!(allowed = !m_commonData.IsLabUser))
            {
                HaspCntl hasp = new HaspCntl();
                if (allowed = hasp.Initialize())
                {
                    allowed = hasp.HasModule(ProgramModule.WebPhotoSharing);
                }
            }
            return allowed;
        }

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="commonData"></param>
		/// <param name="picBox1"></param>
		public AlbumMakerIO ( CommonData commonData, System.Windows.Forms.PictureBox picBox1)
		{

			m_commonData = commonData;

			m_visualEditor.m_unit = m_commonData.ConfigData.Unit;

			m_displayPictureBox1 = picBox1;

			System.Drawing.Graphics g = m_displayPictureBox1.CreateGraphics();
			m_dpi = (int)g.DpiX;
			g.Dispose();

            m_allowWebPhotoSharing = ReadWebPhotoSharePermissionFromHasp();

            if (m_textElementDefaultTexts == null)
            {
                m_textElementDefaultTexts = BuildTextElementDefaultTextsDictionary(m_commonData.ConfigData.LangFolder);
            }
            
		}

		public AlbumMakerIO (CommonData commonData)
		{
			m_commonData = commonData;
            m_allowWebPhotoSharing = ReadWebPhotoSharePermissionFromHasp();
        }

        #region IDisposable Members
        void IDisposable.Dispose()
        {
            if (m_richTextBox != null)
            {
                m_richTextBox.Dispose();
                m_richTextBox = null;
            }
        }
        #endregion

        #region album properties
        public AlbumCommonData AlbumData
		{
			get
			{
				return m_commonData.AlbumData;
			}

			set
			{
				m_commonData.AlbumData  = value;
			}
		}

		public TemplateSetCommonData TemplateSetData
		{
			get
			{
				return m_templateSetData;
			}

			set
			{
				m_templateSetData  = value;
			}
		}

		/// <summary>
		/// returns the pixel disply width of album or cover
		/// </summary>
		public int AlbumDisplayX (bool cover)
		{
			return cover ? m_albumCoverDisplayX : m_albumDisplayX;
		}

		/// <summary>
		/// returns the pixel disply height of album or cover
		/// </summary>
		public int AlbumDisplayY (bool cover)
		{
			return cover ? m_albumCoverDisplayY : m_albumDisplayY;
		}

		/// <summary>
		/// returns the real size of album
		/// </summary>
		public bool GetAlbumSize (ref double x, ref double y)
		{
			// look for album in configuration albums
			bool found = false;

			foreach( TemplateFileAlbumType physAlbum in m_commonData.PhysAlbums )
			{
				if ((found = string.Compare(AlbumData.AlbumOrderData.PhysicalAlbumName, physAlbum.AlbumTypeData.Name, true, CultureInfo.InvariantCulture) == 0 ))
				{
					x = physAlbum.AlbumTypeData.Width;
					y = physAlbum.AlbumTypeData.Height;
					break;
				}
			}

			return found;
		}

        /// <summary>
        /// returns the real size of album cover
        /// </summary>
        public bool GetAlbumCoverSize(ref double x, ref double y)
        {
            // look for album in configuration albums
            bool found = false;

            foreach (TemplateFileAlbumType physAlbum in m_commonData.PhysAlbums)
            {
                if ((found = string.Compare(AlbumData.AlbumOrderData.PhysicalAlbumName, physAlbum.AlbumTypeData.Name, true, CultureInfo.InvariantCulture) == 0))
                {
                    if (physAlbum.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
                    {
                        x = physAlbum.AlbumTypeData.Width;
                        y = physAlbum.AlbumTypeData.Height;
                    }
                    else
                    {
                        x = physAlbum.AlbumTypeData.PrintedCoverSizeX;
                        y = physAlbum.AlbumTypeData.PrintedCoverSizeY;
                    }
                    break;
                }
            }

            return found;
        }

		/// <summary>
		/// changes the pixel size display of an album
		/// </summary>
		public bool PrepareDisplayForAlbum ()
		{
			bool res = false;

			double x = 0.0, y = 0.0, bestX = 0.0, bestY = 0.0;

			if (res = (GetAlbumSize(ref x, ref y) && GetAlbumCoverSize(ref bestX, ref bestY)))
			{
				// calculate pic box size for the album size and the cover size
				m_commonData.PaintUtils.CalculatePictureBoxSize(x, y, m_commonData.DisplayMaxW, m_commonData.DisplayMaxH, m_commonData, ref m_albumDisplayX, ref m_albumDisplayY);

                m_commonData.PaintUtils.CalculatePictureBoxSize(bestX, bestY, m_commonData.DisplayMaxW, m_commonData.DisplayMaxH, m_commonData, ref m_albumCoverDisplayX, ref m_albumCoverDisplayY);
            }

			return res;
		}

		public void UpdateAlbumPagePixelSize(double physicalWidth, double physicalHeight)
		{
			m_commonData.PaintUtils.CalculatePictureBoxSize(physicalWidth, physicalHeight, m_commonData.DisplayMaxW, m_commonData.DisplayMaxH, m_commonData, ref m_albumDisplayX, ref  m_albumDisplayY);
		}

        public void UpdateDynamicCoverPixelSize(double physicalWidth, double physicalHeight)
        {
            m_commonData.PaintUtils.CalculatePictureBoxSize(physicalWidth, physicalHeight, m_commonData.DisplayMaxW, m_commonData.DisplayMaxH, m_commonData, ref m_albumCoverDisplayX, ref m_albumCoverDisplayY);
        }

		/// <summary>
		/// translates a pixel height in album to a real height
		/// </summary>
		/// <param name="pixelH"></param>
		/// <param name="pageRealH"></param>
		/// <returns></returns>
		public double ToRealH (int pixelH, double pageRealH, bool cover)
		{
			int height = cover ? m_albumCoverDisplayY : m_albumDisplayY; 
			return pageRealH*((double)pixelH/(double)height);
		}

		/// <summary>
		/// translates a pixel width in album to a real width
		/// </summary>
		/// <param name="pixelW"></param>
		/// <param name="pageRealW"></param>
		/// <returns></returns>
		public double ToRealW  (int pixelW, double pageRealW, bool cover)
		{
			int width = cover ? m_albumCoverDisplayX : m_albumDisplayX; 
			return pageRealW*((double)pixelW/(double)width);
		}

		/// <summary>
		/// translates a real width in album to a pixel width
		/// </summary>
		public int ToPixelW (double realW, double pageW, bool cover)
		{
			int width = cover ? m_albumCoverDisplayX : m_albumDisplayX;
			return (int)(realW*width/pageW + 0.5);	
		}
		/// <summary>
		/// trasnlates a real height in album to a pixel height
		/// </summary>
		public int ToPixelH (double realH, double pageH, bool cover)
		{
			int height = cover ? m_albumCoverDisplayY : m_albumDisplayY; 
			return (int)(realH*height/pageH + 0.5);
		}
		#endregion

		/// <summary>
		/// reads all the customers into passed array list
		/// </summary>
		/// <param name="photographers"></param>
		public void ReadPhotographers (ArrayList photographers)
		{
			DBContact dbContact = new DBContact(m_commonData.DataBase.Handle);
			dbContact.ReadCustomers(photographers);
		}

		// returns the cusomer bound to the order
		// if failes or ther is no customer attached returns null
		public CustomerData GetCustomerData (AlbumOrderData orderData)
		{
			DBContact dbContact = new DBContact(m_commonData.DataBase.Handle);

			CustomerData customerData = new CustomerData();

			customerData.ID = orderData.OrderData.EndCustomerId;

			if (!dbContact.ReadCustomer(customerData))
				return null;

			return customerData;
		}

		/// <summary>
		/// creates a new album order: inserts orderr to DB
		/// called after save album
		/// </summary>
		/// <returns></returns>
		public bool NewDBOrder ()
		{
			if (!m_commonData.IsLabUser)
				return false;

			// write order details information (each order to its own directory)
			AlbumOrderLoader loader = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, AlbumData.AlbumOrderData, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, true);

			return loader.NewDBOrder();
		}
	
		public long ReadOrderID ( )
		{
			return ReadOrderID(AlbumData.AlbumOrderData.OrderData.Number);
		}

		public long ReadOrderID (string orderNumber)
		{
			DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
			return dbOrder.ReadOrderID(orderNumber);
		}

		public JobData ReadPagesJob ()
		{
			ArrayList jobList = ReadJobs();

			if (jobList == null || jobList.Count == 0)
				return null;

			return jobList[0] as JobData;
		}

		public ArrayList ReadJobs ()
		{
			long orderID = ReadOrderID();
			if (orderID == 0)
			{
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10169), ApplicationTexts.Global.Text(2));
				return null;
			}

			AlbumData.AlbumOrderData.OrderData.ID = orderID;

			DBJob dbJob = new DBJob(m_commonData.DataBase.Handle);

			ArrayList jobList = new ArrayList();

			dbJob.ReadOrderJobs(orderID, jobList, UnitTypes.Cm, DBJob.OldJobTypes.Dont_Care);

			return jobList;
		}

		// Get Job ID's of First, Middle and last page jobs...
		public void GetParentJobIds(ref long job1, ref long job2, ref long job3)
		{

			ArrayList jobList = ReadJobs();
			if (jobList == null)
				return;

			ArrayList opData = new ArrayList();

			DBJob dbJob = new DBJob(m_commonData.DataBase.Handle);

			for (int j = 0; j < jobList.Count; j++)
			{
				JobData jobData = jobList[ j ] as JobData;
				if (j == 0)
					job1 = jobData.ParentId;
				else if (j == 1)
					job2 = jobData.ParentId;
                else if (j == 2)
                    job3 = jobData.ParentId;
			}
		}


		protected bool GetOutputsetAndMachineForJob (JobData job, double paperW, double paperH)
		{
			DBOutputSet outSet = new DBOutputSet(m_commonData.DataBase.Handle);

			OutputSetData outData = new OutputSetData();

			if (!outSet.ReadOutputSet(paperW, paperH, 0.5, outData))
			{
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10005), ApplicationTexts.Global.Text(2));
				return false;
			}

			job.OutputSetId = outData.ID;

			// now go for machine
			DBMachine dbMachine = new DBMachine(m_commonData.DataBase.Handle);
			job.PaperSurface = AlbumData.AlbumOrderData.PaperSurface;
			job.MachineId = dbMachine.ReadDefaultMachineId(job.OutputSetId, job.PaperSurface);
			job.MachineWidth = dbMachine.ReadMatchingWidth(job.MachineId, job.OutputSetId);
			return true;
		}

		/// <summary>
		/// return ID job that contains the images
		/// </summary>
		/// <returns></returns>
		public long ReadJobID ()
		{
			JobData jobData = ReadPagesJob();

			if (jobData == null)
				return 0;

			return jobData.ID;
		}

		/// <summary>
		/// asks the server to loack the requested order
		/// </summary>
		/// <param name="orderNumber"></param>
		/// <returns></returns>
		public bool LockOrder (string orderNumber)
		{
			if (!m_commonData.ClientServer)
				return true;

			long orderID = ReadOrderID(orderNumber);

			DBObjectLock objLock = new DBObjectLock(m_commonData.DataBase.Handle);
			if (!objLock.LockOrder(orderID, DBObjectLock.AppTypes.MPR))
			{
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(906), ApplicationTexts.Global.Text(2));
				return false;
			}
			return true;
		}

		/// <summary>
		/// releases the server from the lock
		/// </summary>
		/// <param name="orderNumber"></param>
		public void ReleaseOrder (string orderNumber)
		{
			if (!m_commonData.ClientServer)
				return;

			DBObjectLock objLock = new DBObjectLock(m_commonData.DataBase.Handle);
			long orderID = ReadOrderID(orderNumber);
			objLock.ReleaseOrder(orderID, DBObjectLock.AppTypes.MPR);
		}

		/// <summary>
		/// reads a customer id from the given order
		/// </summary>
		/// <param name="orderNumber"></param>
		/// <returns></returns>
		public string ReadCustomerIDFromDB (string orderNumber)
		{
			if (!m_commonData.IsLabUser)
				return "";

			DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
			OrderData orderData = new OrderData();
			orderData.ID = ReadOrderID(orderNumber);
			dbOrder.ReadOrder(orderData);
			if (orderData.CustomerId == 0)
				return "";

			return orderData.CustomerId.ToString();
		}

		/// <summary>
		/// writes the shared images properties of the album files to the album orders file (or removes it if there are none)
		/// </summary>
		private void SharedImagesSaveProperties()
		{
			PhotoShareSDK.PhotoShare_OrderData psOrderData  = new PhotoShareSDK.PhotoShare_OrderData();
            psOrderData.InternalPhotoShareId = ObdeVan.ObdeVan.Config.WebPhotoShareCtrl.PhotoShareId;
			psOrderData.SdkType = 2;
			
			foreach(AlbumPicFileData file in m_commonData.AlbumData.Files)
			{
				if (file.IsSharedFile)
				{
					file.PhotoShareData.FileName = file.Name;
					psOrderData.ImageDataList.Add(file.Name, file.PhotoShareData.WebData);
				}
			}
			
			string sharedImagesFile = Path.Combine(Path.Combine(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumData.AlbumOrderData.OrderData.Number), "SharedImages.txt");
			if (psOrderData.ImageDataList.Count > 0)
			{
				AlbumOrderLoader.WriteSharedImagesProperties(psOrderData, sharedImagesFile);
			}
			else
			{
				if (File.Exists(sharedImagesFile))
				{
					try // to fight lock conditions
					{
						File.Delete(sharedImagesFile);
					}
					catch
					{
						// nothing much to do here...
					}
				}
			}
		}


		/// <summary>
		/// Reads shared image properties from album orders file and binds the loaded data to the relevant AlbumPicFileData object (via file name)
		/// </summary>
		private void SharedImagesReadProperties()
		{
			string sharedImagesFile = Path.Combine(Path.Combine(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumData.AlbumOrderData.OrderData.Number), "SharedImages.txt");
			
            if (!File.Exists(sharedImagesFile))
			{
				return;
			}

            PhotoShareSDK.PhotoShare_OrderData orderData = new PhotoShareSDK.PhotoShare_OrderData();
			
			AlbumOrderLoader.ReadSharedImagesProperties(orderData, sharedImagesFile);

            SortedDictionary<string, PhotoShareSDK.PhotoShare_Image_V2> images = new SortedDictionary<string, PhotoShareSDK.PhotoShare_Image_V2>();

			string logMessage = "Added the following files to Photo Share:";
			bool log = false;

			if (orderData.ImageDataList.Count > 0)
			{

				foreach (KeyValuePair<string, object> item in orderData.ImageDataList)
				{
					try
					{
						if (item.Value != null)
						{
							Dictionary<string, object> imageData = (Dictionary<string, object>) item.Value;
							PhotoShareSDK.PhotoShare_Image_V2 im = new PhotoShareSDK.PhotoShare_Image_V2(imageData);

							if (!string.IsNullOrEmpty(im.FileName))
							{
								if (images.ContainsKey(im.FileName))
								{
									LogWriter.WriteLog("PhotoShare", "Found duplicate file '" + im.FileName + "' when reading images.Image will not be added", 1);
								}
								else
								{
									log = true;
									logMessage = logMessage + "\r\n" + im.FileName;
									images.Add(im.FileName, im);
								}
							}	
						}

					}
					catch (Exception exception)
					{
						LogWriter.WriteLog("PhotoShare", "Error in try (" + item.Key + "): \r\n" + exception.ToString(), 1); 
					}
				}
			}			

			if (log)
				LogWriter.WriteLog("PhotoShare", logMessage, 1);
			
			
			string loggingFoundFiles = "Binded the images in the following way:";
			// see if we have files for some alb files
			if (images.Count > 0)
			{
                foreach (AlbumPicFileData file in m_commonData.AlbumData.Files)
				{
					if (images.ContainsKey(file.Name))
					{
						loggingFoundFiles = loggingFoundFiles + "\r\n" + "Image '" + file.Name + "' is photo share: TRUE";
						file.PhotoShareData = images[file.Name];
						images.Remove(file.Name);
					}
					else
					{
						loggingFoundFiles = loggingFoundFiles + "\r\n" + "Image '" + file.Name + "' is photo share: FALSE";
					}
				}
			}

			if (log)
				LogWriter.WriteLog("PhotoShare", loggingFoundFiles, 1);

			if (images.Count > 0)
			{
				string loggingNotAssignedFiles = "After reading shared images, some images where not assigned:";

				foreach (KeyValuePair<string,PhotoShareSDK.PhotoShare_Image_V2> pair in images)
				{
					loggingNotAssignedFiles = loggingNotAssignedFiles + "\r\n" + pair.Key;
				}

				LogWriter.WriteLog("PhotoShare", loggingNotAssignedFiles, 1);
			}
		}

		public void SaveCustomerIDToDB (string orderNumber, long customerId)
		{
			if (!m_commonData.IsLabUser)
				return;

			DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
			OrderData orderData = new OrderData();

			orderData.ID = ReadOrderID(orderNumber);
			dbOrder.ReadOrder(orderData);

			orderData.CustomerId = customerId;

			dbOrder.UpdateOrder(orderData);
		}

		/// <summary>
		/// saves album order file and optionally its pages; for lab users updates the job and album order in DB
		/// </summary> 
		public bool SaveAlbum(bool savePages)
        {
            FileAlbumOrder fileAlbumOrder = new FileAlbumOrder();
            fileAlbumOrder.AlbumOrder = AlbumData.AlbumOrderData;
            if (!fileAlbumOrder.WriteAlbumOrder(m_commonData.LocalConfig.BaseFolder))
            {
                return false;
            }

            if (savePages)
            {
                for (int i = 0; i < m_commonData.PagesData.Count; i++)
                {
                    TemplateFileSingle pckFile = (m_commonData.PagesData[i] as PageData).TemplateFileSingle;
                    if (pckFile == null)
                        continue;
                    AlbumPageType type = GeneralUtils.GetAlbumPageType(m_commonData, i);
                    if (type == AlbumPageType.SpreadFirst)
                    {
                        foreach (TmplFileElement el in pckFile.Elements)
                        {
                            if (el == null) continue;
                            if (el is BmpInstance)
                            {
                                if (string.Compare(Path.GetFileName((el as BmpInstance).Path), "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) == 0)
                                {
                                    el.HeightReal = Math.Round(pckFile.SizeY, 4);
                                    el.WidthReal = Math.Round(pckFile.SizeX / 2, 4);
                                    el.TopReal = 0;
                                    el.LeftReal = m_commonData.AlbumData.AlbumTypeData.RightToLeft ? Math.Round(pckFile.SizeX - el.WidthReal, 4) : 0;
                                    el.EditType = EditTypes.ReadOnly;
                                    break;
                                }
                            }
                        }
                    }
                    else if (type == AlbumPageType.SpreadLast)
                    {
                        foreach (TmplFileElement el in pckFile.Elements)
                        {
                            if (el == null) continue;
                            if (el is BmpInstance)
                            {
                                if (string.Compare(Path.GetFileName((el as BmpInstance).Path), "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) == 0)
                                {
                                    el.HeightReal = Math.Round(pckFile.SizeY, 4);
                                    el.WidthReal = Math.Round(pckFile.SizeX / 2, 4);
                                    el.TopReal = 0;
                                    el.LeftReal = m_commonData.AlbumData.AlbumTypeData.RightToLeft ? 0 : Math.Round(pckFile.SizeX - el.WidthReal, 4);
                                    el.EditType = EditTypes.ReadOnly;
                                    break;
                                }
                            }
                        }
                    }

                    pckFile.SaveTemplate(GeneralUtils.GetPckPath(m_commonData, i), m_commonData.ConfigData.ClipartFolder);
                }
            }

            //See if we should write SharedImages.txt
            SharedImagesSaveProperties();
			
			if (m_commonData.IsLabUser)
			{
				JobData jobData = new JobData();
				jobData.ID = ReadJobID();
				DBJob dbJob = new DBJob(m_commonData.DataBase.Handle);
				dbJob.ReadJob(jobData, UnitTypes.Cm);
				if (m_commonData.AlbumData.AlbumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch)
				{
					if (m_commonData.AlbumData.AlbumTypeData.PrintData.SaddleStitchSeparateCover)
					{
						if (m_commonData.AlbumData.AlbumTypeData.EditableInsideCover)
						{
							jobData.Copies = (m_commonData.PagesData.Count- 2)*2;
						}
						else
						{
							jobData.Copies = (m_commonData.PagesData.Count- 2)*2;
						}
					}
					else
					{
						if (m_commonData.AlbumData.AlbumTypeData.EditableInsideCover)
						{
							jobData.Copies = (m_commonData.PagesData.Count- 1)*2;
						}
						else
						{
							jobData.Copies = 2*m_commonData.PagesData.Count; 
						}
					}
				}
				else
				{
					jobData.Copies = m_commonData.PagesData.Count; 
					if (m_commonData.AlbumData.AlbumTypeData.EditableCover && jobData.Copies > 0) jobData.Copies -= 1;
					if (m_commonData.AlbumData.AlbumTypeData.EditableInsideCover && jobData.Copies > 0) jobData.Copies -= 1;
					if (m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread) jobData.Copies *= 2;
				}
				dbJob.UpdateJob(jobData);

				// upadte db with middle pages number
				AlbumOrderData albumOrder = new AlbumOrderData();
                DBAlbumOrder dbAlbumOrder = new DBAlbumOrder(m_commonData.DataBase.Handle);
				m_commonData.AlbumOrderData.CalcMiddlePagesNumber(m_commonData.AlbumData.AlbumTypeData);
				dbAlbumOrder.UpdateAlbumOrder(m_commonData.AlbumOrderData.OrderData.ID, m_commonData.AlbumOrderData);
			}

			return true;
		}

		private void MakeDynamicAlbumCover(TemplateFileSingle templateFileSingle)
		{
			if (m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.DynamicWrapCover ||
				m_commonData.AlbumData.AlbumTypeData.EditableCoverType == EditableCoverTypes.MultiPartCover)
			{
				if (m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness != 0 ||
					m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth != 0)
				{
					// reading spine text and it's attributes
					string spineTextString = ApplicationTexts.Global.Text(963);
					Font spineTextFont = new Font("Arial", 25);
					Color spineTextColor = Color.Gray;
					RTFTextInstance spineTextElement = templateFileSingle.SpineTextElement();
					if (null != spineTextElement)
					{
						spineTextString = new RichTextBox(){Rtf = spineTextElement.Text}.Text;
						spineTextElement.EditType = EditTypes.FixedSize;
					}

					templateFileSingle.MakeDynamicAlbumCover(m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX, m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY,
						m_commonData.PagesData.Count, m_commonData.AlbumData.AlbumTypeData.PrintData.PageThickness, m_commonData.AlbumData.AlbumTypeData.PrintData.CoverThickness, m_commonData.AlbumData.AlbumTypeData.PrintData.MinSplineWidth, !(m_commonData.AlbumData.AlbumTypeData.SpineAutoText == AlbumTypeData.SpineAutoTextType.None),
						spineTextString,	spineTextFont, spineTextColor, m_commonData.AlbumData.AlbumTypeData.DynamicSpineRotate,
                        m_commonData.AlbumData.AlbumTypeData.CoverFoldingTop, m_commonData.AlbumData.AlbumTypeData.CoverFoldingBottom);
				}
			}
		}

        private string GetBackgroundFolder()
        {
            return m_commonData.IsLabUser ? m_commonData.BackgroundHiresFolder : m_commonData.ConfigData.BackgroundFolder;
        }


        private bool FindBackground(string albumPicturesFolder, string templateFile, ref string background)
        {
            // go over backgrounds folders to look for background
            bool foundBackground =false;
            if (!string.IsNullOrEmpty(background))
            {
                string foldBackgroundPath = string.Empty;
                if (false == (foundBackground = GeneralUtils.FindFirstBackgoundFile(GetBackgroundFolder(), background, ref foldBackgroundPath)))
                {
                    //we still havent found\validated background -- consider it as custom backgroud that will be on album folder
                    //we need full path, to do so
                    string orderImagePath = Path.Combine(albumPicturesFolder, background);
                    foldBackgroundPath = orderImagePath;
                    if (false == (foundBackground = File.Exists(orderImagePath)))
                    {
                        foldBackgroundPath = Path.Combine(Path.GetDirectoryName(templateFile), background);
                        foundBackground = File.Exists(foldBackgroundPath);
                    }
                }

                if (foundBackground)
                    background = foldBackgroundPath;
            }

            return foundBackground;
        }


        //we need albumPicturesFolder, cause if the background image is a custom one, we need to know
        //in which folder to look for it (Album pictues folder, not the pck one)
        private List<string> CollectTemplateBackgroundImages(string templateFile, string albumPicturesFolder)
        {
            List<string> bkImages = new List<string>();
            if (!string.IsNullOrEmpty(templateFile) && File.Exists(templateFile))
            {
                TemplateFileSingle tFile = new TemplateFileSingle();
                if (tFile.ReadTemplateTextOnly(templateFile))
                {
                    if (tFile.BgElement != null)
                    {
                        string foundBackground;
                        if (tFile.BgElement.Type == BgFileElement.BgType.Picture)
                        {
                            //fisrt chech we really have some background image
                            if (!string.IsNullOrEmpty(tFile.BgElement.BgPicture))
                            {
                                foundBackground = tFile.BgElement.BgPicture;
                                if (FindBackground(albumPicturesFolder, templateFile, ref foundBackground))
                                    bkImages.Add(foundBackground);
                            }
                        }
                        else if (tFile.BgElement.Type == BgFileElement.BgType.Multiple)
                        {
                            BgFileElement.MultipleBgItem[] background = tFile.BgElement.GetBgItems();
                            for (int i = 0; i < background.Length; i++)
                            {
                                if (background[i].Template is PicInstance)
                                {
                                    foundBackground = (background[i].Template as PicInstance).FileName;
                                    if (FindBackground(albumPicturesFolder, templateFile, ref foundBackground))
                                    {
                                        if (!bkImages.Contains(foundBackground)) bkImages.Add(foundBackground);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bkImages;
        }


        private bool IsCustomBackground(string background)
        {
            bool isCustomBackground = false;
            string backgroundFolder = GetBackgroundFolder();
            string backgroundFolder1 = Path.GetDirectoryName(background);
            if (isCustomBackground = background.Length >= backgroundFolder.Length)
            {
                isCustomBackground = string.Compare(backgroundFolder1, 0, backgroundFolder, 0, m_commonData.BackgroundHiresFolder.Length, true, CultureInfo.InvariantCulture) == 0;
            }
            return !isCustomBackground;
        }

        private string GetAlbumPageTemplateFile(string albumFolder, string pageName)
        {
            return Path.Combine(Path.Combine(albumFolder, pageName), Path.ChangeExtension(pageName, ".pck"));
        }

        //return full path list of all custom background images used in album (we need full path)
        private List<string> CollectAlbumCustomBackgrouns(AlbumOrderData albumOrderData)
        {
            List<string> customBackorundsList = new List<string>();

            string albumRootFolder = Path.Combine(m_commonData.LocalConfig.BaseFolder, albumOrderData.OrderData.Number);
            string albumPicturesFolder = Path.Combine(albumRootFolder, "Pictures");

            foreach (AlbumOrderData.AlbumPage ap in albumOrderData.Pages)
            {
                List<string> pageCustomBackorunds = CollectTemplateBackgroundImages(GetAlbumPageTemplateFile(albumRootFolder, ap.Name), albumPicturesFolder);
                for (int i = 0; i < pageCustomBackorunds.Count; i++)
                {
                    if (IsCustomBackground(pageCustomBackorunds[i]))
                    {
                        if (!customBackorundsList.Contains(pageCustomBackorunds[i]))
                        {
                            customBackorundsList.Add(pageCustomBackorunds[i]);
                        }
                    }
                }
            }

            return customBackorundsList;
        }

		/// <summary>
		/// Copies the pages of another album order into the current album
		/// </summary>
		public bool DuplicateAlbum ( AlbumOrderData origAlbum, bool autoFillImages, int pageNum)
		{
			/************************************copy album shared images and background***************************************/

			string albumsRoot = m_commonData.LocalConfig.BaseFolder;
			string origFolder = Path.Combine(albumsRoot, AlbumData.AlbumOrderData.OrderData.Number);
			string origAlbumFolder = Path.Combine(albumsRoot, origAlbum.OrderData.Number);

            //If needed, copy the PhotoShare config file SharedImages.txt
            if (File.Exists(Path.Combine(origAlbumFolder, "SharedImages.txt")))
            {
                if (!FileUtils.CopyFile(Path.Combine(origAlbumFolder, "SharedImages.txt"), Path.Combine(origFolder, "SharedImages.txt")))
                {
                    Tracer.Trace("step 1");
                    return false;
                }
            }

			//need to check if there is a background image picture in the folder
			if (origAlbum.BGImage != "")
			{
                if (File.Exists(Path.Combine(origAlbumFolder, origAlbum.BGImage)))
                {
                    if (!FileUtils.CopyFile(Path.Combine(origAlbumFolder, origAlbum.BGImage), Path.Combine(origFolder, origAlbum.BGImage)))
                    {
                        Tracer.Trace("step 2");
                        return false;
                    }
                }
			}

			/************************************copy the pages folders: everything inside!***************************************/
			TemplateFileAlbumType type = new TemplateFileAlbumType(m_commonData.ConfigData.AlbumFolder);
			type.ReadPhysicalAlbum(origAlbum.PhysicalAlbumName);

			bool haveInsideCover = false;
			if (type.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
			{
				if (type.AlbumTypeData.EditableInsideCover) // inside cover
				{
					FileTemplateSet fileTemplateSet = new FileTemplateSet();
					fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, origAlbum.PhysicalAlbumName);
					
					for (int i = 0; i < fileTemplateSet.TemplateSet.Pages.Count; i++)
					{
						TemplateSetData.Page tmplPage = fileTemplateSet.TemplateSet.Pages[i] as TemplateSetData.Page;
						if (tmplPage.PageType == AlbumPageType.SingleFirst)
						{
							haveInsideCover = true;
							break;
						}
					}
				}
			}

			bool copyPageDirectory = false;
			int addedPages = 0;
			int index = 0;
			int middleIndex = 0;
			bool haveCreatedCoverFromTemplate = false;
			string coverFromTemplatePath = string.Empty;

			for (int i = 0; i < origAlbum.Pages.Count; i++)
			{
                AlbumOrderData.AlbumPage page = origAlbum.Pages[ i ] as AlbumOrderData.AlbumPage;
				if (page.PageType == AlbumPageType.Middle)
				{
					if (copyPageDirectory || !haveInsideCover)
						continue;
					else
					{
						page.PageType = AlbumPageType.SingleFirst;
						copyPageDirectory = true;
					}
				}

				if (page.PageType == AlbumPageType.FirstPageBack || page.PageType == AlbumPageType.SingleFirst || page.PageType == AlbumPageType.SpreadCover || page.PageType == AlbumPageType.SpreadFirst)
					addedPages++;

				if (page.PageType == AlbumPageType.FirstPageBack || page.PageType == AlbumPageType.LastPageBack || page.PageType == AlbumPageType.SingleFirst || 
                    page.PageType == AlbumPageType.SpreadFirst || page.PageType == AlbumPageType.SpreadLast) 
					middleIndex++;

                bool loadPage1 = true;
                TemplateFileSingle pckSingle = null;

                Tracer.Trace("Duplicate Album logics: start");
                if (loadPage1)
				{
					string newName = Path.Combine(origFolder, page.Name);
					string orig = Path.Combine(origAlbumFolder, page.Name);

                    if (!Directory.Exists(orig))
                    {
                        if (i == 0) // if no pages yet, create cover from templates
						{
                            Tracer.Trace("Duplicate Album logics: copyPageDirectory is true");
                            Tracer.Trace("Duplicate Album logics: " + orig + " does not exists");
                            string path = OsUtils.ApplicationStartup;
							path = Path.Combine(path, "TemplateSets");
                            path = Path.Combine(path, origAlbum.CoverName);
                            Tracer.Trace("Duplicate Album logics: templateSetCoverPath: " + path);
                            string [] folders = Directory.GetDirectories(path, "cover*.*", SearchOption.TopDirectoryOnly);
                            Tracer.Trace("Duplicate Album logics: folders.Lenght = " + folders.Length);
                            if (folders.Length > 0)
                            {
                                Tracer.Trace("Duplicate Album logics: found " + folders[0]);
                                Directory.CreateDirectory(newName);
                                Directory.CreateDirectory(orig);
                                foreach (string file in Directory.GetFiles(folders[0], "*.*", SearchOption.TopDirectoryOnly))
                                {
									string name = Path.GetFileName(file);
									string copy = Path.Combine(orig, name);
									if (Path.GetExtension(name).ToLower().IndexOf("pck") != -1)  // is a pck file?
									{
										string coverName = Path.GetFileName(orig);
										coverName = Path.Combine(orig, coverName);
										coverName += ".pck";
										copy = coverName;
									}
									Tracer.Trace("Duplicate Album logics:\r\nCopy: " + file + "\r\nTo: " + copy);
									File.Copy(file, copy);
								}
                                haveCreatedCoverFromTemplate = true;
								coverFromTemplatePath = orig;
							}
						}
                    }

                    if (!FileUtils.CopyDirectory(orig, newName, true))
					{
                        Tracer.Trace("step 3");
						if (haveCreatedCoverFromTemplate)
						{
                            Tracer.Trace("haveCreatedCoverFromTemplate = true");
                            if (!string.IsNullOrEmpty(coverFromTemplatePath))
							{
                                Tracer.Trace("coverFromTemplatePath: " + coverFromTemplatePath);
								try
								{
									Directory.Delete(coverFromTemplatePath, true);
								}
								catch (Exception exception)
								{
                                    Tracer.Trace("When deleting " + coverFromTemplatePath + ":\r\n" + exception.ToString());
								}
							}
						}
						return false;
					}

                    pckSingle = new TemplateFileSingle();
                    if (!ReadTemplateAndCalculateScreenCoords(pckSingle, newName + OsUtils.DirSepStr + page.Name + ".pck"
                        , GeneralUtils.IsAlbumCover(page.PageType))
                        )
                    {
                        Tracer.Trace("step 4");
                        if (haveCreatedCoverFromTemplate)
                        {
                            Tracer.Trace("haveCreatedCoverFromTemplate = true");
                            if (!string.IsNullOrEmpty(coverFromTemplatePath))
                            {
                                Tracer.Trace("coverFromTemplatePath: " + coverFromTemplatePath);
                                try 
                                {
                                    Directory.Delete(coverFromTemplatePath, true);
                                } 
                                catch (Exception exception)
                                {
                                    Tracer.Trace("When deleting " + coverFromTemplatePath + ":\r\n" + exception.ToString());
                                }
                            }
                        }
                        return false;
                    }


				}

                PageData pdata = new PageData(pckSingle, null);
                pdata.m_changed = true;
                pdata.m_sampleFileChanged = true;
                m_commonData.PagesData.Add(pdata);
				AlbumData.AlbumOrderData.Pages.Add( page );
			}

			index = 0;
			int middles = 1;
			if (haveInsideCover) middles++;

            AlbumData.AlbumOrderData.LockAlbumPages = origAlbum.LockAlbumPages;
			while (middleIndex < pageNum)
			{
				AlbumOrderData.AlbumPage page = origAlbum.Pages[ index ] as AlbumOrderData.AlbumPage;
				AlbumPageType type1 = page.PageType;
				if (type1 == AlbumPageType.Middle)
				{
					string name = GeneralUtils.PageFolderName(page.PageType) + "_" + middles.ToString();
					string newName = Path.Combine(origFolder, name);
					string orig = Path.Combine(origAlbumFolder, page.Name);

					middles++;

					if ( !FileUtils.CopyDirectory(orig, newName, true))
						return false;

					if (string.Compare(name, page.Name, true, CultureInfo.InvariantCulture) != 0)
					{
						try
						{
                            File.Move(newName + OsUtils.DirSepStr + page.Name + ".pck", newName + OsUtils.DirSepStr + name + ".pck");
						}
						catch (Exception exception)
						{
							MessageBox.Show(exception.Message);
                            Tracer.Trace("step 5");
							if (haveCreatedCoverFromTemplate)
							{
                                Tracer.Trace("haveCreatedCoverFromTemplate = true");
                                if (!string.IsNullOrEmpty(coverFromTemplatePath))
								{
                                    Tracer.Trace("coverFromTemplatePath: " + coverFromTemplatePath);
									try 
									{
										Directory.Delete(coverFromTemplatePath, true);
									} 
									catch (Exception exception1)
									{
                                        Tracer.Trace("When deleting " + coverFromTemplatePath + ":\r\n" + exception1.ToString());
									}
								}
							}
                            return false;
						}
					}

                    TemplateFileSingle tmpl = new TemplateFileSingle();
                    if (!ReadTemplateAndCalculateScreenCoords(tmpl, newName + OsUtils.DirSepStr + name + ".pck", false))
                    {
                        Tracer.Trace("step 6");
                        if (haveCreatedCoverFromTemplate)
                        {
                            Tracer.Trace("haveCreatedCoverFromTemplate = true");
                            if (!string.IsNullOrEmpty(coverFromTemplatePath))
                            {
                                Tracer.Trace("coverFromTemplatePath: " + coverFromTemplatePath);
                                try
                                {
                                    Directory.Delete(coverFromTemplatePath, true);
                                }
                                catch (Exception exception1)
                                {
                                    Tracer.Trace("When deleting " + coverFromTemplatePath + ":\r\n" + exception1.ToString());
                                }
                            }
                        }
                        return false;
                    }

                    PageData pdata = new PageData(tmpl, null);
                    pdata.m_changed = true;
                    pdata.m_sampleFileChanged = true;
                    m_commonData.PagesData.Insert(addedPages, pdata);
                    
					AlbumOrderData.AlbumPage newPage = new AlbumOrderData.AlbumPage(AlbumData);
					newPage.Name = name;
					newPage.PageType = type1;
					AlbumData.AlbumOrderData.Pages.Insert(addedPages, newPage);
					addedPages++;
					middleIndex++;

					if (m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread)
						middleIndex++;

					index++;
					if (index == origAlbum.Pages.Count)
						index = 0;
				}
				else
				{
					index++;
					if (index == origAlbum.Pages.Count)
						index = 0;
				}
			}

			int fileNum = 0;
            TemplateFileSingle pck;
            for (int i = 0; i < AlbumData.AlbumOrderData.Pages.Count; i++)
			{
                PageData pd = m_commonData.PagesData[i] as PageData;
                pck = pd.TemplateFileSingle;
                if (pck == null)
                    continue;

				if (!autoFillImages)
				{
					// rearrainging the template for the sample file: all images will be fixed size and no image
                    ObdeVan.XCode.ClearPicturesInPage(pck.GL_PageMem);
                    ObdeVan.XCode.SavePage(pck.GL_PageMem, pck.GL_PagePath);
					continue;
				}

                //a cover created from templates may already contain images,
                //so it is not filled again to avoid duplicated pictures
                if (i == 0 && haveCreatedCoverFromTemplate)
                {
                    continue;
                }

                ArrayList els = pck.Elements;
                for (int j = 0; j < els.Count; j++)
                {
                    if (els[j] == null) continue;
                    TmplFileElement el = els[j] as TmplFileElement;
                    if (el.BaseElement == null) continue;
                    if (el.BaseElement.ElementType != TmplFileElement.ElTypes.Pic) continue;

                    if (fileNum < AlbumData.Files.Count)
					{
                        AlbumPicFileData pic = ((AlbumPicFileData)AlbumData.Files[fileNum]);

                        ObdeVan.XCode.InsertImageToPageElement(pck.GL_PageMem, j, pic.Name, false);
                        fileNum++;
                        pic.Used.Add(i);
					}
					else 
					{
                        ObdeVan.XCode.InsertImageToPageElement(pck.GL_PageMem, j, string.Empty, false);
					}
				}
                
				// here we take existing pck for changing the images
                ObdeVan.XCode.SavePage(pck.GL_PageMem, pck.GL_PagePath);
			}

            //check only used template pages for background
            List<string> customBackorunds = CollectAlbumCustomBackgrouns(origAlbum);
            if (customBackorunds.Count > 0)
            {
                List<PictureFileData> customBackgroundFiles = new List<PictureFileData>();
                for (int i = 0; i < customBackorunds.Count; i++)
                {
                    PictureFileData pfd = new PictureFileData();
                    pfd.Path = customBackorunds[i];
                    pfd.AdjustedFileName = Path.GetFileName(customBackorunds[i]);

                    customBackgroundFiles.Add(pfd);
                }

                if (customBackgroundFiles.Count > 0)
                {
                    //get used information correct
                    bool found = false;
                    if (AddPictureFilesToAlbum(customBackgroundFiles, this.AlbumData))
                    {
                        foreach (AlbumPicFileData f in this.AlbumData.Files)
                        {
                            for (int i = 0; i < customBackorunds.Count; i++)
                            {
                                if (found = string.Compare(Path.GetFileName(customBackorunds[i]), f.Name, true, CultureInfo.InvariantCulture) == 0)
                                    break;
                            }
                            if (!found)
                                continue;

                            foreach (PageData pd in m_commonData.PagesData)
                            {
                                if (pd.TemplateFileSingle != null)
                                {
                                    if (pd.TemplateFileSingle.BgElement != null)
                                    {
                                        if (pd.TemplateFileSingle.BgElement.Type == BgFileElement.BgType.Picture)
                                        {
                                            //found picture as background
                                            if (string.Compare(f.Name, pd.TemplateFileSingle.BgElement.BgPicture, true, CultureInfo.InvariantCulture) == 0)
                                            {
                                                f.Used.Add(m_commonData.PagesData.IndexOf(pd));
                                            }
                                        }
                                        else if (pd.TemplateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple)
                                        {
                                            BgFileElement.MultipleBgItem[] background = pd.TemplateFileSingle.BgElement.GetBgItems();
                                            for (int i = 0; i < background.Length; i++)
                                            {
                                                if (background[i].Template is PicInstance)
                                                {
                                                    //found picture as background
                                                    if (string.Compare(f.Name, (background[i].Template as PicInstance).FileName, true, CultureInfo.InvariantCulture) == 0)
                                                    {
                                                        f.Used.Add(m_commonData.PagesData.IndexOf(pd));
                                                    }
                                                }
                                            }
                                        }
                                    } 
                                }

                            }
                        }
                    }
                }
            }


			if (haveCreatedCoverFromTemplate)
			{
                Tracer.Trace("haveCreatedCoverFromTemplate = true");
                if (!string.IsNullOrEmpty(coverFromTemplatePath))
				{
                    Tracer.Trace("coverFromTemplatePath: " + coverFromTemplatePath);
					try
					{
						Directory.Delete(coverFromTemplatePath, true);
					}
					catch (Exception exception)
					{
                        Tracer.Trace("When deleting " + coverFromTemplatePath + ":\r\n" + exception.ToString());
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Copies the current order folder and everything inside it to another order
		/// </summary>
		public bool DuplicateCurrentAlbum ( string newID, string newDescription)
		{
			string albumsRoot = m_commonData.LocalConfig.BaseFolder;
			string newAlbumFolder = Path.Combine(albumsRoot, newID);
			string origAlbumFolder = Path.Combine(albumsRoot, AlbumData.AlbumOrderData.OrderData.Number);
			
			// check order number not exist!
			if (Directory.Exists(newAlbumFolder)) 
			{
                Tracer.SetLastError("The album identifier \"" + newID + "\" is not unique");
				return false;
			}

			try
			{
				Directory.CreateDirectory(newAlbumFolder);
			}
			catch (Exception exception) 
			{
                Tracer.SetLastError(exception.ToString());
				return false;
			}

			if ( !CopyPicturesFolder(newID))
			{
                Tracer.SetLastError("fail to copy pictures folder (\"" + origAlbumFolder + "\"->\"" + newAlbumFolder + "\")");
				try
				{
					Directory.Delete(newAlbumFolder, true);
				}
				catch
				{
					// nothing much we can do here...
				}
				return false;
			}
			
			if (!CopyPagesFolders(newID))
			{
                Tracer.SetLastError("fail to copy pages folders (\"" + origAlbumFolder + "\"->\"" + newAlbumFolder + "\")");
				try
				{
					Directory.Delete(newAlbumFolder, true);
				}
				catch
				{
				}
				return false;
			}

			string newAlbumAorderPath = Path.Combine(newAlbumFolder, newID + ".aorder");
			string origAlbumAorderPath = Path.Combine(origAlbumFolder, AlbumData.AlbumOrderData.OrderData.Number + ".aorder");

			try
			{
				File.Copy(origAlbumAorderPath, newAlbumAorderPath);
			}
			catch (Exception exception)
			{
                Tracer.SetLastError(exception.ToString());
				try
				{
					Directory.Delete(newAlbumFolder, true);
				}
				catch 
				{
				}
				return false;
			}
			
			FileAlbumOrder fao = new FileAlbumOrder ();
			fao.ReadAlbumOrder(albumsRoot, newID, m_commonData.ConfigData.AlbumFolder);
			fao.AlbumOrder.OrderData.Number = newID;
			fao.AlbumOrder.OrderData.Description = newDescription;
			fao.AlbumOrder.OrderData.CreatedTime = DateTime.Now;
			fao.AlbumOrder.OrderData.Copies = 1;
			fao.AlbumOrder.PaymentStatus = ""; // payment status is determined according to the payment site information that is filled at completion
			fao.AlbumOrder.WasPaid = PaymentStatusTypes.NotPayed;
			fao.AlbumOrder.PayConfirmNumber = "";
			fao.AlbumOrder.PaymentType = PaymentTypes.None;
			fao.AlbumOrder.PayedAmmount = 0;

			fao.AlbumOrder.UploadToFtp = false;	// flag 

			fao.AlbumOrder.UploadStatus = UploadStatusTypes.Init;
			fao.AlbumOrder.UploadZipLocalFilePath = "";	// internal path... 

			fao.AlbumOrder.Shipment = false;
			fao.AlbumOrder.Pickup = false;
			fao.AlbumOrder.ShippedCustomers.Clear();
			fao.WriteAlbumOrder(albumsRoot);
			
			AlbumData.AlbumOrderData = fao.AlbumOrder;
			
			// The DB operations are performed only for LAB version need to create order, job, files
			if (m_commonData.IsLabUser)
			{
				AlbumOrderLoader aol = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, AlbumData.AlbumOrderData, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, true);

				if (!aol.NewDBOrder())
					return false;

				if (!aol.NewJob())
					return false;

				if (!aol.AddDBOrderFiles(AlbumData.Files))
					return false;
			}

			return true;
		}

		/// <summary>
		/// copies the album's pictures folder and all the content to new name
		/// </summary>
		/// <param name="newAlbumName"></param>
		protected bool CopyPicturesFolder (string newAlbumName)
		{
			string newFolder = FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, newAlbumName);
			string origFolder = FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, AlbumData.AlbumOrderData.OrderData.Number);

			if (Directory.Exists(newFolder))
				return false;

			if (!FileUtils.CopyDirectory(origFolder, newFolder, true))
				return false;

			return true;
		}

		/// <summary>
		/// copies the ablum's verious pages folders and their content to new name
		/// </summary>
		/// <param name="newAlbumName"></param>
		protected bool CopyPagesFolders (string newAlbumName)
		{
			string newFolder = Path.Combine(m_commonData.LocalConfig.BaseFolder, newAlbumName);
			string origFolder = Path.Combine(m_commonData.LocalConfig.BaseFolder, AlbumData.AlbumOrderData.OrderData.Number);

			for (int i = 0; i < AlbumData.AlbumOrderData.Pages.Count; i++)
			{
				AlbumOrderData.AlbumPage page = AlbumData.AlbumOrderData.Pages[ i ] as AlbumOrderData.AlbumPage;
				string newPath = Path.Combine(newFolder, page.Name);
				string origPath = Path.Combine(origFolder, page.Name);
				if (!FileUtils.CopyDirectory(origPath, newPath, true))
					return false;
			}

			return true;
		}

		
		/// <summary>
		/// reads a pck template file (text only)
		/// </summary>
		/// <param name="tmp"></param>
		/// <returns></returns>
		public bool ReadTemplateAndCalculateScreenCoords (TemplateFileSingle tmp, string pageFile, bool cover)
		{
            //Read only text, no need to read the images
			TemplateFile templateFile = tmp;
            if (!tmp.ReadTemplateTextOnly(pageFile))
            {
                return false;
            }

			return true;
		}

		/// <summary>
		/// according to the elem type, sets it's edit type (only edit or not edit border) 
		/// </summary>
		public void SetElementEditType (TmplFileElement elem)
		{
			if (elem.EditType != EditTypes.None)
				return;

			if (elem.Type == TmplFileElement.ElTypes.Txt)
			{
				TxtInstance txtElem = (TxtInstance)elem;
				if (txtElem.Barcode)
					elem.EditType = EditTypes.ReadOnly;
                if (txtElem.IsFoldTextElement)
                    elem.EditType = EditTypes.FixedSize;
			}
			if (elem.Type == TmplFileElement.ElTypes.Bmp)
			{
				if (string.Compare(Path.GetFileName((elem as BmpInstance).Path), "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) == 0)
					elem.EditType = EditTypes.ReadOnly;
			}
		}
		/// <summary>
		/// go over all elements to mark those that are in wrong place to print
		/// </summary>
		/// <param name="tmp"></param>
		/// <returns></returns>
		public bool CheckIfShouldWarnForPrint (TemplateFileSingle tmp, int pageIndex)
		{

			if (tmp != null)
			{
                for (int i = 0; i < tmp.Elements.Count; i++)
				{
                    TmplFileElement el = tmp.Elements[i] as TmplFileElement;
					if (el == null)
						continue;
					
					//if element not fits
					m_commonData.PaintUtils.CheckIfShouldWarnForPrint(tmp, m_commonData, el);
				}
				if (tmp.BgElement.Type != BgFileElement.BgType.Multiple)
				{
					m_commonData.PaintUtils.CheckIfShouldWarnForPrintForBG(tmp, m_commonData, pageIndex);
				}
				else
				{
					BgFileElement.MultipleBgItem[] background = tmp.BgElement.GetBgItems();
					if (null != background)
					{
						for (int i = 0; i < background.Length; i++)
						{
							if (background[i].Template != null)
							{
								if (background[i].Template is PicInstance)
								{
									background[i].Template.WidthReal = Math.Round(tmp.SizeX * background[i].RelativeWidth, 4);
									background[i].Template.HeightReal = Math.Round(tmp.SizeY);
									m_commonData.PaintUtils.CheckIfShouldWarnForPrint(tmp, m_commonData, background[i].Template as PicInstance);
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// read order pages template files and put in pck file
		/// </summary>
		/// <param name="order"></param>
		/// <param name="orderPages"></param>
		/// <returns></returns>
		public bool ReadOrderPages (AlbumOrderData order, ArrayList orderPages)
		{
			for (int i = 0; i < order.Pages.Count; i++)
			{
				AlbumOrderData.AlbumPage page = order.Pages[ i ] as AlbumOrderData.AlbumPage;

				string pck = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + order.OrderData.Number + OsUtils.DirSepStr + page.Name + OsUtils.DirSepStr + page.Name + CommonData.PCK_EXT;

				TemplateFileSingle tmp = new TemplateFileSingle();
				
                if (!tmp.ReadTemplate(pck))
                {
                    return false;
                }

				orderPages.Add(tmp);
			}

			return true;
		}

        private Bitmap CreateStabBitmap()
        {
            Bitmap b = new Bitmap(48, 48);
            Graphics g = Graphics.FromImage(b);
            g.Clear(Color.White);
            g.DrawLine(Pens.Red, 0, 0, b.Width, b.Height);
            g.DrawLine(Pens.Red, b.Width, 0, 0, b.Height);

            return b;

        }
        /// <summary>
        /// reads pages of an order and creates pagedata for each of them, then adds sample
        /// </summary>
        /// <returns></returns>
        public bool ReadOrderPages(bool addImagesToFiles, Form form, bool hasSamples)
        {
            m_lastError = string.Empty;
            string report = "Album Report for album " + m_commonData.AlbumData.AlbumOrderData.OrderData.Number;
            report += "\r\n============================================\r\n\r\n";
            string type = AlbumData.AlbumOrderData.PhysicalAlbumName;
            report = report + "\r\n Phisical Album: " + type + "\r\n";
            for (int i = 0; i < m_commonData.PhysAlbums.Count; i++)
            {
                TemplateFileAlbumType t = (TemplateFileAlbumType)m_commonData.PhysAlbums[i];
                if (type == t.AlbumTypeData.Name)
                {
                    AlbumData.AlbumTypeData = t.AlbumTypeData;
                }
            }

            if (AlbumData.AlbumTypeData == null)
            {
                m_lastError = type + ApplicationTexts.Global.Text(10950);

				return false;
            }

            //move the following line here so AlbumData.AlbumTypeData will first be set
            AlbumData.FirstMiddlePage = AlbumTypeData.GetFirstMiddlePage(AlbumData.AlbumTypeData);
            m_commonData.PagesData = new ArrayList();

            ArrayList imagesPagesMap = new ArrayList();

            PrepareDisplayForAlbum();


            bool gotExternalCover = false;

            AlbumCoverData coverObj = null;
            if ((gotExternalCover = ((coverObj = GeneralUtils.GetExternalAlbumCoverData(m_commonData.AlbumData)) != null)))
            {
                PageData pageData = new PageData(null,null); 
                pageData.m_changed = false;
                pageData.m_sampleFileChanged = !hasSamples;

                try
                {
                    string fileName = Path.Combine(Path.Combine(m_commonData.ConfigData.AlbumFolder, m_commonData.AlbumData.AlbumTypeData.Name), coverObj.PictureFileName);
					pageData.m_image = ConfigUtil.LoadBitmap(fileName);
                }
                catch // just catch
                {
					pageData.m_image = null;
                }

                if (pageData.m_image == null)//in case of exeption
                {
                    pageData.m_image = CreateStabBitmap();
                }

                m_commonData.PagesData.Add(pageData);
            }

            for (int i = 0; i < AlbumData.AlbumOrderData.Pages.Count; i++)
            {
                AlbumOrderData.AlbumPage  page = AlbumData.AlbumOrderData.Pages[i] as AlbumOrderData.AlbumPage;

                bool isCover = GeneralUtils.IsAlbumCover(page.PageType);
                string pckPath = GeneralUtils.GetPckPath(m_commonData.AlbumData, m_commonData, i);

                if (isCover && gotExternalCover)
				{
                    if (File.Exists(pckPath))
                        ((m_commonData.PagesData[i] as PageData).TemplateFileSingle = new TemplateFileSingle()).ReadTemplateTextOnly(pckPath);
                    else
                        (m_commonData.PagesData[i] as PageData).TemplateFileSingle = null;
				}
				else
				{
                    TemplateFileSingle tmp = new TemplateFileSingle();

                    if (!ReadTemplateAndCalculateScreenCoords(tmp, pckPath, isCover))
                    {
                        AlbumData.AlbumOrderData.Pages.RemoveAt(i);
                        i--;
                        continue;
                    }


                    CollectPageImages(imagesPagesMap, tmp);

                    PageData pageData = new PageData(tmp, null);

                    pageData.m_changed = false;
                    pageData.m_sampleFileChanged = !hasSamples;

                    m_commonData.PagesData.Add(pageData);
				}

            }

            if (addImagesToFiles)
            {
                string orderThumbsPath = FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, AlbumData.AlbumOrderData.OrderData.Number);
                string orderPicsPath = FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, AlbumData.AlbumOrderData.OrderData.Number);
				if (!Directory.Exists(orderThumbsPath))
				{
                    m_lastError = ApplicationTexts.Global.Text(10951) + " " + orderThumbsPath;
					return false;
				}

				string[] rawFiles = Directory.GetFiles(orderThumbsPath);
				if (rawFiles.Length > 0)
					Tracer.Trace("Raw file: " + rawFiles[0]);
				for (int i = 0; i < rawFiles.Length; i++)
				{
					string file = rawFiles[ i ];
					if (!GeneralUtils.IsImageFile(file))
						continue;

                    AlbumPicFileData picFile = new AlbumPicFileData(Path.GetFileName(file), orderThumbsPath, orderPicsPath);

                    picFile.MaxSize = m_commonData.LocalConfig.MaxImgSize;

                    GetUsed(imagesPagesMap, picFile.Name, picFile.Used);
					AlbumData.Files.Add(picFile);
				}

				if (AlbumData.Files.Count > 0)
					Tracer.Trace("from file data: " + (AlbumData.Files[0] as AlbumPicFileData).Name);
            }
            else
            {
                for (int i = 0; i < AlbumData.Files.Count; i++)
                {
                    AlbumPicFileData picFile = (AlbumPicFileData)AlbumData.Files[i];
                    GetUsed(imagesPagesMap, picFile.Name, picFile.Used);
                }
            }

            //After reading Album Files information, see if we have some SharedImages properties in the SharedImages.txt file
            SharedImagesReadProperties();

            return true;
        }

        public bool ReadOrdersFromDisk(ArrayList albumOrderDatas, bool sampleAlbums, bool customerAlbums, bool readPages)
        {
            return ReadOrdersFromDisk(albumOrderDatas, sampleAlbums, customerAlbums, false, readPages);
        }
        /// <summary>
        /// reads all the orders in given directory
        /// </summary>
        /// <param name="albumOrderDatas"></param>
        /// <returns></returns>
        public bool ReadOrdersFromDisk(ArrayList albumOrderDatas, bool sampleAlbums, bool customerAlbums, bool includeBadAlbums, bool readPages)
        {
            string log = "Reading Album Orders, SampleAlbums:" + sampleAlbums + ", CustomerAlbums:" + customerAlbums + ", ReadPages:" + readPages + "\r\n";

            string reopenRoot = m_commonData.LocalConfig.BaseFolder;
            string dir = m_commonData.LocalConfig.BaseFolder;

            if (!Directory.Exists(dir))
                return true;

            AlbumMakerIO.DirectoryInfoComparer dirCompare = new AlbumMakerIO.DirectoryInfoComparer();
            DirectoryInfo d = new DirectoryInfo(dir);
            DirectoryInfo[] dirs = d.GetDirectories();

            Array.Sort(dirs, dirCompare);

            DBAlbumOrder dbA = null;
            DBOrder dbO = null;
			if (m_commonData.IsLabUser)
			{
				dbO = new DBOrder(m_commonData.DataBase.Handle);
                dbA = new DBAlbumOrder(m_commonData.DataBase.Handle);
			}

            for (int i = 0; i < dirs.Length; i++)
            {

                string fullName = dirs[i].FullName;

                log += "==============================================================\r\n";
                log = log + dirs[i].FullName + "\r\n";

                string orderNumber = Path.GetFileNameWithoutExtension(fullName);

                AlbumOrderData order = null;

                if (m_commonData.IsLabUser && !readPages)
                {
                    order = new AlbumOrderData();
                    order.OrderData.ID = dbO.ReadOrderID(orderNumber);
                    if (order.OrderData.ID == 0)
                        continue;

                    dbA.ReadAlbumOrder(order.OrderData.ID, order);

                    dbO.ReadOrder(order.OrderData);
                }
                else
                {
                    FileAlbumOrder fileOrder = new FileAlbumOrder();
                    if (!fileOrder.ReadAlbumOrder(reopenRoot, orderNumber, m_commonData.ConfigData.AlbumFolder))
                        continue;
                    order = fileOrder.AlbumOrder;
                }

                log = log + "Read album, album type is " + order.CoverName + ", sample album:" + order.SampleAlbum + "\r\n";

                if (!includeBadAlbums)
                {
                    bool found = false;
                    for (int j = 0; j < m_commonData.PhysAlbums.Count; j++)
                    {
                        TemplateFileAlbumType t = (TemplateFileAlbumType)m_commonData.PhysAlbums[j];
                        if (t.AlbumTypeData.Name == order.PhysicalAlbumName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == false)
                    {
                        log = log + " NOT VALIDATED!\r\n";
                        continue;
                    }
                }
                Tracer.Trace(log);
                if (order.SampleAlbum == true && sampleAlbums == true)
                    albumOrderDatas.Add(order);
                else if (order.SampleAlbum == false && customerAlbums == true)
                    albumOrderDatas.Add(order);
            }

            return true;
        }

		/// <summary>
		/// finds a new order number
		/// </summary>
		/// <returns></returns>
		public string GetNewOrderNumber( )
		{
			string orderNumber = "";

			string customerId = m_commonData.CustomerData.Number;

			if (m_commonData.IsLabUser)
			{
				DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
				orderNumber = dbOrder.GetNewOrderNumber();
			}
			else
			{
				orderNumber = OrderIdManager.GenerateUniqeOrderNumber();
			}

			// check not exits
			while (true)
			{
				string newOut =  m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr +orderNumber.ToString();

				if (!Directory.Exists(newOut))
				{
					break;
				}
				if (m_commonData.IsLabUser)
				{
					try
					{
						int id = Convert.ToInt32(orderNumber);
						id++;
						orderNumber = id.ToString();
					}
					catch
					{
					
					}
				}
				else
				{
					orderNumber = OrderIdManager.GenerateUniqeOrderNumber();
				}
			}

			return orderNumber;
		}


		/// <summary>
		/// creates a new order in the base folder
		/// </summary>
		/// <returns></returns>
		public bool NewOrder (AlbumCommonData albumData)
		{
			FileAlbumOrder fao = new FileAlbumOrder();
			
			fao.AlbumOrder = albumData.AlbumOrderData;

			// create main folder
			string mainFolder = Path.Combine(m_commonData.LocalConfig.BaseFolder, albumData.AlbumOrderData.OrderData.Number);
			if (!Directory.Exists(mainFolder))
				Directory.CreateDirectory(mainFolder);

			// generate creation date (when order written)
			fao.AlbumOrder.OrderData.CreatedTime = DateTime.Now;

			if (m_commonData.IsLabUser)
			{
				// write order details information (each order to its own directory)
				// db operations set/read the IDs
				AlbumOrderLoader aol = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, albumData.AlbumOrderData, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, true);

				if (!aol.NewDBOrder())
					return false;

				if (!aol.NewJob())
					return false;
			}

			// write order description file
			if (!fao.WriteAlbumOrder(m_commonData.LocalConfig.BaseFolder))
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// removes an already created order with all it's existing file, albums, jobs and ids
        /// </summary>
        /// <param name="orderNumber"></param>
        public bool RemoveOrder(string orderNumber)
        {
            string path = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + orderNumber;

            // remove the files + order only from local computer (Console version)
            if (Directory.Exists(path))
                FileSupport.DeleteDirectory(path, false, true);

            // delete the files + order from DB (LAB version)
            if (m_commonData.IsLabUser)
            {
                DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
                long orderId = dbOrder.ReadOrderID(orderNumber);
                dbOrder.RemoveOrder(orderId);
            }
            return true;
        }

		public bool RemoveFile ( string imagePath, bool removeFromDisk)
		{
			if (m_commonData.IsLabUser)
			{
				DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
				DBJob dbJob = new DBJob(m_commonData.DataBase.Handle);
				DBFile dbFile = new DBFile(m_commonData.DataBase.Handle);

				// need to remove all files saved in DB + those that are clipart files
				long orderId = ReadOrderID();
				string fileFolder = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + "Pictures";
				long fileId =  dbFile.ReadFileID(fileFolder, Path.GetFileName(imagePath));

				dbOrder.RemoveOrderFile(orderId, fileId);

				// read all job ids that relayed on order ID
				ArrayList jobs = ReadJobs();

				for (int i = 0; jobs != null && i < jobs.Count; i++)
				{
					JobData jd = jobs[ i ] as JobData;

					dbJob.RemoveJobFile(jd.ID, fileId);
				}
			}

			if (removeFromDisk)
			{
				if (File.Exists (imagePath))
				{
					try // to fight lock conditions
					{
						File.Delete(imagePath);
					}
					catch
					{
						// nothing much to do here...
					}
				}

				string pathOnDisk = FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, m_commonData.AlbumOrderData.OrderData.Number) + OsUtils.DirSepStr + Path.GetFileName(imagePath);
				if (File.Exists(pathOnDisk))
				{
					try // to fight lock conditions
					{
						File.Delete(pathOnDisk);
					}
					catch
					{
						// nothing much to do here...
					}
				}
			}

            return true;
        }


        /// <summary>
        /// reads a template set from current data
        /// </summary>
        /// <returns></returns>
        public bool ReadTemplateSetPages()
        {
            return ReadTemplateSetPages(m_templateSetData.PagesData, m_templateSetData.FileTemplateSet);
        }


        /// <summary>
        /// reads all pages of a template set
        /// </summary>
        public bool ReadTemplateSetPages(ArrayList pages, FileTemplateSet templateSet)
        {
            m_commonData.PaintUtils.ResizePictureBox(m_templateSetData.FileTemplateSet.TemplateSet.SizeX, m_templateSetData.FileTemplateSet.TemplateSet.SizeY, m_displayPictureBox1, m_commonData);

            m_templateSetData.PagesData = new ArrayList();

            TemplateFileSingle tmpl = null;
            bool res = false;
            for (int i = 0; i < m_templateSetData.FileTemplateSet.TemplateSet.Pages.Count; i++)
            {
                //read the template text only (no need for the images)
                if (res = (tmpl = new TemplateFileSingle()).ReadTemplateTextOnly(GeneralUtils.GetPckPath(m_commonData, i)))
                {
                    PageData page = new PageData(tmpl, null);
                    page.m_changed = false;
                    m_templateSetData.PagesData.Add(page);
                }
                else
                {
                    break;
                }
            }

            if (!res)
                m_templateSetData.PagesData = null;

            return res;
        }

        /// <summary>
        /// reads template set files that exist in directory
        /// </summary>
        /// <param name="templateSetDatas"></param>
        /// <returns></returns>
        public bool ReadTemplateSetsFromDisk(string tsFolder, ArrayList templateSetDatas, bool failIfNotExist)
        {
            if (!Directory.Exists(tsFolder))
            {
                if (failIfNotExist)
                    return false;
                else
                    return true;
            }

            // check sizes
            string[] dirs = Directory.GetDirectories(tsFolder);
            Array.Sort(dirs, new Comparer(CultureInfo.InvariantCulture));
            for (int i = 0; i < dirs.Length; i++)
            {
                string dir = dirs[ i ];

                // directory name to get the album name
                string dirName = Path.GetFileName(dir);
                FileTemplateSet fileTemplateSet = new FileTemplateSet();
                if (!fileTemplateSet.ReadTemplateSet(tsFolder, dirName))
                {
                    continue;
                }
                templateSetDatas.Add(fileTemplateSet);
            }
            return true;
        }

        public bool ReadTemplateSetsFromDisk(ArrayList templateSetDatas)
        {
            return ReadTemplateSetsFromDisk(m_commonData.ConfigData.TemplateSetFolder, templateSetDatas, true);
        }



		/// <summary>
		/// loads the album by album number
		/// </summary>
		/// <param name="orderNumber"></param>
		public bool LoadAlbum (string orderNumber, Form form)
		{
			if (!m_commonData.IsLabUser)
				return true;
	
			AlbumOrderLoader loader = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, m_commonData.LocalConfig.MaxImgSize, true);

			if (!loader.LoadAlbum(orderNumber))
				return false;

            AlbumData = new AlbumCommonData();
            
            AlbumData.AlbumOrderData = loader.AlbumOrderData;
            
            if (!ReadOrderPages(true, form, false))
            {
                CultureSupport.ShowMessageBox(m_lastError, ApplicationTexts.Global.Text(2));
                m_commonData.AlbumData = null;
                return false;
            }

            if (!ReadAlbumTemplateSet())
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10162), ApplicationTexts.Global.Text(2));
                m_commonData.AlbumData = null;
                return false;
            }

			return true;
		}

		public static string GetAlbumFolder(CommonData commonData)
		{
			string folder = string.Empty;
			if (commonData.DisplayType == DisplayTypes.Album && commonData.AlbumOrderData != null && commonData.AlbumOrderData.OrderData != null && !string.IsNullOrEmpty(commonData.AlbumOrderData.OrderData.Number))
			{
				folder = Path.Combine(commonData.LocalConfig.BaseFolder, commonData.AlbumOrderData.OrderData.Number);
			}

			return folder;
		}

		/// <summary>
		/// Get customer report folder from the folder according to the album Id. If no 
		/// Album is selected the request may fail.
		/// </summary>
		/// <param name="commonData">information about the album</param>
		/// <returns>The customer report folder. Otherwise empty</returns>
		public static string GetCustomerReportFolderForLabSide(CommonData commonData)
		{
			string orderFolder = string.Empty;
			string albumFolder = GetAlbumFolder(commonData);
			orderFolder = albumFolder; 
			return string.IsNullOrEmpty(albumFolder) ? string.Empty : Path.Combine(orderFolder, "CustomerReport");
		}


        /// <summary>
        /// loads the album from the zip file
        /// </summary>
        /// <param name="orderZipPath"></param>
        public bool UnzipAndLoadAlbum (string orderZipPath, Form form)
		{
			if (!m_commonData.IsLabUser)
				return true;

			AlbumOrderLoader loader = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, m_commonData.LocalConfig.MaxImgSize, true);

			if (!loader.UnzipAndLoadAlbum (orderZipPath))
				return false;

            AlbumData = new AlbumCommonData();

            AlbumData.AlbumOrderData = loader.AlbumOrderData;

            if (!ReadOrderPages(true, form, false))
            {
                CultureSupport.ShowMessageBox(m_lastError, ApplicationTexts.Global.Text(2));
                m_commonData.AlbumData = null;
                return false;
            }

            if (!ReadAlbumTemplateSet())
			{
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10162), ApplicationTexts.Global.Text(2));
				m_commonData.AlbumData = null;
				return false;
			}

			return true;
		}

        public bool LoadFtpOrderFormatAlbum(string folder, Form form)
        {
            if (!m_commonData.IsLabUser)
                return true;

            if (!AlbumOrderLoader.FtpOrderUtil.IsFtpOrderFolder(folder))
            {
                return false;
            }

            if (!AlbumOrderLoader.FtpOrderUtil.CheckFtpOrderFilesCRC(folder, false, true, true))// just check, do no reject
            {
                //if albumCrcCheckFailedOnEmptyCrcFile, no reason to make an error.
                //file CRC could not be checked because file was released and CRC file was deleted
                //while processing album...
                return false;
            }

            AlbumOrderLoader loader = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, 
                m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, 
                m_commonData.LocalConfig.MaxImgSize, true);

            if (!loader.LoadFtpOrderAlbum(folder))
                return false;

            AlbumData = new AlbumCommonData();

            AlbumData.AlbumOrderData = loader.AlbumOrderData;

            if (!ReadOrderPages(true, form, false))
            {
                CultureSupport.ShowMessageBox(m_lastError, ApplicationTexts.Global.Text(2));
                m_commonData.AlbumData = null;
                return false;
            }

            if (!ReadAlbumTemplateSet())
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10162), ApplicationTexts.Global.Text(2));
                m_commonData.AlbumData = null;
                return false;
            }

            return true;
        }


        public static string GetSafeFileName(string fileName)
        {
            string safeName = string.Empty;
            string nameNoExt = Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(fileName) ? Path.GetRandomFileName() : fileName);
            for (int i = 0, n = Math.Min(m_maxFileNameLength,nameNoExt.Length); i < n; i++ )
            {
                safeName += GeneralUtils.IsInvalidChar(nameNoExt[i]) ? m_defultChar : nameNoExt[i];
            }

            return safeName;
        }

        public static bool SaveAlbumPicture(Bitmap image, string sourcePath, string highResPath, string lowResPath, int lowResMaxWidth, int lowResMaxHeight, int jpegQuality)
        {
            bool copied = false;
            if (copied = (image != null))
			{
                copied = AlbumOrderLoader.SaveImageAsJpeg(image , sourcePath, highResPath, jpegQuality);
                // the low resolution copy the editor lists and draws the picture from
                copied = copied && ImageManipulation.CreateLowResFile(highResPath, lowResPath, Math.Max(lowResMaxWidth, lowResMaxHeight), jpegQuality);
            }
            return copied;
        }
        private bool SaveAlbumPicture(PictureFileData pictureFileData, string highResPath, string lowResPath, int lowResMaxWidth, int lowResMaxHeight)
        {
            bool copied = false;
            if (pictureFileData.IsSharedFile)
            {
                //Someone sent us a shared image: load it (may take several tries) from the URL
                Bitmap downloadedImage;
                if ((downloadedImage = AlbumOrderLoader.DownloadImage(pictureFileData.ImageUri)) != null)
                {
                    if (!m_allowWebPhotoSharing) // add water mark
                    {
                        AlbumOrderLoader.CrucifyImage(downloadedImage);
                    }
                    copied = SaveAlbumPicture(downloadedImage, pictureFileData.Path, highResPath, lowResPath, lowResMaxWidth, lowResMaxHeight, (int)m_commonData.ConfigData.SentPicJpgCompression);
                    downloadedImage.Dispose();
                    return copied;
                }
            }
            copied = true;
            try
            {
                if (pictureFileData.Path != highResPath)
                {
                    //IOException was thrown when trying to copy an image with a name longer than 260 chars..
                    //so we save it with a short name, and still save the original name fo the img in the the txt file...
                    string safeImagePath = highResPath;
                    if (!File.Exists (safeImagePath))
                    {
                        File.Copy(pictureFileData.Path, safeImagePath, false);
                    }
                }
                // the low resolution copy the editor lists and draws the picture from
                if (!File.Exists(lowResPath))
                    copied = ImageManipulation.CreateLowResFile(highResPath, lowResPath, Math.Max(lowResMaxWidth, lowResMaxHeight), 95);
            }
            catch
            {
                copied = false;
            }
            return copied;
        }

        private void DeleteImage(string imagePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath)) File.Delete(imagePath);
            }
            catch { ;}
        }

        private bool CopyPictureFile(PictureFileData pictureFileData, string highResDir, string lowResDir, int lowResMaxWidth, int lowResMaxHeight)
        {
            bool copied = false;
            
            string highResPath = string.Empty;
            string lowResPath = string.Empty;

            if (false == (copied = SaveAlbumPicture(pictureFileData, highResPath = Path.Combine(highResDir, pictureFileData.AdjustedFileName), lowResPath = Path.Combine(lowResDir, pictureFileData.AdjustedFileName), lowResMaxWidth, lowResMaxHeight)))
            {
                DeleteImage(highResPath);
                DeleteImage(lowResPath);
            }

            return copied;
        }

        /// <summary>
        /// Returns a list of newly created AlbumPicFileData objects and copies all PictureFileData contents to their respective jpg files on disk.
        /// </summary>
        /// <param name="files">A list of objects to copy from</param>
        /// <param name="highResDir">Path to the directory containing High resolution JPGs</param>
        /// <param name="lowResDir">Path to the directory containing Low resolution JPGs</param>
        /// <returns>A list of AlbumPicFileData objects for (successfully) copied objects</returns>
        public ArrayList CopyPictureFiles(List<PictureFileData> files, string highResDir, string lowResDir)
        {
            ArrayList createdObjects = new ArrayList();
            string msg = string.Empty;

            ProgressManager progress = new ProgressManager();
			progress.InitProgressDisplay(0, files.Count, 1, ApplicationTexts.Global.Text(10131), !ApplicationTexts.Global.RightToLeft);

			for (int i = 0; i < files.Count; i++)
			{
				progress.UpdateProgress();

				if (CopyPictureFile(files[ i ] as PictureFileData, highResDir, lowResDir, m_commonData.LocalConfig.MaxImgSize, m_commonData.LocalConfig.MaxImgSize))
				{
					AlbumPicFileData pic = new AlbumPicFileData(files[ i ].AdjustedFileName, lowResDir, highResDir);

					createdObjects.Add(pic);
				}
			}

			progress.CleanProgressDisplay();

            return createdObjects;
        }

        /// <summary>
        /// Returns a list of newly created AlbumPicFileData objects for a given album and copies all PictureFileData contents to their respective jpg files on disk.
        /// </summary>
        /// <param name="files">A list of objects to copy from</param>
        /// <param name="orderNumber">The number of the album order</param>
        /// <returns>A list of AlbumPicFileData objects for (successfully) copied objects</returns>
        public ArrayList CopyPictureFiles(List<PictureFileData> files, string orderNumber)
        {
            string highResDir = FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, orderNumber);
            string lowResDir = FileAlbumOrder.GetAlbumPicturesFolder(m_commonData.LocalConfig.BaseFolder, orderNumber);

            // check directories exist, create directories if they don't.
            if (!System.IO.Directory.Exists(highResDir))
                System.IO.Directory.CreateDirectory(highResDir);

            if (!System.IO.Directory.Exists(lowResDir))
                System.IO.Directory.CreateDirectory(lowResDir);

            return CopyPictureFiles(files, lowResDir, highResDir);
        }

        /// <summary>
        /// Used with album decompression. adds all images to corresponding pages usage array for a
        /// given image
        /// </summary>
        public void GetUsed(ArrayList pagesImagesMap, string imageName, ArrayList used) 
		{
			for (int i = 0; i < pagesImagesMap.Count; i++) 
			{
				ArrayList imagesNames = pagesImagesMap[ i ] as ArrayList;
				for (int j = 0; j < imagesNames.Count; j++)
				{
					if ((string)imagesNames[ j ] == imageName) 
					{
						used.Add(i);
					}
				}
			}
		}

        /// <summary>
        /// collects al images used by a pck file for future insertion into file list
        /// </summary>
        /// <param name="imagesPagesMap"></param>
        /// <param name="tmp"></param>
		public void CollectPageImages (ArrayList imagesPagesMap, TemplateFileSingle tmp)
		{
			imagesPagesMap.Add(GeneralUtils.GetTemplateImages(new ArrayList(), tmp, false));
		}

		/// <summary>
		/// adds pictures to the current album
		/// </summary>
		/// <param name="pictures"></param>
		/// <returns></returns>
		public bool AddPictureFilesToAlbum(List<PictureFileData> pictures)
		{
			return AddPictureFilesToAlbum(pictures, m_commonData.AlbumData);
		}

		/// <summary>
		/// adds picture to given album data
		/// </summary>
		/// <param name="pictures"></param>
		/// <param name="albumData"></param>
		/// <returns></returns>
		public bool AddPictureFilesToAlbum(List<PictureFileData> pictures, AlbumCommonData albumData)
		{
			bool added = false;

			ArrayList allFiles = this.CopyPictureFiles(pictures, albumData.AlbumOrderData.OrderData.Number);

			if (added = (allFiles.Count > 0))
			{
                albumData.Files.AddRange(allFiles);

				if (m_commonData.IsLabUser)
				{
                    AlbumOrderLoader loader = new AlbumOrderLoader(m_commonData.DataBase.Handle, m_commonData.ConfigData, albumData.AlbumOrderData, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, true);

                    added = loader.AddDBOrderFiles(allFiles);
				}
			}

			return added;
		}

        /// <summary>
        /// copies the color correction data from one album to another (only if found similar images in both albums)
        /// </summary>
        /// <param name="fromAlbumNumber"></param>
        /// <param name="toAlbumNumber"></param>
		public void CopyColorCorrections (string fromAlbumNumber, string toAlbumNumber)
		{
			// only in LAB
			if (!m_commonData.IsLabUser)
				return;

			// pull files IDS
			DBFile dbFile = new DBFile(m_commonData.DataBase.Handle);
			DBOrder dbOrder = new DBOrder(m_commonData.DataBase.Handle);
			long albumFromID = dbOrder.ReadOrderID(fromAlbumNumber);
			long albumToID = dbOrder.ReadOrderID(toAlbumNumber);

			NameIDList idListFrom = new NameIDList();
			NameIDList idListTo = new NameIDList();

			dbOrder.ReadOrderFiles(albumFromID, idListFrom);
			dbOrder.ReadOrderFiles(albumToID, idListTo);
			
			// run on both listes, compare names, ignore case
			for (int i = 0; i < idListFrom.Count; i++)
			{
				for (int j = 0; j < idListTo.Count; j++)
				{
					if (string.Compare(idListFrom.Name(i), idListTo.Name(j), true, CultureInfo.InvariantCulture) == 0)
					{
						FileData fromFD = new FileData();
						fromFD.ID = idListFrom.ID(i);
						dbFile.ReadFileCorrections(fromFD);
						
						fromFD.ID = idListTo.ID(j);
						dbFile.NewFileCorrections(fromFD);
						break;
					}
				}
			}
		}

        /// <summary>
        /// create a new attached page to the end of the order album
        /// </summary>
        public bool CreateAlbumPages(TemplateSetData tsData, string[] recommendedTemplateNames, string firstPageTemplate, int picsPerPage, Form form, bool exactTemplate, int pages, int startFromPicture)
        {
            int i = startFromPicture;

            string layoutImage = "";
            // calculate how many pages will be created
            int totalPages = AlbumData.Files.Count / picsPerPage;

            if (totalPages > m_commonData.AlbumData.AlbumTypeData.MaxPageCount)
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10252) + " (" + m_commonData.AlbumData.AlbumTypeData.MaxPageCount + ")", ApplicationTexts.Global.Text(13));

            string middleTemplate = recommendedTemplateNames[AlbumData.FirstMiddlePage];

            int currentMiddleIndex = AlbumData.FirstMiddlePage - 1;


			PrepareDisplayForAlbum();

			int currentAddedPages = 0;

			ProgressManager progress = new ProgressManager();
			progress.InitProgressDisplay(form, 0, totalPages, 1, ApplicationTexts.Global.Text(10129), !ApplicationTexts.Global.RightToLeft);

			while (i < AlbumData.Files.Count)
			{
				AlbumPicFileData pic = ((AlbumPicFileData)AlbumData.Files[i]);

                if (!GeneralUtils.IsImageFile(pic.Name))
                {
                    i++;
                    continue;
                }

                // select the template
                layoutImage = currentAddedPages == 0 ? firstPageTemplate : middleTemplate;

				// add the page
                int idx = -1;
                if (!AddMiddlePage(layoutImage, this.AlbumData.Files, picsPerPage, currentMiddleIndex, true, ref idx, ref i, exactTemplate))
                {
					progress.CleanProgressDisplay();
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10004), ApplicationTexts.Global.Text(2));
                    return false;
                }

				progress.UpdateProgress();

                currentMiddleIndex++;
				
				//in case we reached the file a new middle page will not be inserted and there is a risk of getting -1 in
				//the new page index
				if (i < 0)
				{
					break;
				}

                //if we have  reached max pages of album for this type we do not want to add more pages...
                currentAddedPages++;
                if (currentAddedPages == m_commonData.AlbumData.AlbumTypeData.MaxPageCount)
                {
                    break;
                }

                //we want only some pages, so that we make some spare album
                if (GeneralUtils.AlbumMiddlePagesNumber(m_commonData) == pages)
                {
                    break;
                }
			}

			progress.CleanProgressDisplay();

			if (m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage && m_commonData.AlbumData.AlbumTypeData.EditableInsideCover)
			{
				// adding images to the inside covers
				PageData pdata = (PageData)m_commonData.PagesData[m_commonData.PagesData.Count - 1];
                for (int d = 0; d < pdata.TemplateFileSingle.Elements.Count; d++)
				{
					if (pdata.TemplateFileSingle.Elements[d] == null)
						continue;

                    TmplFileElement elem = (TmplFileElement)pdata.TemplateFileSingle.Elements[d];
					if (elem.Type == TmplFileElement.ElTypes.Pic)
					{
						if (i == AlbumData.Files.Count)
						{
							break;
						}
						AlbumPicFileData pic = ((AlbumPicFileData)AlbumData.Files[i]);
						
						PicInstance picInsideCover = (PicInstance)elem;
						picInsideCover.FileName = pic.Name;
						
						if (exactTemplate)
							picInsideCover.Trim = AutoTrimTypes.Cut;
						else
							picInsideCover.Trim = AutoTrimTypes.Pad;
						
						pic.Used.Add(m_commonData.PagesData.Count - 1);
						
						i++;
					}
				}

				AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[m_commonData.PagesData.Count - 1];
				string pckPath = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + page.Name + OsUtils.DirSepStr + page.Name + ".pck";

				// calc thumbnail

				SampleImageData simg = new SampleImageData();
				simg.m_commonData = m_commonData.ConfigData;
				simg.m_pck = pckPath;
				simg.m_tmpl = pdata.TemplateFileSingle;
				simg.m_redirectThumbs = true;
				simg.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
				simg.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
				simg.m_albumType = m_commonData.AlbumData.AlbumTypeData;

				if (m_commonData.DataBase != null)
					simg.m_dataBase = m_commonData.DataBase.Handle;
				
				simg.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);

				if (TemplateMakerUtils.CreateAlbumPage (simg))
				{
					pdata.m_image = simg.m_image;
				}
				else
				{
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10147), ApplicationTexts.Global.Text(2));
					return false;
				}
			}

			// ok! now for the last pic, for all the rest of pictures, update the linkage
			AlbumPicFileData picLast = (AlbumPicFileData)AlbumData.Files[AlbumData.Files.Count - 1];

            for (int j = 0; j < picLast.Used.Count; j++)
            {
                int uvalue = (int)picLast.Used[j];

                if (j < picLast.Used.Count - 1)
                {
                    // not last pic, move all to normal place
                    uvalue += currentAddedPages;
                    picLast.Used.RemoveAt(j);
                    picLast.Used.Insert(j, uvalue);
                }
                else
                {
                    // last pic, put to first
                    picLast.Used.RemoveAt(j);
                    picLast.Used.Insert(0, uvalue);

                }
            }

            return true;
        }

        /// <summary>
        /// Reads all template set objects
        /// </summary>
        /// <returns></returns>
        public bool ReadAlbumTemplateSet()
        {
            m_lastError = string.Empty;
            string tSetName = m_commonData.AlbumData.AlbumTypeData.TemplateSetName;
            FileTemplateSet fileTempSet = new FileTemplateSet();

            if (!fileTempSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tSetName))
            {
                ResolveTemplateSet(tSetName);

                if (!fileTempSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tSetName))
                {
                    m_lastError = ApplicationTexts.Global.Text(10952) + " " + tSetName;
                    return false;
                }
            }

            this.AlbumData.TemplateSetData = fileTempSet.TemplateSet;

            return true;
        }


        /// <summary>
        /// fills the picture elements of the page with the given picture files
        /// </summary>
        /// <param name="tmp"></param>
        /// <param name="picsPerPage"></param>
        public bool AddImagesToPage(TemplateFileSingle tmp, bool exactTemplate, ref int i, ArrayList picFiles, int picsPerPage, int pageNum)
        {
            //Find the coresponding pages for all elements
			ArrayList elems = tmp.Elements;
            
            int addedPics = 0;

            // picFiles can be null when adding an empty page using the "add 'special' page
            if (picFiles == null)
                return true;

            // make sure we have something to put on the page
            if (picFiles.Count > 0)
            {
                for (int j = 0; j < elems.Count && addedPics < picsPerPage && i < picFiles.Count; j++)
                {
                    if (elems[j] == null) continue;
                    TmplFileElement picElem = (TmplFileElement)elems[j];
                    if (picElem.Type == TmplFileElement.ElTypes.Pic)
                    {
                        PicInstance pic = (PicInstance)picElem;
                        AlbumPicFileData pi = (AlbumPicFileData)picFiles[i];

                        pic.FileName = pi.Name;
                        if (exactTemplate)
                            pic.Trim = AutoTrimTypes.Cut;
                        else
                            pic.Trim = AutoTrimTypes.Pad;
						m_commonData.PaintUtils.CheckIfShouldWarnForPrint(tmp, m_commonData, pic);

                        pi.Used.Add(pageNum);
                        i++; // update the file number by one
                        
                        addedPics++; // update the number of added pics to the validated page
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// adds a brand new page and insert it to the album in the specified place
        /// </summary>
        /// <param name="templatePckFile">the template file of the new page</param>
        /// <param name="insertAfterPage">the place where put new page (the next one is used)</param>
        public bool AddPage(string templatePckFile, int insertAfterPage, bool exactTemplate, AlbumPageType pageType)
        {
			int i = -1;
            return AddPage (templatePckFile, insertAfterPage, exactTemplate, pageType, null, ref i);
        }

        public bool AddPage (string templatePckFile, int insertAfterPage, bool exactTemplate, AlbumPageType pageType, ArrayList files, ref int picNum)
        {
            return AddPage(templatePckFile, insertAfterPage, exactTemplate, pageType, files, ref picNum, false);
        }

        public bool AddPage(string templatePckFile, int insertAfterPage, bool exactTemplate, AlbumPageType pageType, ArrayList files, ref int picNum, bool fillTrim)
        {
			AlbumPicFileData pic = null;

            if (templatePckFile == "")
                return false;

            string pageName = "";
            string pageFolder = "";
            string pagePck = "";

            if (pageType == AlbumPageType.Middle)
            {
                int newIndex = -1;
                if (!LocateNewAlbumPage(insertAfterPage, ref pageName, ref pageFolder, ref pagePck, ref  newIndex))
                    return false;
            }
            else
            {
                if (!GeneralUtils.GetNewAlbumPageName(ref pageFolder, ref pagePck, ref pageName, m_commonData, m_commonData.AlbumData.AlbumOrderData.OrderData.Number, pageType))
                    return false;
            }

            if (!GeneralUtils.CreatePageFolder(templatePckFile, pagePck, pageName, pageFolder, pageType))
            {
                return false;
            }

            TemplateFileSingle tmpl = new TemplateFileSingle();


            bool isAlbumCover = GeneralUtils.IsAlbumCover(pageType);
            
            if (!ReadTemplateAndCalculateScreenCoords(tmpl, pagePck, isAlbumCover))
            {
                return false;
            }

            bool useTmplBg = pageType == AlbumPageType.SpreadFirst && m_commonData.AlbumData.AlbumTypeData.RightToLeft ||
                            pageType == AlbumPageType.SpreadLast && !m_commonData.AlbumData.AlbumTypeData.RightToLeft;
            
            bool resetBg = false;

            resetBg = pageType != AlbumPageType.SpreadCover && pageType != AlbumPageType.SpiralCover;

            if (!resetBg)
            {
                if (tmpl.BgElement.Type == BgFileElement.BgType.Picture)
                {
                    resetBg = false;
                }
                else if (tmpl.BgElement.Type == BgFileElement.BgType.Multiple)
                {
                    if (tmpl.BgElement.Layout == BgFileElement.MultipleBgLayout.Center)
                        resetBg = tmpl.BgElement.Center == null;
                    else
                    {
                        resetBg = true;
                    }
                }
                else
                {
                    resetBg = true;
                }
            }

			// only if there is no template bg (when user wants additional pages
			if (resetBg)
			{
                if (string.IsNullOrEmpty(this.AlbumData.AlbumOrderData.BGImage))
                    AlbumActionsManager.SetBacgroundColor(tmpl, this.AlbumData.AlbumOrderData.BGColor);
                else
                    AlbumActionsManager.SetBacgroundImage(tmpl, this.AlbumData.AlbumOrderData.BGImage, this.AlbumData.AlbumOrderData.BGOpacity, this.AlbumData.AlbumOrderData.BGOpacityColor, m_commonData);
			}
			else
			{
				AlbumActionsManager.VerifyTemplateBackgrond(tmpl, m_commonData);
			}

			int actualIndex = insertAfterPage + 1;
			
			// now insert the page to the album
			PageData pd = new PageData(tmpl, null);
			pd.m_changed = true;
			pd.m_sampleFileChanged = true;
			m_commonData.PagesData.Insert(actualIndex, pd);

			AlbumOrderData.AlbumPage pg = new AlbumOrderData.AlbumPage( this.AlbumData );
			pg.Name = pageName;
			pg.PageType = pageType;
			this.AlbumData.AlbumOrderData.Pages.Insert(actualIndex, pg);

			// add the images
			if (null != files && picNum != -1)
			{
                ArrayList elems = pd.TemplateFileSingle.Elements;

                for (int j = 0; j < elems.Count; j++)
				{
                    if (elems[j] == null) continue;

					if (files.Count <= picNum)
						break;
					pic = (AlbumPicFileData)files[picNum];

                    TmplFileElement el = (TmplFileElement)elems[j];
                    if (el.BaseElement.ElementType != TmplFileElement.ElTypes.Pic)
                        continue;

                    picNum++;


                    ObdeVan.XCode.InsertImageToPageElement(pd.TemplateFileSingle.GL_PageMem, j, pic.Name, fillTrim);
                    pic.Used.Add (actualIndex);
                    ObdeVan.ObdeVan.Config.ImageInUseCtrl.ImageAddedToPage(pic.Name);


                }
			}

            SampleImageData simg = new SampleImageData();
            simg.m_commonData = m_commonData.ConfigData;
            simg.m_pck = pagePck;
            simg.m_tmpl = tmpl;
            simg.m_redirectThumbs = true;
            simg.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
            simg.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
            simg.m_albumType = m_commonData.AlbumData.AlbumTypeData;

            if (m_commonData.DataBase != null)
                simg.m_dataBase = m_commonData.DataBase.Handle;

            simg.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);

            bool added = false;
            // write the sample file for the newly added page
            if (added = TemplateMakerUtils.CreateAlbumPage(simg))
            {
                pd.m_image = simg.m_image;
            }
            else
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10147), ApplicationTexts.Global.Text(2));
            }

            return added;
        }

		private TemplateFileSingle SplitTemplate(string pckInputPath, string pckOutputPath, bool leftSide, string bmpPath)
		{
			// read the pck template 

			TemplateFileSingle res = new TemplateFileSingle();

            bool readRes = res.ReadTemplate(pckInputPath);

			// find the page size to calculate the page size
			double tmplMidium = res.SizeX/2;

			// create a new copy of it (only left/right halfs

			TemplateFileSingle leftTmpl = new TemplateFileSingle();
			CreatePckNew(leftTmpl, res);

			TemplateFileSingle rightTmpl = new TemplateFileSingle();
			CreatePckNew(rightTmpl, res);

			int leftInx = 0;
			int rightInx = 0;

			for (int i = 0; i < res.Elements.Count; i++)
			{
                TmplFileElement currEl = res.Elements[i] as TmplFileElement;

                if (currEl == null) continue;
				
				// find the middle point
				double currMidium = currEl.LeftReal + (currEl.WidthReal / 2);

				// copy the element, picture elements without their picture
                TmplFileElement newEl = currEl.Clone();
				if (newEl.Type == TmplFileElement.ElTypes.Pic)
					((PicInstance)newEl).FileName = "";

                newEl.WidthReal = currEl.WidthReal;
                newEl.HeightReal = currEl.HeightReal;
                newEl.LeftReal = currEl.LeftReal;
                newEl.TopReal = currEl.TopReal;


                newEl.Left = ToPixelW(newEl.LeftReal, res.SizeX, false);
                newEl.Top = ToPixelH(newEl.TopReal, res.SizeY, false);
                newEl.Width = ToPixelW(newEl.WidthReal, res.SizeX, false);
                newEl.Height = ToPixelH(newEl.HeightReal, res.SizeY, false);


				// append it to the suitable template

				if (currMidium < tmplMidium)
				{
					newEl.Order = leftInx;
					leftTmpl.Elements.Add(newEl);
					leftInx++;
				}
				else
				{
					newEl.Order = rightInx;
					rightTmpl.Elements.Add(newEl);
					rightInx++;
				}
			}

			// append the non-printable area bitmap to both templates
			BmpInstance tmpBmp = new BmpInstance();
            
			AddNonprintable(tmpBmp, pckOutputPath, bmpPath, res, rightInx, false);

			rightInx++;
			rightTmpl.Elements.Add(tmpBmp);

			tmpBmp = new BmpInstance();
			AddNonprintable(tmpBmp, pckOutputPath, bmpPath, res, leftInx, true);
			leftTmpl.Elements.Add(tmpBmp);

			// copy the bitmap file to the output folder
			string backPath = Path.GetDirectoryName(pckOutputPath);
			string backFolder = Path.GetFileName(bmpPath);

			try
			{
				File.Copy(
					bmpPath, 
					Path.GetDirectoryName(pckOutputPath) + OsUtils.DirSepStr + Path.GetFileName(bmpPath), true);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message);
				return null;
			}

			string outFolder = Path.GetDirectoryName(pckOutputPath);

			if (leftSide)
			{
				GeneralUtils.BringToFrontReadonlyElemets(leftTmpl);
				leftTmpl.SaveTemplate(pckOutputPath, m_commonData.ConfigData.ClipartFolder);
				return leftTmpl;
			}

			GeneralUtils.BringToFrontReadonlyElemets(rightTmpl);
			rightTmpl.SaveTemplate(pckOutputPath, m_commonData.ConfigData.ClipartFolder);
			return rightTmpl;
		}

		private void AddNonprintable (BmpInstance bmp, string outputPath, string bmpPath, TemplateFileSingle tmpl, int order, bool leftRight)
		{
			bmp.Path = bmpPath;
			
			// now caclulate the dimensions (left will be 0 if left, else gigger
			if (leftRight)
			{
				bmp.LeftReal = (tmpl.SizeX/2);
				bmp.TopReal = 0;
			}
			
			if (!leftRight)
			{
				bmp.LeftReal = 0;
				bmp.TopReal = 0;
			}

			// sizes are the same
			bmp.WidthReal = tmpl.SizeX/2;
			bmp.HeightReal = tmpl.SizeY;

			// prepare pixel values
			bmp.Left = ToPixelW(bmp.LeftReal, tmpl.SizeX, false);
			bmp.Top = ToPixelH(bmp.TopReal, tmpl.SizeY, false);
			bmp.Width = ToPixelW(bmp.WidthReal, tmpl.SizeX, false);
			bmp.Height = ToPixelH(bmp.HeightReal, tmpl.SizeY, false);

			bmp.EditType = EditTypes.ReadOnly;
			bmp.Order = order;
		}


        /// <summary>
        /// for all albums after a given pageindex creats new pageNames
        /// </summary>
        /// <param name="pageNum"></param>
        public void AfterAddUpdatePagesData(int pageNum)
        {
			for (int i = pageNum; i < this.AlbumData.AlbumOrderData.Pages.Count; i++)
			{
				
				AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)this.AlbumData.AlbumOrderData.Pages[i];
				
                int pageNumber = GetPageNumber(i);
                if (pageNumber < 1)
                    continue;


                if (page.PageType == AlbumPageType.Middle)
					page.Name = MakePageName(pageNumber);
					
				page.DisplayName = GeneralUtils.GetAlbumPageName(m_commonData, i);
				
				
			}
        }

		private void CreatePckNew( TemplateFileSingle pck, TemplateFileSingle tmpl)
		{
			pck.SizeX = tmpl.SizeX;
			pck.SizeY = tmpl.SizeY;
			pck.BgElement.Type = tmpl.BgElement.Type; 
			pck.BgElement.BgColor = tmpl.BgElement.BgColor;
			pck.TemplateType = tmpl.TemplateType;
		}

		/// <summary>
		/// add a middle page to the album
		/// </summary>
		/// <param name="templatePckFile">pck file to be copied to the place where the new page is added</param>
		/// <param name="picFiles">array of AlbumPicFileData objects to add to pictures in page</param>
		/// <param name="picsPerPage">template pictures per page property</param>
		/// <param name="insertAfterPage">page index to add after (insert page after this one, if negertive, add to front)</param>
		/// <param name="useTmplBg">determines if to use the template's background or the user album's background</param>
		public bool AddMiddlePage(string templatePckFile, ArrayList picFiles, int picsPerPage, int insertAfterPage, bool useTmplBg, 
			ref int newIndex, ref int i, bool exactTemplate)
		{
			string pageName = "";
			string pagePck = "";
			string pageFolder = "";

			if (!LocateNewAlbumPage(insertAfterPage, ref pageName, ref pageFolder, ref pagePck, ref newIndex))
            {
                return false;
            }


            if (!GeneralUtils.CreatePageFolder(templatePckFile, pagePck, pageName, pageFolder, AlbumPageType.Middle))
				return false;

			TemplateFileSingle tmpl = new TemplateFileSingle();
            
            if (!ReadTemplateAndCalculateScreenCoords(tmpl, pagePck, false)) // middle page is never album cover
				return false;

			if (!useTmplBg)
			{
				if (string.IsNullOrEmpty(this.AlbumData.AlbumOrderData.BGImage))
                    ObdeVan.XCode.SetBackgroundColor(tmpl.GL_PageMem, this.AlbumData.AlbumOrderData.BGColor.R,
                                                                        this.AlbumData.AlbumOrderData.BGColor.G,
                                                                        this.AlbumData.AlbumOrderData.BGColor.B);
				else
                    ObdeVan.XCode.SetBackgroundImage(tmpl.GL_PageMem, this.AlbumData.AlbumOrderData.BGImage);
			}

			// add the images
            if (!AddImagesToPage(tmpl, exactTemplate, ref i, picFiles, picsPerPage, newIndex))
                return false;

			AlbumOrderData.AlbumPage pg = new AlbumOrderData.AlbumPage( this.AlbumData );
			pg.Name = pageName;
			pg.PageType = AlbumPageType.Middle;

			PageData pd = new PageData(tmpl, null);
			pd.m_changed = true;
			pd.m_sampleFileChanged = true;
			m_commonData.PagesData.Insert(newIndex, pd);

			this.AlbumData.AlbumOrderData.Pages.Insert(newIndex, pg);
            
            AfterAddUpdatePagesData(newIndex);

			bool added = false;

			added = true;

			SaveAlbum(true);

			return added;
		}

        /// <summary>
        /// returns text property if found
        /// </summary>
        /// <param name="rtfTextInstance"></param>
        /// <returns></returns>
        protected string GetText(RTFTextInstance rtfTextInstance)
        {
            string res = string.Empty;
            try
            {
                if (null == m_richTextBox)
                {
                    m_richTextBox = new RichTextBox();
                    m_richTextBox.CreateControl(); // needs to do this beacuse this feature is not done in the constructor

                }
                m_richTextBox.Rtf = rtfTextInstance.Text;
                res = m_richTextBox.Text;
            }
            catch
            {
                res = rtfTextInstance.Text;
            }
            return res;
        }

		/// <summary>replace layout of a certain page according to the file 
		/// path parameter, without changing the place</summary>
		public bool ReplaceTemplate(int pageNum, string newPckFile, ArrayList picsRemoved, bool showMessage)
		{
			bool retVal = true;
			string currPckFile = GeneralUtils.GetPckPath(m_commonData.AlbumData, m_commonData, pageNum);
			string pagePck = Path.GetDirectoryName(currPckFile);

			PageData pd = (PageData)m_commonData.PagesData[pageNum];
			TemplateFileSingle tmpl = pd.TemplateFileSingle;

			TemplateFileSingle tmp;

			if (tmpl != null)
			{
				try
				{
					tmp = new TemplateFileSingle();

                    if (!tmp.ReadPage(newPckFile))
                    {
                        throw new Exception("Error reading page '" + newPckFile + "'");
                    }
				}
				catch (Exception exception)
				{
                    Tracer.SetLastError("ReplaceTemplate: " + exception.ToString());
					
				}
			}

			if (null == tmpl)
			{
				// the page is since lost
				// just copy the file from ts to album dir but fail if error

				try
				{
                    if (!Directory.Exists(pagePck))
                    {
                         Directory.CreateDirectory(pagePck);
                    }

                    DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(newPckFile));
					FileInfo[] filesToCopy = d.GetFiles();
					for (int fileNum = 0; fileNum < filesToCopy.Length; fileNum ++)
					{
						filesToCopy[ fileNum ].CopyTo(Path.Combine(pagePck, filesToCopy[ fileNum ].Name.EndsWith(CommonData.PCK_EXT) ? Path.GetFileName(currPckFile) : filesToCopy[ fileNum ].Name), true);
					}

				}
				catch (Exception exception)
				{
                    Debug.WriteLine(exception.Message);
					retVal = false;
				}
			}

			else
			{
				// the page existed...
				TemplateFileSingle tmpl2 = new TemplateFileSingle();
				if ((retVal = tmpl2.ReadTemplateTextOnly(newPckFile)))
				{
				
					// remove picture files for the picture list
					ArrayList eachPageFiles = new ArrayList();
					TmplFileElement tmplEl = null;
					TmplFileElement tmpl2El = null;
					string fileName = string.Empty;
					int j = 0;
					int tmpl2Count = tmpl2.Elements.Count;
					bool found = false;
					for (int i = 0; i < tmpl.Elements.Count; i++)
					{
                        if (tmpl.Elements[i] == null) continue;
						tmplEl = (TmplFileElement)tmpl.Elements[i];
						if (tmplEl.Type == TmplFileElement.ElTypes.Pic)
						{
							fileName = ((PicInstance)tmplEl).FileName;
							if (fileName != string.Empty)
							{
								found = false;
								for (; j < tmpl2Count; j++)
								{
									tmpl2El = (TmplFileElement)tmpl2.Elements[ j ];
                                    if (tmpl2.Elements[j] == null) continue;
                                    if ((found = tmpl2El.Type == TmplFileElement.ElTypes.Pic))
									{
										j++;
										((PicInstance)tmpl2El).FileName = fileName;
										eachPageFiles.Add(fileName);
										break;
									}
								}

								if (!found)
								{
									picsRemoved.Add(fileName);
								}
							}
						}
					}

					// the second template might have text that is edited by the user
					// elements only that contain texts, suppsed the layout of tmpl2 is correct!
					// no overlapping elements, all correct placement
                    RichTextBox rtfText = new RichTextBox();
					bool testEmpty = true;
                    for (int i = tmpl.Elements.Count - 1; i >= 0; i--)
					{
                        if (tmpl.Elements[i] == null) continue;
						tmplEl = (TmplFileElement)tmpl.Elements[i];
						bool add = false;
                        if (tmplEl.Type == TmplFileElement.ElTypes.Txt)
                        {
                            TxtInstance txtEl = (TxtInstance)tmplEl;
							if (txtEl.Barcode)
							{
								// ignore barcodes
								continue;
							}
							add = !string.IsNullOrEmpty(txtEl.Text) && !IsDefaultText(txtEl.Text);
                        }else if(tmplEl.Type == TmplFileElement.ElTypes.RTFItem)
                        {
                            RTFTextInstance txtEl = (RTFTextInstance)tmplEl;
                            //to get plain text from tft text
                            rtfText.Rtf = txtEl.Text;
                            txtEl.SimpleText = rtfText.Text;
                            add = !string.IsNullOrEmpty(txtEl.SimpleText) && !IsDefaultText(txtEl.SimpleText);
								//if user has put any values in template set page, we don't want it to return to an empty text
								//elements with empty text, but with saved layout and properties.
								//If the new text is default text, it's best to go back to the template set's text element instead of
								//using the image element
						}


						if (add)
						{
							
							TmplFileElement temp = tmplEl;
							for (int l = 0; l < tmpl2.Elements.Count; l++)
							{
								if (tmpl2.Elements[l] == null)
									continue;
								TmplFileElement tempTmpl2Elem = (TmplFileElement)tmpl2.Elements[l];
								if (tempTmpl2Elem.LeftReal == temp.LeftReal && tempTmpl2Elem.TopReal == temp.TopReal &&
									tempTmpl2Elem.WidthReal == temp.WidthReal && tempTmpl2Elem.HeightReal == temp.HeightReal)
									add = false;
							}
							if (!add)
							{
								continue;
							}

							
							tmpl2.Elements.Add(temp);
							temp.Order = tmpl2.Elements.Count - 1; // to be put at the end
							
							// to be placed at the end
							testEmpty = false;
						}
					}

					// in the second file remove all text box that have no content or default
					if (!testEmpty)
					{
						for (int i = tmpl2.Elements.Count - 1; i >= 0; i--)
						{
                            if (tmpl2.Elements[i] == null) continue;
                            tmpl2El = (TmplFileElement)tmpl2.Elements[i];
							bool toDel = false;
							if (tmpl2El.Type == TmplFileElement.ElTypes.Txt)
							{
								TxtInstance txtEl = (TxtInstance)tmpl2El;
								toDel = string.IsNullOrEmpty(txtEl.Text) || IsDefaultText(txtEl.Text);
							}
							else if(tmpl2El.Type == TmplFileElement.ElTypes.RTFItem)
							{
								RTFTextInstance txtEl = (RTFTextInstance)tmpl2El;
								//to get plain text from tft text
								rtfText.Rtf = txtEl.Text;
								txtEl.SimpleText = rtfText.Text;
								toDel = string.IsNullOrEmpty(txtEl.SimpleText) || IsDefaultText(txtEl.SimpleText);
							}

							if (toDel)
								tmpl2.Elements.RemoveAt(i);
						}
					}

                    if (!GeneralUtils.IsAlbumCover(((AlbumOrderData.AlbumPage)m_commonData.AlbumOrderData.Pages[pageNum]).PageType))
                    {
                        // set bg anyway
                        if (tmpl.BgElement.Type == BgFileElement.BgType.Picture)
                        {
                            if (tmpl.BgElement.BgPicture != string.Empty)
                            {
                                tmpl2.BgElement.Type = BgFileElement.BgType.Picture;
                                tmpl2.BgElement.Trim = AutoTrimTypes.Cut;
                                tmpl2.BgElement.Opacity = tmpl.BgElement.Opacity;
                                tmpl2.BgElement.BackColor = tmpl.BgElement.BackColor;
                                tmpl2.BgElement.BgPicture = tmpl.BgElement.BgPicture;
                                eachPageFiles.Add(tmpl.BgElement.BgPicture);
                            }
                        }
                        else if (tmpl.BgElement.Type == BgFileElement.BgType.Color)
                        {
                            if (tmpl.BgElement.BgColor != System.Drawing.Color.Empty)
                            {
                                tmpl2.BgElement.Type = BgFileElement.BgType.Color;
                                tmpl2.BgElement.BgColor = tmpl.BgElement.BgColor;
                            }
                            else if (this.AlbumData.AlbumOrderData.BGColor != System.Drawing.Color.Empty)
                            {
                                tmpl2.BgElement.Type = BgFileElement.BgType.Color;
                                tmpl2.BgElement.BgColor = this.AlbumData.AlbumOrderData.BGColor;
                            }
                        }
                        else if (tmpl.BgElement.Type == BgFileElement.BgType.Multiple)
                        {
                            //keep the pictures of the dynamic mask
                            BgFileElement.MultipleBgItem[] background = tmpl.BgElement.GetBgItems();
                            for (int i = 0; i < background.Length; i++)
                            {
                                if (background[i].Template != null)
                                {
                                    if (background[i].Template.Mask != string.Empty)
                                    {
                                        eachPageFiles.Add(background[i].Template.Mask);
                                    }

                                    if (background[i].Template is PicInstance)
                                    {
                                        if ((background[i].Template as PicInstance).FileName != string.Empty)
                                        {
                                            eachPageFiles.Add((background[i].Template as PicInstance).FileName);
                                        }
                                    }
                                }
                            }
                        
                            tmpl2.BgElement.Copy(tmpl.BgElement);
                        }

                    }

					eachPageFiles.Add(Path.GetFileName(newPckFile));

					// compare for identical names 
					eachPageFiles.Sort(_caseInsensitiveComparer);
					if (Directory.Exists(pagePck))
					{
						DirectoryInfo d = new DirectoryInfo(pagePck);
                        FileInfo[] files = d.GetFiles();
					
						// remove unused files
						for(int i = 0; i < files.Length; i++)
						{
							if (eachPageFiles.BinarySearch(files[ i ].Name, _caseInsensitiveComparer) < 0)
							{
								try
								{
									files[ i ].Delete();
								}
								catch(Exception exception)
								{
                                    GeneralUtils.OnException(exception);
                                }
							}
						}
					}

					// copy new files
					// copy pages from TS file folder (since it is has all needed files, and if not there is a fallback
					// counting that in any case all files will get there, from the single file folder
					// AFTER the files were deleted
                    try
                    {
                        if (!Directory.Exists(pagePck))
                            Directory.CreateDirectory(pagePck);

                        DirectoryInfo d1 = new DirectoryInfo(Path.GetDirectoryName(newPckFile));
                        FileInfo[] files = d1.GetFiles();

                        for (int i = 0; i < files.Length; i++)
                        {
                            // copy new file files
                            if (eachPageFiles.BinarySearch(files[i].Name, _caseInsensitiveComparer) < 0)
                            {
                                files[i].CopyTo(Path.Combine(pagePck, files[i].Name), true);
                            }
                        }

                        GeneralUtils.BringToFrontReadonlyElemets(tmpl2);
                        tmpl2.SaveTemplate(currPckFile, m_commonData.ConfigData.ClipartFolder);
                    }
                    catch(Exception exception)
                    {
                        GeneralUtils.OnException(exception);
                        retVal = false;
                    }
				}
			}
			


            if (retVal)
            {
                TemplateFileSingle tmpl3 = new TemplateFileSingle();
                if (retVal = ReadTemplateAndCalculateScreenCoords(tmpl3, currPckFile, false)) // middle page is never album cover
                {
                    AlbumPageType pt = GeneralUtils.GetAlbumPageType(m_commonData);
                    if (pt == AlbumPageType.SpreadCover)
                    {
                        MakeDynamicAlbumCover(tmpl3);
                        tmpl3.SaveTemplate(currPckFile, m_commonData.ConfigData.ClipartFolder);
                        UpdateDynamicCoverPixelSize(tmpl3.SizeX, tmpl3.SizeY);
                        foreach (TmplFileElement el in tmpl3.Elements)
                        {
                            if (el == null) continue;
                            el.Left = ToPixelW(el.LeftReal, tmpl3.SizeX, true);
                            el.Top = ToPixelH(el.TopReal, tmpl3.SizeY, true);
                            el.Width = ToPixelW(el.WidthReal, tmpl3.SizeX, true);
                            el.Height = ToPixelH(el.HeightReal, tmpl3.SizeY, true);
                        }
                    }
                    if (pd.TemplateFileSingle != null)
                    {
                        pd.AddUndo();
                        pd.TemplateFileSingle.CopyWithElements(tmpl3);
                    }
                    else
                    {
                        pd.TemplateFileSingle = tmpl3;
                    }
                    pd.m_changed = true;
                    pd.m_sampleFileChanged = true;

                    SampleImageData simg = new SampleImageData();
                    simg.m_commonData = m_commonData.ConfigData;
                    simg.m_pck = currPckFile;
                    simg.m_tmpl = tmpl3;
                    simg.m_redirectThumbs = true;
                    simg.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
                    simg.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
                    if (pt != AlbumPageType.SpiralCover && pt != AlbumPageType.SpreadCover)
                        simg.m_albumType = m_commonData.AlbumData.AlbumTypeData;

                    if (m_commonData.DataBase != null)
                        simg.m_dataBase = m_commonData.DataBase.Handle;

                    simg.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);

                    // write the sample file for the newly added page
                    if (retVal = TemplateMakerUtils.CreateAlbumPage(simg))
                    {
                        pd.m_image = simg.m_image;
                    }
                }

                if (!retVal)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10147));
                }
            }
			
			return retVal;
		}

        bool IsDefaultText(string text)
        {
            bool res = false;
            if (null != m_textElementDefaultTexts)
            {
                foreach (KeyValuePair<string, string> pair in m_textElementDefaultTexts)
                {
                    if (res = (string.Compare(text, pair.Value, true, CultureInfo.InvariantCulture) == 0))
                    {
                        break;
                    }
                }
            }
            return res;
        }

		/// <summary>
		/// deletes the folder of the suitable working page
		/// </summary>
		/// <param name="index"></param>
		public bool DeletePageFolder (int index)
		{
			AlbumOrderData.AlbumPage  page = (AlbumOrderData.AlbumPage)this.AlbumData.AlbumOrderData.Pages[ index ];

			string path = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + AlbumData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr+ page.Name;

			if ( !FileSupport.DeleteDirectory(path, true, true))
				return false;

			return true;
		}
		/// <summary>
		/// switch the folders of the album pages
		/// </summary>
		/// <param name="first">first index</param>
		/// <param name="second">secodn index</param>
		public bool SwitchAlbumPages (int first, int second)
		{
			switch (m_commonData.DisplayType)
			{
				case DisplayTypes.Album:
					if (!GeneralUtils.SwitchAlbumPagesFolders (first, second, m_commonData))
					{
						return false;
					}
					break;

				case DisplayTypes.TemplateSet:
					if (!GeneralUtils.SwitchTSPagesFolders(first, second, m_commonData.FileTemplateSet.TemplateSet, m_commonData))
					{
						return false;
					}
					break;
			}

			return true;
		}

		public int GetNewAlbumPageIndex( int insertAfter )
		{

			int firstMiddle = GeneralUtils.FindAlbumFirstMiddlePage(m_commonData);
			if (insertAfter < firstMiddle)
			{
				return firstMiddle;
			}
			int lastMiddle = GeneralUtils.FindAlbumLastMiddlePage(m_commonData);
			if (lastMiddle < 0) // to avoid messups
			{
				return firstMiddle;
			}

			return Math.Min(insertAfter, lastMiddle) + 1;

		}

        public int GetPageNumber(int pageIndex)
        {
            return pageIndex - AlbumTypeData.GetFirstMiddlePage(m_commonData.AlbumData.AlbumTypeData) + 1;
        }

        public string MakePageName(int pageNumber)
        {
            return string.Format("{0}_{1}", GeneralUtils.PageFolderName(AlbumPageType.Middle), pageNumber);
        }

        public string MakePckName(int pageNumber)
        {
            return MakePageName(pageNumber) + CommonData.PCK_EXT;
        }

        /// <summary>
        /// Changes the album folder name and restructs all the pages to the new place according to the pageIndices
        /// </summary>
        public bool RenameAlbumPageFolder(int pageIndex, int pageNewIndex)
        {
			AlbumOrderData.AlbumPage page = m_commonData.AlbumOrderData.Pages[ pageIndex ] as AlbumOrderData.AlbumPage;
			string currFolder = page.LocalFilesLocation;

			GeneralUtils.GetAlbumPageFolder(m_commonData, pageIndex);

			string newFolder = Path.Combine(Path.GetDirectoryName(currFolder), MakePageName(GetPageNumber(pageNewIndex)));
			try
			{
				if (Directory.Exists(newFolder))
				{

					if (!FileSupport.DeleteDirectory(MakePageName(GetPageNumber(pageNewIndex)), true))
					{
						return false;
					}
				}
			}
			catch (Exception exception)
			{
                Tracer.SetLastError(exception.ToString(), 0);
			}
			
			if (!FileSupport.RenameDirectory(currFolder, newFolder, true))
				return false;

			// rename file
			page.Name = MakePageName(GetPageNumber(pageNewIndex));
            if (!FileSupport.RenameFile(Path.Combine(newFolder, MakePckName(GetPageNumber(pageIndex))),
                Path.Combine(newFolder, MakePckName(GetPageNumber(pageNewIndex))), true))
				return false;

			return true;
        }

		private bool LocateNewAlbumPage ( int insertAfter, ref int pageIndex )
		{
				
			// find where the new page should be located
			pageIndex = GetNewAlbumPageIndex( insertAfter );

			// move all pages one upper
			for (int i = GeneralUtils.FindAlbumLastMiddlePage(m_commonData); i >= pageIndex; i--)
			{
				RenameAlbumPageFolder(i, i + 1);
			}

			return true;
		}

		/// <summary>
		/// inserts a new page to the album, making enough place to insert it
		/// </summary>
		/// <param name="pageName">output to set the page name</param>
		/// <param name="pageFolder">output to set the pageFolder full path</param>
		/// <param name="pagePck">output to set the full file path</param>
		/// <param name="newIndex">the index of the new page in the order</param>
		/// <returns></returns>
        public bool LocateNewAlbumPage(int insertAfterPage, ref string pageName, ref string pageFolder, ref string pagePck, ref int newIndex)
		{
            bool retVal = false;
			// locate and prepare the place for the new page
			if (retVal = LocateNewAlbumPage(insertAfterPage, ref newIndex))
			{
                int pageNumber = GetPageNumber(newIndex);
			
				// calculate the file path anf folder of the new page (the one after the page currently selected)
                if (retVal = pageNumber >= 1)
                {
                    pageName = MakePageName(pageNumber);

                    pageFolder = m_commonData.LocalConfig.BaseFolder + OsUtils.DirSepStr + m_commonData.AlbumOrderData.OrderData.Number + OsUtils.DirSepStr + pageName;

                    pagePck = pageFolder + OsUtils.DirSepStr + MakePckName(pageNumber);
                }
			}

            return retVal;
		}

        /// <summary>
        /// deletes the folder of the suitable working page
        /// </summary>
        /// <param name="index"></param>
        public bool DeleteTemplateSetPageFolder(int index, TemplateSetData tsData)
        {
            if (index < 0 || index >= tsData.Pages.Count)
            {
                MessageBox.Show("Wrong page index: error deleting page");
                return false;
            }
            TemplateSetData.Page page = (TemplateSetData.Page)tsData.Pages[index];
            string name = page.Name;

            if (tsData.Name == "" && name == "")
            {
                MessageBox.Show("Empty ts and page name: error deleting page");
                return false;
            }
            else if (name == "")
            {
                MessageBox.Show("Empty page: error deleting page");
                return false;
            }
            else if (tsData.Name == "")
            {
                MessageBox.Show("Empty ts name: error deleting page");
                return false;
            }

            string ts = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, tsData.Name);
            string path = Path.Combine(ts, name);

            if (!FileSupport.DeleteDirectory(path, true, true))
                return false;

            return true;
        }



        /// <summary>
        /// deletes all the pages of the given ts and fixes holes
        /// </summary>
        /// <returns></returns>
        public bool DeleteTemplateSetPages(FileTemplateSet fts, ArrayList selectedPages, bool displayed)
        {
            bool retVal = false;
            for (int i = selectedPages.Count - 1; i >= 0; i--)
			{
				int inx = (int)selectedPages[ i ];
				
                if (GeneralUtils.SingleFromType(fts.TemplateSet, inx))
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10193));
				}
				else 
				{
					if( !DeleteTemplateSetPageFolder(inx, fts.TemplateSet))
					{
						CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10266), ApplicationTexts.Global.Text(2));
						return false;
					}
					//after we deletet the folder, we have to fix the holes, foe example, if there is still a second last page,
					//then we should change it into a single last page...
					TemplateSetData.Page page = fts.TemplateSet.Pages[inx] as TemplateSetData.Page;
					int lastofsametype = GeneralUtils.FindLastOfType(fts.TemplateSet, page.PageType);
					string tofolder = GeneralUtils.PageFolderName(page.PageType);
					for (int j = inx + 1; j <= lastofsametype; j++)
					{
						if (false == GeneralUtils.MoveTSPageFolder(j, -1, tofolder, fts.TemplateSet, m_commonData))
                            return retVal;
					}

                    retVal = true;

					fts.TemplateSet.Pages.RemoveAt(inx);

                    if (displayed)
					    m_commonData.PagesData.RemoveAt (inx);
				}
			}
			fts.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, fts.TemplateSet.Name);
            return retVal;
        }

		/// <summary>
		/// deletes the selected pages of the current template set
		/// </summary>
		/// <returns></returns>
		public bool DeleteTemplateSetPages (ArrayList selectedPages)
		{
			if (m_commonData.FileTemplateSet == null)
				return false;

			return DeleteTemplateSetPages(m_commonData.FileTemplateSet, selectedPages, true);
		}

		/// <summary>
		/// appends a template to the template set
		/// </summary>
		public bool AddPageToTemplate(TemplateFileSingle tmpl, AlbumPageType pageType, string origFolder)
		{
			TemplateFileSingle tmp = new TemplateFileSingle();
			tmp.Copy(tmpl);

			//remove the picture file name and the actions of them...
			foreach (TmplFileElement el in tmp.Elements)
			{
                if (el == null) continue;
				if (el is PicInstance)
				{
					PicInstance pel = (el as PicInstance);
					pel.FileName = string.Empty;
					pel.Actions.Clear();
				}
			}
			tmp.SaveTemplate();

			TemplateSetData tsOriginal = m_commonData.AlbumData.TemplateSetData;

			// read template page
			long landScape = 0;
			long portrait = 0;
			GeneralUtils.CountPortraitLandscape(tmp, ref landScape, ref portrait);

			int lastSameType = -1;
		
			// declare locals for the pck name folder
			string pageName = "";
			string pageFolder = "";
			string pagePck = "";

			int templNewIndex = -1;

			// get new page for folder and name and pck tempate files name
			if (!LocateNewTSPage( -1, pageType, ref pageName, ref pageFolder, ref pagePck, ref templNewIndex, 
				ref lastSameType, tsOriginal))
				return false;

			TemplateSetData.Page newPage = null;


            newPage = new TemplateSetData.Page();
			newPage.Name = pageName;
			newPage.PageType = pageType;
			newPage.LandscapeCount = landScape;
			newPage.PortraitCount = portrait;
			

			// create the folder itslef
			if (!FileSupport.CreateDirectory(pageFolder, true))
                return false;
				
			// copy all the files from the TS to me
			PageData pd = null;
			if( !CopyTemplateFiles(pageFolder, origFolder))
			{
				return false;
			}
			pd = new PageData(tmp, null);

			// after this copy, the old elemnt is there, and the new will be added accoridng to the new index
			tsOriginal.Pages.Insert(templNewIndex, newPage);

			// update on disk
			FileTemplateSet fts = new FileTemplateSet();
			fts.TemplateSet = tsOriginal;
            //since tmpl size and TS size can be different, if we are adding a cover, no use at the global ts size but at the dynamic cover size
            if (pageType == AlbumPageType.SpreadCover)
            {
                tmp.ConvertDynamicAlbumCoverToRegularPage(m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeX, m_commonData.AlbumData.AlbumTypeData.PrintedCoverSizeY);
            }

            newPage.SizeX = tmp.SizeX;
            newPage.SizeY = tmp.SizeY;

            if (!fts.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tsOriginal.Name))
                return false;

			// save now, at the very end (finished with the file copy/insert...
			tmp.SaveTemplate(pagePck, m_commonData.ConfigData.ClipartFolder);

			// take sample name according to new index
			string sampleName = GeneralUtils.GetSamplePath(tsOriginal, m_commonData, templNewIndex);

			// read the pck name according to the new index
			string pckPath = GeneralUtils.GetPckPath(tsOriginal, m_commonData, templNewIndex);
			
			SampleImageData simg = new SampleImageData();
			simg.m_commonData = m_commonData.ConfigData;
			
			simg.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);
			simg.m_pck = pckPath;
			simg.m_sampleFileName = sampleName;
			simg.m_tmpl = tmp;
			// calc thumbnail
			simg.m_redirectThumbs = true;
			simg.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
			simg.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
			
			if (m_commonData.DataBase != null)
				simg.m_dataBase = m_commonData.DataBase.Handle;

			return TemplateMakerUtils.CreateSampleImageFile(simg);
		}


		/// <summary>
		/// copies all template files from the album page folder to the template folder,
		/// skipping pck files, database files and the sample image
		/// </summary>
		/// <param name="templateFolder"></param>
		/// <param name="albumPageFolder"></param>
		/// <returns></returns>
		public bool CopyTemplateFiles(string templateFolder, string albumPageFolder)
		{
			if (!Directory.Exists(albumPageFolder))
				return false;

			try
			{
				string[] files = Directory.GetFiles(albumPageFolder);
				for (int i = 0; i < files.Length; i++)
				{
					string absfile = files[ i ];

					// do not copy PCK since it will not be there
					if (string.Compare(Path.GetExtension(absfile), ".PCK", true, CultureInfo.InvariantCulture) == 0)
						continue;

					// do not copy DB file
					if (string.Compare(Path.GetExtension(absfile).ToUpper(), ".DB", true, CultureInfo.InvariantCulture) == 0)
						continue;

					//do not copy sample Image
					if (string.Compare(Path.GetFileName(absfile), GeneralUtils.SAMPLE_FILE_NAME, true, CultureInfo.InvariantCulture) == 0)
						continue;

					string fileTargetPath = Path.Combine(templateFolder, Path.GetFileName(absfile));
					string filePath = Path.Combine(albumPageFolder, Path.GetFileName(absfile))  ;
					File.Copy(filePath, fileTargetPath);

				}
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
				return false;
			}
			return true;
		}
		
        /// <summary>
        /// adds pck files to the template set and to the ordered pck
        /// </summary>
        /// <returns></returns>
        public bool AddTemplateSetPage(ref string pageFolder, ref string pagePck, ref string pageName, int insertAfterPage, AlbumPageType pageType, ref int newIndex, TemplateSetCommonData tsData)
        {
            if (m_templateSetData.PagesData == null)
                m_templateSetData.PagesData = new ArrayList();

            int  copyPageIndex = -1;

            if (!LocateNewTSPage(insertAfterPage, pageType, ref pageName, ref pageFolder, ref pagePck, ref newIndex, ref copyPageIndex, tsData.FileTemplateSet.TemplateSet))
                return false;


            string origFolder = "";

            TemplateSetData.Page tssp = null;

			// get the old page (if possible!)
			if ( copyPageIndex >= 0)
			{
				TemplateSetData.Page pg = (TemplateSetData.Page)m_templateSetData.FileTemplateSet.TemplateSet.Pages[ copyPageIndex ];
				tssp = new TemplateSetData.Page(pg);
				origFolder = pg.Name;

			}
			else
			{
				tssp = new TemplateSetData.Page();
			}
			tssp.Name = pageName;
			tssp.PageType = pageType;

            // create the folder itslef
            try
            {
                System.IO.Directory.CreateDirectory(pageFolder);
            }
            catch
            {
                return false;
            }

            // copy all the files from the TS to me
            PageData pd = null;
            TemplateFileSingle tmpl = null;

            if (copyPageIndex >= 0)
            {
                string currPckFile = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_templateSetData.FileTemplateSet.TemplateSet.Name + OsUtils.DirSepStr + origFolder;
                string[] fileNames = Directory.GetFiles(currPckFile);

                for (int i = 0; i < fileNames.Length; i++)
                {
                    // create the new path for the file
                    // maybe its name is just the same (when on the same size), or different (when on different size)..
                    string newPath = pageFolder + OsUtils.DirSepStr + Path.GetFileName(fileNames[i]);
                    if (string.Compare(Path.GetExtension(fileNames[i]), CommonData.PCK_EXT, true, CultureInfo.InvariantCulture) == 0)
                    {
                        newPath = pagePck;
                    }
                    try
                    {
                        File.Copy(fileNames[i], newPath);
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception.Message);
                        return false;
                    }
                }

                tmpl = new TemplateFileSingle();
                tmpl.ReadTemplate(pagePck);
            }

            else
            {
                // if no page to copy from, read the page according to its type, so the default bg wont be added
                tmpl = new TemplateFileSingle();

                ResizeUtils ru = new ResizeUtils(m_commonData);
                ru.AddElementsAccordingToType(tmpl, tssp, pageType, pageFolder);
                tmpl.SizeX = m_templateSetData.FileTemplateSet.TemplateSet.SizeX;
                tmpl.SizeY = m_templateSetData.FileTemplateSet.TemplateSet.SizeY;
                tmpl.BgElement.BgColor = System.Drawing.Color.White;
                tmpl.SaveTemplate(pagePck, m_commonData.ConfigData.ClipartFolder);
            }

            tssp.SizeX = tmpl.SizeX;
            tssp.SizeY = tmpl.SizeY;
            pd = new PageData(tmpl, null);

            // after this copy, the old elemnt is there, and the new will be added accoridng to the new index
            tsData.PagesData.Insert(newIndex, pd);
            tsData.FileTemplateSet.TemplateSet.Pages.Insert(newIndex, tssp);


            // update on disk
            if (!tsData.FileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tsData.FileTemplateSet.TemplateSet.Name))
                return false;

            return true;
        }

        public bool AddTemplateSetSpreadCover(ref string pageFolder, ref string pagePck, ref string pageName, int insertAfterPage, ref int newIndex, TemplateSetCommonData tsData, double sizeX, double sizeY)
        {
            if (m_templateSetData.PagesData == null)
                m_templateSetData.PagesData = new ArrayList();

            int copyPageIndex = -1;

            if (!LocateNewTSPage(insertAfterPage, AlbumPageType.SpreadCover, ref pageName, ref pageFolder, ref pagePck, ref newIndex, ref copyPageIndex, tsData.FileTemplateSet.TemplateSet))
                return false;


            TemplateSetData.Page tssp;

            tssp = new TemplateSetData.Page();
            tssp.Name = pageName;
            tssp.PageType = AlbumPageType.SpreadCover;

            tssp.SizeX = sizeX;
            tssp.SizeY = sizeY;

           //create the folder itslef
            try
            {
                Directory.CreateDirectory(pageFolder);
            }
            catch
            {
                return false;
            }


            PageData pd = null;

            // create an empty template of the cover size
            TemplateFileSingle tmpl = new TemplateFileSingle();

            ResizeUtils ru = new ResizeUtils(m_commonData);
            tmpl.SizeX = sizeX;
            tmpl.SizeY = sizeY;
            ru.AddElementsAccordingToType(tmpl, tssp, AlbumPageType.SpreadCover, pageFolder);
            tmpl.BgElement.BgColor = System.Drawing.Color.White;

            tmpl.SaveTemplate(pagePck, m_commonData.ConfigData.ClipartFolder);

            pd = new PageData(tmpl, null);

            // after this copy, the old elemnt is there, and the new will be added accoridng to the new index
            tsData.PagesData.Insert(newIndex, pd);
            tsData.FileTemplateSet.TemplateSet.Pages.Insert(newIndex, tssp);


            // update on disk
            if (!tsData.FileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tsData.FileTemplateSet.TemplateSet.Name))
                return false;

            return true;
        }



        /// <summary>
        /// for a given template set, calculates which is the index in the data object of the page, as well as the new index in the 
        /// on-disk folders, and which type of file to get the new template from
        /// </summary>
        /// <param name="pageType">page type to be added</param>
        /// <param name="insertAfter">template set's page to add it after (dispaly index)</param>
        /// <param name="pageTypeName">page miidle or page first last for pck file name</param>
        /// <param name="newDispIndex">the new display index (datas)</param>
        /// <param name="newIndex">separated from type the new folder index</param>
        /// <param name="firstToMove">the first index to be moved</param>
        /// <param name="lastToMove">the newIndex of the last of it's kind</param>
        public bool GetNewTSPageIndex(AlbumPageType pageType, int insertAfter, string pageTypeName, ref int newDispIndex, ref int newIndex,
			ref int firstToMove, ref int lastToMove, ref int copyFromIndex, TemplateSetData tsData)
        {
			// we select the insert after page. check she is of the right type (is so, we shoud put a pointer to it's type objects
			AlbumPageType refPageType = GeneralUtils.GetTemplateSetPageType(tsData, insertAfter);

			firstToMove = -1;
			lastToMove = -1;
			copyFromIndex = -1;
			if (refPageType == pageType)
			{
				copyFromIndex = insertAfter;

				int refDisplayIndex = GeneralUtils.GetTemplateSetPageDisplayIndex(insertAfter, tsData);

				// just calculate the last index of this type, so we buid there
				int lastRefDispIndex = GeneralUtils.FindLastOfType(tsData, pageType);
				lastRefDispIndex = GeneralUtils.GetTemplateSetPageDisplayIndex(lastRefDispIndex, tsData);

				newDispIndex = refDisplayIndex + 1;
				newIndex = insertAfter + 1;

				// need to move afterwork since it's type and there is more than 1 page
				firstToMove = insertAfter + 1;
				lastToMove = GeneralUtils.FindLastOfType(tsData, pageType);

				return true;
			}

			// else we are sure the insert after page is of another type, so need to find where last of this type lays, 
			// and instert there. the default for the disp index in the end
			int lastIndex = GeneralUtils.FindLastOfType(tsData, pageType);
			
			//create as last page if needed
			if (lastIndex >= 0)
			{
				// found one of the types
				int lastDispIndex = GeneralUtils.GetTemplateSetPageDisplayIndex(lastIndex, tsData);

				// now copy after the last of the type. no problem since the displayed count > 0
				newDispIndex = lastDispIndex + 1;
				newIndex = lastIndex + 1;
				copyFromIndex = lastIndex;
				return true;
			}
			else
			{
				newDispIndex = 1; // 1 always if no pages exsits
				copyFromIndex = -1;
				// last page
				newIndex = tsData.Pages.Count;
				return true;
			}
		}

        public bool LocateNewTSPage(int insertAfter, AlbumPageType pageType, ref string pageName, ref string pageFolder, ref string pagePck, ref int newIndex,
			ref int copyFromIndex, TemplateSetData tsData)
		{
			string pageTypeName = GeneralUtils.PageFolderName(pageType); // add page folder preefix according to page type
			// get the new index - if smaller, must move all to last
			int newDispIndex = -1;
			
			int firstToMove = -1;
			int lastToMove = -1;
			if (!GetNewTSPageIndex(pageType, insertAfter, pageTypeName, ref newDispIndex, ref newIndex, ref firstToMove, 
				ref lastToMove, ref copyFromIndex, tsData))
				return false;


			// need to move all pages and rename them
			if (lastToMove >= firstToMove && lastToMove >= 0)
			{
				for (int index = lastToMove; index >= firstToMove; index--)
				{
					if (!GeneralUtils.MoveTSPageFolder(index, +1, pageTypeName, tsData, m_commonData))
						return false;
				}
				//need to move the inx parameters as wel...
				lastToMove++;
				firstToMove++;
			}

			pageName = pageTypeName + "_" + newDispIndex;
			

			// return the folder
			pageFolder = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + tsData.Name;
			pageFolder = pageFolder + OsUtils.DirSepStr + pageName;

			// calculate the pck name
			
			pagePck = Path.Combine(pageFolder, pageName + CommonData.PCK_EXT);

			return true;
		}

		/// <summary>
		/// goes over all the template set pages and fixes problems, so that nothing will be missing at the end...
		/// </summary>
		/// <returns></returns>
		public bool ResolveTemplateSet (string tsName)
		{
			FileTemplateSet fileTempSet = new FileTemplateSet();

			fileTempSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tsName); // alreday read to a valid status since this is the basic read function!
			TemplateSetData tsetData = fileTempSet.TemplateSet;
			
			RemoveAndFixInvalidTSPages(fileTempSet);
			// at least the basic files exist, for all pages. select the new template then, to rebuild basic file as needed
			
			fileTempSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tsetData.Name);

			FixTSPagesHoles(tsetData);

			fileTempSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, tsetData.Name);

			return true;
		}

		/// <summary>
		/// called only when needed, when problem erroring on current page...
		/// fixes only current page if possible
		/// </summary>
		/// <returns></returns>
		public void ResolveCurrentPage()
		{
			// only for template sets pages!
			if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
			{
				string pck = GeneralUtils.GetPckPath(m_commonData, m_commonData.Page1);
				string folder = GeneralUtils.GetPageFolder(m_commonData, m_commonData.FileTemplateSet.TemplateSet, m_commonData.Page1);

				TemplateFileSingle tmpl = new TemplateFileSingle();
				tmpl.ReadTemplate(pck);
				MakeSureAttachedFilesExist(tmpl, folder);
			}
		}

		/// <summary>
		/// removes all pages that does not exists in this ts,
		/// as well as those where the file read do not work and which atre non middle and has a different size...
		/// </summary>
		/// <param name="fts"></param>
		public void RemoveAndFixInvalidTSPages (FileTemplateSet fts)
		{
			TemplateSetData ts = fts.TemplateSet;

			ArrayList pageIndexesToRemove = new ArrayList();

			int currIndex = 0;

			AlbumPageType currType = AlbumPageType.None;
			for (int i = 0; i < ts.Pages.Count; i++)
			{
				// get page attributes
				TemplateSetData.Page page = (TemplateSetData.Page)ts.Pages[ i ];

				// find if the page file and folders exsit
				string pckFile = GeneralUtils.GetPckPath(ts, m_commonData, i);
				string pageFolder = GeneralUtils.GetPageFolder(m_commonData, ts, i);

				if (!Directory.Exists(pageFolder) || !File.Exists(pckFile))
				{
					// not found all or one of the folder and the pck files
					pageIndexesToRemove.Add(i);
					
					continue;
				}

				// read the file and fix all elements that are saved with no or  wrong files
				TemplateFileSingle pck = new TemplateFileSingle();
				pck.ReadTemplate(pckFile);

				// if page attribbutes not ok, use file attributes
				ResolvePckAttributes(page, pck);

				// make sure all pics/maks elements are fullfilled
				MakeSureAttachedFilesExist(pck, pageFolder);

				// save the changed pck
				pck.SaveTemplate(pckFile, m_commonData.ConfigData.ClipartFolder);

				// now validate pages type and index (also invalidate from previous loop)
				if (page.PageType == AlbumPageType.Middle)
				{
					if ((Math.Abs(pck.SizeX - fts.TemplateSet.SizeX) > 0.01 || Math.Abs(pck.SizeY - fts.TemplateSet.SizeY) > 0.01))
					{
						// size not the same = page not the same
						pageIndexesToRemove.Add(i);
						continue;
					}

				}

				// make sure first last page is ok
				int pageIndex = GeneralUtils.ExtractIndexFromPageName(page.PageType, page.Name);
				if (pageIndex == currIndex + 1 && currType == page.PageType)
				{
					currIndex++;
				}
				else if (page.PageType != currType)
				{
					if (pageIndex == 1)
					{
						currType = page.PageType;
						currIndex = pageIndex;
					}
					else if (pageIndex <= 0)
					{
						pageIndexesToRemove.Add(i);
					}
				}
				else 
				{
					if (pageIndex < currIndex)
					{
						pageIndexesToRemove.Add(i);
					}
				}
			}

			// all pages that are not ok or removed (since not exsit on disk...)
			DeleteTemplateSetPages(fts, pageIndexesToRemove, false); 
		}

		public void FixTSPagesHoles (TemplateSetData tsData)
		{
			ArrayList holes = new ArrayList();

			// check holes and next of first belonging to another type
			
			int currIndex = 0;

			AlbumPageType currType = AlbumPageType.None;
			for (int i = 0; i < tsData.Pages.Count; i++)
			{
				// get page attributes
				TemplateSetData.Page page = (TemplateSetData.Page)tsData.Pages[ i ];

				string pckFile = GeneralUtils.GetPckPath(tsData, m_commonData, i);
				string pageFolder = GeneralUtils.GetPageFolder(m_commonData, tsData, i);

				// now validate pages type and index
				int pageIndex = GeneralUtils.ExtractIndexFromPageName(page.PageType, page.Name);
				if (pageIndex == currIndex + 1 && currType == page.PageType)
				{
					currIndex++;
				}
				else if (page.PageType != currType)
				{
					if (pageIndex == 1)
					{
						currType = page.PageType;
					}
					else if (pageIndex > 0)
					{
						for (int j = 1; j < pageIndex - 1; j++)
						{
							TypeIndexStruct data = new TypeIndexStruct(j, currType);
							
							holes.Add(data);
						}
					}
				}
				else 
				{
					if (pageIndex > currIndex)
					{
						for (int j = currIndex + 1; j < pageIndex; j++)
						{
							TypeIndexStruct data = new TypeIndexStruct(j, currType);

							//now need to replace hole with a template from right type..
							holes.Add(data);
						}
					}
				}

				currIndex = pageIndex;
			}

			// resolve last page of type
			for (int i = 0; i < holes.Count; i++)
			{
				TypeIndexStruct data = (TypeIndexStruct)holes[ i ];

				//now need to replace hole with a template from right type..
				FixHole(data, tsData);
			}
		}

		public void FixHole (TypeIndexStruct data, TemplateSetData tsData)
		{
			// find the last of the given type!
			int last = GeneralUtils.FindLastOfType(tsData, data.type);

			// move from last until i there...
			GeneralUtils.RenameTSPage(last, data.index, tsData, m_commonData);
		}

		/// <summary>
		/// reads the page attributes form file
		/// </summary>
		public void ResolvePckAttributes (TemplateSetData.Page page, TemplateFileSingle tmpl)
		{
			// attributes are: size, portrait/landscape num
			page.SizeX = tmpl.SizeX;
			page.SizeY = tmpl.SizeY;
			long port = 0;
			long land = 0;
			GeneralUtils.CountPortraitLandscape(tmpl, ref land, ref port);
			page.LandscapeCount = land;
			page.PortraitCount = port;
		}

        /// <summary>
        /// fixes all attached files to the tempalte
        /// </summary>
        /// <param name="tmpl"></param>
        public void MakeSureAttachedFilesExist(TemplateFileSingle tmpl, string pageFolder)
        {
            // 1) bg
            // if the background picture is missing, convert background to white color
            string bgFile = tmpl.BgElement.BgPicture;

            if (bgFile != "") // convert background to none
            {
				if (!File.Exists(bgFile))
				{
                    tmpl.BgElement.Type = BgFileElement.BgType.Color;
					tmpl.BgElement.BgPicture = "";
					tmpl.BgElement.Opacity = 100;
                    tmpl.BgElement.BackColor = System.Drawing.Color.White;
				}
            }

            // 2) pictures and masks files: check exsits and convert to none if needed
            for (int i = tmpl.Elements.Count - 1; i >= 0; i--)
            {
                if (tmpl.Elements[i] == null) continue;
                TmplFileElement element = (TmplFileElement)tmpl.Elements[i];
                if (element.Mask != "")
                {
					string maskString = Path.Combine(pageFolder, element.Mask);
					string clipartMaskString = Path.Combine(m_commonData.ConfigData.MaskFolder, element.Mask);

					if (!File.Exists(maskString) && !File.Exists(clipartMaskString))
                    {
                        element.Mask = "";
						
                    }
                }

                // only bitmap instance files needs to be fixed (the rest may be empty if there is not file..)
                if (element.Type == TmplFileElement.ElTypes.Bmp)
                {
                    BmpInstance bitmapElement = (BmpInstance)element;
					string path = Path.Combine(pageFolder, bitmapElement.Path);

					if (!File.Exists(path))
                    {
                        tmpl.Elements.RemoveAt(i);
                        continue;
                    }
                }

            }
        }

		/// <summary>
		/// meke all pages that need to have samples update their sample images
		/// </summary>
		/// <returns></returns>
		public bool CreateAlbumSampleImages (Form form, bool force, int msgCode)
		{
			// calculate where to start.. only start when something is ok
			bool immediteSave = force;
			if (!immediteSave)
			{
				for (int i = 0; i < m_commonData.AlbumData.PagesData.Count; i++)
				{
                    bool changed = (m_commonData.PagesData[i] as PageData).m_sampleFileChanged;
                    changed |= !File.Exists(GeneralUtils.GetSamplePath(m_commonData, i));

					immediteSave = changed;

					if (immediteSave)
					{
						break;
					}
				}
			}
			if (!immediteSave)
			{
				return true;
			}

            //if there are no pages to display - then there is nothing to create -> return success
            if(m_commonData.AlbumData.PagesData == null)
            {
                return true;
            }

            bool retVal = true;

			// the shell object to be used
			SampleImageData simg = new SampleImageData();
			simg.m_commonData = m_commonData.ConfigData;
			simg.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);
			simg.m_redirectThumbs = true;
			simg.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
			simg.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
			simg.m_albumType = m_commonData.AlbumData.AlbumTypeData;
			simg.m_dataBase = (m_commonData.DataBase == null) ? null : m_commonData.DataBase.Handle;
            
			ProgressManager progress = new ProgressManager();
			progress.InitProgressDisplay(form, 0, m_commonData.AlbumData.PagesData.Count, 1, ApplicationTexts.Global.Text(msgCode), !ApplicationTexts.Global.RightToLeft);
			
			for (int i = 0; i < m_commonData.AlbumData.PagesData.Count; i++)
			{
				progress.UpdateProgress();
			
				PageData pd = m_commonData.PagesData[ i ] as PageData;
                if (pd.TemplateFileSingle == null)
                    continue;

				// read paths
				simg.m_pck = GeneralUtils.GetPckPath(m_commonData, i);
				simg.m_sampleFileName = GeneralUtils.GetSamplePath(m_commonData, i);

				TemplateFileSingle tmpl;

				// operate with a copy of the page template
				(tmpl = new TemplateFileSingle()).CopyWithElements(pd.TemplateFileSingle);
				simg.m_tmpl = tmpl;

				if (!force && 
					!(pd.m_sampleFileChanged || !File.Exists(simg.m_sampleFileName)))
				{
					// not saving this file
					continue;
				}

				if (retVal = tmpl.SaveTemplate(simg.m_pck, m_commonData.ConfigData.ClipartFolder))
				{
					// the renderer draws the saved page into its sample
					retVal = TemplateMakerUtils.CreateSampleImageFile(simg);
				}
				
				
				if (!retVal)
					break;

			}

			progress.CleanProgressDisplay();

			return retVal;
		}

		/// <summary>
		/// create the suitable sample image files of the changed pages
		/// </summary>
		/// <returns></returns>
		public bool CreateSampleImages (bool force)
		{
            ProgressManager progress= null; ;
            if (m_form != null)
            {
                progress = new ProgressManager();
                progress.InitProgressDisplay(m_form, 0, m_commonData.PagesData.Count, 1, ApplicationTexts.Global.Text(10133), !ApplicationTexts.Global.RightToLeft);
            }

            for (int i = 0; i < m_commonData.PagesData.Count; i++)
			{   if (progress != null) progress.UpdateProgress();

				PageData pd = (PageData)m_commonData.PagesData[ i ];
				
				// skip if not supposed to change
				if (!pd.m_sampleFileChanged && !force)
					continue;

				string samplePath = GeneralUtils.GetSamplePath(m_commonData, i);
				string pckPath = GeneralUtils.GetPckPath(m_commonData, i);

				// calc thumbnail

				SampleImageData simg = new SampleImageData();
				simg.m_commonData = m_commonData.ConfigData;
				
				simg.m_maxImageSize = new Size(m_commonData.DisplayMaxW, m_commonData.DisplayMaxH);
				simg.m_pck = pckPath;
				simg.m_tmpl = pd.TemplateFileSingle;
				
				simg.m_redirectThumbs = m_commonData.DisplayType == DisplayTypes.Album;
				simg.m_baseFolder = m_commonData.LocalConfig.BaseFolder;
				simg.m_sampleFileName = samplePath;
				
				if (m_commonData.DisplayType == DisplayTypes.Album)
				{
					simg.m_orderNumber = m_commonData.AlbumOrderData.OrderData.Number;
					simg.m_albumType = m_commonData.AlbumData.AlbumTypeData;
				}
				if (m_commonData.DataBase != null)
					simg.m_dataBase = m_commonData.DataBase.Handle;

				if (!TemplateMakerUtils.CreateSampleImageFile(simg))
				{
					return false;
				}

				(m_commonData.PagesData[ i ] as PageData).m_sampleFileChanged = false;
				
			}
			if (progress != null)
			    progress.CleanProgressDisplay();

			return true;
		}

        public static void UpdateAlbumDescription(CommonData commonData, AlbumOrderData albumOrderData, string description)
        {
            albumOrderData.OrderData.Description = description;

            FileAlbumOrder fileOrder = new FileAlbumOrder();
            fileOrder.AlbumOrder = albumOrderData;

            // write auto table access
            if (commonData.IsLabUser)
            {
                DBOrder dbOrder = new DBOrder(commonData.DataBase.Handle);
                dbOrder.UpdateOrder(albumOrderData.OrderData);
                fileOrder.AlbumOrder = new AlbumOrderData();
                fileOrder.ReadAlbumOrder(commonData.LocalConfig.BaseFolder, albumOrderData.OrderData.Number, commonData.ConfigData.AlbumFolder);
                fileOrder.AlbumOrder.OrderData.Description = description;
            }

            fileOrder.WriteAlbumOrder(commonData.LocalConfig.BaseFolder);
        }

        public struct TypeIndexStruct
        {
            public AlbumPageType type;
            public int index;

            public TypeIndexStruct(int i, AlbumPageType t)
            {
                type = t;
                index = i;
            }
        }

        public class DirectoryInfoComparer : IComparer
        {
            public DirectoryInfoComparer()
            {

            }
            public int Compare(object o1, object o2)
            {
                DirectoryInfo d1 = (DirectoryInfo)o1;
                DirectoryInfo d2 = (DirectoryInfo)o2;

                return DateTime.Compare(d1.CreationTime, d2.CreationTime);
            }
        }
	}
}

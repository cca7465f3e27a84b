using System;
using System.IO;
using System.Diagnostics;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Files
{
	/// <summary>
	///Class that saves Template Set information to disk as a file.
	///It is used to export and import template sets between TelbeLiaServer instances.
	/// </summary>
	public class FileTemplateSet
	{
		/// <summary>
		/// File Extension.
		/// </summary>
		public const string				FILE_EXT			=".albmc";
		/// <summary>
		/// A general format.
		/// </summary>
		protected const string			FORMAT				="{0} = {1}";
		/// <summary>
		/// Name Property.
		/// </summary>
		protected const string			NAME				="NAME";
		/// <summary>
		/// Theme Property.
		/// </summary>
		protected const string			THEME				="THEME";
		/// <summary>
		/// Width Size.
		/// </summary>
		protected const string			SIZE_WIDTH			="SIZE_WIDTH";
		/// <summary>
		/// Height size.
		/// </summary>
		protected const string			SIZE_HEIGHT			="SIZE_HEIGHT";
		/// <summary>
		/// Binding method for the set.
		/// </summary>
		protected const string			BINDING_METHOD		="BINDING_METHOD";
		/// <summary>
		/// How does PAGE_LIST start.
		/// </summary>
		protected const string			PAGE_LIST_START		="PAGE_LIST_START";
		/// <summary>
		/// How does a PAGE start.
		/// </summary>
		protected const string			PAGE_START			="PAGE_START";
		/// <summary>
		/// Page Name.
		/// </summary>
		protected const string			PAGE_NAME			="PAGE_NAME";
		/// <summary>
		/// Page Type.
		/// </summary>
		protected const string			PAGE_TYPE			="PAGE_TYPE";
		/// <summary>
		/// How many portrait slots on the page.
		/// </summary>
		protected const string			PORTRAIT_COUNT		="PORTRAIT_COUNT";
		/// <summary>
		/// How many landscape slots does this page have?
		/// </summary>
		protected const string			LANDSCAPE_COUNT		="LANDSCAPE_COUNT";
		/// <summary>
		/// Page end.
		/// </summary>
		protected const string			PAGE_END			="PAGE_END";
		/// <summary>
		/// Page List end.
		/// </summary>
		protected const string			PAGE_LIST_END		="PAGE_LIST_END";
		/// <summary>
		/// Width.
		/// </summary>
		protected const string			SIZE_X				="SIZE_X";
		/// <summary>
		/// Height.
		/// </summary>
		protected const string			SIZE_Y				="SIZE_Y";
		/// <summary>
		/// Template Set Object.
		/// </summary>
		public TelbeLia.Objects.TemplateSetData TemplateSet{get{return m_templateSetData;} set{m_templateSetData=value;}}
		/// <summary>
		/// Template Set Object.
		/// </summary>
		protected TelbeLia.Objects.TemplateSetData m_templateSetData=new TelbeLia.Objects.TemplateSetData();

		/// <summary>
		/// Default constructor.
		/// </summary>
		public FileTemplateSet()
		{
		}

		/// <summary>
		/// This method retrives the full name of the template set file path on the disk relative to .Files\Templates folder
		/// </summary>
		/// <param name="baseFolder">Base folder for the template sets. It should be (Application.StartupPath)+\..\Files\Templates</param>
		/// <param name="setName">Name of the template set</param>
		/// <returns>Full name of the file.</returns>
		public static string GetTemplateSetFilePath(string baseFolder, string setName)
		{
			string folder=System.IO.Path.Combine(baseFolder, setName);
			folder=System.IO.Path.Combine(folder, setName+FILE_EXT);
			return folder;
		}

		/// <summary>
		/// This method removes the template set folder and everything which is in it from disk.
		/// </summary>
		/// <param name="baseFolder">Base folder for the template sets. It should be (Application.StartupPath)+\..\Files\Templates</param>
		/// <param name="setName">Name of the template set</param>
		/// <returns>True on success.</returns>
		public static bool RemoveFromDisk(string baseFolder, string setName)
		{
			string folder=System.IO.Path.Combine(baseFolder, setName);
			bool success=false;

			try 
			{
				success=FileSupport.DeleteDirectory(folder, true, true);
			}
			catch(Exception e)
			{
				CultureSupport.ShowMessageBox(e.Message);
				Debug.WriteLine(e.Message);
				return false;
			} // try-catch

			return success;
		}

		/// <summary>
		/// This method reads a template set from a disk and assigns a TemplateSet property
		/// </summary>
		/// <param name="baseFolder">Base folder for the template sets. It should be (Application.StartupPath)+\..\Files\Templates</param>
		/// <param name="setName">Name of the template set</param>
		/// <returns>True on success.</returns>
		public bool ReadTemplateSet(string baseFolder, string setName)
		{
			//get the file name for the template set file
			string filePath=GetTemplateSetFilePath(baseFolder, setName);

			StreamReader reader=null;
			try
			{
				reader = new System.IO.StreamReader(filePath);
				m_templateSetData = new TemplateSetData();

				TemplateSetData.Page page=null;
				while(true)
				{
					//each line is a template set field's value
					string line=reader.ReadLine();
					//we are done if no more lines
					if(line==null)
						break;

					//skip empty lines
					if(line=="")
						continue;

					//find equals
					int pos=line.IndexOf("=");
					string key="";
					string value="";
					if(pos==-1)
					{
						//assume a key
						key=line;
					}
					else
					{
						key = line.Substring(0, pos);
						value = line.Substring(pos+1, line.Length-pos-1);
						value=value.Trim();
						key=key.Trim();
					}

					//Set values for different keys
					if(String.Compare(key, NAME, false)==0)
						m_templateSetData.Name = value;
					else if(String.Compare(key, SIZE_WIDTH, false)==0)
						m_templateSetData.SizeX = CultureSupport.ToDouble(value);
					else if(String.Compare(key, SIZE_HEIGHT, false)==0)
						m_templateSetData.SizeY = CultureSupport.ToDouble(value);
					else if(String.Compare(key, BINDING_METHOD, false)==0)
						m_templateSetData.BindingMethod=(BindingMethodTypes)Convert.ToInt32(value);
					else if(String.Compare(key, PAGE_START, false)==0)
					{
						page = new TemplateSetData.Page();
						m_templateSetData.Pages.Add(page);
					}
					else if(String.Compare(key, PAGE_NAME, false)==0)
						page.Name=value;
					else if(String.Compare(key, PAGE_TYPE, false)==0)
						page.PageType=(AlbumPageType)Convert.ToInt32(value);
					else if(String.Compare(key, PORTRAIT_COUNT, false)==0)
						page.PortraitCount=Convert.ToInt32(value);
					else if(String.Compare(key, LANDSCAPE_COUNT, false)==0)
						page.LandscapeCount=Convert.ToInt32(value);
					else if(String.Compare(key, SIZE_X, false)==0)
						page.SizeX = CultureSupport.ToDouble(value);
					else if(String.Compare(key, SIZE_Y, false)==0)
						page.SizeY = CultureSupport.ToDouble(value);
				} // while

				reader.Close();
			}	
			catch(Exception e)
			{
				if(reader!=null)
					reader.Close();
				Debug.WriteLine(e.Message);
				return false;
			} // try-catch

			return true;
		}

		/// <summary>
		/// This method writes a template set to a disk as a *.albmc file.
		/// The template set is taken from the TemplateSet property.
		/// </summary>
		/// <param name="baseFolder">Base folder for the template sets. It should be (Application.StartupPath)+\..\Files\Templates</param>
		/// <param name="setName">Name of the template set</param>
		/// <returns>True on success.</returns>
		public bool WriteTemplateSet(string baseFolder, string setName)
		{
			if(m_templateSetData==null)
				return false;

			//get the file name for the template set file
			string filePath=GetTemplateSetFilePath(baseFolder, setName);
			
			string dir=Path.GetDirectoryName(filePath);
			StreamWriter writer=null;
			try
			{
				//create a directory if needed
				if(!Directory.Exists(dir))
					Directory.CreateDirectory(dir);

				//remove the old file if needed
				if(File.Exists(filePath))
				{
					//remove read only attribute
					File.SetAttributes(filePath, FileAttributes.Normal);
					//remove the last file with this name
					File.Delete(filePath);
				}

				//open the file for output in Unicode (UTF-16) format
				writer = new StreamWriter(filePath, false, System.Text.Encoding.Unicode);

				//write contents to the file as a series of variables, each on a new line
				writer.WriteLine(String.Format(FORMAT, NAME, m_templateSetData.Name));
				writer.WriteLine(String.Format(FORMAT, SIZE_WIDTH, CultureSupport.FromDouble(m_templateSetData.SizeX)));
				writer.WriteLine(String.Format(FORMAT, SIZE_HEIGHT, CultureSupport.FromDouble(m_templateSetData.SizeY)));
				writer.WriteLine("BINDING_METHOD = "+((int)m_templateSetData.BindingMethod).ToString());
				writer.WriteLine(PAGE_LIST_START);

				for(int i=0;i<m_templateSetData.Pages.Count; i++)
				{
					TemplateSetData.Page page=(TemplateSetData.Page)m_templateSetData.Pages[i];
					writer.WriteLine(PAGE_START);
					writer.WriteLine(String.Format(FORMAT, PAGE_NAME, page.Name));
					writer.WriteLine(String.Format(FORMAT, PAGE_TYPE, (int)page.PageType));
					writer.WriteLine(String.Format(FORMAT, PORTRAIT_COUNT, page.PortraitCount));
					writer.WriteLine(String.Format(FORMAT, LANDSCAPE_COUNT, page.LandscapeCount));
					writer.WriteLine(String.Format(FORMAT, SIZE_X, CultureSupport.FromDouble(page.SizeX)));
					writer.WriteLine(String.Format(FORMAT, SIZE_Y, CultureSupport.FromDouble(page.SizeY)));
					writer.WriteLine(PAGE_END);
				} // next
				writer.WriteLine(PAGE_LIST_END);
				writer.Close();

			}	
			catch(Exception e)
			{
				if(writer!=null)
					writer.Close();
				Debug.WriteLine(e.Message);
				return false;
			} // try-catch

			return true;
		}
	}	
}

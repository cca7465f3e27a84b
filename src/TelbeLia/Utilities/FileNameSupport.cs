using System;
using System.IO;
using CrossPlatform;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// This class is for managing UTF File Name Support
	/// Because we do not convert String to UTF on each access,
	/// we implemented a global encoding algorithm in order to
	/// make name of the file globally readable (like MOD_000001.jpg '[U-754545]jpg')
	/// BE CAREFULL: Any named file outside of TelbeLiaServer should go through this algorithm too!
	/// </summary>
	public class FileNameSupport
	{
		private FileNameSupport()
		{
		}

		/// <summary>
		/// This metod converts the global file name to a modified one that argins with UTF encoding algorithm
		/// from the right file name.
		/// </summary>
		/// <param name="UTFName">Global Encoding name of the file</param>
		/// <returns>UTF encoding file name</returns>
		public static string ConvertFromGlobalEncoding(string UTFName)
		{
			//grab empty strings faster
			if(UTFName==String.Empty)
				return UTFName;

			string outStr=String.Empty;
			string[] parts=UTFName.Split('[');

			for(int i=0;i<parts.Length; i++)
			{
				//by default we will just use the existing part
				bool okay=false;

				//skip small parts, no need to convert small parts
				if(parts[i].Length>=4)
				{
					//we need to search only up to "]"
					int cpos=parts[i].IndexOf(']');

					//search for special marker
					if(cpos!=-1 && parts[i][0]=='U' && parts[i][1]=='-')
					{
						// UTF-16 -> range from U-0000 to U-FFFF; 
						string inum=parts[i].Substring(2, cpos-2);
						int charCode=0;

						//trye to convert number to char
						okay=OsUtils.TryParse(inum, out charCode);
						
						//adjust if okay
						if(okay)
						{
							//connect to the start if no special char
							outStr+=(char)charCode;
							//are there any chars left?
							if((cpos+1)<parts[i].Length)
								outStr+=parts[i].Substring(cpos+1);
						} 
					} // if special marker found
				} // if long enough

				//just add it if no other choice
				if(!okay)
				{
					//the first part has no [ in front of it
					if(i==0)
						outStr+=parts[i];
					else
						outStr+="["+parts[i];
				}

			} // for

			return outStr;
		}

		/// <summary>
		/// This metod converts the global file name from the right UTF encoding algorithm file name to a global one.
		/// </summary>
		/// <param name="UnicodeName">UTF encoding file name</param>
		/// <returns>Global Encoding name of the file</returns>
		public static string ConvertToGlobalEncoding(string UnicodeName)
		{
			string allName=String.Empty;

			for(int i=0; i<UnicodeName.Length; i++)
			{
				if(UnicodeName[i]>255)
				{
					// UTF-16 -> range from U-0000 to U-FFFF (Some Microsoft woodoo)
					allName+="["+"U-"+((int)UnicodeName[i])+"]";
				}
				else
				{
					allName+=UnicodeName[i];
				} // if UTF-16 char
			} // for

			return allName;
		}
	}
}

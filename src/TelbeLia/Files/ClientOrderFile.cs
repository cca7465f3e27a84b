/*
 * Reads and writes the plain-text order files found in an order folder. Each file holds one "NAME
 * = value" pair per line and is written as Unicode text. Both readers split each line at its first
 * '=' and trim both sides. They skip blank lines and lines without '=', and they ignore unknown
 * names. Every reader and writer returns false, after a debug message, on any I/O or conversion
 * error. The order file holds order-level settings and defaults. The order-files file is a nested
 * FOLDER, FILE, CM_DISPLAY hierarchy in which each line applies to the most recently opened
 * folder, file or item, so line order is significant. Comments survive the one-line format through
 * a backslash escape of CR and LF.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Text;

using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Files
{
	public class ClientOrderFile
	{
		public ClientOrderFile()
		{
		}
		// -------------------------------------------------------------------
		public static string GetOrderFilename(string folder)
		{
			return GetFilename(folder, "*_Order.data");
		}
		public static string GetOrderFilesFilename(string folder)
		{
			return GetFilename(folder, "*_OrderFiles.data");
		}
		/// <summary>
		/// Returns the single file matching the filter. It returns "" when there are none or more
		/// than one, so an ambiguous folder counts as having no order file.
		/// </summary>
		public static string GetFilename(string folder, string filter)
		{
			string[] files = Directory.GetFiles(folder, filter);

			if(files.Length == 1)
				return files[0];
			return "";
		}
		// ---------------------------------------------------------------------------
		public static bool ReadRequestColorCorrectFromFile(
			string						folder,
			ref bool					requestColorCorrect)
		{
			string						fileName;
			string						readLine;
			string						value;
			string						valueName;
			int							index;

			// An empty file name makes the StreamReader constructor throw, so a missing or
			// ambiguous order file ends in the catch and returns false.
			fileName = GetOrderFilename(folder);

			// The default is true, and the caller receives it whenever the key is absent or the
			// read fails.
			requestColorCorrect = true;

			StreamReader  file = null;
			try
			{
				file = new StreamReader(fileName);

				while(true)
				{
                    readLine = file.ReadLine();
					if(readLine == null)		// end of file
						break;
					if(readLine == "")
						continue;
					index = readLine.IndexOf("=");
					if(index == -1)
						continue;

					// Only the first '=' splits the line, so a value may itself contain '='. For
					// example, "A = x=y" gives name "A" and value "x=y".
					valueName = readLine.Substring(0, index);
					value = readLine.Substring(index + 1, readLine.Length - index - 1);
					value = value.Trim();
					valueName = valueName.Trim();
					// String.Compare with ignoreCase false matches the key case-sensitively. Only
					// the value 1 means true; any other number is false.
					if(String.Compare(valueName, "REQUEST_COLOR_CORRECT", false) == 0)
					{
						requestColorCorrect = Convert.ToInt32(value) == 1;
						file.Close();
						return true;
					}
				}
				file.Close();
			}
			catch(Exception exception)
			{
				Debug.WriteLine(exception.Message);
				if(file != null)
					file.Close();
				// A non-numeric value also lands here, through Convert.ToInt32.
				return false;
			}
			// Reached when the file was read to its end without the key.
			return false;
		}
		// ---------------------------------------------------------------------------
		public static bool ReadOrderFromFile(
			string						fileName,
			ClientOrderData				clientOrder,
			ArrayList					outputSets,
			ref string					labName)
		{
			string						readLine;
			string						value;
			string						valueName;
			int							index;
			OrderData					order;

			// Order-level keys go into the embedded OrderData, and client defaults go into
			// clientOrder itself. Keys not present in the file leave the existing values
			// untouched.
			order = clientOrder.OrderDataObject;
			StreamReader  file = null;
			try
			{
				file = new StreamReader(fileName);
				ClientOrderData.Outputset outputSet = null;
				while(true)
				{
                    readLine = file.ReadLine();
					if(readLine == null)		// end of file
						break;
					if(readLine == "")
						continue;
					index = readLine.IndexOf("=");
					if(index == -1)
						continue;
					valueName = readLine.Substring(0, index);
					value = readLine.Substring(index + 1, readLine.Length - index - 1);
					value = value.Trim();
					valueName = valueName.Trim();

					// If a conversion throws midway, the fields assigned so far stay set and the
					// method returns false.
					if(String.Compare(valueName, "ORDER_ID", false) == 0)
						order.Number = value;
					else if(String.Compare(valueName, "FOLDER", false) == 0)
						order.Folder = value;
					else if(String.Compare(valueName, "SUB_FOLDERS", false) == 0)
						order.SubFolders = Convert.ToInt32(value) == 1;
					else if(String.Compare(valueName, "DESCRIPTION", false) == 0)
						order.Description = value;
					else if(String.Compare(valueName, "CUSTOMER", false) == 0)
						order.CustomerId = Convert.ToInt32(value);
					else if(String.Compare(valueName, "END_CUSTOMER", false) == 0)
						order.EndCustomerId = Convert.ToInt32(value);
					else if(String.Compare(valueName, "CDOUTPUT", false) == 0)
						order.CDOutput = Convert.ToInt32(value);
					else if(String.Compare(valueName, "SHIPMENT", false) == 0)
						order.Shipment = Convert.ToInt32(value) == 1;
					else if(String.Compare(valueName, "REQUEST_COLOR_CORRECT", false) == 0)
						order.RequestColorCorrect = (ColorCorrectTypes) Convert.ToInt32(value);
					else if(String.Compare(valueName, "SHIP_METHOD", false) == 0)
						order.ShipmentDetail = value;
					else if(String.Compare(valueName, "STATUS", false) == 0)
						order.Status = (OrderStatusTypes) Convert.ToInt16(value);
					else if(String.Compare(valueName, "COMMENT", false) == 0)
						order.Comment = GetMultiLineText(value);
					else if(String.Compare(valueName, "OPI_ORDER", false) == 0)
						clientOrder.OpiOrder = Convert.ToInt32(value) == 1;
					else if(String.Compare(valueName, "DEFAULT_OUTPUT_TYPE", false) == 0)
						clientOrder.DefaultOutputType = (OutputTypes) Convert.ToInt32(value);
					else if(String.Compare(valueName, "DEFAULT_OUTPUT_IS_CUSTOM", false) == 0)
						clientOrder.DefaultOutputIsCustom = (value == "1");
					else if(String.Compare(valueName, "DEFAULT_OUTPUT_NAME", false) == 0)
						clientOrder.DefaultOutputName = value;
					else if(String.Compare(valueName, "DEFAULT_PAPER", false) == 0)
						clientOrder.DefaultPaper = (TelbeLia.Objects.PaperSurfaces) Convert.ToInt32(value);
					else if(String.Compare(valueName, "DEFAULT_COPIES", false) == 0)
						clientOrder.DefaultCopies = Convert.ToInt32(value);
					else if(String.Compare(valueName, "DEFAULT_AUTO_TRIM", false) == 0)
						clientOrder.DefaultAutoTrim = (ClientOrderData.OrderAutoTrim) Convert.ToInt32(value);
					else if(String.Compare(valueName, "DEFAULT_FRAME_NAME", false) == 0)
						clientOrder.DefaultFrameName = value;
					else if(String.Compare(valueName, "DEFAULT_FRAME_IS_CUSTOM", false) == 0)
						clientOrder.DefaultFrameIsCustom = (value == "1");
					else if(String.Compare(valueName, "DEFAULT_FRAME_WIDTH", false) == 0 || String.Compare(valueName, "DEFAULT_FRAME_W", false) == 0)
						clientOrder.DefaultFrameWidth = CultureSupport.ToDouble(value);
					else if(String.Compare(valueName, "DEFAULT_FRAME_COLOR", false) == 0)
						clientOrder.DefaultFrameColor = TemplateFile.GetColorFromStr(value);
					else if(String.Compare(valueName, "DEFAULT_FRAME_METHOD", false) == 0)
						clientOrder.DefaultFrameMethod = (FrameMethod) Convert.ToInt32(value);
					else if(String.Compare(valueName, "CM_DISPLAY", false) == 0)
					{
						// CM_DISPLAY starts a new output set, and the following PAPER_TYPE
						// completes it and appends it to outputSets. A PAPER_TYPE without a
						// preceding CM_DISPLAY throws on the null outputSet, which ends the read
						// with false.
						outputSet = new ClientOrderData.Outputset();
						outputSet.m_cmDisplay = value;
					}
					else if(String.Compare(valueName, "PAPER_TYPE", false) == 0)
					{
						outputSet.m_paper = (TelbeLia.Objects.PaperSurfaces) Convert.ToInt32(value);
						// outputSets is appended to, not cleared, so the caller decides whether it
						// starts empty.
						outputSets.Add(outputSet);
					}
					else if(String.Compare(valueName, "LAB_NAME", false) == 0)
						labName = value;
				}
				file.Close();
			}
			catch(Exception exception)
			{
				Debug.WriteLine(exception.Message);
				if(file != null)
					file.Close();
				return false;
			}
			return true;
		}
		// ---------------------------------------------------------------------------
		public static bool SaveOrderToFile(
			string						fileName,
			ClientOrderData				clientOrder,
			string						labName)
		{
			OrderData	order = clientOrder.OrderDataObject;
			StreamWriter  file = null;
			try
			{
				// Passing false for append overwrites any existing file, and the content is
				// written as UTF-16.
				file = new StreamWriter(fileName, false, System.Text.Encoding.Unicode);

				// Order data
				file.WriteLine("ORDER_ID = " + order.Number);
				file.WriteLine("FOLDER = " + order.Folder);
				// Booleans are written as 1 or 0, and enums as their integer values, matching the
				// conversions in ReadOrderFromFile.
				file.WriteLine("SUB_FOLDERS = " + (order.SubFolders ? "1" : "0"));
				file.WriteLine("DESCRIPTION = " + order.Description);
				file.WriteLine("CUSTOMER = " + order.CustomerId);
				file.WriteLine("END_CUSTOMER = " + order.EndCustomerId);
				file.WriteLine("CDOUTPUT = " + order.CDOutput);
				file.WriteLine("SHIPMENT = " + (order.Shipment ? "1" : "0"));
				file.WriteLine("REQUEST_COLOR_CORRECT = " + (int) order.RequestColorCorrect);
				file.WriteLine("SHIP_METHOD = " + order.ShipmentDetail);
				file.WriteLine("STATUS = " + (int) order.Status);
				// COMMENT is escaped so a multi-line comment stays on one line of the file.
				WriteMultiLineText(	file, "COMMENT", order.Comment);
				// No CM_DISPLAY or PAPER_TYPE lines are written, so a file saved here reloads with
				// no output sets.
				file.WriteLine("LAB_NAME = " + labName);
				file.WriteLine("OPI_ORDER = " + (clientOrder.OpiOrder ? "1" : "0"));
				file.WriteLine("DEFAULT_OUTPUT_TYPE = " + (int) clientOrder.DefaultOutputType);
				file.WriteLine("DEFAULT_OUTPUT_IS_CUSTOM = " + (clientOrder.DefaultOutputIsCustom ? "1" : "0"));
				file.WriteLine("DEFAULT_OUTPUT_NAME = " + clientOrder.DefaultOutputName);
				file.WriteLine("DEFAULT_PAPER = " + (int) clientOrder.DefaultPaper);
				file.WriteLine("DEFAULT_COPIES = " + clientOrder.DefaultCopies);
				file.WriteLine("DEFAULT_AUTO_TRIM = " + (int) clientOrder.DefaultAutoTrim);
				file.WriteLine("DEFAULT_FRAME_NAME = " + clientOrder.DefaultFrameName);
				file.WriteLine("DEFAULT_FRAME_IS_CUSTOM = " + (clientOrder.DefaultFrameIsCustom ? "1" : "0"));
				// The frame width is written under the short DEFAULT_FRAME_W name; the reader
				// accepts both this and DEFAULT_FRAME_WIDTH.
				file.WriteLine("DEFAULT_FRAME_W = " + CultureSupport.FromDouble(clientOrder.DefaultFrameWidth));
				file.WriteLine("DEFAULT_FRAME_COLOR = " + TemplateFile.GetColorStr(clientOrder.DefaultFrameColor));
				file.WriteLine("DEFAULT_FRAME_METHOD = " +  (int) clientOrder.DefaultFrameMethod);
			 
				file.Close();
			}
			catch(Exception exception)
			{
				Debug.WriteLine(exception.Message);
				if(file != null)
					try { file.Close(); } catch(Exception) {}
				return false;
			}
			return true;
		}
		private static void WriteMultiLineText(
			StreamWriter			file,
			string					valueName,
			string					text)
		{
			string					readText = "";
			
			// Each LF becomes the two characters backslash and n, and each CR becomes backslash
			// and r. For example, "a\r\nb" is written as a\r\nb with literal backslashes, on one
			// line.
			for(int index = 0; index < text.Length; index ++)
			{
				if(text[index] == '\n')
					readText += "\\n";
				else if(text[index] == '\r')
					readText += "\\r";
				else
					readText += text[index];
			}
			file.WriteLine(valueName + " = " + readText);
		}
		private static string GetMultiLineText(string text)
		{
			string					returnStr = "";

			for(int index = 0; index < text.Length; index ++)
			{
				// Looks at two characters at a time. On a match it emits the control character and
				// skips the second one. The last character is copied as it is, because no pair can
				// start there.
				if(index < text.Length - 1)
				{
					if(text.Substring(index, 2) == "\\n")
					{
						returnStr += '\n';
						index ++;
					}
					else if(text.Substring(index, 2) == "\\r")
					{
						returnStr += '\r';
						index ++;
					}
					else
						returnStr += text[index];
				}
				else
					returnStr += text[index];
			}
			return returnStr;
		}
		// ---------------------------------------------------------------------------
		public static bool ReadOrderFilesFromFile(
			string						fileName,
			ArrayList					orderFolders)
		{
			ClientOrderData.OrderFolder	orderFolder = null;
			string						readLine;
			string						value;
			string						valueName;
			int							index;

			StreamReader  file = null;
			try
			{
				file = new StreamReader(fileName);
				// The first orderFile is a placeholder that is never added to a folder, so
				// CM_DISPLAY or FILE-level keys before the first FILE line change nothing that is
				// returned.
				ClientOrderData.OrderFile orderFile = new ClientOrderData.OrderFile();
				ClientOrderData.OrderItem orderItem = null;
				while(true)
				{
                    readLine = file.ReadLine();
					if(readLine == null)		// end of file
						break;
					if(readLine == "")
						continue;
					index = readLine.IndexOf("=");
					if(index == -1)
						continue;
					valueName = readLine.Substring(0, index);
					value = readLine.Substring(index + 1, readLine.Length - index - 1);
					value = value.Trim();
					valueName = valueName.Trim();

					// FOLDER opens a new folder that later FILE lines attach to. A FILE before any
					// FOLDER throws on the null orderFolder and the method returns false.
					if(String.Compare(valueName, "FOLDER", false) == 0)
					{
						orderFolder = new ClientOrderData.OrderFolder();
						orderFolder.m_folder = value;
						orderFolders.Add(orderFolder);
					}
					else if(String.Compare(valueName, "FILE", false) == 0)
					{
						// Before a new file replaces the current one, a file that got no
						// CM_DISPLAY item receives one default OrderItem, so every returned file
						// has at least one item.
						if(orderFile.m_orderItems.Count == 0)
							orderFile.m_orderItems.Add(new ClientOrderData.OrderItem());

						orderFile = new ClientOrderData.OrderFile();
						orderFile.m_fileName = value;
						orderFile.m_orderItems.Clear();
						orderFolder.m_orderFiles.Add(orderFile);
					}
					else if(String.Compare(valueName, "CM_DISPLAY", false) == 0)
					{
						orderItem = new ClientOrderData.OrderItem();
						orderItem.m_cmDisplay = value;
						// Item keys such as OUTPUT_TYPE and COPIES apply to the item opened by the
						// latest CM_DISPLAY. Without one, orderItem is null and the read fails.
						orderFile.m_orderItems.Add(orderItem);
					}
					else if(String.Compare(valueName, "OUTPUT_TYPE", false) == 0)
						orderItem.m_outputType = (OutputTypes) Convert.ToInt32(value);
					else if(String.Compare(valueName, "OUTPUT_IS_CUSTOM", false) == 0)
						orderItem.m_outputIsCustom = (value == "1");
					else if(String.Compare(valueName, "OUTPUT_NAME", false) == 0)
						orderItem.m_templateName = value;
					else if(String.Compare(valueName, "PAPER_SURFACE", false) == 0)
						orderItem.m_paperSurface = (PaperSurfaces) Convert.ToInt32(value);
					else if(String.Compare(valueName, "COPIES", false) == 0)
						orderItem.m_copies = Convert.ToInt32(value);
					else if(String.Compare(valueName, "FRAME", false) == 0)
						orderFile.m_frame = value;
					else if(String.Compare(valueName, "FRAME_IS_CUSTOM", false) == 0)
						orderFile.m_frameIsCustom = (value == "1");
					else if(String.Compare(valueName, "FRAME_BORDER", false) == 0)
						orderFile.m_frameW = CultureSupport.ToDouble(value);
					else if(String.Compare(valueName, "FRAME_COLOR", false) == 0)
						orderFile.m_frameColor = TemplateFile.GetColorFromStr(value);
					else if(String.Compare(valueName, "FRAME_METHOD", false) == 0)
						orderFile.m_frameMethod = (FrameMethod) Convert.ToInt32(value);
					else if(String.Compare(valueName, "COLOR", false) == 0)
					{	// backward compatible
						string	effectName = "";
						// The legacy COLOR value never sets m_color; only Black_And_White and
						// Sepia are turned into effect names, and other values are dropped.
						ClientOrderData.OrderColors	effect = (ClientOrderData.OrderColors) Convert.ToInt32(value);

						// Backward compatible handling for old versions.
						if(effect == ClientOrderData.OrderColors.Black_And_White)
							effectName = "BlackAndWhite";
						else if(effect == ClientOrderData.OrderColors.Sepia)
							effectName = "Sepia";

						if(effectName != "")
							orderFile.Effects.Add(effectName);
					}
					else if(String.Compare(valueName, "ROTATE", false) == 0)
						orderFile.m_rotate = (RotateTypes) Convert.ToInt32(value);
					else if(String.Compare(valueName, "FLIP", false) == 0)
						orderFile.m_flip = (ClientOrderData.OrderFlip) Convert.ToInt32(value);
					else if(String.Compare(valueName, "AUTOTRIM", false) == 0)
						orderFile.m_autoTrim = (ClientOrderData.OrderAutoTrim) Convert.ToInt32(value);
					else if(String.Compare(valueName, "DUP", false) == 0)
						orderFile.m_dup = Convert.ToInt32(value);
					else if(String.Compare(valueName, "COMMENT", false) == 0)
						orderFile.m_comment = GetMultiLineText(value);
					else if(String.Compare(valueName, "RETOUCHING", false) == 0)
						orderFile.m_retouch = Convert.ToInt32(value) == 1;
					else if(String.Compare(valueName, "CROP_LEFT", false) == 0)
					{
						// Any one of the four CROP keys turns cropping on. The sides not given
						// keep their existing values.
						orderFile.m_crop = true;
						orderFile.m_cropLeft = CultureSupport.ToDouble(value);
					}
					else if(String.Compare(valueName, "CROP_RIGHT", false) == 0)
					{
						orderFile.m_crop = true;
						orderFile.m_cropRight = CultureSupport.ToDouble(value);
					}
					else if(String.Compare(valueName, "CROP_TOP", false) == 0)
					{
						orderFile.m_crop = true;
						orderFile.m_cropTop = CultureSupport.ToDouble(value);
					}
					else if(String.Compare(valueName, "CROP_BOTTOM", false) == 0)
					{
						orderFile.m_crop = true;
						orderFile.m_cropBottom = CultureSupport.ToDouble(value);
					}
					else if(String.Compare(valueName, "EFFECT", false) == 0)
						orderFile.Effects.Add(value);
				}
				file.Close();
				// The last file read gets the same default-item rule, because no following FILE
				// line triggers it.
				if(orderFile.m_orderItems.Count == 0)
					orderFile.m_orderItems.Add(new ClientOrderData.OrderItem());
			}
			catch(Exception exception)
			{
				Debug.WriteLine(exception.Message);
				if(file != null)
					file.Close();
				return false;
			}
			return true;
		}
		// ---------------------------------------------------------------------------
		public static bool SaveOrderFilesToFile(
			string						fileName,
			ArrayList					orderFolders)
		{
			StreamWriter  file = null;
			try
			{
				file = new StreamWriter(fileName, false, System.Text.Encoding.Unicode);
				for(int i = 0; i < orderFolders.Count; i ++)
				{
					ClientOrderData.OrderFolder orderFolder = (ClientOrderData.OrderFolder) orderFolders[i];

					file.WriteLine("FOLDER = " + orderFolder.m_folder);
					for(int j = 0; j < orderFolder.m_orderFiles.Count; j ++)
					{
						ClientOrderData.OrderFile orderFile = (ClientOrderData.OrderFile) orderFolder.m_orderFiles[j];

						file.WriteLine("FILE = " + orderFile.m_fileName);

						for(int k = 0; k < orderFile.m_orderItems.Count; k ++)
						{
							ClientOrderData.OrderItem orderItem = (ClientOrderData.OrderItem) orderFile.m_orderItems[k];

							file.WriteLine("CM_DISPLAY = " + orderItem.m_cmDisplay);
							file.WriteLine("OUTPUT_TYPE = " + (int) orderItem.m_outputType);
							file.WriteLine("OUTPUT_IS_CUSTOM = " + (orderItem.m_outputIsCustom ? "1" : "0"));
							file.WriteLine("OUTPUT_NAME = " + orderItem.m_templateName);
							file.WriteLine("PAPER_SURFACE = " + (int) orderItem.m_paperSurface);
							// COPIES is written only above 1, DUP only above 0 and COMMENT only
							// when non-empty, so the reader leaves those fields at their existing
							// values when the line is absent.
							if(orderItem.m_copies > 1)
								file.WriteLine("COPIES = " + orderItem.m_copies);
						}

						// The frame block is written only when a frame name is set, so FRAME and
						// its attributes are either all present or all absent.
						if(orderFile.m_frame != "")
						{
							file.WriteLine("FRAME = " + orderFile.m_frame);
							file.WriteLine("FRAME_IS_CUSTOM = " + (orderFile.m_frameIsCustom ? "1" : "0"));
							file.WriteLine("FRAME_BORDER = " + CultureSupport.FromDouble(orderFile.m_frameW));
							file.WriteLine("FRAME_COLOR = " + TemplateFile.GetColorStr(orderFile.m_frameColor));
							file.WriteLine("FRAME_METHOD = " + (int) orderFile.m_frameMethod);
						}
						// COLOR is still written when set, although reading it back yields an
						// effect name and not m_color.
						if(orderFile.m_color != ClientOrderData.OrderColors.None)
							file.WriteLine("COLOR = " + (int) orderFile.m_color);
						file.WriteLine("ROTATE = " + (int) orderFile.m_rotate);
						file.WriteLine("AUTOTRIM = " + (int) orderFile.m_autoTrim);
						if(orderFile.m_dup > 0)
							file.WriteLine("DUP = " + orderFile.m_dup);
						if(orderFile.m_comment != "")
							WriteMultiLineText(file, "COMMENT", orderFile.m_comment);
						file.WriteLine("RETOUCHING = " + (orderFile.m_retouch ? "1" : "0"));
						// All four crop sides are written together so the reader restores m_crop
						// and every side.
						if(orderFile.m_crop)
						{
							file.WriteLine("CROP_LEFT = " + CultureSupport.FromDouble(orderFile.m_cropLeft));
							file.WriteLine("CROP_RIGHT = " + CultureSupport.FromDouble(orderFile.m_cropRight));
							file.WriteLine("CROP_TOP = " + CultureSupport.FromDouble(orderFile.m_cropTop));
							file.WriteLine("CROP_BOTTOM = " + CultureSupport.FromDouble(orderFile.m_cropBottom));
						}
						for(int k = 0; k < orderFile.Effects.Count; k ++)
							file.WriteLine("EFFECT = " + (string) orderFile.Effects[k]);
						// The blank line separating files is skipped by the reader.
						file.WriteLine("");
					}
				}
				file.Close();
			}
			catch(Exception exception)
			{
				Debug.WriteLine(exception.Message);
				if(file != null)
					try { file.Close(); } catch(Exception) {}
				return false;
			}
			return true;
		}
		// -----------------------------------------------------
	}
}

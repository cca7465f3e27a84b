using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// The Windows API entry points the program calls, in managed code (there is no kernel32,
	/// user32 or shell32 to call into here). The INI profile functions keep the Win32 semantics
	/// (case-insensitive sections and keys, default value, returned length); the others do the
	/// nearest managed equivalent, or nothing where the call only tunes the window system.
	/// Point and Size are declared in the base class so that `using static Win32Api` does not
	/// hide System.Drawing.Point/Size in the files that import it.
	/// </summary>
	public class Win32Api : Win32ApiBase
	{
		#region Constants
		public const int WS_EX_TRANSPARENT = 0x00000020;
		public const int WS_EX_LAYERED = 0x00080000;
		public const int ULW_ALPHA = 0x00000002;
		public const byte AC_SRC_OVER = 0x00;
		public const byte AC_SRC_ALPHA = 0x01;
		#endregion

		#region Structures and enums
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BLENDFUNCTION
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		public enum WindowMessages : uint
		{
			LVM_FIRST = 0x1000,
			LVM_GETCOLUMNORDERARRAY = LVM_FIRST + 59,
			LVM_SETCOLUMNORDERARRAY = LVM_FIRST + 58
		}

		public enum ShowWindow
		{
			SW_HIDE = 0,
			SW_SHOWNORMAL = 1,
			SW_SHOWMINIMIZED = 2,
			SW_SHOWMAXIMIZED = 3,
			SW_SHOWNOACTIVATE = 4,
			SW_SHOW = 5,
			SW_MINIMIZE = 6,
			SW_SHOWMINNOACTIVE = 7,
			SW_SHOWNA = 8,
			SW_RESTORE = 9,
			SW_SHOWDEFAULT = 10
		}
		#endregion

		#region INI profile files
		private static readonly object s_profileLock = new object();

		/// <summary>
		/// Copies the value of key in section of the INI file to returnedString (at most size-1
		/// characters) and returns the number of characters copied. A missing file, section or key
		/// gives the default (trailing blanks removed). Surrounding quotes of a value are removed.
		/// </summary>
		public static int GetPrivateProfileString(string section, string key, string def, StringBuilder returnedString, int size, string filePath)
		{
			string value = null;
			lock (s_profileLock)
			{
				List<string> lines = ReadProfileLines(filePath);
				if (lines != null && section != null && key != null)
				{
					int keyLine = FindProfileKey(lines, section, key, out _);
					if (keyLine >= 0)
					{
						string line = lines[keyLine];
						value = line.Substring(line.IndexOf('=') + 1).Trim();
						if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
							value = value.Substring(1, value.Length - 2);
					}
				}
			}
			if (value == null)
				value = def == null ? string.Empty : def.TrimEnd();
			if (size <= 0)
				return 0;
			if (value.Length > size - 1)
				value = value.Substring(0, size - 1);
			if (returnedString != null)
			{
				returnedString.Length = 0;
				returnedString.Append(value);
			}
			return value.Length;
		}

		/// <summary>
		/// Reads key of section as an integer (leading digits of the value); the default when the
		/// key is missing, 0 when the value does not start with a number.
		/// </summary>
		public static int GetPrivateProfileInt(string section, string key, int def, string filePath)
		{
			StringBuilder value = new StringBuilder(256);
			const string missing = "\u0001";
			GetPrivateProfileString(section, key, missing, value, value.Capacity, filePath);
			string text = value.ToString();
			if (text == missing)
				return def;
			int i = 0;
			bool negative = false;
			if (i < text.Length && (text[i] == '-' || text[i] == '+'))
			{
				negative = text[i] == '-';
				i++;
			}
			int result = 0;
			for (; i < text.Length && char.IsDigit(text[i]); i++)
				result = unchecked(result * 10 + (text[i] - '0'));
			return negative ? -result : result;
		}

		/// <summary>
		/// Writes key=value into section of the INI file, creating the file and the section when
		/// needed. A null value removes the key, a null key removes the whole section.
		/// Returns non-zero on success.
		/// </summary>
		public static int WritePrivateProfileString(string section, string key, string value, string filePath)
		{
			if (section == null || string.IsNullOrEmpty(filePath))
				return 0;
			lock (s_profileLock)
			{
				try
				{
					List<string> lines = ReadProfileLines(filePath) ?? new List<string>();
					int sectionLine = FindProfileSection(lines, section);
					if (key == null)
					{
						if (sectionLine >= 0)
						{
							int end = FindSectionEnd(lines, sectionLine);
							lines.RemoveRange(sectionLine, end - sectionLine);
						}
					}
					else
					{
						int lastKeyLine;
						int keyLine = FindProfileKey(lines, section, key, out lastKeyLine);
						if (keyLine >= 0)
						{
							if (value == null)
								lines.RemoveAt(keyLine);
							else
								lines[keyLine] = lines[keyLine].Substring(0, lines[keyLine].IndexOf('=')).TrimEnd() + "=" + value;
						}
						else if (value != null)
						{
							if (sectionLine < 0)
							{
								lines.Add("[" + section + "]");
								lines.Add(key + "=" + value);
							}
							else
								lines.Insert(lastKeyLine + 1, key + "=" + value);
						}
					}
					string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
					if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
						return 0;
					File.WriteAllText(filePath, string.Join("\r\n", lines.ToArray()) + "\r\n", Encoding.Default);
					return 1;
				}
				catch (Exception ex)
				{
					Debug.WriteLine(ex.Message);
					return 0;
				}
			}
		}

		private static List<string> ReadProfileLines(string filePath)
		{
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
				return null;
			try
			{
				List<string> lines = new List<string>();
				using (StreamReader reader = new StreamReader(filePath, Encoding.Default, true))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
						lines.Add(line);
				}
				return lines;
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}

		private static bool IsSectionLine(string line, out string name)
		{
			name = null;
			string trimmed = line.Trim();
			if (trimmed.StartsWith("["))
			{
				int close = trimmed.IndexOf(']');
				if (close > 0)
				{
					name = trimmed.Substring(1, close - 1).Trim();
					return true;
				}
			}
			return false;
		}

		private static int FindProfileSection(List<string> lines, string section)
		{
			string name;
			for (int i = 0; i < lines.Count; i++)
			{
				if (IsSectionLine(lines[i], out name) && string.Equals(name, section.Trim(), StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}

		private static int FindSectionEnd(List<string> lines, int sectionLine)
		{
			string name;
			int i = sectionLine + 1;
			while (i < lines.Count && !IsSectionLine(lines[i], out name))
				i++;
			return i;
		}

		/// <summary>
		/// Index of the key's line in the section, or -1; lastKeyLine receives the last non-blank
		/// line of the section (where a new key goes).
		/// </summary>
		private static int FindProfileKey(List<string> lines, string section, string key, out int lastKeyLine)
		{
			lastKeyLine = -1;
			int sectionLine = FindProfileSection(lines, section);
			if (sectionLine < 0)
				return -1;
			lastKeyLine = sectionLine;
			int end = FindSectionEnd(lines, sectionLine);
			for (int i = sectionLine + 1; i < end; i++)
			{
				string line = lines[i];
				if (line.Trim().Length == 0)
					continue;
				lastKeyLine = i;
				if (line.TrimStart().StartsWith(";"))
					continue;
				int eq = line.IndexOf('=');
				if (eq >= 0 && string.Equals(line.Substring(0, eq).Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}
		#endregion

		#region Cursor, keyboard and windows
		public static bool ClipCursor(ref RECT rect)
		{
			Cursor.Clip = Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
			return true;
		}

		public static bool ClipCursor(IntPtr rect)
		{
			Cursor.Clip = Rectangle.Empty;
			return true;
		}

		/// <summary>
		/// High bit: the key is down; low bit: the key is toggled (Num/Caps/Scroll lock).
		/// </summary>
		public static short GetKeyState(int virtualKey)
		{
			Keys key = (Keys)virtualKey;
			int state = 0;
			try
			{
				if (key == Keys.NumLock || key == Keys.CapsLock || key == Keys.Scroll || key == Keys.Insert)
					state |= Control.IsKeyLocked(key) ? 1 : 0;
			}
			catch (NotSupportedException)
			{
			}
			Keys modifiers = Control.ModifierKeys;
			if ((key == Keys.ShiftKey && (modifiers & Keys.Shift) != 0) ||
				(key == Keys.ControlKey && (modifiers & Keys.Control) != 0) ||
				(key == Keys.Menu && (modifiers & Keys.Alt) != 0))
				state |= 0x8000;
			return unchecked((short)state);
		}

		/// <summary>
		/// The desktop as a handle for Graphics.FromHwnd: the zero handle stands for the screen.
		/// </summary>
		public static IntPtr GetDesktopWindow()
		{
			return IntPtr.Zero;
		}

		/// <summary>
		/// No window messages can be sent here: returns 0 (the message was not handled).
		/// </summary>
		public static int SendMessage(IntPtr hWnd, WindowMessages msg, uint wParam, uint lParam)
		{
			return 0;
		}
		#endregion

		#region GDI and layered windows (the window system does this part itself: no-ops)
		public static IntPtr CreateCompatibleDC(IntPtr hDC)
		{
			return IntPtr.Zero;
		}

		public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
		{
			return IntPtr.Zero;
		}

		public static bool DeleteObject(IntPtr hObject)
		{
			return true;
		}

		public static bool DeleteDC(IntPtr hDC)
		{
			return true;
		}

		public static bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize,
			IntPtr hdcSrc, ref Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags)
		{
			return false;
		}
		#endregion

		#region Internet connection
		public static bool InternetGetConnectedState(ref int flags, int reserved)
		{
			bool connected = false;
			try
			{
				connected = NetworkInterface.GetIsNetworkAvailable();
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}
			flags = connected ? 0x02 /* INTERNET_CONNECTION_LAN */ : 0;
			return connected;
		}

		/// <summary>
		/// 0 (ERROR_SUCCESS) when a network is available.
		/// </summary>
		public static int InternetAttemptConnect(int reserved)
		{
			int flags = 0;
			return InternetGetConnectedState(ref flags, 0) ? 0 : 1;
		}
		#endregion

		#region Shell
		public class Shell
		{
			public const int SW_SHOWNORMAL = 1;

			public enum ShowCommands
			{
				SW_HIDE = 0,
				SW_SHOWNORMAL = 1,
				SW_NORMAL = 1,
				SW_SHOWMINIMIZED = 2,
				SW_SHOWMAXIMIZED = 3,
				SW_MAXIMIZE = 3,
				SW_SHOWNOACTIVATE = 4,
				SW_SHOW = 5,
				SW_MINIMIZE = 6,
				SW_SHOWMINNOACTIVE = 7,
				SW_SHOWNA = 8,
				SW_RESTORE = 9,
				SW_SHOWDEFAULT = 10
			}

			public enum ShellShowCmd
			{
				SW_HIDE = 0,
				SW_SHOWNORMAL = 1,
				SW_SHOWMINIMIZED = 2,
				SW_SHOWMAXIMIZED = 3,
				SW_SHOW = 5,
				SW_RESTORE = 9
			}

			public enum ShowWindowCommands
			{
				SW_HIDE = 0,
				SW_SHOWNORMAL = 1,
				SW_SHOWMINIMIZED = 2,
				SW_SHOWMAXIMIZED = 3,
				SW_SHOW = 5,
				SW_RESTORE = 9
			}

			public enum FileFuncFlags : uint
			{
				FO_MOVE = 0x1,
				FO_COPY = 0x2,
				FO_DELETE = 0x3,
				FO_RENAME = 0x4
			}

			[Flags]
			public enum FILEOP_FLAGS : ushort
			{
				FOF_MULTIDESTFILES = 0x1,
				FOF_CONFIRMMOUSE = 0x2,
				FOF_SILENT = 0x4,
				FOF_RENAMEONCOLLISION = 0x8,
				FOF_NOCONFIRMATION = 0x10,
				FOF_WANTMAPPINGHANDLE = 0x20,
				FOF_ALLOWUNDO = 0x40,
				FOF_FILESONLY = 0x80,
				FOF_SIMPLEPROGRESS = 0x100,
				FOF_NOCONFIRMMKDIR = 0x200,
				FOF_NOERRORUI = 0x400
			}

			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
			public struct SHFILEOPSTRUCT
			{
				public IntPtr hwnd;
				public uint wFunc;
				public string pFrom;
				public string pTo;
				public ushort fFlags;
				public int fAnyOperationsAborted;
				public IntPtr hNameMappings;
				public string lpszProgressTitle;
			}

			/// <summary>
			/// The application's icon (from the running program's file), or null.
			/// </summary>
			public static Icon ShAppIcon
			{
				get
				{
					try
					{
						return Icon.ExtractAssociatedIcon(Application.ExecutablePath);
					}
					catch (Exception ex)
					{
						Debug.WriteLine(ex.Message);
						return null;
					}
				}
			}

			/// <summary>
			/// Opens a document, a folder or a URL, or starts a program, through the system's shell.
			/// Returns a value above 32 on success, as ShellExecute does. Away from Windows a
			/// document, a folder or a URL is handed to the desktop's opener, xdg-open; so is the
			/// folder of the file that "explorer.exe /select,<file>" would show selected.
			/// </summary>
			public static IntPtr ShellExecute(IntPtr hwnd, string operation, string file, string parameters, string directory, int showCmd)
			{
				if (string.IsNullOrEmpty(file))
					return new IntPtr(2); // ERROR_FILE_NOT_FOUND
				try
				{
					if (Environment.OSVersion.Platform != PlatformID.Win32NT && file == "explorer.exe" && parameters != null && parameters.StartsWith("/select,"))
					{
						file = Path.GetDirectoryName(parameters.Substring("/select,".Length));
						parameters = null;
					}
					if (Environment.OSVersion.Platform != PlatformID.Win32NT && string.IsNullOrEmpty(parameters) &&
						(string.IsNullOrEmpty(operation) || operation == "open") &&
						(file.Contains("://") || file.StartsWith("mailto:") || File.Exists(file) || Directory.Exists(file)))
					{
						if (!file.Contains(":"))
							file = Path.GetFullPath(file.Replace('\\', Path.DirectorySeparatorChar));
						ProcessStartInfo opener = new ProcessStartInfo("xdg-open", "\"" + file.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
						opener.UseShellExecute = false;
						Process.Start(opener);
						return new IntPtr(42);
					}
					ProcessStartInfo info = new ProcessStartInfo(file);
					info.UseShellExecute = true;
					if (!string.IsNullOrEmpty(parameters))
						info.Arguments = parameters;
					if (!string.IsNullOrEmpty(directory))
						info.WorkingDirectory = directory;
					if (!string.IsNullOrEmpty(operation) && operation != "open")
						info.Verb = operation;
					if (showCmd == (int)ShowCommands.SW_HIDE)
						info.WindowStyle = ProcessWindowStyle.Hidden;
					else if (showCmd == (int)ShowCommands.SW_SHOWMINIMIZED || showCmd == (int)ShowCommands.SW_MINIMIZE || showCmd == (int)ShowCommands.SW_SHOWMINNOACTIVE)
						info.WindowStyle = ProcessWindowStyle.Minimized;
					else if (showCmd == (int)ShowCommands.SW_SHOWMAXIMIZED)
						info.WindowStyle = ProcessWindowStyle.Maximized;
					Process.Start(info);
					return new IntPtr(42);
				}
				catch (Exception ex)
				{
					Debug.WriteLine("ShellExecute " + file + ": " + ex.Message);
					return new IntPtr(2);
				}
			}

			public static IntPtr ShellExecute(IntPtr hwnd, string operation, string file, string parameters, string directory, ShowWindowCommands showCmd)
			{
				return ShellExecute(hwnd, operation, file, parameters, directory, (int)showCmd);
			}

			public static IntPtr ShellExecuteW(IntPtr hwnd, string operation, string file, string parameters, string directory, int showCmd)
			{
				return ShellExecute(hwnd, operation, file, parameters, directory, showCmd);
			}

			/// <summary>
			/// Copies, moves, renames or deletes the files of pFrom (names ended by '\0'); pTo names
			/// the target folder, or one target per source with FOF_MULTIDESTFILES. There is no
			/// recycle bin here: a delete removes the files. Returns 0 on success.
			/// </summary>
			public static int SHFileOperation(ref SHFILEOPSTRUCT fileOp)
			{
				string[] sources = SplitNames(fileOp.pFrom);
				string[] targets = SplitNames(fileOp.pTo);
				int result = 0;
				for (int i = 0; i < sources.Length; i++)
				{
					string source = sources[i];
					try
					{
						if ((FileFuncFlags)fileOp.wFunc == FileFuncFlags.FO_DELETE)
						{
							if (Directory.Exists(source))
								Directory.Delete(source, true);
							else if (File.Exists(source))
								File.Delete(source);
							else
								result = 2;
							continue;
						}
						if (targets.Length == 0)
						{
							result = 2;
							continue;
						}
						string target;
						if (targets.Length == sources.Length && (targets.Length > 1 || !Directory.Exists(targets[0])))
							target = targets[i];
						else
							target = Path.Combine(targets[0], Path.GetFileName(source.TrimEnd('\\', '/')));
						string targetFolder = Path.GetDirectoryName(target);
						if (!string.IsNullOrEmpty(targetFolder) && !Directory.Exists(targetFolder))
							Directory.CreateDirectory(targetFolder);
						switch ((FileFuncFlags)fileOp.wFunc)
						{
							case FileFuncFlags.FO_COPY:
								if (Directory.Exists(source))
									CopyFolder(source, target);
								else
									File.Copy(source, target, true);
								break;
							case FileFuncFlags.FO_MOVE:
							case FileFuncFlags.FO_RENAME:
								if (Directory.Exists(source))
									Directory.Move(source, target);
								else
								{
									if (File.Exists(target))
										File.Delete(target);
									File.Move(source, target);
								}
								break;
							default:
								result = 0x78; // ERROR_CALL_NOT_IMPLEMENTED
								break;
						}
					}
					catch (Exception ex)
					{
						Debug.WriteLine("SHFileOperation " + source + ": " + ex.Message);
						result = 0x20; // ERROR_SHARING_VIOLATION and the like
					}
				}
				return result;
			}

			private static string[] SplitNames(string names)
			{
				if (string.IsNullOrEmpty(names))
					return new string[0];
				return names.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
			}

			private static void CopyFolder(string source, string target)
			{
				Directory.CreateDirectory(target);
				foreach (string file in Directory.GetFiles(source))
					File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
				foreach (string folder in Directory.GetDirectories(source))
					CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
			}
		}
		#endregion
	}

	/// <summary>
	/// Nested types of Win32Api that a `using static Win32Api` must not import (their names
	/// would clash with System.Drawing's): reached as Win32Api.Point and Win32Api.Size.
	/// </summary>
	public class Win32ApiBase
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct Point
		{
			public int x;
			public int y;

			public Point(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct Size
		{
			public int cx;
			public int cy;

			public Size(int cx, int cy)
			{
				this.cx = cx;
				this.cy = cy;
			}
		}
	}

	/// <summary>
	/// The ShowWindow commands, as an enum of their own.
	/// </summary>
	public enum ShowWindowEnum
	{
		SW_HIDE = 0,
		SW_SHOWNORMAL = 1,
		SW_SHOWMINIMIZED = 2,
		SW_SHOWMAXIMIZED = 3,
		SW_SHOWNOACTIVATE = 4,
		SW_SHOW = 5,
		SW_MINIMIZE = 6,
		SW_SHOWMINNOACTIVE = 7,
		SW_SHOWNA = 8,
		SW_RESTORE = 9,
		SW_SHOWDEFAULT = 10
	}

	/// <summary>
	/// The Win32 logical font, filled by Font.ToLogFont and turned back into a font by ToFont.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public class LOGFONT
	{
		/// <summary>
		/// The font of these values (Font.FromLogFont takes only the framework's own LOGFONT under
		/// Mono): the height is in pixels, a negative one being the character height.
		/// </summary>
		public Font ToFont()
		{
			return new Font(lfFaceName, Math.Abs(lfHeight), (lfWeight >= 700 ? FontStyle.Bold : FontStyle.Regular) |
				(lfItalic != 0 ? FontStyle.Italic : 0) | (lfUnderline != 0 ? FontStyle.Underline : 0) |
				(lfStrikeOut != 0 ? FontStyle.Strikeout : 0), GraphicsUnit.Pixel, lfCharSet);
		}

		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName = string.Empty;
	}
}

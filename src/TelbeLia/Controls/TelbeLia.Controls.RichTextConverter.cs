/*
 * Applies formatting changes and reads formatting from a RichTextBox one character at a time,
 * using a hidden scratch RichTextBox. The public static helpers wrap a per-character PropertyCmd
 * and pass it to RunSafePropertyChange or RunSafePropertyQuerry. When the selection is a bare
 * caret with a known font and the call is not global, the command runs once on the live box.
 * Otherwise a new converter copies the box's RTF (SetRtf), visits each character of the chosen
 * range (RunPropertyCommand), copies the result back for changes (GetRtf), and disposes the copy
 * (CleanRtf). ConvertList turns the per-character results into typed lists of distinct values, and
 * the two clipboard helpers share one static lock.
 */
using TelbeLia.Utilities;
using CrossPlatform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
	/// <summary>
	/// Each instance owns one scratch RichTextBox, m_tester. The constructor is private, so
	/// instances are created only inside the static helpers and BackupRtf.
	/// </summary>
	internal class RichTextConverter
	{
		/// <summary>
		/// RTF control word that the shadow methods search for, insert and remove in raw selected
		/// RTF text.
		/// </summary>
		private const string STR_SHADOW = "\\shad";

		/// <summary>
		/// Marker that ClearHyperLink searches for in the raw RTF. Each match is removed up to the
		/// first closing brace after it.
		/// </summary>
		private const string STR_HYPERLINK = "{HYPERLINK";

		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern long OpenClipboard(IntPtr hWnd);

		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern long CloseClipboard();

		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern long EmptyClipboard();

		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern long SetClipboardData(uint wFormat, IntPtr hMem);

		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern IntPtr GetClipboardData(uint wFormat);

		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true)]
		private static extern uint EnumClipboardFormats(uint format);

		/// <summary>
		/// Exposes the scratch box, which holds whatever SetRtf last copied into it until CleanRtf
		/// disposes it.
		/// </summary>
		public RichTextBox SelectedTextBox
		{
			get
			{
				return this.m_tester;
			}
		}

		/// <summary>
		/// Checks clipboard formats in a fixed order (text, audio, file drop, image) and returns
		/// the first one present together with its DataFormats name. With no match, or on any
		/// exception, it returns null and an empty format.
		/// </summary>
		private object RetrieveClipboard(out string format)
		{
			object result;
			try
			{
                object clipLock;
                // The lock is taken inside the outer try, so an exception from a clipboard call is
                // swallowed by the outer catch after the finally has released the lock.
                Monitor.Enter(clipLock = RichTextConverter.m_ClipLock);
				try
				{
					if (Clipboard.ContainsText())
					{
						result = Clipboard.GetText();
						format = DataFormats.Text;
					}
					else if (Clipboard.ContainsAudio())
					{
						result = Clipboard.GetAudioStream();
						format = DataFormats.WaveAudio;
					}
					else if (Clipboard.ContainsFileDropList())
					{
						result = Clipboard.GetFileDropList();
						format = DataFormats.FileDrop;
					}
					else if (Clipboard.ContainsImage())
					{
						result = Clipboard.GetImage();
						format = DataFormats.Bitmap;
					}
					else
					{
						result = null;
						format = string.Empty;
					}
				}
				finally
				{
					Monitor.Exit(clipLock);
				}
			}
			catch (Exception)
			{
				format = string.Empty;
				result = null;
			}
			return result;
		}

		/// <summary>
		/// A null data value or an empty format clears the clipboard; otherwise the data is stored
		/// under the given format. All exceptions are swallowed, so a failed write leaves no trace
		/// for the caller.
		/// </summary>
		private void SetClipboard(object data, string format)
		{
			try
			{
                object clipLock;
                Monitor.Enter(clipLock = RichTextConverter.m_ClipLock);
				try
				{
					if (data == null || format == string.Empty)
					{
						Clipboard.Clear();
					}
					else
					{
						Clipboard.SetData(format, data);
					}
				}
				finally
				{
					Monitor.Exit(clipLock);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Copies size, word wrap, direction and font before the RTF so the scratch box lays out
		/// text like the source, and records the source selection. An empty source returns before
		/// any range is chosen or RTF is copied, so the current range stays 0..0 and the scratch
		/// box stays empty. CopyGlobal walks the whole text; otherwise only the source selection is
		/// walked.
		/// </summary>
		private void SetRtf(RichTextBox rtf, bool CopyGlobal)
		{
			this.m_tester.Size = rtf.Size;
			this.m_tester.WordWrap = rtf.WordWrap;
			this.m_tester.RightToLeft = rtf.RightToLeft;
			this.m_tester.Font = rtf.Font;
			this.m_OriginalSelectionStart = rtf.SelectionStart;
			this.m_OriginalSelectionLength = rtf.SelectionLength;
			if (rtf.TextLength == 0)
			{
				return;
			}
			if (CopyGlobal)
			{
				this.m_CurrentSelectionStart = 0;
				this.m_CurrentSelectionLength = rtf.TextLength;
			}
			else
			{
				this.m_CurrentSelectionStart = this.m_OriginalSelectionStart;
				this.m_CurrentSelectionLength = this.m_OriginalSelectionLength;
			}
			// The RTF is assigned last, after the layout properties, so the text is laid out under
			// the copied settings.
			this.m_tester.Rtf = rtf.Rtf;
		}

		/// <summary>
		/// Writes the scratch copy back into rtf. An empty scratch box (for example when SetRtf
		/// returned early on an empty source) returns before rtf is touched. A whole-text range
		/// replaces the entire RTF; any other range replaces only the same span of the live
		/// selection with the scratch box's selected RTF. The source selection is then clamped back
		/// into the new text.
		/// </summary>
		private void GetRtf(RichTextBox rtf, bool CopyGlobal)
		{
			if (this.m_tester.TextLength == 0)
			{
				return;
			}
			this.m_OriginalSelectionStart = rtf.SelectionStart;
			this.m_OriginalSelectionLength = rtf.SelectionLength;
			if (CopyGlobal)
			{
				this.m_CurrentSelectionStart = 0;
				this.m_CurrentSelectionLength = rtf.TextLength;
			}
			else
			{
				this.m_CurrentSelectionStart = this.m_OriginalSelectionStart;
				this.m_CurrentSelectionLength = this.m_OriginalSelectionLength;
			}
			// The whole-RTF path is also taken when a non-global range happens to cover the entire
			// scratch text.
			if (CopyGlobal || (this.m_CurrentSelectionStart == 0 & this.m_CurrentSelectionLength == this.m_tester.TextLength))
			{
				// The whole text is copied whole (under Mono SelectAll selects nothing once Rtf is set), less
				// the empty last lines Mono added to the copy.
				string text = this.m_tester.Rtf;
				// Each extra paragraph end counted by ParEnds removes the last remaining
				// four-character "\par" word. For example, five against three removes two. A zero
				// or negative difference removes nothing.
				for (int extra = RichTextBoxEx.ParEnds(text) - RichTextBoxEx.ParEnds(rtf.Rtf); extra > 0; extra--)
					text = text.Remove(text.LastIndexOf("\\par"), 4);
				RichTextBoxEx.SetRtf(rtf, text);
			}
			else
			{
				// SelectedRtf replaces whatever is selected, so the live selection is reset to the
				// recorded one first. This keeps the replaced span equal to the span that was
				// walked.
				if (rtf.SelectionStart != this.m_OriginalSelectionStart)
				{
					rtf.SelectionStart = this.m_OriginalSelectionStart;
				}
				if (rtf.SelectionLength != this.m_OriginalSelectionLength)
				{
					rtf.SelectionLength = this.m_OriginalSelectionLength;
				}
				// The scratch box selects the same range, so the copied RTF covers exactly the
				// characters the command visited.
				this.m_tester.SelectionStart = this.m_CurrentSelectionStart;
				this.m_tester.SelectionLength = this.m_CurrentSelectionLength;
				rtf.SelectedRtf = this.m_tester.SelectedRtf;
			}
			// Clamps the old selection into the possibly shorter text. Example: length 10 with
			// start 12 and length 3 gives start 9; charsAfterSelection is 10-9-3=-2, so length
			// becomes 1. On empty text, start goes from -1 to 0.
			if (rtf.SelectionStart != this.m_OriginalSelectionStart | rtf.SelectionLength != this.m_OriginalSelectionLength)
			{
				int selectionStart = this.m_OriginalSelectionStart;
				int selectionLength = this.m_OriginalSelectionLength;
				if (selectionStart >= rtf.TextLength)
				{
					selectionStart = rtf.TextLength - 1;
				}
				if (selectionStart < 0)
				{
					selectionStart = 0;
				}
				int charsAfterSelection = rtf.TextLength - selectionStart - selectionLength;
				if (charsAfterSelection < 0)
				{
					selectionLength += charsAfterSelection;
				}
				if (selectionLength < 0)
				{
					selectionLength = 0;
				}
				rtf.SelectionStart = selectionStart;
				rtf.SelectionLength = selectionLength;
			}
		}

		/// <summary>
		/// Same as the full overload, with a bare caret allowed to run directly on the live box.
		/// </summary>
		private static List<object> RunSafePropertyChange(RichTextBox rtf, bool ApplyGlobal, RichTextConverter.PropertyCmd command, object param1, object param2)
		{
			return RichTextConverter.RunSafePropertyChange(rtf, ApplyGlobal, true, command, param1, param2);
		}

		/// <summary>
		/// A null box returns null, which AppendFontFamily counts as success. A bare caret with a
		/// known font that is not global runs the command once on the live box, so the change
		/// applies to what is typed next. Every other case goes through a scratch copy, one result
		/// per visited character. GetRtf must run before CleanRtf, because CleanRtf clears and
		/// disposes the scratch box.
		/// </summary>
		private static List<object> RunSafePropertyChange(RichTextBox rtf, bool ApplyGlobal, bool AllowBlankChar, RichTextConverter.PropertyCmd command, object param1, object param2)
		{
			List<object> result;
			if (rtf == null)
			{
				result = null;
			}
			else
			{
				if (AllowBlankChar && rtf.SelectionLength == 0 && rtf.SelectionFont != null && !ApplyGlobal)
				{
					object value = command(rtf, param1, param2);
					result = new List<object>(new object[]
					{
						value
					});
				}
				else
				{
					RichTextConverter richTextConverter = new RichTextConverter();
					richTextConverter.SetRtf(rtf, ApplyGlobal);
					List<object> results = richTextConverter.RunPropertyCommand(command, param1, param2);
					richTextConverter.GetRtf(rtf, ApplyGlobal);
					richTextConverter.CleanRtf();
					result = results;
				}
			}
			return result;
		}

		/// <summary>
		/// Same as the full query overload, with the bare-caret shortcut allowed.
		/// </summary>
		private static List<object> RunSafePropertyQuerry(RichTextBox rtf, bool CheckGlobal, RichTextConverter.PropertyCmd command, object param1, object param2)
		{
			return RichTextConverter.RunSafePropertyQuerry(rtf, CheckGlobal, true, command, param1, param2);
		}

		/// <summary>
		/// Like RunSafePropertyChange, but the scratch copy is never written back, so the live
		/// box's content is untouched. A null box yields an empty list rather than null, so
		/// ConvertList always gets a list.
		/// </summary>
		private static List<object> RunSafePropertyQuerry(RichTextBox rtf, bool CheckGlobal, bool AllowBlankChar, RichTextConverter.PropertyCmd command, object param1, object param2)
		{
			List<object> result;
			if (rtf == null)
			{
				result = new List<object>();
			}
			else
			{
				List<object> results = new List<object>();
				if (AllowBlankChar && rtf.SelectionLength == 0 && rtf.SelectionFont != null && !CheckGlobal)
				{
					results.Add(command(rtf, param1, param2));
					result = results;
				}
				else
				{
					RichTextConverter richTextConverter = new RichTextConverter();
					richTextConverter.SetRtf(rtf, CheckGlobal);
					results.AddRange(richTextConverter.RunPropertyCommand(command, param1, param2));
					richTextConverter.CleanRtf();
					result = results;
				}
			}
			return result;
		}

		/// <summary>
		/// Clears and disposes the scratch box, swallowing any dispose error, then forces a garbage
		/// collection. The instance cannot be used for GetRtf or RestoreRtf afterwards.
		/// </summary>
		public void CleanRtf()
		{
			this.m_tester.Clear();
			try
			{
				this.m_tester.Dispose();
			}
			catch (Exception)
			{
			}
			GC.Collect();
		}

		/// <summary>
		/// Casts each entry to T; a failed cast becomes default(T). For value types such as bool or
		/// float, item is never null, so only a null source entry counts as null, and a failed cast
		/// is kept as an ordinary default value. With both flags false, as every caller here
		/// passes, [true, null, false, true] becomes [true, false]: distinct non-null values in
		/// first-seen order.
		/// </summary>
		private static List<T> ConvertList<T>(List<object> original, bool KeepNullObjects, bool KeepDuplicateItems)
		{
			List<T> converted = new List<T>();
			int lastIndex = original.Count - 1;
			for (int i = 0; i <= lastIndex; i++)
			{
				T item = default(T);
				try
				{
					item = (T)original[i];
				}
				catch (Exception)
				{
					item = default(T);
				}
				// The non-short-circuit | evaluates both tests, so a null source entry is caught
				// even when the cast produced a non-null default.
				if (item == null | original[i] == null)
				{
					if (KeepNullObjects)
					{
						converted.Add(item);
					}
				}
				else if (converted.IndexOf(item) != -1)
				{
					if (KeepDuplicateItems)
					{
						converted.Add(item);
					}
				}
				else
				{
					converted.Add(item);
				}
			}
			return converted;
		}

		/// <summary>
		/// Selects exactly one character at a time across the current range and collects each
		/// command result. An empty range at position 5 steps back and visits only character 4; at
		/// position 0 it visits character 0. When a command changes the text length (for example by
		/// deleting an image), position stays put and end becomes the new total length. The
		/// character that moved into place is checked next, and the walk then runs to the end of
		/// the whole text.
		/// </summary>
		private List<object> RunPropertyCommand(RichTextConverter.PropertyCmd command, object param1, object param2)
		{
			List<object> results = new List<object>();
			int position = this.m_CurrentSelectionStart;
			int end = position + this.m_CurrentSelectionLength;
			int textLength = this.m_tester.TextLength;
			if (position == end)
			{
				if (position > 0)
				{
					position--;
				}
				else
				{
					end++;
				}
			}
			while (position < end)
			{
				this.m_tester.SelectionStart = position;
				this.m_tester.SelectionLength = 1;
				results.Add(command(this.m_tester, param1, param2));
				if (textLength == this.m_tester.TextLength)
				{
					position++;
				}
				else
				{
					end = this.m_tester.TextLength;
				}
				textLength = this.m_tester.TextLength;
			}
			return results;
		}

		/// <summary>
		/// Checks first so the box is rewritten only when some character's indent is below the
		/// minimum. The pass then covers the whole text.
		/// </summary>
		public static void FixRTFIndent(RichTextBox rtf, int indent)
		{
			if (RichTextConverter.NeedsToFixRTFIndent(rtf, indent))
			{
				RichTextConverter.RunSafePropertyChange(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunFixRTFIndent), indent, null);
			}
		}

		/// <summary>
		/// The query yields false for each character whose indent is too small. The list is
		/// deduplicated, so it contains false exactly when at least one character failed.
		/// </summary>
		public static bool NeedsToFixRTFIndent(RichTextBox rtf, int indent)
		{
			List<bool> rTFIndentCheckList = RichTextConverter.GetRTFIndentCheckList(rtf, indent);
			bool result;
			if (rTFIndentCheckList.IndexOf(false) != -1)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Font replacement is considered only when a default family is given. Hyperlink groups are
		/// stripped afterwards in every case, even when no cleaning pass was needed.
		/// </summary>
		public static void ClearUnsuportedRTF(RichTextBox rtf, SortedList<string, FontFamily> fontList, FontFamily defaultFontFamily)
		{
			bool checkFontFilter = defaultFontFamily != null;
			if (RichTextConverter.NeedsToCleanUnsuportedRTF(rtf, fontList, checkFontFilter))
			{
				RichTextConverter.RunSafePropertyChange(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunClearUnsupoertedRTF), fontList, defaultFontFamily);
			}
			RichTextConverter.ClearHyperLink(rtf);
		}

		/// <summary>
		/// Works on raw RTF text: each "{HYPERLINK" is removed through the first following "}", so
		/// "a{HYPERLINK x}b" becomes "ab". The loop stops when no marker or no closing brace
		/// remains. The box is reloaded only when a marker was seen, and the old numeric selection
		/// is reapplied to the shorter text.
		/// </summary>
		private static void ClearHyperLink(RichTextBox rtf)
		{
			bool found = false;
			string text = rtf.Rtf;
			int selectionStart = rtf.SelectionStart;
			int selectionLength = rtf.SelectionLength;
			checked
			{
				for (;;)
				{
					int linkStart = text.IndexOf(RichTextConverter.STR_HYPERLINK);
					if (linkStart == -1)
					{
						break;
					}
					found = true;
					int num2 = text.IndexOf("}", linkStart);
					if (num2 == -1)
					{
						break;
					}
					num2 = num2 - linkStart + 1;
					text = text.Remove(linkStart, num2);
				}
				if (found)
				{
					rtf.Rtf = text;
					rtf.SelectionStart = selectionStart;
					rtf.SelectionLength = selectionLength;
				}
			}
		}

		/// <summary>
		/// Returns true when any character's type is in m_RTFTypeFilterList. Otherwise, when font
		/// checking is on and the filter list is non-empty, it returns true if any font family used
		/// in the whole text has a name missing from the list's keys.
		/// </summary>
		public static bool NeedsToCleanUnsuportedRTF(RichTextBox rtf, SortedList<string, FontFamily> fontFilterList, bool checkFontFilter)
		{
			List<RichTextConverter.RTFType> rTFTypeList = RichTextConverter.GetRTFTypeList(rtf);
			List<FontFamily> fontFamilies = null;
			if (checkFontFilter && fontFilterList != null && fontFilterList.Count > 0)
			{
				fontFamilies = RichTextConverter.GetFontFamilies(rtf, true);
			}
			bool result;
			if (rTFTypeList == null)
			{
				result = false;
			}
			else
			{
				bool needsCleaning = false;
				checked
				{
					int typeIndex;
					for (int i = 0; i < RichTextConverter.m_RTFTypeFilterList.Count; i++)
					{
						typeIndex = rTFTypeList.IndexOf(RichTextConverter.m_RTFTypeFilterList[i]);
						if (typeIndex != -1)
						{
							needsCleaning = true;
						}
					}
					if (needsCleaning)
					{
						result = true;
					}
					else
					{
						if (fontFamilies != null)
						{
							for (int i = 0; i < fontFamilies.Count; i++)
							{
								if (fontFamilies[i] != null && !fontFilterList.ContainsKey(fontFamilies[i].Name))
								{
									needsCleaning = true;
									break;
								}
							}
						}
						result = needsCleaning;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets or clears the given style bits on each character of the selection, or at the caret,
		/// keeping every other bit of each character's own style.
		/// </summary>
		public static void ApendStyle(RichTextBox rtf, FontStyle style, bool state)
		{
			RichTextConverter.RunSafePropertyChange(rtf, false, new RichTextConverter.PropertyCmd(RichTextConverter.RunStyleChange), style, state);
		}

		/// <summary>
		/// Adds or removes the shadow control word on the selection or at the caret; see
		/// RunShadowChange.
		/// </summary>
		public static void AppendShadow(RichTextBox rtf, bool state)
		{
			RichTextConverter.RunSafePropertyChange(rtf, false, new RichTextConverter.PropertyCmd(RichTextConverter.RunShadowChange), state, null);
		}

		/// <summary>
		/// Goes through every FontStyle flag. Flags present in apended are set when state is true
		/// and dropped when it is false; all other flags are copied from original. Example:
		/// original Bold|Italic, apended Italic, state false gives Bold. The Regular value is zero
		/// and adds nothing.
		/// </summary>
		public static FontStyle GetStyleChange(FontStyle original, FontStyle apended, bool state)
		{
			FontStyle fontStyle = FontStyle.Regular;
			IEnumerator enumerator = default(IEnumerator);
			try
			{
				enumerator = Enum.GetValues(typeof(FontStyle)).GetEnumerator();
				checked
				{
					while (enumerator.MoveNext())
					{
						FontStyle styleBit = (FontStyle)enumerator.Current;
						if (apended == (apended | styleBit))
						{
							if (state)
							{
								fontStyle |= styleBit;
							}
						}
						else if (original == (original | styleBit))
						{
							fontStyle |= styleBit;
						}
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			return fontStyle;
		}

		/// <summary>
		/// Sets each selected character's font size, keeping family and style. Negative sizes are
		/// ignored by RunSizeChange.
		/// </summary>
		public static void ApendSize(RichTextBox rtf, float size)
		{
			RichTextConverter.RunSafePropertyChange(rtf, false, new RichTextConverter.PropertyCmd(RichTextConverter.RunSizeChange), size, null);
		}

		/// <summary>
		/// Decides by majority vote over per-character results. Anything other than a bool false
		/// counts as success. Three successes and four failures return false; a tie returns true. A
		/// null result list, from a null box, also returns true.
		/// </summary>
		public static bool AppendFontFamily(RichTextBox rtf, FontFamily family, System.Drawing.FontStyle style)
		{
			List<object> results = RichTextConverter.RunSafePropertyChange(rtf, false, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunFontFamilyChange), family, style);
			bool result;
			if (results == null)
			{
				result = true;
			}
			else
			{
				int successCount = 0;
				int failureCount = 0;
				checked
				{
					int lastIndex = results.Count - 1;
					for (int i = 0; i <= lastIndex; i++)
					{
						bool succeeded = true;
						if (results[i] != null && results[i].GetType() == typeof(bool) && !(bool)results[i])
						{
							succeeded = false;
						}
						if (succeeded)
						{
							successCount++;
						}
						else
						{
							failureCount++;
						}
					}
					if (failureCount > successCount)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Transparent and Empty leave the color unchanged. Any other color is set directly on the
		/// live selection, without a scratch copy.
		/// </summary>
		public static void AppendTextColor(RichTextBox rtf, Color TextColor)
		{
			if (TextColor == Color.Transparent || TextColor == Color.Empty)
			{
				return;
			}
			rtf.SelectionColor = TextColor;
		}

		/// <summary>
		/// Transparent or Empty removes highlighting instead of setting a color. A bare caret is
		/// widened to one character, the preceding one when possible, so there is RTF to rewrite.
		/// Every "\highlight" word in it gets 999 appended, and the original selection is then
		/// restored.
		/// </summary>
		public static void AppendBackColor(RichTextBox rtf, Color BackColor)
		{
			if (BackColor == Color.Transparent || BackColor == Color.Empty)
			{
				int selectionStart = rtf.SelectionStart;
				int selectionLength = rtf.SelectionLength;
				if (rtf.SelectionLength == 0)
				{
					rtf.SelectionLength = 1;
					if (rtf.SelectionStart > 0)
					{
						rtf.SelectionStart = checked(rtf.SelectionStart - 1);
					}
				}
				rtf.SelectedRtf = rtf.SelectedRtf.Replace("\\highlight", "\\highlight999");
				rtf.SelectionStart = selectionStart;
				rtf.SelectionLength = selectionLength;
				return;
			}
			rtf.SelectionBackColor = BackColor;
		}

		/// <summary>
		/// Applies both colors to every character of the whole text. Empty colors are skipped per
		/// character by RunColorChange.
		/// </summary>
		public static void SetGlobalColor(RichTextBox rtf, Color TextColor, Color BackColor)
		{
			RichTextConverter.RunSafePropertyChange(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunColorChange), TextColor, BackColor);
		}

		/// <summary>
		/// Aligns every character through the scratch copy, then sets the same alignment on the
		/// live selection as well.
		/// </summary>
		public static void SetGlobalAlignment(RichTextBox rtf, HorizontalAlignment alignment)
		{
			RichTextConverter.RunSafePropertyChange(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunAlignmentChange), alignment, null);
			rtf.SelectionAlignment = alignment;
		}

		/// <summary>
		/// A null properties object does nothing. The live box is fully selected and aligned first,
		/// then every character gets the alignment and colors through the scratch copy. The
		/// original selection is restored at the end.
		/// </summary>
		public static void SetGlobalProperties(RichTextBox rtf, RichTextProperties properties)
		{
			if (properties == null)
			{
				return;
			}
			int selectionStart = rtf.SelectionStart;
			int selectionLength = rtf.SelectionLength;
			rtf.SelectAll();
			rtf.SelectionAlignment = properties.SelectionAlignment;
			RichTextConverter.RunSafePropertyChange(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunPropertiesChange), properties, null);
			rtf.SelectionStart = selectionStart;
			rtf.SelectionLength = selectionLength;
		}

		/// <summary>
		/// Distinct selection types found across the whole text, ignoring the caret shortcut
		/// because the query is global.
		/// </summary>
		public static List<RichTextConverter.RTFType> GetRTFTypeList(RichTextBox rtf)
		{
			List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunRTFTypeQuery), null, null);
			return RichTextConverter.ConvertList<RichTextConverter.RTFType>(original, false, false);
		}

		/// <summary>
		/// Distinct per-character indent checks over the whole text; see RunRTFIndentQuery for when
		/// a value is false.
		/// </summary>
		public static List<bool> GetRTFIndentCheckList(RichTextBox rtf, int indent)
		{
			List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunRTFIndentQuery), indent, null);
			return RichTextConverter.ConvertList<bool>(original, false, false);
		}

		/// <summary>
		/// Font families of the selection only, or of the character before the caret.
		/// </summary>
		public static List<FontFamily> GetFontFamilies(RichTextBox rtf)
		{
			return RichTextConverter.GetFontFamilies(rtf, false);
		}

		/// <summary>
		/// Distinct families in first-seen order. Characters with no font are dropped.
		/// </summary>
		public static List<FontFamily> GetFontFamilies(RichTextBox rtf, bool fromAllText)
		{
			List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, fromAllText, new RichTextConverter.PropertyCmd(RichTextConverter.RunFontFamilyQuery), null, null);
			return RichTextConverter.ConvertList<FontFamily>(original, false, false);
		}

		/// <summary>
		/// Distinct font sizes of the selection, or of the caret when it has a known font.
		/// </summary>
		public static List<float> GetFontSizes(RichTextBox rtf)
		{
			List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, false, new RichTextConverter.PropertyCmd(RichTextConverter.RunFontSizeQuery), null, null);
			return RichTextConverter.ConvertList<float>(original, false, false);
		}

		/// <summary>
		/// A substring test on the live selection's RTF, with no scratch copy.
		/// </summary>
		internal static bool GetSelectionShadow(RichTextBoxEx rtf)
		{
			return rtf.SelectedRtf.IndexOf(RichTextConverter.STR_SHADOW) != -1;
		}

		/// <summary>
		/// (a|b)^a^b keeps exactly the bits set in both a and b, so the fold returns the style bits
		/// shared by every collected style. Example: Bold|Italic and Bold give Bold. No styles
		/// gives Regular.
		/// </summary>
		public static FontStyle GetSelectionFontStyle(RichTextBox rtf)
		{
			List<FontStyle> fontStyles = RichTextConverter.GetFontStyles(rtf);
			FontStyle result;
			if (fontStyles.Count == 0)
			{
				result = FontStyle.Regular;
			}
			else
			{
				FontStyle fontStyle = fontStyles[0];
				checked
				{
					int lastIndex = fontStyles.Count - 1;
					for (int i = 1; i <= lastIndex; i++)
					{
						fontStyle = (fontStyle | fontStyles[i]) ^ fontStyle ^ fontStyles[i];
					}
					result = fontStyle;
				}
			}
			return result;
		}

		/// <summary>
		/// Distinct font styles of the selection, or of the caret when it has a known font.
		/// </summary>
		public static List<FontStyle> GetFontStyles(RichTextBox rtf)
        {
			List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, false, new RichTextConverter.PropertyCmd(RichTextConverter.RunFontStyleQuery), null, null);
			return RichTextConverter.ConvertList<FontStyle>(original, false, false);
        }

		/// <summary>
		/// A null or empty box gives Size.Empty. Otherwise every character of the whole text is
		/// probed by RunTextSizeQuery, and the result takes the largest width and the largest
		/// height found, which may come from different characters.
		/// </summary>
		public static Size GetRTFSize(RichTextBox rtf)
		{
			Size result;
			if (rtf == null)
			{
				result = Size.Empty;
			}
			else if (rtf.TextLength == 0)
			{
				result = Size.Empty;
			}
			else
			{
				List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, true, new RichTextConverter.PropertyCmd(RichTextConverter.RunTextSizeQuery), null, null);
				List<Size> sizes = RichTextConverter.ConvertList<Size>(original, false, false);
                int maxWidth = 0;
				int maxHeight = 0;
				checked
				{
					int lastIndex = sizes.Count - 1;
					for (int i = 0; i <= lastIndex; i++)
					{
						if (sizes[i].Width > maxWidth)
						{
							maxWidth = sizes[i].Width;
						}
						if (sizes[i].Height > maxHeight)
						{
							maxHeight = sizes[i].Height;
						}
					}
				}
				result = new Size(maxWidth,maxHeight);
			}
			return result;
		}

		/// <summary>
		/// Passes AllowBlankChar false, so even a bare caret goes through the scratch copy. The
		/// result is No only when No appears without Yes, Yes only when Yes appears without No, and
		/// Inherit when both or neither appear.
		/// </summary>
		public static RightToLeft GetRTL(RichTextBox rtf)
		{
			RightToLeft result;
			if (rtf == null)
			{
				result = RightToLeft.Inherit;
			}
			else
			{
				List<object> original = RichTextConverter.RunSafePropertyQuerry(rtf, false, false, new RichTextConverter.PropertyCmd(RichTextConverter.RunRTLQuery), null, null);
				List<RightToLeft> list = RichTextConverter.ConvertList<RightToLeft>(original, false, false);
				RightToLeft rightToLeft = RightToLeft.Inherit;
				if (list.IndexOf(RightToLeft.No) != -1 & list.IndexOf(RightToLeft.Yes) == -1)
				{
					rightToLeft = RightToLeft.No;
				}
				else if (list.IndexOf(RightToLeft.No) == -1 & list.IndexOf(RightToLeft.Yes) != -1)
				{
					rightToLeft = RightToLeft.Yes;
				}
				result = rightToLeft;
			}
			return result;
		}

		/// <summary>
		/// Snapshots the whole RTF into a new converter and mirrors the live selection on its
		/// scratch box. The snapshot lives until that converter's CleanRtf.
		/// </summary>
		public static RichTextConverter BackupRtf(RichTextBox rtf)
		{
			RichTextConverter richTextConverter = new RichTextConverter();
			int selectionStart = rtf.SelectionStart;
			int selectionLength = rtf.SelectionLength;
			richTextConverter.SetRtf(rtf, true);
			richTextConverter.m_tester.SelectionStart = selectionStart;
			richTextConverter.m_tester.SelectionLength = selectionLength;
			return richTextConverter;
		}

		/// <summary>
		/// Writes the snapshot back as whole RTF while keeping the live box's current selection,
		/// not the backed-up one. A snapshot of an empty box is empty, so GetRtf returns early and
		/// the box keeps its current content.
		/// </summary>
		public void RestoreRtf(RichTextBox rtf)
		{
			int selectionStart = rtf.SelectionStart;
			int selectionLength = rtf.SelectionLength;
			this.GetRtf(rtf, true);
			rtf.SelectionStart = selectionStart;
			rtf.SelectionLength = selectionLength;
		}

		/// <summary>
		/// Records each line's alignment, then swaps "rtlpar"/"ltrpar" throughout the raw RTF, sets
		/// RightToLeft and reloads the text. Afterwards, lines inside the old selection become
		/// Center if they were centered, otherwise Right for right-to-left or Left for
		/// left-to-right. Lines outside keep their recorded alignment, and the selection is
		/// restored.
		/// </summary>
		public static void SetRTL(RichTextBox rtf, RightToLeft textDirection)
		{
			int selectionStart = rtf.SelectionStart;
			int selectionLength = rtf.SelectionLength;
			int firstSelectedLine = rtf.GetLineFromCharIndex(rtf.SelectionStart);
			int selectionEnd = rtf.SelectionLength + rtf.SelectionStart;
			// Clamped so GetLineFromCharIndex is given an index inside the text.
			if (selectionEnd > rtf.TextLength)
			{
				selectionEnd = rtf.TextLength;
			}
			int lastSelectedLine = rtf.GetLineFromCharIndex(selectionEnd);
			List<HorizontalAlignment> alignments = new List<HorizontalAlignment>();
			int lineStart;
            int lastLine = checked(rtf.Lines.Length - 1);
			for (int i = 0; i <= lastLine; i++)
			{
				lineStart = rtf.GetFirstCharIndexFromLine(i);
				rtf.SelectionStart = lineStart;
				alignments.Add(rtf.SelectionAlignment);
			}
			string text = rtf.Rtf;
			if (textDirection == RightToLeft.No)
			{
				text = text.Replace("rtlpar", "ltrpar");
			}
			else
			{
				text = text.Replace("ltrpar", "rtlpar");
			}
			rtf.RightToLeft = textDirection;
			rtf.Rtf = text;
            int lastAlignmentIndex = checked(alignments.Count - 1);
			for (int j = 0; j <= lastAlignmentIndex; j++)
			{
				lineStart = rtf.GetFirstCharIndexFromLine(j);
				rtf.SelectionStart = lineStart;
				if (j >= firstSelectedLine & j <= lastSelectedLine)
				{
					if (alignments[j] == HorizontalAlignment.Center)
					{
						rtf.SelectionAlignment = HorizontalAlignment.Center;
					}
					else
					{
						rtf.SelectionAlignment = ((textDirection == RightToLeft.Yes) ? HorizontalAlignment.Right : HorizontalAlignment.Left);
					}
				}
				else
				{
					rtf.SelectionAlignment = alignments[j];
				}
			}
			rtf.SelectionStart = selectionStart;
			rtf.SelectionLength = selectionLength;
		}

		/// <summary>
		/// Runs on the scratch box for each character. Types outside the filter list may get their
		/// font replaced by the default when the font name is not a key in the filter list,
		/// returning true on replacement. Images, hyperlinks and unknown content are deleted.
		/// Spoiled text is rebuilt by RepairSpoiledText and reported true whatever that returns.
		/// </summary>
		private static object RunClearUnsupoertedRTF(RichTextBox rtf, object fontFilterList, object defaultFont)
		{
			object result;
			if (rtf == null)
			{
				result = false;
			}
			else
			{
				RichTextConverter.RTFType rTFType = (RichTextConverter.RTFType)RichTextConverter.RunRTFTypeQuery(rtf, null, null);
				int filterIndex = RichTextConverter.m_RTFTypeFilterList.IndexOf(rTFType);
				if (filterIndex == -1)
				{
					if (fontFilterList != null && rtf.SelectionFont != null && defaultFont != null && ((SortedList<string, FontFamily>)fontFilterList).Count > 0)
					{
						bool replaceFont = false;
						bool needsLookup = true;
						// Tag caches the key index of the last font looked up. When the current
						// character's font name matches the key at that index, the lookup is
						// skipped and the font is kept.
						if (rtf.Tag != null && rtf.Tag is int)
						{
							if ((int)rtf.Tag >= 0 && ((SortedList<string, FontFamily>)fontFilterList).Keys[(int)rtf.Tag] == rtf.SelectionFont.Name)
							{
								needsLookup = false;
							}
						}
						if (needsLookup)
						{
							// IndexOfKey stores -1 for a missing name, which marks the font for
							// replacement and forces a fresh lookup on the next character.
							rtf.Tag = ((SortedList<string, FontFamily>)fontFilterList).IndexOfKey(rtf.SelectionFont.Name);
							if ((int)rtf.Tag < 0)
							{
								replaceFont = true;
							}
						}
						if (replaceFont)
						{
							FontEx fontEx = FontEx.CreateFont((FontFamily)defaultFont, rtf.SelectionFont.Size, rtf.SelectionFont.Style);
							if (fontEx != null)
							{
								rtf.SelectionFont = fontEx.Font;
								result = true;
								return result;
							}
							result = false;
							return result;
						}
					}
					result = false;
				}
				else if (rTFType == RichTextConverter.RTFType.image)
				{
					// Deleting shortens the text, so RunPropertyCommand re-checks the same
					// position instead of advancing.
					rtf.SelectedRtf = string.Empty;
					result = true;
				}
				else if (rTFType == RichTextConverter.RTFType.spoiledText)
				{
					RichTextConverter.RepairSpoiledText(rtf);
					result = true;
				}
				else
				{
					rtf.SelectedRtf = string.Empty;
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Raises the left and right indents to at least indent and never lowers them. It always
		/// returns null, so the change pass has no meaningful results.
		/// </summary>
		private static object RunFixRTFIndent(RichTextBox rtf, object indent, object UNUSED2)
		{
			if (rtf == null || indent == null)
			{
				return null;
			}
			if (rtf.SelectionIndent < (int)indent)
			{
				rtf.SelectionIndent = (int)indent;
			}
			if (rtf.SelectionRightIndent < (int)indent)
			{
				rtf.SelectionRightIndent = (int)indent;
			}
			return null;
		}

		/// <summary>
		/// Rebuilds a font from the selected RTF. The name comes from the font table: the text
		/// between the first "{" after "fonttbl" and the next "}", taken from its first space and
		/// trimmed. For example, "{\f0\fnil Arial;" yields "Arial". An unknown name makes the
		/// FontFamily constructor throw, which is caught, and the method returns false.
		/// </summary>
		private static bool RepairSpoiledText(RichTextBox rtf)
		{
			Font font = null;
			string text = rtf.SelectedRtf;
			checked
			{
				int index = text.IndexOf("fonttbl");
				if (index != -1)
				{
					index = text.IndexOf('{', index);
					if (index != -1)
					{
						int endIndex = text.IndexOf('}', index);
						if (endIndex != -1)
						{
							text = text.Substring(index, endIndex - index);
							index = text.IndexOf(' ');
							if (index != -1)
							{
								string fontName = text.Substring(index);
								fontName = fontName.Trim(new char[]
								{
									' ',
									':',
									';',
									'}'
								});
								FontFamily fontFamily = null;
								try
								{
									fontFamily = new FontFamily(fontName);
								}
								catch (Exception)
								{
								}
								if (fontFamily != null)
								{
									// RTF \fs values are half-points, hence the halving below. The
									// default 24 gives 12. "\fs20\" trims to "20" and gives 10,
									// and a failed parse or a non-positive value falls back to 24.
									float fontSize = 24f;
									index = rtf.SelectedRtf.LastIndexOf("\\fs");
									if (index != -1)
									{
										endIndex = rtf.SelectedRtf.IndexOf('\\', index + 1);
										if (endIndex != -1)
										{
											string expression = rtf.SelectedRtf.Substring(index, endIndex - index);
											expression = expression.Trim(new char[]
											{
												'f',
												's',
												' ',
												'\\'
											});
											if (!OsUtils.TryParse(expression, out fontSize))
											{
												fontSize = 24f;
											}
										}
									}
									if (fontSize <= 0f)
									{
										fontSize = 24f;
									}
									fontSize /= 2f;
									FontStyle fontStyle = FontStyle.Regular;
									FontStyle effects = FontStyle.Regular;
									// Bold, italic and underline are read only from the control
									// words followed directly by another backslash. Underline is
									// passed as an effect, not as a style.
									if (rtf.SelectedRtf.IndexOf("\\b\\") != -1)
									{
										fontStyle = FontStyle.Bold;
									}
									if (rtf.SelectedRtf.IndexOf("\\i\\") != -1)
									{
										fontStyle ^= FontStyle.Italic;
									}
									if (rtf.SelectedRtf.IndexOf("\\ul\\") != -1)
									{
										effects ^= FontStyle.Underline;
									}
									FontEx fontEx = FontEx.CreateFont(fontFamily, fontSize, fontStyle, effects);
									if (fontEx != null)
									{
										font = fontEx.Font;
									}
								}
							}
						}
					}
				}
				if (font != null)
				{
					rtf.SelectionFont = font;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// False removes every shadow word from the selected RTF. True first removes any existing
		/// shadow word through the recursive call so it is never doubled, then rereads the RTF. The
		/// word is inserted before the control word that follows the last "\highlight" (10 is that
		/// word's length), or else before the last "\pard\", or else before the last "\fs". When
		/// none is found nothing changes. The result is always null.
		/// </summary>
		private static object RunShadowChange(RichTextBox rtf, object state, object UNUSED)
		{
			string text = rtf.SelectedRtf;
			int selectionStart = rtf.SelectionStart;
			int selectionLength = rtf.SelectionLength;
			object result;
			if (string.IsNullOrEmpty(text))
			{
				result = null;
			}
			else if (state == null)
			{
				result = null;
			}
			else
			{
				checked
				{
					if (!(bool)state)
					{
						text = text.Replace(RichTextConverter.STR_SHADOW, string.Empty);
					}
					else
					{
						RichTextConverter.RunShadowChange(rtf, false, null);
						text = rtf.SelectedRtf;
						int insertAt = text.LastIndexOf("\\highlight");
						if (insertAt > -1)
						{
							insertAt += 10;
							insertAt = text.IndexOf('\\', insertAt);
						}
						if (insertAt == -1)
						{
							insertAt = text.LastIndexOf("\\pard\\");
							if (insertAt == -1)
							{
								insertAt = text.LastIndexOf("\\fs");
								if (insertAt == -1)
								{
									result = null;
									return result;
								}
							}
						}
						text = text.Insert(insertAt, RichTextConverter.STR_SHADOW);
					}
					rtf.SelectedRtf = text;
					rtf.SelectionStart = selectionStart;
					rtf.SelectionLength = selectionLength;
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a font with the same family and size and the adjusted style. If FontEx.CreateFont
		/// returns null, the character is left unchanged.
		/// </summary>
		private static object RunStyleChange(RichTextBox rtf, object style, object state)
		{
			if (rtf.SelectionFont != null)
			{
				FontEx fontEx = FontEx.CreateFont(rtf.SelectionFont.FontFamily, rtf.SelectionFont.Size, RichTextConverter.GetStyleChange(rtf.SelectionFont.Style, (FontStyle)style, (bool)state));
				if (fontEx != null)
				{
					rtf.SelectionFont = fontEx.Font;
				}
			}
			return null;
		}

		/// <summary>
		/// Only negative sizes are rejected. Characters without a readable font are skipped.
		/// </summary>
		private static object RunSizeChange(RichTextBox rtf, object size, object UNUSED)
		{
			object result;
			if ((float)size < 0f)
			{
				result = null;
			}
			else
			{
				if (rtf.SelectionFont != null)
				{
					rtf.SelectionFont = new Font(rtf.SelectionFont.FontFamily, (float)size, rtf.SelectionFont.Style);
				}
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Returns false for a null family or a character with no readable font. An empty box gets
		/// the font as both its default and selection font. Otherwise the font is applied and read
		/// back; if the family name did not take, the previous font is restored and false is
		/// returned. A null style keeps the character's own style.
		/// </summary>
		private static object RunFontFamilyChange(RichTextBox rtf, object family, object style)
		{
			object result;
			if (family == null)
			{
				result = false;
			}
			else
			{
				bool changed = false;
				if (rtf.SelectionFont != null)
				{
					FontStyle newStyle = rtf.SelectionFont.Style;
					if (style != null)
					{
						newStyle = (FontStyle)style;
					}
					FontEx fontEx = FontEx.CreateFont((FontFamily)family, rtf.SelectionFont.Size, newStyle);
					if (fontEx != null)
					{
						if (rtf.TextLength == 0)
						{
							rtf.Font = fontEx.Font;
							rtf.SelectionFont = fontEx.Font;
							changed = true;
						}
						else
						{
							Font selectionFont = rtf.SelectionFont;
							rtf.SelectionFont = fontEx.Font;
							if (rtf.SelectionFont != null && rtf.SelectionFont.FontFamily != null && rtf.SelectionFont.FontFamily.Name == ((FontFamily)family).Name)
							{
								changed = true;
							}
							if (!changed)
							{
								rtf.SelectionFont = selectionFont;
							}
						}
					}
					else
					{
						changed = false;
					}
				}
				result = changed;
			}
			return result;
		}

		/// <summary>
		/// Classifies one selection: an empty selection is none. When EnumEx.IsInside reports the
		/// Text flag, the result is text, or spoiledText if no font can be read. Anything else is
		/// cell when the RTF has "\cell", image when it has "{\pict" (cell is checked first),
		/// otherwise unknown.
		/// </summary>
		private static object RunRTFTypeQuery(RichTextBox rtf, object UNUSED1, object UNUSED2)
		{
			object result;
			if (rtf.SelectionType == RichTextBoxSelectionTypes.Empty)
			{
				result = RichTextConverter.RTFType.none;
			}
			else if (EnumEx.IsInside(rtf.SelectionType, RichTextBoxSelectionTypes.Text))
			{
				if (rtf.SelectionFont == null)
				{
					result = RichTextConverter.RTFType.spoiledText;
				}
				else
				{
					result = RichTextConverter.RTFType.text;
				}
			}
			else
			{
				RichTextConverter.RTFType rtftype = RichTextConverter.RTFType.unknown;
				checked
				{
					if (rtf.SelectedRtf.IndexOf("\\cell") != -1)
					{
						rtftype = RichTextConverter.RTFType.cell;
					}
					else if (rtf.SelectedRtf.IndexOf("{\\pict") != -1)
					{
						rtftype = RichTextConverter.RTFType.image;
					}
					result = rtftype;
				}
			}
			return result;
		}

		/// <summary>
		/// Null arguments count as passing. The result is false only when the left or right indent
		/// is below the minimum and EnumEx.IsInside does not report MultiChar for the selection
		/// type.
		/// </summary>
		private static object RunRTFIndentQuery(RichTextBox rtf, object indent, object UNUSED2)
		{
			object result;
			if (rtf == null || indent == null)
			{
				result = true;
			}
			else
			{
				if (rtf.SelectionIndent < (int)indent || rtf.SelectionRightIndent < (int)indent)
				{
					if (!EnumEx.IsInside(rtf.SelectionType, RichTextBoxSelectionTypes.MultiChar))
					{
						result = false;
						return result;
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Null results, from a missing box or a character without a readable font, are later
		/// dropped by ConvertList.
		/// </summary>
		private static object RunFontFamilyQuery(RichTextBox rtf, object UNUSED1, object UNUSED2)
		{
			object result;
			if (rtf == null)
			{
				result = null;
			}
			else if (rtf.SelectionFont == null)
			{
				result = null;
			}
			else
			{
				result = rtf.SelectionFont.FontFamily;
			}
			return result;
		}

		/// <summary>
		/// Returns the size in the font's own unit, or null when no font can be read.
		/// </summary>
		private static object RunFontSizeQuery(RichTextBox rtf, object UNUSED1, object UNUSED2)
		{
			object result;
			if (rtf == null)
			{
				result = null;
			}
			else if (rtf.SelectionFont == null)
			{
				result = null;
			}
			else
			{
				result = rtf.SelectionFont.Size;
			}
			return result;
		}

		/// <summary>
		/// Returns the full style flags of the selected character's font, or null when no font can
		/// be read.
		/// </summary>
		private static object RunFontStyleQuery(RichTextBox rtf, object UNUSED1, object UNUSED2)
		{
			object result;
			if (rtf == null)
			{
				result = null;
			}
			else if (rtf.SelectionFont == null)
			{
				result = null;
			}
			else
			{
				result = rtf.SelectionFont.Style;
			}
			return result;
		}

		/// <summary>
		/// For a completely empty box the full RTF is checked instead of the empty selection. When
		/// both words appear, "ltrpar" wins. Neither word gives Inherit.
		/// </summary>
		private static object RunRTLQuery(RichTextBox rtf, object UNUSED1, object UNUSED2)
		{
			RightToLeft rightToLeft = RightToLeft.Inherit;
			string text = rtf.SelectedRtf;
			checked
			{
				if (text.Length == 0 && rtf.SelectionLength == 0 && rtf.TextLength == 0)
				{
					text = rtf.Rtf;
				}
				if (text.IndexOf("ltrpar") != -1)
				{
					rightToLeft = RightToLeft.No;
				}
				else if (text.IndexOf("rtlpar") != -1)
				{
					rightToLeft = RightToLeft.Yes;
				}
				return rightToLeft;
			}
		}

		/// <summary>
		/// Probes client-area pixel positions from GetPositionFromCharIndex: the character itself,
		/// a temporary "X" after it, and the character again after a temporary "X" is placed before
		/// it. For the last character it also probes an "X" on an appended new line. Each probe
		/// removes its own insertion, so the text length returns to its start value and
		/// RunPropertyCommand advances normally. The returned Size holds the largest X and Y
		/// coordinates, not text extents.
		/// </summary>
		private static object RunTextSizeQuery(RichTextBox rtf, object UNUSED1, object UNUSED2)
		{
			int maxX = 0;
			int maxY = 0;
			checked
			{
				int selectionStart = rtf.SelectionStart;
				List<Point> positions = new List<Point>();
				positions.Add(rtf.GetPositionFromCharIndex(selectionStart));
				rtf.SelectionStart = selectionStart + 1;
				rtf.SelectionLength = 0;
				rtf.SelectedText = "X";
				positions.Add(rtf.GetPositionFromCharIndex(selectionStart + 1));
				rtf.SelectionStart = selectionStart + 1;
				rtf.SelectionLength = 1;
				rtf.SelectedText = string.Empty;
				rtf.SelectionStart = selectionStart;
				rtf.SelectionLength = 1;
				int previousStart = selectionStart - 1;
				if (previousStart < 0)
				{
					previousStart = 0;
				}
				// The X is inserted before the probed character, so that character moves to
				// selectionStart + 1, where its position is read. With selectionStart 0,
				// previousStart is also 0 and the result is the same.
				rtf.SelectionStart = previousStart;
				rtf.SelectionLength = 0;
				rtf.SelectedText = "X";
				positions.Add(rtf.GetPositionFromCharIndex(selectionStart + 1));
				rtf.SelectionStart = previousStart;
				rtf.SelectionLength = 1;
				rtf.SelectedText = string.Empty;
				rtf.SelectionStart = selectionStart;
				rtf.SelectionLength = 1;
				if (rtf.SelectionStart == rtf.TextLength - 1)
				{
					int textLength = rtf.TextLength;
					rtf.SelectionStart = rtf.TextLength;
					rtf.SelectionLength = 0;
					rtf.SelectedText = "\nX";
					positions.Add(rtf.GetPositionFromCharIndex(rtf.TextLength - 1));
					rtf.SelectionStart = textLength;
					rtf.SelectionLength = rtf.TextLength - textLength;
					rtf.SelectedText = string.Empty;
				}
				int count = positions.Count;
				int i = 0;
				while (i < count)
				{
					if (positions[i].X > maxX)
					{
						maxX = positions[i].X;
					}
					if (positions[i].Y > maxY)
					{
						maxY = positions[i].Y;
					}
					i++;
				}
				return new Size(maxX, maxY);
			}
		}

		/// <summary>
		/// Only boxed Color values other than Empty are applied. The back color goes through
		/// AppendBackColor, so a Transparent back color removes highlighting, while a Transparent
		/// text color is set as it is.
		/// </summary>
		private static object RunColorChange(RichTextBox rtf, object textColor, object backColor)
		{
			if (rtf == null)
			{
				return null;
			}
			if (textColor != null && textColor.GetType() == typeof(Color) && (Color)textColor != Color.Empty)
			{
				rtf.SelectionColor = (Color)textColor;
			}
			if (backColor != null && backColor.GetType() == typeof(Color) && (Color)backColor != Color.Empty)
			{
				RichTextConverter.AppendBackColor(rtf, (Color)backColor);
			}
			return null;
		}

		/// <summary>
		/// Only an exact HorizontalAlignment argument is applied; anything else is ignored with a
		/// null result.
		/// </summary>
		private static object RunAlignmentChange(RichTextBox rtf, object alignment, object UNUSED2)
		{
			object result;
			if (alignment == null)
			{
				result = null;
			}
			else if (alignment.GetType() != typeof(HorizontalAlignment))
			{
				result = null;
			}
			else
			{
				rtf.SelectionAlignment = (HorizontalAlignment)alignment;
				result = null;
			}
			return result;
		}

		/// <summary>
		/// The exact type check rejects subclasses of RichTextProperties. Alignment is applied
		/// before the colors.
		/// </summary>
		private static object RunPropertiesChange(RichTextBox rtf, object properties, object UNUSED2)
		{
			object result;
			if (properties == null)
			{
				result = null;
			}
			else if (properties.GetType() != typeof(RichTextProperties))
			{
				result = null;
			}
			else
			{
				RichTextProperties richTextProperties = (RichTextProperties)properties;
				RichTextConverter.RunAlignmentChange(rtf, richTextProperties.SelectionAlignment, null);
				RichTextConverter.RunColorChange(rtf, richTextProperties.SelectionColor, richTextProperties.SelectionBackColor);
				result = null;
			}
			return result;
		}

		private RichTextConverter()
		{
		}

		/// <summary>
		/// Selection of the source box recorded by SetRtf and GetRtf, restored and clamped after a
		/// write-back.
		/// </summary>
		private int m_OriginalSelectionStart = 0;

		private int m_OriginalSelectionLength = 0;

		/// <summary>
		/// Range that RunPropertyCommand walks in the scratch box: the whole text for global calls,
		/// otherwise the source selection.
		/// </summary>
		private int m_CurrentSelectionStart = 0;

		private int m_CurrentSelectionLength = 0;

		private MemoryStream m_MemoryBuffer = new MemoryStream();

		/// <summary>
		/// Created with each instance and disposed by CleanRtf, after which the instance cannot be
		/// used.
		/// </summary>
		private RichTextBox m_tester = new RichTextBox();

		/// <summary>
		/// Selection types that NeedsToCleanUnsuportedRTF treats as needing cleaning and
		/// RunClearUnsupoertedRTF deletes or repairs. It is shared by all instances.
		/// </summary>
		private static List<RichTextConverter.RTFType> m_RTFTypeFilterList = new List<RichTextConverter.RTFType>(new RichTextConverter.RTFType[]
		{
			RichTextConverter.RTFType.image,
			RichTextConverter.RTFType.hyperlink,
			RichTextConverter.RTFType.unknown,
			RichTextConverter.RTFType.spoiledText
		});

		/// <summary>
		/// One static lock shared by both clipboard methods, across all instances.
		/// </summary>
		private static object m_ClipLock = new object();

		/// <summary>
		/// Classification returned by RunRTFTypeQuery for one selected character and matched
		/// against the filter list.
		/// </summary>
		public enum RTFType
		{
			none,
			text,
			spoiledText,
			image,
			hyperlink,
			cell,
			unknown
		}

		/// <summary>
		/// Signature of each per-character command. param1 and param2 are passed unchanged to every
		/// call, and each return value, even null, is added to the result list.
		/// </summary>
		private delegate object PropertyCmd(RichTextBox rtf, object param1, object param2);
	}
}

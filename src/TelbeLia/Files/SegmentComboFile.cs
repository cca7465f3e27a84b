/*
 * Loads and saves lists of segment combos as KEY = value lines. Each combo has a customer number,
 * a name and ordered items holding output type, display text, template name, paper and copy count.
 * The format is positional: CUSTOMER_NUMBER starts a combo, OUTPUT_TYPE starts an item in the
 * current combo, and the other keys fill whichever combo or item was started last.
 * SaveCombosToFile writes the lines in that order so ReadCombosFromFile rebuilds the same nesting.
 */
#region Using directives

using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Text;

#endregion

namespace TelbeLia.Files {

    public class SegmentComboFile {

        public SegmentComboFile() {}

        /// <summary>
        /// Appends to the caller's list without clearing it, and combos added before a failure stay
        /// in it. A NAME line before any CUSTOMER_NUMBER, or an item key before any OUTPUT_TYPE,
        /// hits a null reference, which is caught and returns false.
        /// </summary>
        public bool ReadCombosFromFile(string fileName, ArrayList combos) {
            StreamReader MyReader = null;
            try {
              // textfile needs to read as UTF8,
              MyReader = new StreamReader(fileName);
              string LineText;

              TelbeLia.Objects.SegmentComboData    currentCombo  = null;
              TelbeLia.Objects.SegmentComboItemData currentItem  = null;

              while ((LineText = MyReader.ReadLine()) != null) {
                // skip blank lines
                if (LineText == "") continue;

                int pPos = LineText.IndexOf("=");
                if (pPos == -1) continue;

                string key   = LineText.Substring(0, pPos);
                string value = LineText.Substring(pPos+1, LineText.Length-pPos-1);

                value = value.Trim();
                key   = key.Trim();

                if (string.Compare(key, "CUSTOMER_NUMBER", false) == 0) {
                  currentCombo = new TelbeLia.Objects.SegmentComboData();
                  currentCombo.CustomerNumber = value;
                  combos.Add(currentCombo);
                }
                // This chain has no else tying it to the CUSTOMER_NUMBER test, so that line is
                // compared again here; it matches no key, so nothing more happens.
                if (string.Compare(key, "NAME", false) == 0)
                  currentCombo.Name = value;
                else if (string.Compare(key, "OUTPUT_TYPE", false) == 0) {
                  currentItem = new TelbeLia.Objects.SegmentComboItemData();
                  currentItem.PrintType = (TelbeLia.Objects.OutputTypes)Convert.ToInt32(value);
                  currentCombo.Items.Add(currentItem);
                }
                else if (string.Compare(key, "CM_DISPLAY", false) == 0)
                  currentItem.CmDisplay = value;
                else if (string.Compare(key, "TEMPLATE_NAME", false) == 0)
                  currentItem.TemplateName = value;
                else if (string.Compare(key, "PAPER", false) == 0)
                  currentItem.PaperSurface = (TelbeLia.Objects.PaperSurfaces)Convert.ToInt32(value);
                else if (string.Compare(key, "COPIES", false) == 0)
                  currentItem.Copies = Convert.ToInt32(value);
              }

              MyReader.Close();
            }
            catch(Exception err) {
              Debug.WriteLine(err.Message);
              if (MyReader != null) MyReader.Close();
              return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites the file in UTF-16 and ends each item block with a blank line, which the
        /// reader skips. Enums are written as integers so the reader's Convert.ToInt32 casts
        /// restore them.
        /// </summary>
        public static bool SaveCombosToFile(string fileName, ArrayList combos) {
            try {
              using (StreamWriter mySW = new StreamWriter(fileName, false, System.Text.Encoding.Unicode)) {

              for (int i = 0; i < combos.Count; i++) {
                TelbeLia.Objects.SegmentComboData combo = (TelbeLia.Objects.SegmentComboData)combos[i];
                mySW.WriteLine("CUSTOMER_NUMBER = " + combo.CustomerNumber);
                mySW.WriteLine("NAME = " + combo.Name);

                for (int j = 0; j < combo.Items.Count; j++) {
                  TelbeLia.Objects.SegmentComboItemData item = (TelbeLia.Objects.SegmentComboItemData)combo.Items[j];
                  mySW.WriteLine("OUTPUT_TYPE = " + (int)item.PrintType);
                  mySW.WriteLine("CM_DISPLAY = " + item.CmDisplay);
                  mySW.WriteLine("TEMPLATE_NAME = " + item.TemplateName);
                  mySW.WriteLine("PAPER = " + (int)item.PaperSurface);
                  mySW.WriteLine("COPIES = " + item.Copies);
                  mySW.WriteLine("");
                }
              }

              }
            }
            catch(Exception err) {
              Debug.WriteLine(err.Message);
              return false;
            }

            return true;
        }
    }
}

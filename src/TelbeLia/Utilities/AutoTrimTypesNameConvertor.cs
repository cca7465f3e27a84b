/*
 * Maps the three AutoTrimTypes values to display text and back. The texts come from
 * ApplicationTexts.Global on every property read, so ToString and Parse always use the same
 * current strings, and anything unrecognised falls back to Pad.
 */
using System;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    public class AutoTrimTypesNameConvertor
    {
        #region Public static ReadOnly vars

        public static string Pad => ApplicationTexts.Global.Text(140); // Pad
        public static string Cut => ApplicationTexts.Global.Text(141); // Cut
        public static string Leave => ApplicationTexts.Global.Text(142); // Leave

        #endregion

        #region Public static

        /// <summary>
        /// Convert AutoTrimTypes to string.
        /// </summary>
        /// <param name="type">AutoTrimTypes.</param>
        /// <returns>String</returns>
        public static string ToString(AutoTrimTypes type)
        {
            switch (type)
            {
                case AutoTrimTypes.Leave:
                    return Leave;

                case AutoTrimTypes.Cut:
                    return Cut;

                case AutoTrimTypes.Pad:
                    return Pad;

                // Any value other than the three named members is shown as the Pad text.
                default:
                    return Pad;
            }
        }

        /// <summary>
        /// Parse AutoTrimTypes.
        /// </summary>
        /// <param name="type">String</param>
        /// <returns>AutoTrimTypes</returns>
        public static AutoTrimTypes Parse(string type)
        {
            // The checks run Pad, Cut, Leave using exact, case-sensitive string equality. The
            // first match wins, and a string that matches none of them gives Pad.
            if (type == Pad) return AutoTrimTypes.Pad;
            else if (type == Cut) return AutoTrimTypes.Cut;
            else if (type == Leave) return AutoTrimTypes.Leave;
            return AutoTrimTypes.Pad;
        }

        #endregion
    }
}

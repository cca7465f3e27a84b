/*
 * Maps OutputTypes values to display text and back. Each text is read from ApplicationTexts.Global
 * by number on every property access. ToString returns and Parse compares against these same
 * properties, so the two directions agree for every value ToString has a case for.
 */
using System;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    public class OutputTypeNameConvertor
    {
        #region Public static ReadOnly vars

        public static string Pictures => ApplicationTexts.Global.Text(123); // Single
        public static string ContactSheet => ApplicationTexts.Global.Text(124); // Contact Sheet
        public static string Package => ApplicationTexts.Global.Text(120); // Package
        public static string Special => ApplicationTexts.Global.Text(121); // Special
        public static string Group => ApplicationTexts.Global.Text(125); // Group
        public static string Other => ApplicationTexts.Global.Text(126); // Other
        public static string IndexPage => ApplicationTexts.Global.Text(127); // Index Page
        public static string School => ApplicationTexts.Global.Text(128); // School
        public static string SchoolComposite => ApplicationTexts.Global.Text(129); // School Composite
        public static string ClassComposite => ApplicationTexts.Global.Text(130); // Class Composite
        public static string Album => ApplicationTexts.Global.Text(131); // Album
        public static string Combo => ApplicationTexts.Global.Text(122); // Combo
        #endregion

        #region Public static
        public static string ToString(OutputTypes outputType)
        {
            // Any enum value not listed below yields an empty string rather than a fallback text.
            switch (outputType)
            {
                case OutputTypes.Pictures:
                    return Pictures;
                case OutputTypes.ContactSheet:
                    return ContactSheet;
                case OutputTypes.Package:
                    return Package;
                case OutputTypes.Special:
                    return Special;
                case OutputTypes.Group:
                    return Group;
                case OutputTypes.Other:
                    return Other;
                case OutputTypes.School:
                    return School;
                case OutputTypes.SchoolComposite:
                    return SchoolComposite;
                case OutputTypes.ClassComposite:
                    return ClassComposite;
                case OutputTypes.Album:
                    return Album;
                case OutputTypes.Combo:
                    return Combo;
                default:
                    return string.Empty;
            }
        }

        public static OutputTypes Parse(string outputType)
        {
            // The checks run in the order listed using exact, case-sensitive equality, and the
            // first match wins. A string that matches none, including the empty string ToString
            // gives for unlisted values, parses as Pictures.
            if (outputType == Pictures) return OutputTypes.Pictures;
            else if (outputType == ContactSheet) return OutputTypes.ContactSheet;
            else if (outputType == Package) return OutputTypes.Package;
            else if (outputType == Special) return OutputTypes.Special;
            else if (outputType == Group) return OutputTypes.Group;
            else if (outputType == Other) return OutputTypes.Other;
            else if (outputType == School) return OutputTypes.School;
            else if (outputType == SchoolComposite) return OutputTypes.SchoolComposite;
            else if (outputType == ClassComposite) return OutputTypes.ClassComposite;
            else if (outputType == Album) return OutputTypes.Album;
            else if (outputType == Combo) return OutputTypes.Combo;
            // Because Pictures is also the fallback, the result alone cannot tell an unmatched
            // string apart from the Pictures text.
            return OutputTypes.Pictures;
        }
        #endregion
    }
}

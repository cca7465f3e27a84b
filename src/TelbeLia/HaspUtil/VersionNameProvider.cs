/*
 * Maps ProgramVersion values to fixed display names and descriptions, parses a name back to a
 * version, and gives a description for each ProgramModule. GetVersionName and ParseVersionName use
 * the same constants, so the three known versions round-trip. Every other version, Unknown
 * included, maps to "Unknown", which parses back to Unknown.
 */
using System;

namespace TelbeLia.HaspUtil
{
    /// <summary>
    /// Gets names/descriptions of programm versions
    /// </summary>
    public class VersionNameProvider
    {
        #region Constants

        private const string PROGRAM_VERSION_FULL = "Full";
        private const string PROGRAM_VERSION_LIGHT = "Light";
        private const string PROGRAM_VERSION_EXECUTION_STATION = "Execution station";
        private const string PROGRAM_VERSION_UNKNOWN = "Unknown";

        #endregion

        #region Methods

        //Gets version name
        public static string GetVersionName(ProgramVersion version)
        {
            // Any value outside the three named cases, including an undefined integer cast to
            // ProgramVersion, falls through to "Unknown".
            switch (version)
            {
                case ProgramVersion.Full: return PROGRAM_VERSION_FULL;
                case ProgramVersion.Light: return PROGRAM_VERSION_LIGHT;
                case ProgramVersion.ExecutionStation: return PROGRAM_VERSION_EXECUTION_STATION;
                default: return PROGRAM_VERSION_UNKNOWN;
            }  
        }

        //Gets version from name
        public static ProgramVersion ParseVersionName(string name)
        {
            // The comparison ignores case, so "light" and "LIGHT" both give Light. A null, empty
            // or unmatched name gives Unknown. Every branch below overwrites this initial value.
            ProgramVersion version = ProgramVersion.Unknown;
            if(String.Compare(PROGRAM_VERSION_FULL, name, true) == 0)
                version = ProgramVersion.Full;
            else if(String.Compare(PROGRAM_VERSION_LIGHT, name, true) == 0)
                version = ProgramVersion.Light;
            else if (String.Compare(PROGRAM_VERSION_EXECUTION_STATION, name, true) == 0)
                version = ProgramVersion.ExecutionStation;
            else
                version = ProgramVersion.Unknown;
            return version;
        }

        //Gets Description of version
        public static string GetVersionDesciption(ProgramVersion version)
        {
            // The default reuses the name constant, so an unknown version gets the same text as
            // its name and its description.
            switch (version)
            {
                case ProgramVersion.Full: return "Full configuration";
                case ProgramVersion.Light: return "Minimal configuration";
                case ProgramVersion.ExecutionStation: return "Execution station configuration";
                default: return PROGRAM_VERSION_UNKNOWN;
            }
        }

        //Gets description of module
        public static string GetProgramModuleDesciption(ProgramModule module)
        {
            // Unlisted modules get an empty string here, while the version methods return
            // "Unknown".
            switch (module)
            {
                case ProgramModule.GreenScreenModule: return "'Green screen' menu enabled (MPR500)";
                case ProgramModule.OrderMakerModule: return "'Load Order' menu enabled (MPR500)";
                case ProgramModule.MultipleMachinesModule: return "Allows having some machines (MPR500)";
                case ProgramModule.PackageModule: return "'New/Open packages' menus enabled (Template maker)";
                case ProgramModule.SpecialModule: return "'New/Open special photo' menus enabled (Template maker)";
                case ProgramModule.ServerModule: return "Server module of network edition";
                case ProgramModule.ClientModule: return "Client module of network edition";
                case ProgramModule.SegmentModule: return "Allows using segments (Order maker pro)";
                case ProgramModule.AlbumMakerModule: return "Allows using AlbumMaker";
                case ProgramModule.Customization: return "Allows using Customization";
                default: return string.Empty;
            }
        }

        #endregion
    }
}

/*
 * Wraps one Hasp key object and answers licence questions from it: whether the key is present and
 * in date, which program version it holds, its day and execution limits, and whether a given
 * program module is enabled. Most methods pass straight through to that object. HasModule reads
 * the version from the key on every call and uses it to choose the rule. Full grants a fixed set
 * of modules outright and reads the key's options for the rest, while the other versions read the
 * options for every module.
 */
using System;

namespace TelbeLia.HaspUtil
{
    public class HaspCntl
    {
        /// <summary>
        /// Created with the controller and never replaced, so every method below works on this same
        /// instance and on whatever state it keeps.
        /// </summary>
        private Hasp hasp = new Hasp();

        public bool Initialize()
        {
            return hasp.Initialize();
        }
        public bool Check()
        {
            // The date is checked only when the key is found; a missing key gives false without
            // reading any date.
            if (hasp.IsHasp())
                return hasp.CheckDate();

            return false;
        }
        public ProgramVersion GetProgramVersion()
        {
            return hasp.ReadVersion();
        }
        public bool TimeIsUnlimited()
        {
            return hasp.TimeIsUnlimited();
        }
        public int GetDays()
        {
            return hasp.GetDays();
        }
        public bool ExecutionIsUnlimited()
        {
            return hasp.ExecutionIsUnlimited();
        }
        public UInt16 GetExecution()
        {
            return hasp.GetExecution();
        }
        public bool HasModule(ProgramModule module, ref int customers)
        {
            bool hasModule = false;
            string options = string.Empty;
            // customers is written only by the album maker and order maker helpers, so in every
            // other case the caller's value comes back unchanged.
            switch (hasp.ReadVersion())
            {
                case ProgramVersion.Full:
                    // In the full version these five modules are granted without reading the
                    // options, so customers keeps the value it came in with.
                    if (module == ProgramModule.GreenScreenModule || module == ProgramModule.OrderMakerModule ||
                        module == ProgramModule.MultipleMachinesModule || module == ProgramModule.PackageModule ||
                        module == ProgramModule.SpecialModule)
                    {
                        hasModule = true;
                    }
                    else
                    {
                        // Every other module needs the options string from the key, and a failed
                        // read makes the answer false.
                        hasModule = hasp.ReadOptions(ref options);
                        if (hasModule)
                        {
                            if (module == ProgramModule.AlbumMakerModule)
                            {
                                hasModule = Hasp.HasAlbumMakerModule(options, ref customers);
                            }
                            else if (module == ProgramModule.OrderMakerModule)
                            {
                                hasModule = Hasp.HasOrderMakerModule(options, ref customers);
                            }
                            else
                            {
                                hasModule = Hasp.HasModule(options, module);
                            }
                        }
                    }
                    break;
                case ProgramVersion.Light:
                case ProgramVersion.ExecutionStation:
                    // Light and execution station grant nothing by default, so every module
                    // depends on the options stored on the key.
                    hasModule = hasp.ReadOptions(ref options);
                    if (hasModule)
                    {
                        if (module == ProgramModule.AlbumMakerModule)
                        {
                            hasModule = Hasp.HasAlbumMakerModule(options, ref customers);
                        }
                        else if (module == ProgramModule.OrderMakerModule)
                        {
                            hasModule = Hasp.HasOrderMakerModule(options, ref customers);
                        }
                        else
                        {
                            hasModule = Hasp.HasModule(options, module);
                        }
                    }
                    break;
                // Any version that no case matches also returns the initial false.
                case ProgramVersion.Unknown:
                    hasModule = false;
                    break;
            }
            return hasModule;
        }
        public bool HasModule(ProgramModule module)
        {
            // The -1 only fills the ref parameter; any count written back is discarded.
            int customers = -1;
            return HasModule(module, ref customers);
        }
    }
}

/*
 * Hands an order to a separate uploader program. SubmitOrder writes a small .ini file, named after
 * the order id and holding the order path, into a submit folder. It then repeatedly sets the named
 * event New_Order_In_Que, starting the given program if it is not found responding, and finally
 * waits for the submit folder to empty. The outcome comes back both as the return value and as
 * text in the static LastMessage. StartFTPUploader separately makes sure an uploader instance from
 * the application's startup folder is running.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Text;
using CrossPlatform;
using System.Security.Principal;
using System.Security.AccessControl;

namespace TelbeLia.Utilities
{
    public class FTPUploadOrderUtil
    {
        public static String UploaderApplicationName
        {
            get
            {
                return "AlbumFTPUploader";
            }
        }

        public static String WinUploaderApplicationFile
        {
            get { return UploaderApplicationName + ".exe"; }
        }

        public static String MacUploaderApplicationFile
        {
            get { return UploaderApplicationName + ".App"; }
        }

        public static String UploaderApplicationFile
        {
            // On Windows this is the .exe name; otherwise it is the .App name.
            get { return (OsUtils.IsWin) ? WinUploaderApplicationFile : MacUploaderApplicationFile; }
        }

        public static String UploaderApplicationFullPath
        {
            get { return System.IO.Path.Combine(OsUtils.ApplicationStartup, UploaderApplicationFile); }
        }

        /// <summary>
        /// Set by SubmitOrder on every return path except a successful submit with startProgram
        /// false, which leaves the previous message in place.
        /// </summary>
        public static String LastMessage = String.Empty;

        public static bool SubmitOrder(String orderId, String orderPath, String orderSubmitPath, String program)
        {
            return SubmitOrder(orderId, orderPath, orderSubmitPath, program, true);
        }

        public static bool SubmitOrder(String orderId, String orderPath, String orderSubmitPath, String program, bool startProgram)
        {
            //create order file in submit folder
            if (!CreateOrderFile(orderId, orderPath, orderSubmitPath))
            {
                LastMessage = "Cannot Create Order File . Please check that the drive is not in use";
                return false;
            }

            // With startProgram false, the order file is left for the uploader to find, and
            // nothing waits for it.
            if (!startProgram)
                return true;

            //Check that uploader is running 
            bool event_found = CheckEvent();
            // Makes up to 10 attempts, about 500 ms apart, to open and set the event, restarting
            // the program when it is not found responding. After the 10th failure the method still
            // goes on to the folder check.
            int cnt = 0;
            while (!event_found && cnt < 10)
            {
                if (!IsProgramResponding(program))
                {
                    //Start and try again
                    if (!StartProgram(program))
                    {
                        LastMessage = "Cannot start Uploader";
                        return false;
                    }
                }

                cnt++;
                event_found = CheckEvent();
                Thread.Sleep(500);
            }
            
            //Check that order file has been deleted. ( started processing of order )
            cnt = 0;
            // Waits at most 39 sleeps of 500 ms, about 19.5 seconds, for the submit folder to hold
            // no files at all; any file left there, not only this order's, counts as unprocessed.
            while (++cnt < 40 && Directory.GetFiles(orderSubmitPath).Length > 0)
                Thread.Sleep(500);

            //if still exists, than uploader has failed
            if (Directory.GetFiles(orderSubmitPath).Length > 0)
            {
                LastMessage = "Failed to Submit Order . The Uploader did not respond.";
                return false;
            }

            LastMessage = "Succesfuly Submited Order";
            return true;
        }

        private static bool CreateOrderFile(String orderId, String orderPath, String orderSubmitPath)
        {
            // The content is just orderPath in UTF-8, and an existing file with the same name is
            // overwritten.
            String file = System.IO.Path.Combine(orderSubmitPath, orderId) + ".ini";
            try
            {
                File.WriteAllText(file, orderPath, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Tracer.SetLastError(ex.ToString());
                return false;
            }

            return true;
        }

        private static bool CheckEvent()
        {
            System.Threading.EventWaitHandle event_new_order = null;
            try
            {
                // OpenExisting throws when no process has created the event, which is reported as
                // false; when the event is found, it is set once and the handle closed.
                event_new_order = System.Threading.EventWaitHandle.OpenExisting("New_Order_In_Que");
                event_new_order.Set();
                event_new_order.Close();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
            return true;
        }

        private static bool IsProgramResponding(string program)
        {
            System.Diagnostics.Process[] processes = null;

            try
            {
                processes = System.Diagnostics.Process.GetProcesses();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }

            if (processes == null)
                return false;

            Process processFound = null;
            int i = 0;
            while (i < processes.Length && processFound == null)
            {
                try
                {
                    // Matches the full main-module path, ignoring case. Processes whose module
                    // cannot be read throw and are skipped, and each non-matching Process object
                    // is closed during the scan.
                    String fname = processes[i].MainModule.FileName;
                    if (fname.ToLower() == program.ToLower())
                        processFound = processes[i];
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
                if (processes[i] != processFound)
                    processes[i].Close();
                i++;
            }

            if (processFound == null)
                return false;

            bool ret1 = false;
            try
            {
                ret1 = processFound.Responding;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                processFound.Close();
            }

            return ret1;
        }

        public static bool StartFTPUploader()
        {
            //Housekeeping check if uploader is running.
            Process[] processes = Process.GetProcessesByName(UploaderApplicationName);
            // Only the first process with the uploader's name is checked. A responding one means
            // nothing is started; a non-responding one is killed, ignoring errors, and a new
            // instance is started.
            if (processes != null)
            {
                if (processes.Length > 0)
                {
                    if (!processes[0].Responding)
                    {
                        //kill it.
                        try { processes[0].Kill(); }
                        catch (Exception ex)
                        {
                            string s = ex.Message;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return StartProgram(UploaderApplicationFullPath);
        }

        private static bool StartProgram(String program)
        {
            Process process;


            // program must contain OsUtils.DirSepChr; otherwise LastIndexOf returns -1 and
            // Substring throws outside the try.
            String folder = program.Substring(0, program.LastIndexOf(OsUtils.DirSepChr));

            ProcessStartInfo ps = new ProcessStartInfo();

            ps.FileName = program;
            
            try
            {
                process = Process.Start(ps);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }

            
            // Process.Start can return null when no new process is started, which counts as
            // failure here.
            if (process == null)
                return false;

            int cnt = 0;
            // Waits at most 9 sleeps of 500 ms for the new process to respond, then returns true
            // whether or not it did.
            while (!process.Responding && ++cnt < 10)
                Thread.Sleep(500);

            process.Close();
            return true;
        }
    }
}

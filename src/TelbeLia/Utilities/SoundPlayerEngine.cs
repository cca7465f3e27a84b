/*
 * Plays sound files through the Win32 PlaySound function in winmm.dll. SoundPlayerEngine keeps all
 * its state static: a pending-request list, the current player, the play-thread reference, an
 * is-playing flag and the last error. PlaySound validates a request, which plays and stops the
 * file once, and then queues it. SoundEngineThread takes the newest queued request and plays it
 * with flags chosen by its PlayType. SoundPlayerEx holds a resolved file path and a play type,
 * forwards calls to the engine, and copies the engine's LastError on failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Media;
using System.Threading;
using System.Windows.Forms;


namespace TelbeLia.Utilities
{
    public class SoundPlayerEngine
    {
        /// <summary>
        /// Each value mirrors the Win32 SND_* constant of the same name and is passed straight to
        /// PlaySound.
        /// </summary>
        [Flags]
        public enum SoundFlags : int
        {
            /* The sound is played using a synchronous alias.  */
            SND_SYNC = 0x0000,
            /* The sound is played using an asynchronous alias.  */
            SND_ASYNC = 0x0001,
            /* No default sound event is used.  If the sound cannot be found, the function returns silently,
               without playing the default sound.  */
            SND_NODEFAULT = 0x0002,
            /* The pszSound parameter points to a sound loaded in memory.  */
            SND_MEMORY = 0x0004,
            /* The sound plays repeatedly until PlaySound is called again with the pszSound parameter set to NULL.
               You must also specify the SND_ASYNC flag to indicate an asynchronous sound event.  */
            SND_LOOP = 0x0008,
            /* Return immediately if the sound is already playing.  */
            SND_NOSTOP = 0x0010,
            /* Stop playing all instances of the specified sound.  */
            SND_PURGE = 0x0040,
            /* Do not wait if the driver is busy; return immediately.  */
            SND_NOWAIT = 0x2000,
            /* The sound is an explicit alias (ex: Closed Down, Critical Battery, ...) */
            SND_ALIAS = 0x00010000,
            /* The sound event is an application-defined sound-event alias that is defined in
               the registry.  No error is returned if SND_ALIAS_ID is not found.  */
            SND_ALIAS_ID = 0x00110000,
            /* The sound is a file name */
            SND_FILENAME = 0x00020000,
            /*The sound is a resource identifier.  The hmod parameter must identify the instance of the
              module that contains the resource.  */
            SND_RESOURCE = 0x00040004
        }

        [DllImport("winmm.dll", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern bool PlaySound(string pszSound, IntPtr hMod, SoundFlags sf);

        /// <summary>
        /// Reports only whether the thread field is set, not whether that thread is alive.
        /// </summary>
        public static bool IsEngineRunning
        {
            get
            {
                return m_SoundPlayThread == null ? false : true;
            }
        }

        public static bool IsPlaying
        {
            get
            {
                return m_IsPlaying;
            }
        }
 
        /// <summary>
        /// Holds at most one pending request, because PlaySound clears the list before adding.
        /// Access is synchronised by locking the list itself.
        /// </summary>
        private static List<SoundPlayerEx> m_PlayList = new List<SoundPlayerEx>();
        private static SoundPlayerEx m_CurrentPlayer = null;
        private static Thread m_SoundPlayThread = null;
        /// <summary>
        /// Set true while a request is handed to PlaySound, and stays true afterwards only for a
        /// successfully started Loop sound. A SingleFull sound plays synchronously, so the flag
        /// stays true for the whole blocking call.
        /// </summary>
        private static bool m_IsPlaying = false;

        public static string LastError
        {
            get
            {
                return m_LastError;
            }
        }
        private static string m_LastError = string.Empty;

        public static bool PlaySound(string FileName)
        {
            return PlaySound(FileName, SoundPlayerEx.PlayType.Single);
        }

        /// <summary>
        /// A null from Create means the file was not found as given or relative to the current
        /// directory.
        /// </summary>
        public static bool PlaySound(string FileName, SoundPlayerEx.PlayType PlayType)
        {
            SoundPlayerEx soundPlayer = SoundPlayerEx.Create(FileName , PlayType);
            if (soundPlayer == null)
            {
                m_LastError = "Cannot find sound file " + FileName;
                return false;
            }
            return PlaySound(soundPlayer);

        }

        /// <summary>
        /// Validation runs first; a valid request then replaces whatever was still pending, so only
        /// the latest request gets played.
        /// </summary>
        public static bool PlaySound(SoundPlayerEx soundPlayer)
        {
            if (soundPlayer == null)
            {
                m_LastError = "Error , sound object is null";
                return false;
            }
            if (!ValidataSound(soundPlayer))
            {
                // last error wad determined in the validate sound
                return false;
            }
            lock (m_PlayList)
            {
                m_PlayList.Clear();
                m_PlayList.Add(soundPlayer);
            }
            return true;
        }

        /// <summary>
        /// Skips validation, the play list and the engine thread, and plays the file asynchronously
        /// at once.
        /// </summary>
        public static bool PlaySoundIndependent(SoundPlayerEx soundPlayer)
        {
            if (soundPlayer == null)
            {
                m_LastError = "Error , sound object is null";
                return false;
            }
            return SendSoundMessage(soundPlayer.SoundLocation , SoundFlags.SND_ASYNC);
        }

 
        /// <summary>
        /// Fails when the engine is not running, or while a SingleFull sound is playing. Otherwise
        /// the file is actually played asynchronously to prove it can be played. Low priority adds
        /// SND_NOSTOP, so such a request fails while another sound is playing. A successful test
        /// play is stopped at once with an empty memory-sound request.
        /// </summary>
        private static bool ValidataSound(SoundPlayerEx soundPlayer)
        {
            bool retVal = false;
            if (!IsEngineRunning)
            {
                m_LastError = "Cannot play " + soundPlayer.SoundLocation + " , SoundPlayerEngine is not running";
                return false;
            }
            if (m_CurrentPlayer != null)
				if (m_CurrentPlayer.SoundPlayType == SoundPlayerEx.PlayType.SingleFull)
					if (IsPlaying)
					{
                        m_LastError = "Cannot play " + soundPlayer.SoundLocation + " . A SingleFull sound is currently playing";
						return false;
					}
			SoundFlags flags = SoundFlags.SND_ASYNC | SoundFlags.SND_NOWAIT | SoundFlags.SND_FILENAME;
			if (soundPlayer.SoundPlayType == SoundPlayerEx.PlayType.SingleLowPriority)
				flags |= SoundFlags.SND_NOSTOP;
			retVal = SendSoundMessage(soundPlayer.SoundLocation , flags);
            if (retVal)
                SendSoundMessage("", SoundFlags.SND_ASYNC | SoundFlags.SND_NODEFAULT | SoundFlags.SND_MEMORY  );
            return retVal;
        }

        /// <summary>
        /// A false return sets a "not found or locked" message. An exception from the interop call
        /// records the Win32 error code when it is non-zero.
        /// </summary>
        private static bool SendSoundMessage(string FileName, SoundFlags flags)
        {
            int lastError = 0;
            bool retVal = true;
            try
            {
                retVal = PlaySound(FileName, IntPtr.Zero, flags);
                if (!retVal)
                {
                    m_LastError = "Unable to find specified sound file or file is locked :\n\r" + FileName;
                }
            }
            catch
            {
                lastError = Marshal.GetLastWin32Error();
                retVal = false;
                m_LastError = "Error : " + FileName;
				if (lastError != 0) 
				{
					m_LastError = "Error " + lastError.ToString() + " : " + FileName;
				}

            }
            return retVal;
        }

        public static bool StopSound(SoundPlayerEx soundPlayer)
        {
            return StopSound(soundPlayer.SoundLocation);
        }

        /// <summary>
        /// An empty name stops whatever is current; any other name stops sound only when it matches
        /// the current player's location. With no current player nothing is stopped and false is
        /// returned.
        /// </summary>
        public static bool StopSound(string FileName)
        {
            if (m_CurrentPlayer == null)
                return false;
            if (FileName == string.Empty | FileName == m_CurrentPlayer.SoundLocation)
                return ClearSounds();
            return false;
        }

        /// <summary>
        /// SND_PURGE with an empty memory sound stops any sound PlaySound is playing.
        /// </summary>
        public static bool ClearSounds()
        {
            return SendSoundMessage(string.Empty, SoundFlags.SND_ASYNC | SoundFlags.SND_NODEFAULT | SoundFlags.SND_MEMORY | SoundFlags.SND_PURGE);
        }

        /// <summary>
        /// Loops forever and takes the newest pending request, clearing the list. Every play uses
        /// NODEFAULT, PURGE, NOWAIT and FILENAME. Single adds ASYNC, SingleLowPriority adds ASYNC
        /// and NOSTOP, and Loop adds ASYNC and LOOP. SingleFull adds nothing, so it is synchronous
        /// and this thread blocks until the sound ends.
        /// </summary>
        public static void SoundEngineThread()
        {
            while (true)
            {
                SoundPlayerEx playItem = null;
                lock (m_PlayList)
                {
                    if (m_PlayList.Count != 0)
                    {
                        playItem = m_PlayList[m_PlayList.Count - 1];
                        m_PlayList.Clear();
                    }
                }
                if (playItem != null)
                {
                    SoundFlags flags = SoundFlags.SND_NODEFAULT | SoundFlags.SND_PURGE | SoundFlags.SND_NOWAIT | SoundFlags.SND_FILENAME;
                    m_CurrentPlayer = playItem;
                    bool setIsPlaying = false;
                    if (m_CurrentPlayer.SoundPlayType == SoundPlayerEx.PlayType.Single)
                    {
                        flags |= SoundFlags.SND_ASYNC;
                        setIsPlaying = false;
                    }
                    else
						if (m_CurrentPlayer.SoundPlayType == SoundPlayerEx.PlayType.SingleLowPriority)
						{
							flags |= SoundFlags.SND_ASYNC | SoundFlags.SND_NOSTOP;
							setIsPlaying = false;
						}
						else
							if (m_CurrentPlayer.SoundPlayType == SoundPlayerEx.PlayType.SingleFull)
							{
								flags |= 0;
								setIsPlaying = false;
							}
							else
								if (m_CurrentPlayer.SoundPlayType == SoundPlayerEx.PlayType.Loop)
								{
									flags |= SoundFlags.SND_ASYNC | SoundFlags.SND_LOOP;
									setIsPlaying = true;
								}
                    // Setting the flag before the call makes ValidataSound reject new requests
                    // while a SingleFull sound blocks here.
                    m_IsPlaying = true;
                    bool playOK = SendSoundMessage(playItem.SoundLocation, flags);
                    if (!playOK)
                        m_IsPlaying = false;
                    else
                        m_IsPlaying = setIsPlaying;
                }
            }
        }
        public static void StartSoundEngine()
        {
        }

        /// <summary>
        /// Stops sound, aborts the thread if it is alive, clears the reference and stops sound
        /// again. Any exception from the abort, such as on runtimes that do not support
        /// Thread.Abort, is swallowed, and the field is still cleared.
        /// </summary>
        public static void StopSoundEngine()
        {
            ClearSounds();
            if (m_SoundPlayThread != null)
            {
                try
                {
					lock(m_SoundPlayThread)
					{
						if (m_SoundPlayThread.IsAlive)
						{
							m_SoundPlayThread.Abort();
						}
					}
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                }
                m_SoundPlayThread = null;
                ClearSounds();
            }

        }
    }

    /// <summary>
    /// The private constructor means instances come only from Create, which requires the file to
    /// exist.
    /// </summary>
    public class SoundPlayerEx
    {
        private string m_SoundLocation = string.Empty;
        public string SoundLocation
        {
            get
            {
                return m_SoundLocation;
            }
        }

        private PlayType m_PlayType = PlayType.Single;
        public PlayType SoundPlayType
        {
            get
            {
                return m_PlayType;
            }
            set
            {
                m_PlayType = value;
            }
        }

        /// <summary>
        /// SingleLowPriority is the first member, so default(PlayType) is SingleLowPriority, even
        /// though new instances start as Single.
        /// </summary>
        public enum PlayType
        {
			SingleLowPriority,
			Single,
			SingleFull,
            Loop
        }

        private string m_LastError = string.Empty;

        private SoundPlayerEx()
        {
        }

        public static SoundPlayerEx Create(string FileName)
        {
            return Create(FileName, PlayType.Single);
        }

        /// <summary>
        /// An empty name returns null. A name not found as given is retried under
        /// CrossPlatform.OsUtils.CurrentDirectory, with directory separators trimmed from its
        /// directory part. Example: a missing "/sounds/beep.wav" is retried as
        /// current-dir/sounds/beep.wav. Any exception during this resolution also yields null.
        /// </summary>
        public static SoundPlayerEx Create(string FileName , PlayType SoundPlayType)
        {
            if (FileName == string.Empty)
                return null;
            bool fileExists = false;
            try
            {
                fileExists = System.IO.File.Exists(FileName);
                if (!fileExists)
                {
                    // maybe it's a relative path
                    string currentDir = CrossPlatform.OsUtils.CurrentDirectory;
                    string maybeDir = System.IO.Path.Combine(currentDir, System.IO.Path.GetDirectoryName(FileName).Trim(CrossPlatform.OsUtils.DirSepChr));
                    string maybeFile = System.IO.Path.GetFileName(FileName);
                    FileName = System.IO.Path.Combine(maybeDir, maybeFile);
                    fileExists = System.IO.File.Exists(FileName);
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                fileExists = false;
            }
            if (!fileExists)
                return null;
            return new SoundPlayerEx() { m_PlayType = SoundPlayType, m_SoundLocation = FileName };
        }

        public string LastError
        {
            get
            {
                return m_LastError;
            }
        }

        /// <summary>
        /// Failures copy the engine's static LastError, so the text reflects the engine's most
        /// recent failure.
        /// </summary>
        public bool PlayIndependent()
        {
            bool retVal = SoundPlayerEngine.PlaySoundIndependent(this);
            if (!retVal)
                m_LastError = SoundPlayerEngine.LastError;
            return retVal;
        }
        public bool Play()
        {
            bool retVal = SoundPlayerEngine.PlaySound(this);
            if (!retVal)
                m_LastError = SoundPlayerEngine.LastError;
            return retVal;
        }

        public bool Stop()
        {
            bool retVal = SoundPlayerEngine.StopSound(this);
            if (!retVal)
                m_LastError = SoundPlayerEngine.LastError;
            return retVal;
        }
    }
}

/*
 * Creates and plays System.Media.SoundPlayer instances, catching exceptions and returning null or
 * false instead of throwing. Stream-based players are built on the stream from
 * StreamUtil.CreateIndependentStream rather than the caller's stream. CloneSound rebuilds a player
 * from whichever source the original has.
 */
using System;
using System.Media;
using System.IO;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
    public class SoundUtil
    {
        /// <summary>
        /// A null stream, or any exception while copying the stream or constructing the player,
        /// gives null.
        /// </summary>
        public static SoundPlayer CreateSoundPlayer(MemoryStream stream)
        {
            SoundPlayer player = null;
            if (stream != null)
            {
                try
                {
                    MemoryStream independentStream = StreamUtil.CreateIndependentStream(stream);
                    player = new SoundPlayer(independentStream);
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    player = null;
                }
            }
            else
            {
                player = null;
            }
            return player;
        }

        /// <summary>
        /// An empty name gives null. The SoundPlayer constructor does not load the file, so a
        /// missing file is only detected when the sound is played.
        /// </summary>
        public static SoundPlayer CreateSoundPlayer(string FileName)
        {
            SoundPlayer player = null;
            if (FileName != string.Empty)
            {
                try
                {
                    player = new SoundPlayer(FileName);
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    player = null;
                }
            }
            else
            {
                player = null;
            }
            return player;
        }

        /// <summary>
        /// Play loads the file if needed, so a missing or unreadable file surfaces here as an
        /// exception and the method returns false.
        /// </summary>
        public static bool SafePlaySound(SoundPlayer sound)
        {
            if (sound == null)
                return false;
            try
            {
                sound.Play();
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The stream source is preferred, and it must be a MemoryStream for the cast. Otherwise
        /// the location is used, and an empty location gives null through CreateSoundPlayer.
        /// </summary>
        public static SoundPlayer CloneSound(SoundPlayer sound)
        {
            if (sound == null)
                return null;
            SoundPlayer newSound = null;
            if (sound.Stream != null)
            {
                newSound = SoundUtil.CreateSoundPlayer((MemoryStream)sound.Stream);
            }
            else if (sound.SoundLocation != null)
                {
                    newSound = SoundUtil.CreateSoundPlayer(sound.SoundLocation);
                }
            return newSound;
        }
    }
}

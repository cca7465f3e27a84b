/*
 * Frame-specific access layer over DBTemplateSingle. The constructor fixes the template type to
 * Frame, and each read, create, update and remove method forwards to the matching base template
 * call. Only LinkedToFile runs its own query.
 */
using System.Collections;
using System.Data.Odbc;

using TelbeLia.Objects;

namespace TelbeLia.Database
{
    /// <summary>
    /// Summary description for DBFrame.
    /// </summary>
    public class DBFrame : DBTemplateSingle
    {
        public DBFrame(OdbcConnection MyConnection)
            : base(MyConnection, TemplateSingleTypes.Frame)
        {
        }

        public long ReadFrameID(string name)
        {
            return ReadTemplateID(name);
        }

        public bool ReadFrame(FrameData frame)
        {
            return ReadTemplate(frame);
        }

        public void ReadFrames(ArrayList frames)
        {
            ReadTemplates(frames);
        }

        public long NewFrame(FrameData frame)
        {
            return NewTemplate(frame);
        }

        public bool UpdateFrame(FrameData frame)
        {
            return UpdateTemplate(frame);
        }

        public void RemoveFrame(long frameId)
        {
            RemoveTemplate(frameId);
        }

        /// <summary>
        /// Hides the base LinkedToFile. A frame counts as linked when any file_correct row of
        /// correct_type 14 has a correct_param containing the escaped name as a substring. For
        /// example, frame "A1" also matches a param holding "A12".
        /// </summary>
        public new bool LinkedToFile(string frameName)
        {
            string cmd = string.Format("select * from file_correct where correct_type = 14 and correct_param like N'%{0}%'", ProtectWordForDB(frameName));
            return LinkedToObject(cmd);
        }
    }
}

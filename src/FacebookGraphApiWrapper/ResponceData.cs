/*
 * Wraps a JSON response in Data with an optional SubData. The response counts as valid whenever
 * Data is set, whatever SubData holds. GetValue returns one field as text and returns null when
 * Data is null or lacks the key, writing an error log entry in both cases.
 */
using Facebook;

namespace FacebookGraphApiWrapper
{
    public class ResponceData
    {
        private JsonObject m_Data = null;

        public JsonObject Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value;
            }
        }

        private JsonObject m_SubData = null;
        public JsonObject SubData
        {
            get
            {
                return m_SubData;
            }
            set
            {
                m_SubData = value;
            }
        }

        public bool ResponceIsValid
        {
            get
            {
                return m_Data != null;
            }
        }

        public ResponceData()
        {
        }

        public string GetValue(string key)
        {
            if (m_Data == null)
            {
                TelbeLia.Files.LogWriter.WriteLog("Error", "Facebook:\r\nData is null while requesting key '" + key + "'", 1);
                return null;
            }
            if (!m_Data.ContainsKey(key))
            {
                TelbeLia.Files.LogWriter.WriteLog("Error", "Facebook:\r\nRequested data does not contain key '" + key + "'", 1);
                return null;
            }
            // Non-string values come back as their ToString text, for example a number 42 as "42".
            return m_Data[key].ToString();
        }
    }
}

/*
 * Key paired with a list of strings, shaped for XmlSerializer; the parameterless constructor
 * starts with an empty key and an empty list rather than nulls.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.OrderingAddedFeatures
{
    public class PairOfStringListOfString
    {
        string _Key;
        [XmlElement]
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        List<string> _Value;
        [XmlElement]
        public List<string> Value
        {
            get { return _Value; }
            set { _Value = value; }
        }


        public PairOfStringListOfString()
        {
            Key = string.Empty;
            Value = new List<string>();
        }
        /// <summary>
        /// Stores the given list itself, not a copy, so later changes by the caller show here; null
        /// is accepted as is.
        /// </summary>
        public PairOfStringListOfString(string key, List<string> value)
        {
            Key = key;
            Value = value;
        }
    }
}

/*
 * Hands out names that are unique within one instance by appending "(n)" to repeats, and records
 * each issued name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FacebookGraphApiWrapper
{
    public class UniqueNamingUtil
    {
        private SortedDictionary<string, int> m_NamesCheckDict = new SortedDictionary<string, int>();

        public SortedDictionary<string, int> NamesCheckDict { get { return m_NamesCheckDict; } }

        public string AddName(string name)
        {
            string uniqueName = name;
            int foundCounter = 1;

            while (m_NamesCheckDict.ContainsKey(uniqueName))
            {
                // Example: adding "Photo" three times gives "Photo", "Photo(1)", "Photo(2)". If
                // "Photo(1)" was added directly earlier, the second "Photo" becomes "Photo(2)".
                uniqueName = name + "(" + foundCounter + ")";
                foundCounter++;
            }

            // The stored value is the name's insertion order.
            m_NamesCheckDict.Add(uniqueName, m_NamesCheckDict.Count);
            return uniqueName;
        }
    }
}

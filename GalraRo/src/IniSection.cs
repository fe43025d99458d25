/*
 * Stores one section's keys and string values and writes them out as "key = value" text lines.
 * Reading a missing key gives an empty string instead of throwing.
 */
using System.Collections.Generic;
using System.Text;


namespace GalraRo
{
    internal class IniSection
    {
        Dictionary<string, string> _dict = new Dictionary<string, string>();

        #region Constructors

        
        public IniSection()
        {
           
        }
  
        #endregion

        #region Properties

        /// <summary>
        /// A missing key or a null value reads as "". Setting adds the key or overwrites its value.
        /// </summary>
        internal string this[string key]
        {
            get
            {
                string val = "";
                if (_dict.ContainsKey(key))
                    val = _dict[key];
                return (val == null) ? "" : val;
            }
            set
            {
                if (!_dict.ContainsKey(key))
                {
                    _dict.Add(key, value);
                }
                else
                {
                    _dict[key] = value;
                }
            }
        }

        /// <summary>
        /// Writes one "key = value" line per entry in the dictionary's enumeration order. A null
        /// value is written as empty text.
        /// </summary>
        internal string SectionLines
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                string sVal;
                foreach (string sKey in _dict.Keys)
                {
                    sVal = _dict[sKey];
                    sb.AppendFormat("{0} = {1}", sKey, sVal);
                    sb.AppendLine();
                }
                return sb.ToString();
            }
        }
        #endregion
    }
}

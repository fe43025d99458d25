/*
 * Loads and saves INI-style files of bracketed sections and key=value lines, always using code
 * page 1252. Read parses line by line into a dictionary of sections, creating each section through
 * the indexer, and Write emits each section header followed by that section's own text. Errors are
 * not thrown: Read returns whatever was parsed so far, Write returns false, and both leave the
 * exception in the shared static lastError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GalraRo
{
    class IniFile
    {

        /// <summary>
        /// Shared by all instances and overwritten by the last failing call. Read clears it first;
        /// Write does not clear it on success.
        /// </summary>
        internal static Exception lastError;

        /// <summary>
        /// Never returns null: a missing key, or one mapped to null, gets a new empty section
        /// stored under that key. So even a lookup adds the section, and Write will later emit it.
        /// </summary>
        internal IniSection this[string key]
        {
            get
            {
                IniSection _s = null;

                if (_dict.ContainsKey(key))
                {
                    _s = _dict[key];
                    if (_s == null)
                    {
                        _s = new IniSection();
                        _dict[key] = _s;
                    }
                }
                else
                {
                    _s = new IniSection();
                    _dict.Add(key, _s);
                }
                return _s;
            }
        }

        internal static IniFile Read(string sPathName)
        {
            lastError = null;
            IniFile ini = new IniFile();

            try
            {
                // Any exception, such as a missing file, ends up in the catch, so the caller gets
                // a partly filled or empty IniFile.
                using (StreamReader sr = new StreamReader(sPathName, Encoding.GetEncoding(0x4E4)))  // Windows 1252
                {
                    string s = String.Empty;
                    string section = String.Empty;


                    char[] sepSection = { '[', ']' };
                    char[] sepEqual = { '=' };

                    int line = 0;
                    while ((s = sr.ReadLine()) != null)		// ReadLine strips \r\n or just \n
                    {
                        line++;				
                        s = s.Trim();

                        // The line is already trimmed, so indented comments are skipped too.
                        if (s.Length > 0 && s[0] != ';')		// ignore comment lines
                        {
                            switch (s[0])
                            {
                                case '[':
                                    // setup section
                                    section = s.Trim(sepSection);
                                    IniSection _sec = ini[section];
                                    _sec = null;			//dummy statement to ensure the section exists
                                    break;

                                default:
                                    // Key lines that come before the first header have no section
                                    // and are ignored.
                                    if (!String.IsNullOrEmpty(section))
                                    {
                                        // The limit of 2 keeps later '=' signs in the value:
                                        // "a=b=c" gives key "a" and value "b=c". A line without
                                        // '=' yields one part and is skipped.
                                        string[] p = s.Split(sepEqual, 2);
                                        if (p != null && p.Length > 1)
                                        {
                                            if (!String.IsNullOrEmpty(p[0]))
                                            {
                                                string key = p[0].Trim();
                                                StringBuilder sb = new StringBuilder();
                                                for (int i = 1; i < p.Length; i++)
                                                {
                                                    sb.Append(p[i]);
                                                }
                                                // The value is trimmed before the comment is cut, so
                                                // "5 ; note" becomes "5 " and keeps the space.
                                                string val = KillComment(sb.ToString().Trim());
                                                ini[section][key] = val;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lastError = ex;
            }
            return ini;
        }
       
        internal static bool Write(IniFile ini, string sPathName)
        {
            return ini.Write(sPathName);
        }

        internal bool Write(string sPathName)
        {
            bool bSuccess = true;
            try
            {
                using (StreamWriter sw = new StreamWriter(sPathName, false, Encoding.GetEncoding(0x4E4)))
                {
                    // A blank separator is written only before the second and later headers.
                    bool first = false;
                    foreach (string key in _dict.Keys)
                    {
                        if (first)
                            sw.WriteLine("\n");

                        sw.WriteLine(String.Format("[{0}]", key));

                        IniSection _s = _dict[key];
                        if (_s != null)
                        {
                            // The section supplies its own text for its key lines; a null section
                            // gets only its header.
                            sw.Write(_s.SectionLines);
                        }

                        first = true;
                    }
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                lastError = ex;
            }
            return bSuccess;
        }

        /// <summary>
        /// Copies characters up to the first ';' that is outside quotes, and the quote characters
        /// stay in the result. A quote opened by ' is closed only by another ', so "x='a;b'; c"
        /// keeps "x='a;b'". Null or empty input returns an empty string.
        /// </summary>
        private static string KillComment(string str)
        {
            StringBuilder sb = new StringBuilder();
            if (!String.IsNullOrEmpty(str))
            {
                bool quoted = false;
                char quotechar = '\0';

                foreach(char c in str)
                {
                    if (c == '\'' || c == '"')
                    {
                        if (!quoted)
                        {
                            // begin of string
                            quoted = true;
                            quotechar = c;
                        }
                        else
                        {
                            if (c == quotechar)
                            {
                                // end of string
                                quoted = false;
                            }
                        }
                    }
                    else if (c == ';')
                    {
                        if (!quoted)
                            break;
                    }
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        // construction
        public IniFile()
        {
        }

        // data
        private Dictionary<string, IniSection> _dict = new Dictionary<string,IniSection>();

	}

 }

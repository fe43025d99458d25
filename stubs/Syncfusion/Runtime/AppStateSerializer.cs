// Stand-in for Syncfusion's application state serializer. The docking stand-in keeps a fixed
// layout, so the serializer only remembers where the layout file would be; the objects that a
// program stores by name (GetSingleton, SerializeObject) go to an XML file in the user's
// application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Syncfusion.Runtime.Serialization
{
    public class AppStateSerializer
    {
        public static SerializeMode Mode;
        public static string PersistencePath;
        public static bool AppendFileExtension = true;
        static AppStateSerializer s_Singleton;

        public static void InitializeSingleton(SerializeMode mode, string sPath)
        {
            Mode = mode;
            PersistencePath = sPath;
        }

        public static AppStateSerializer GetSingleton()
        {
            return s_Singleton ?? (s_Singleton = new AppStateSerializer());
        }

        string FileName
        {
            get
            {
                string sPath = PersistencePath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDomain.CurrentDomain.FriendlyName);
                return AppendFileExtension ? sPath + ".xml" : sPath;
            }
        }

        Dictionary<string, string> Load()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (File.Exists(FileName))
                foreach (XElement e in XDocument.Load(FileName).Root.Elements("Object"))
                    values[(string)e.Attribute("Name")] = e.Value;
            return values;
        }

        /// <summary>Stores a string under a name.</summary>
        public void SerializeObject(string sName, object obj)
        {
            Dictionary<string, string> values = Load();
            values[sName] = Convert.ToString(obj);
            XElement root = new XElement("AppState");
            foreach (KeyValuePair<string, string> v in values)
                root.Add(new XElement("Object", new XAttribute("Name", v.Key), v.Value));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
            new XDocument(root).Save(FileName);
        }

        /// <summary>The string stored under a name, or null.</summary>
        public object DeserializeObject(string sName)
        {
            string value;
            return Load().TryGetValue(sName, out value) ? value : null;
        }
    }
}

using System.IO;
using System.Text;

namespace GalraRo
{
    /// <summary>
    /// The text export that a save writes beside the project (same name, .txt): every device,
    /// its objects and their properties with values, one a line, readable without the program.
    /// </summary>
    internal class TextFile
    {
        private PCD3Config pcd3Config;

        internal TextFile(PCD3Config config)
        {
            pcd3Config = config;
        }

        internal void Export()
        {
            using (StreamWriter sw = new StreamWriter(Path.ChangeExtension(pcd3Config.sPrjFile, ".txt"), false, Encoding.GetEncoding(1252)))
            {
                foreach (PCD3Device dev in pcd3Config.DeviceList)
                {
                    sw.WriteLine("{0} {1} ({2}, {3})", dev.IsServer() ? "Device" : "Client device", dev.sName, dev.sType, dev.GetAddr());
                    WriteProperties(sw, dev.PropList, "    ");
                    foreach (PCD3Object obj in dev.ObjList)
                    {
                        sw.WriteLine("    Object {0} ({1}, {2})", obj.sName, obj.sType, obj.GetAddr());
                        WriteProperties(sw, obj.PropList, "        ");
                    }
                    sw.WriteLine();
                }
            }
        }

        private static void WriteProperties(StreamWriter sw, System.Collections.ArrayList props, string sIndent)
        {
            foreach (PCD3Property prop in props)
                if (prop.oValue.ToString() != "---")
                    sw.WriteLine("{0}{1} = {2}", sIndent, prop.sName, prop.oValue);
        }
    }
}

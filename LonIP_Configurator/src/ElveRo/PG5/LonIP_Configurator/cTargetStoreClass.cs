/*
 * Converts between the configurator's WinForms tree of functional profiles and the XML files that
 * hold them. StoreTargetProfile writes one profile file per top-level tree node. It pulls network
 * and configuration property type declarations from the files each entry points to.
 * StoreTargetNode writes a node description file that wraps content copied from two files under
 * the base folder's tmp directory. ReStoreTarget reads a node description file and calls
 * AddProfile2Tree for each referenced profile, which rebuilds the branch with the same Text and
 * Tag layouts the store path parses back. Errors are reported with a message box and by setting
 * MainDialogue.bIsInError.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using ElveRo.PG5.LonIP_Configurator;
using LonIP_Configurator;

namespace ElveRo.PG5.LonIP_Configurator
{
    /// <summary>
    /// The static fields below are shared by every instance, so store calls must not overlap. The
    /// tree layout it relies on has three levels. Top-level nodes are profiles with Tag
    /// 'file;id;key'. Their children are NV or CP entries whose Text starts with the entry id
    /// followed by ';'. Grandchildren are elements whose Text is 'name:map  ;scale text' and whose
    /// Tag is 'B=n;S=n'.
    /// </summary>
    public class cTargetStoreClass
    {
        #region Initialize Static Variables
        /// <summary>
        /// Writer for the file currently being produced by StoreTargetProfile or StoreTargetNode;
        /// it is reassigned for each file and closed at the end of that file or in the catch block.
        /// </summary>
        static XmlWriter xwXmlFile;
        /// <summary>
        /// Recreated for each profile in StoreTargetProfile as a document holding only an empty
        /// items root.
        /// </summary>
        static XmlDocument xdFPF;
        /// <summary>
        /// Collects the nvt type declarations for the profile being written, at most one per
        /// distinct first-attribute value; its children are copied into the file's items element
        /// after the fpt entry.
        /// </summary>
        static XmlDocument xdNVT;
        /// <summary>
        /// Collects the cpt type declarations for the profile being written, deduplicated and
        /// copied out in the same way as the nvt collection.
        /// </summary>
        static XmlDocument xdCPT;
        /// <summary>
        /// Recreated for each profile in StoreTargetProfile as a document holding only an empty
        /// items root.
        /// </summary>
        static XmlDocument xdENUMT;
        #endregion
        /// <summary>
        /// reconstructs the XML file from the selected profile
        /// </summary>
        public bool StoreTargetProfile(TreeView tV, string  sInitialDir, out string sFileCreated)
        {
            // Returns true after writing one file per top-level node. It returns false when the
            // directory helper fails or any step throws. sFileCreated ends as the path of the last
            // file opened.
            int iWriteCnt, iIndexCnt;
            int iNode, iEl, iList;
            string[] sInfo, sIdent, sData, sList, sElData;
            string sFileName = null;
            string sBaseDirname = null;
            string sTargetDir = null;
            string sSubDirname = null;
            string sSubUInitialDir = null;
            string sProfKey = null;
            string sPolled, sPcdScale, sLonScale;
            // Updated before each stage so the catch block can name the step that failed; it
            // starts with a generic text for failures before the first stage.
            string sErrorMessage = "Error creating Dialogue";

            sFileCreated = null;


            try
            {
                // When the helper returns false nothing is written and sFileCreated stays null. Of
                // its outputs, the first is written as the base element and used to find the type
                // files, and the third is the folder the profile files are written to.
                if (! clsDirHlpr.CheckAndCreateDirectories(sInitialDir,out sBaseDirname, out sSubUInitialDir, out sTargetDir, out sSubDirname))
                {
                    return false;
                }

                // The first file is named after the first top-level node's Text; later names are
                // set at the bottom of the loop from the next node. sSubDirname is overwritten so
                // both the file path and the rewritten node Tag point into the target folder.
                sFileName = tV.Nodes[0].Text + ".xml";
                sSubDirname = sTargetDir;

                for (iWriteCnt = 0; iWriteCnt < tV.Nodes.Count; iWriteCnt++)
                {
                    sErrorMessage = "Error creating " + Path.Combine(sSubDirname, sFileName) + " file";
                    // An existing file is not overwritten: the content goes to the same name with
                    // a .rpl extension, so Prof.xml becomes Prof.rpl. The node Tag and the ref
                    // href below still use the .xml name.
                    sFileCreated = Path.Combine(sSubDirname, sFileName);
                    if (File.Exists(sFileCreated))
                    {
                        sFileCreated = Path.ChangeExtension(sFileCreated, ".rpl");
                    }
                    xwXmlFile = XmlWriter.Create(sFileCreated);
                    sErrorMessage = "Error writing file header";
                    // The header and control block match StoreTargetNode's except for the root
                    // name and the second comment. The selector is always 4 and the folder is
                    // always Target.
                    xwXmlFile.WriteStartDocument();
                    xwXmlFile.WriteStartElement("ProfileDescriptionFile");
                    xwXmlFile.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                    xwXmlFile.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "http://tempuri.org/LonIP_config.xsd");
                    xwXmlFile.WriteAttributeString("xmlVersion", "0");
                    xwXmlFile.WriteComment("Configurator Version: " + MainDialogue.sConfiguratorVersion);
                    xwXmlFile.WriteComment("This version allows Visual Studio to check the Syntax with LonIP.xsd");
                    xwXmlFile.WriteComment("xmlns=http::/tempuri.org/LonIP_config.xsd xmlVersion=0 ");
                    xwXmlFile.WriteStartElement("ldrf");
                    xwXmlFile.WriteStartElement("control");
                    xwXmlFile.WriteStartElement("selector");
                    xwXmlFile.WriteValue("4");
                    xwXmlFile.WriteEndElement();
                    xwXmlFile.WriteStartElement("base");
                    // A rooted base path is written relative to sInitialDir through the helper; a
                    // relative one is written unchanged.
                    String changedDir = sBaseDirname.Trim();
                    if (Path.IsPathRooted(changedDir))
                    {
                        changedDir = clsDirHlpr.EvaluateRelativePath(sInitialDir, changedDir);
                    }
                    xwXmlFile.WriteValue(changedDir);
                    xwXmlFile.WriteEndElement();
                    xwXmlFile.WriteStartElement("folder");
                    xwXmlFile.WriteValue("Target");
                    xwXmlFile.WriteEndElement();
                    xwXmlFile.WriteEndElement();

                    xwXmlFile.WriteStartElement("items");
                    // The profile id is the top-level Text before the first ';'. The key is at
                    // index 2 of the Tag, in the 'file;id;key' form AddProfile2Tree sets. A null
                    // Tag converts to an empty string, so a Tag with fewer than three fields
                    // throws here and is reported through the catch block.
                    sIdent = tV.Nodes[iWriteCnt].Text.Split(';');
                    sData = Convert.ToString(tV.Nodes[iWriteCnt].Tag).Split(';');

                    // The type documents are rebuilt for every profile, so declarations collected
                    // for one file never reach the next one.
                    xdFPF = new XmlDocument();
                    XmlDeclaration xDec = xdFPF.CreateXmlDeclaration("1.0", "utf-8", null);
                    XmlElement xEle = xdFPF.CreateElement("items");
                    xdFPF.InsertBefore(xDec, xdFPF.DocumentElement);
                    xdFPF.AppendChild(xEle);
                    xdNVT = new XmlDocument();
                    xDec = xdNVT.CreateXmlDeclaration("1.0", "utf-8", null);
                    xEle = xdNVT.CreateElement("items");
                    xdNVT.InsertBefore(xDec, xdNVT.DocumentElement);
                    xdNVT.AppendChild(xEle);
                    xdCPT = new XmlDocument();
                    xDec = xdCPT.CreateXmlDeclaration("1.0", "utf-8", null);
                    xEle = xdCPT.CreateElement("items");
                    xdCPT.InsertBefore(xDec, xdCPT.DocumentElement);
                    xdCPT.AppendChild(xEle);
                    xdENUMT = new XmlDocument();
                    xDec = xdENUMT.CreateXmlDeclaration("1.0", "utf-8", null);
                    xEle = xdENUMT.CreateElement("items");
                    xdENUMT.InsertBefore(xDec, xdENUMT.DocumentElement);
                    xdENUMT.AppendChild(xEle);

                    sErrorMessage = " Error creating FPT entry";
                    xwXmlFile.WriteStartElement("fpt");
                    xwXmlFile.WriteAttributeString("id", sIdent[0]);
                    xwXmlFile.WriteAttributeString("key", sData[2]);
                    // Ids beginning with 'S' are written with std='yes', all others with std='no'.
                    if (sIdent[0].StartsWith("S"))
                    {
                        xwXmlFile.WriteAttributeString("std", "yes");
                    }
                    else
                    {
                        xwXmlFile.WriteAttributeString("std", "no");
                    }
                    xwXmlFile.WriteStartElement("icon_sel");
                    xwXmlFile.WriteValue(Convert.ToString(tV.Nodes[iWriteCnt].ImageIndex));
                    xwXmlFile.WriteEndElement();
                    // The Tag is rewritten before the children are read. The source file is
                    // replaced with the path of the file being written, and id and key are kept.
                    // Later saves and GetFileNameFromTag therefore see the new path.
                    tV.Nodes[iWriteCnt].Tag = Path.Combine(sSubDirname, sFileName) + ";" + sData[1] + ";" + sData[2];
                    // Kept as the fallback for the applies element of configuration properties
                    // whose Tag carries no 'ap=' field.
                    sProfKey = sData[2];
                    xwXmlFile.WriteStartElement("f-nvs");
                    iIndexCnt = 0;
                    // First pass over the children: only those whose Text starts with 'nv' become
                    // f-nv entries. The second pass below handles 'nc' entries, so the file lists
                    // all NVs before all CPs regardless of their order in the tree.
                    for (iNode = 0; iNode < tV.Nodes[iWriteCnt].Nodes.Count; iNode++)
                    {
                        sIdent = tV.Nodes[iWriteCnt].Nodes[iNode].Text.Split(';');
                        // NV Tags have the form 'href;type;member;pl=yes|no' set by
                        // AddProfile2Tree. Index 0 locates the type file, 1 names the type and 2
                        // the member.
                        sData = Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].Tag).Split(';');
                        sErrorMessage = " Error creating " + sIdent[0].Trim() + " entry";
                        if (sIdent[0].StartsWith("nv"))
                        {
                            xwXmlFile.WriteStartElement("f-nv");
                            xwXmlFile.WriteAttributeString("id", sIdent[0].Trim());
                            xwXmlFile.WriteStartElement("member");
                            xwXmlFile.WriteValue(sData[2].Trim());
                            xwXmlFile.WriteEndElement();
                            // The polled element is written only when a fourth field exists. Any
                            // value ending in 'yes', such as 'pl=yes', becomes yes, and anything
                            // else becomes no.
                            if (sData.Length > 3)
                            {
                                xwXmlFile.WriteStartElement("polled");
                                sPolled = sData[3].Trim();
                                if (sPolled.EndsWith("yes"))
                                {
                                    xwXmlFile.WriteString("yes");
                                }
                                else
                                {
                                    xwXmlFile.WriteString("no");
                                }
                                xwXmlFile.WriteEndElement();
                            }
                            xwXmlFile.WriteStartElement("ref");
                            // The href points into the Target folder at the file being written,
                            // not at the source path held in sData[0].
                            xwXmlFile.WriteAttributeString("href", "Target\\" + sFileName.Trim());
                            // The ref text is the type name from the Tag, which AddProfile2Tree
                            // reads back as the second Tag field.
                            xwXmlFile.WriteValue(sData[1].Trim());
                            xwXmlFile.WriteEndElement();
                            xwXmlFile.WriteStartElement("dir");
                            // Ids starting with 'nvo' give output; every other 'nv' id gives
                            // input.
                            if (sIdent[0].StartsWith("nvo"))
                            {
                                xwXmlFile.WriteValue("output");
                            }
                            else
                            {
                                xwXmlFile.WriteValue("input");
                            }
                            xwXmlFile.WriteEndElement();
                            xwXmlFile.WriteStartElement("icon_sel");
                            xwXmlFile.WriteValue(Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].ImageIndex));
                            xwXmlFile.WriteEndElement();
                            // Each grandchild becomes an element whose idx is its position under
                            // the NV, starting at 0, so reordering grandchildren changes the
                            // written indexes.
                            for (iEl = 0; iEl < tV.Nodes[iWriteCnt].Nodes[iNode].Nodes.Count; iEl++)
                            {
                                sList = tV.Nodes[iWriteCnt].Nodes[iNode].Nodes[iEl].Text.Split(';');
                                sElData = Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].Nodes[iEl].Tag).Split(';');
                                xwXmlFile.WriteStartElement("element");
                                xwXmlFile.WriteAttributeString("idx", Convert.ToString(iEl));
                                xwXmlFile.WriteStartElement("icon_sel");
                                xwXmlFile.WriteValue(Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].Nodes[iEl].ImageIndex));
                                xwXmlFile.WriteEndElement();
                                // A Text such as 'Level:F  ;scale text' was already cut at ';', so
                                // splitting at ':' gives the name and the PCD map. A Text without
                                // ':' makes sInfo[1] throw into the catch block.
                                sInfo = sList[0].Split(':');
                                xwXmlFile.WriteStartElement("name");
                                xwXmlFile.WriteValue(sInfo[0].Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteStartElement("PCD_map");
                                xwXmlFile.WriteValue(sInfo[1].Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteStartElement("PCD_scaling");
                                sPcdScale = null;
                                sLonScale = null;
                                // Scales come from the Tag fields 'S=' (PCD) and 'B=' (LON) in any
                                // order: with 'B=3;S=2' the PCD scale is '2' and the LON scale
                                // '3'. If a prefix appears twice, the later field wins.
                                for (iList = 0; iList < sElData.Length; iList++)
                                {
                                    if (sElData[iList].StartsWith("S="))
                                    {
                                        sPcdScale = sElData[iList].Remove(0, 2);
                                    }
                                    if (sElData[iList].StartsWith("B="))
                                    {
                                        sLonScale = sElData[iList].Remove(0, 2);
                                    }
                                }

                                // A PCD map of F forces the PCD scaling to 0, matching
                                // AddProfile2Tree, which zeroes it for NV elements when reading.
                                if ((sInfo[1].Trim() == "F") && (sPcdScale.Trim() != "0"))
                                {

                                    sPcdScale = "0";
                                }
                                // When no S= field was found and the map is not F, the scaling is
                                // written as 0; a missing B= field gets the same default below.
                                if (String.IsNullOrEmpty(sPcdScale))
                                {
                                    sPcdScale = "0";
                                }
                                xwXmlFile.WriteValue(sPcdScale.Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteStartElement("LON_scaling");
                                if (String.IsNullOrEmpty(sLonScale))
                                {
                                    sLonScale = "0";
                                }
                                xwXmlFile.WriteValue(sLonScale.Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteEndElement();
                            }
                            xwXmlFile.WriteEndElement();
                            iIndexCnt++;
                            XmlNode x1;

                            // A rooted path is taken as it is. Any other value is
                            // taken as relative to the base directory.
                            if (Path.IsPathRooted(sData[0].Trim()))
                            {
                                x1 = nsClassLib.clsXmlHlp.getTypeNode(sData[0].Trim(), "nvt", sData[1].Trim());
                            }
                            else
                            {
                                x1 = nsClassLib.clsXmlHlp.getTypeNode(sBaseDirname + "\\" + sData[0].Trim(), "nvt", sData[1].Trim());
                            }
                            // getTypeNode is asked for an nvt node carrying the entry's type name;
                            // a null result adds nothing. A node is added only if no collected nvt
                            // has the same first-attribute value, so a type shared by several NVs
                            // appears once per file.
                            if (x1 != null)
                            {
                                Boolean bAdd = false;
                                XmlNodeList n1 = xdNVT.SelectNodes("items/nvt");
                                for (int i = 0; i < n1.Count; i++)
                                {
                                    if (x1.Attributes[0].Value == n1[i].Attributes[0].Value)
                                    {
                                        bAdd = true;
                                        break;
                                    }
                                }
                                if (!bAdd)
                                {
                                    // ImportNode with deep=true is required because x1 belongs to
                                    // another document, and AppendChild rejects a node from a
                                    // different document.
                                    XmlNode x2 = xdNVT.ImportNode(x1, true);
                                    XmlNode xNvtNode = xdNVT.DocumentElement;
                                    xNvtNode.AppendChild(x2);
                                }
                            }
                             
                        }
                    }
                    xwXmlFile.WriteEndElement(); //f-nvs
                    xwXmlFile.WriteStartElement("f-cps");
                    iIndexCnt = 0;

                    // Second pass over the same children for configuration properties. The size,
                    // default, restriction and applies values are declared inside the loop, so
                    // nothing from one CP carries into the next.
                    for (iNode = 0; iNode < tV.Nodes[iWriteCnt].Nodes.Count; iNode++)
                    {
                        int iSize = 0;
                        String sScaledString = null;
                        String sDefaultString = null;
                        String sLengthString = null;

                        sIdent = tV.Nodes[iWriteCnt].Nodes[iNode].Text.Split(';');
                        // CP Tags have the form 'href;type;fl=...;ap=...;sz=...;dV=...' set by
                        // AddProfile2Tree. An absent element leaves an empty field between
                        // separators, so the keyed values are found by prefix below, not by
                        // position.
                        sData = Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].Tag).Split(';');
                        sErrorMessage = " Error creating " + sIdent[0].Trim() + " entry";
                        if (sIdent[0].StartsWith("nc"))
                        {
                            xwXmlFile.WriteStartElement("f-cp");
                            xwXmlFile.WriteAttributeString("id", sIdent[0].Trim());
                            xwXmlFile.WriteStartElement("member");
                            // CP Text is 'id;member,type', so the member is the part of the second
                            // field before the comma.
                            sInfo = sIdent[1].Split(',');
                            xwXmlFile.WriteValue(sInfo[0].Trim());
                            xwXmlFile.WriteEndElement();
                            xwXmlFile.WriteStartElement("ref");
                            xwXmlFile.WriteAttributeString("href", "Target\\" + sFileName.Trim());
                            xwXmlFile.WriteValue(sData[1].Trim());
                            xwXmlFile.WriteEndElement();

                            for (iList = 0; iList < sData.Length; iList++)
                            {
                                if (sData[iList] != null)
                                {
                                    if (sData[iList].StartsWith("ap="))
                                    {
                                        sScaledString = sData[iList].Remove(0, 3).Trim();
                                    }
                                    // sz= sets the size and, if no dV= was seen before it, a
                                    // default of one '00 ' per byte, which a later dV= replaces.
                                    // With 'sz=3' and no dV= field, the default element becomes
                                    // '00 00 00' after trimming. A non-numeric size makes
                                    // Convert.ToInt32 throw into the catch block.
                                    if (sData[iList].StartsWith("sz="))
                                    {
                                        iSize = Convert.ToInt32(sData[iList].Remove(0, 3));
                                        if (sDefaultString == null)
                                        {
                                            for (int i = 0; i < iSize; i++) sDefaultString += "00 ";
                                        }
                                    }
                                    if (sData[iList].StartsWith("dV="))
                                    {
                                        sDefaultString = sData[iList].Remove(0, 3);
                                    }
                                    if (sData[iList].StartsWith("fl="))
                                    {
                                        sLengthString = sData[iList].Remove(0, 3);
                                    }
                                }
                            }
                            // With no sz= field the size is written as 0 and, unless dV= is
                            // present, no default element appears.
                            xwXmlFile.WriteStartElement("size");
                            xwXmlFile.WriteValue(Convert.ToString(iSize));
                            xwXmlFile.WriteEndElement();
                            if (sDefaultString != null)
                            {
                                xwXmlFile.WriteStartElement("default");
                                xwXmlFile.WriteValue(sDefaultString.Trim());
                                xwXmlFile.WriteEndElement();
                            }
                            // The restrictions element is written only when an fl= field exists,
                            // carrying its text out trimmed.
                            if (sLengthString != null)
                            {
                                xwXmlFile.WriteStartElement("restrictions");
                                xwXmlFile.WriteValue(sLengthString.Trim());
                                xwXmlFile.WriteEndElement();
                            }

                            // Without an ap= field the key of the fpt entry is written instead.
                            xwXmlFile.WriteStartElement("applies");
                            if (sScaledString != null)
                            {
                                xwXmlFile.WriteValue(sScaledString.Trim());
                            }
                            else
                            {
                                xwXmlFile.WriteValue(sProfKey.Trim());
                            }
                            xwXmlFile.WriteEndElement();

                            xwXmlFile.WriteStartElement("scope");
                            // The scope is 0 for types whose name starts with S and 4 for all
                            // others.
                            if (sData[1].StartsWith("S"))
                            {
                                xwXmlFile.WriteValue("0");
                            }
                            else
                            {
                                xwXmlFile.WriteValue("4");
                            }
                            xwXmlFile.WriteEndElement();

                            xwXmlFile.WriteStartElement("icon_sel");
                            xwXmlFile.WriteValue(Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].ImageIndex));
                            xwXmlFile.WriteEndElement();
                            // The CP elements are written like the NV elements. The difference is
                            // that the S= and B= values go out as found, without the F override or
                            // the 0 defaults. Each element Tag is expected to hold both fields, as
                            // AddProfile2Tree always writes them.
                            for (iEl = 0; iEl < tV.Nodes[iWriteCnt].Nodes[iNode].Nodes.Count; iEl++)
                            {
                                sList = tV.Nodes[iWriteCnt].Nodes[iNode].Nodes[iEl].Text.Split(';');
                                sElData = Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].Nodes[iEl].Tag).Split(';');
                                xwXmlFile.WriteStartElement("element");
                                xwXmlFile.WriteAttributeString("idx", Convert.ToString(iEl));
                                xwXmlFile.WriteStartElement("icon_sel");
                                xwXmlFile.WriteValue(Convert.ToString(tV.Nodes[iWriteCnt].Nodes[iNode].Nodes[iEl].ImageIndex));
                                xwXmlFile.WriteEndElement();
                                sInfo = sList[0].Split(':');
                                xwXmlFile.WriteStartElement("name");
                                xwXmlFile.WriteValue(sInfo[0].Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteStartElement("PCD_map");
                                xwXmlFile.WriteValue(sInfo[1].Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteStartElement("PCD_scaling");
                                sPcdScale = null;
                                sLonScale = null;
                                for (iList = 0; iList < sElData.Length; iList++)
                                {
                                    if (sElData[iList].StartsWith("S="))
                                    {
                                        sPcdScale = sElData[iList].Remove(0, 2);
                                    }
                                    if (sElData[iList].StartsWith("B="))
                                    {
                                        sLonScale = sElData[iList].Remove(0, 2);
                                    }
                                }
                                xwXmlFile.WriteValue(sPcdScale.Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteStartElement("LON_scaling");
                                xwXmlFile.WriteValue(sLonScale.Trim());
                                xwXmlFile.WriteEndElement();
                                xwXmlFile.WriteEndElement();
                            }
                            xwXmlFile.WriteEndElement();
                            iIndexCnt++;
                            XmlNode x1;
                            if (Path.IsPathRooted(sData[0].Trim()))
                            {
                                x1 = nsClassLib.clsXmlHlp.getTypeNode(sData[0].Trim(), "cpt", sData[1].Trim());
                            }
                            else
                            {
                                x1 = nsClassLib.clsXmlHlp.getTypeNode(sBaseDirname + "\\" + sData[0].Trim(), "cpt", sData[1].Trim());
                            }
                            // Same deduplication as for nvt types: a cpt node is added once per
                            // distinct first-attribute value among those collected for this
                            // profile.
                            if (x1 != null)
                            {
                                Boolean bAdd = false;
                                XmlNodeList n1 = xdCPT.SelectNodes("items/cpt");
                                for (int i = 0; i < n1.Count; i++)
                                {
                                    if (x1.Attributes[0].Value == n1[i].Attributes[0].Value)
                                    {
                                        bAdd = true;
                                        break;
                                    }
                                }
                                if (!bAdd)
                                {
                                    XmlNode x2 = xdCPT.ImportNode(x1, true);
                                    XmlNode xNvtNode = xdCPT.DocumentElement;
                                    xNvtNode.AppendChild(x2);
                                }
                            }
                        }
                    }
                    // The fpt element is closed before the type declarations, so they sit beside
                    // it inside items.
                    xwXmlFile.WriteEndElement(); //f-cps
                    xwXmlFile.WriteEndElement(); //fpt
                    sErrorMessage = "Error creating NVT type declaration";
                    XmlNode xReqNode = xdNVT.SelectSingleNode("items");
                    // WriteContentTo writes the children of the collected items root, not the root
                    // itself, so the nvt and cpt nodes become direct children of the file's items
                    // element.
                    xReqNode.WriteContentTo(xwXmlFile);
                    sErrorMessage = "Error creating CPT type declaration";
                    xReqNode = xdCPT.SelectSingleNode("items");
                    xReqNode.WriteContentTo(xwXmlFile);
                    xwXmlFile.WriteEndElement(); //items
                    xwXmlFile.WriteEndElement(); //ldrf
                    xwXmlFile.WriteEndDocument();
                    xwXmlFile.Close();
                    // Prepares the name for the next top-level node; the loop body rebuilds the
                    // path and error text from it.
                    if (tV.Nodes.Count > iWriteCnt + 1)
                    {
                        sFileName = tV.Nodes[iWriteCnt + 1].Text + ".xml";
                    }
                }
            }
            catch (Exception)
            {
                // Shows the message of the last stage reached, flags the dialogue as in error, and
                // closes the writer so the partial file is released. Files finished in earlier
                // iterations stay on disk.
                MessageBox.Show(sErrorMessage, "File creation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MainDialogue.bIsInError = true;
                if (xwXmlFile != null)
                {
                    xwXmlFile.Close();
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the stored XML profile into a tree view object.
        /// </summary>
        public TreeView ReStoreTarget(TreeView tV, string sProjPath, string sFilePath, bool bBackup)
        {
            // Returns the same tree instance after adding one branch per profile referenced by the
            // node description file plus a final 'progid;progname' node. A missing file returns it
            // unchanged.
            string sErrorMessage = "Error reading XML file";
            XmlDocument xdFile;
            FileStream reader;
            StreamReader sreader;
            XmlNodeList xNlist;
            XmlNode xNptr;
            string sXmlFile = null;

            string pathString;
            // Without a project path the temporary folder is used as the target folder.
            if (sProjPath!=null)
            {
                pathString = Path.Combine(sProjPath, "LON\\Target");
            }
            else
            {
                pathString = Path.GetTempPath();
            }

            

            // A given, existing file is used directly. If its parent folder is not named Target,
            // every file beside it is first copied into the target folder, replacing same-named
            // files there. The copy runs outside the try block, so its exceptions reach the
            // caller.
            if ((!String.IsNullOrEmpty(sFilePath)) && (File.Exists(sFilePath)))
            {
                sXmlFile = sFilePath;
                String sFileName = sXmlFile;
                string[] sTokens = sFileName.Split('\\', '/');
                // The second-to-last path token is the parent folder name; both separator kinds
                // are accepted.
                if (sTokens[sTokens.Length - 2] != "Target")
                {
                    int iLen = sTokens[sTokens.Length - 1].Length;
                    // Removing the file name from the end leaves the folder path with its trailing
                    // separator, so a file name can be appended directly as the copy source.
                    string sOriginalPath = sXmlFile.Remove(sXmlFile.Length - iLen, iLen);
                    string[] sFiles = System.IO.Directory.GetFiles(sOriginalPath);
                    foreach (string s in sFiles)
                    {
                        sTokens = s.Split('\\', '/');
                        sErrorMessage = "Error copying file " + sTokens[sTokens.Length - 1];
                        File.Delete(pathString + "\\" + sTokens[sTokens.Length - 1]);
                        File.Copy(sOriginalPath + sTokens[sTokens.Length - 1], pathString + "\\" + sTokens[sTokens.Length - 1]);
                    }
                }
            }
            else
            {
                // Without a usable file path, LonNodeDesc.xml in the target folder is tried, the
                // same name StoreTargetNode writes.
                sXmlFile = Path.Combine(pathString, "LonNodeDesc.xml");
            }

            if (sXmlFile == null || !(File.Exists(sXmlFile)))
            {
                return tV;
            }

            try
            {
                xdFile = new XmlDocument();
                String nd_progid = null;
                String nd_progname= null;
                // The inner finally closes both streams even when Load throws; the outer catch
                // then adds the error node.
                reader = new FileStream(sXmlFile, FileMode.Open, FileAccess.Read);
                sreader = new StreamReader(reader);
                try
                {
                    // Load it into the XML document
                    xdFile.Load(sreader);
                }
                finally
                {
                    sreader.Close();
                    reader.Close();
                }
                                    

                xNlist = xdFile.SelectNodes("NodeDescriptionFile/ldrf/items/NdDesc");
                int iNd;
                // The version is reset to 1 before scanning, so a file without XifVersion does not
                // keep a value from an earlier load. With several NdDesc entries, the last one's
                // values win.
                MainDialogue.iXifVersion = 1;
                for (iNd = 0; iNd < xNlist.Count; iNd++)
                {
                    xNptr = xNlist[iNd].SelectSingleNode("progid");
                    if (xNptr != null)
                    {
                        nd_progid = xNptr.InnerXml;
                    }
                    xNptr = xNlist[iNd].SelectSingleNode("progname");
                    if (xNptr != null)
                    {
                        nd_progname = xNptr.InnerXml;
                    }
                    xNptr = xNlist[iNd].SelectSingleNode("XifVersion");
                    if (xNptr != null)
                    {
                        // Convert.ToInt16 accepts -32768 to 32767, so bit 15 is set exactly when
                        // the stored number is negative. '-32767' marks a legacy node and '3' does
                        // not. '40000' throws and ends the read with the error node. bIsLegacyNode
                        // keeps its previous value when no XifVersion element exists.
                        MainDialogue.iXifVersion = Convert.ToInt16(xNptr.InnerXml);
                        if ((MainDialogue.iXifVersion & (0x01 << 15)) == 0)
                        {
                            MainDialogue.bIsLegacyNode = false;
                        }
                        else
                        {
                            MainDialogue.bIsLegacyNode = true;
                        }
                    }
                }




                xNlist = xdFile.SelectNodes("NodeDescriptionFile/ldrf/items/FpDesc");
                // The loop starts at index 1, so the first FpDesc entry does not become a branch.
                for (iNd = 1; iNd < xNlist.Count; iNd++)
                {
                    String sHref = null;
                    String sName = null;
                    // A missing nFb element counts as one block.
                    Int32 iFbNum = 1;

                    xNptr = xNlist[iNd].SelectSingleNode("href");
                    if (xNptr != null)
                    {
                        sHref = xNptr.InnerXml;
                    }
                    xNptr = xNlist[iNd].SelectSingleNode("nFb");
                    if (xNptr != null)
                    {
                        iFbNum = Convert.ToInt32(xNptr.InnerXml);
                    }
                    xNptr = xNlist[iNd].SelectSingleNode("Name");
                    if (xNptr != null)
                    {
                        sName = xNptr.InnerXml;
                    }

                    if (sHref != null)
                    {
                        // Relative hrefs are resolved against the project path through the helper;
                        // rooted ones are used as they are.
                        if (!Path.IsPathRooted(sHref))
                        {
                            sHref = clsDirHlpr.ResolveRelativePath(sProjPath, sHref);
                        }
                        // Several blocks are shown as 'Name [n]' and the count is passed on for
                        // AddProfile2Tree to record in the Tag. For Name 'Lamp' and nFb 3 the
                        // branch is 'Lamp [3]'.
                        if (iFbNum > 1)
                        {
                            tV = AddProfile2Tree(tV, sHref, string.Format("{0} [{1}]",sName,iFbNum),iFbNum, sProjPath);
                        }
                        else
                        {
                            tV = AddProfile2Tree(tV, sHref, sName, iFbNum, sProjPath);
                        }
                    }
                    else
                    {
                        // An FpDesc without href still gets a placeholder branch, so the entry
                        // stays visible in the tree.
                        tV.Nodes.Add("XML Profile description missing");
                    }
                }
                // The program id and name node is added after all profile branches, making it the
                // last top-level node.
                tV.Nodes.Add(nd_progid + ";" + nd_progname);
            }
            catch (Exception)
            {
                // A read or parse failure adds the fixed 'Error reading XML file' text as a node;
                // branches added before the failure remain in the tree.
                tV.Nodes.Add(sErrorMessage);
            }
            return tV;
        }
        /// <summary>
        /// Adds the data defined in a profile description file to a tree element.
        /// Thus building the data structure used by the configurator.
        /// </summary>
        public TreeView AddProfile2Tree(TreeView tV, string sProfFile, string sProfName,int numProfs,string sDevFolder)
        {
            // Builds one top-level branch from a profile file and returns the same tree. NVs
            // become the first children in file order and CPs follow, each with its elements as
            // grandchildren. On failure a message is shown, an error node naming the file is
            // added, bIsInError is set, and nodes already added stay.
            int iNcnt;
            XmlDocument xdFile = new XmlDocument();
            XmlNodeList xNlist, xResTypes;
            XmlNode xNptr;
            int iIdx;
            int iShortIdx = 0;
            int iNodeProfInList;
            string sErrorMessage = "error opening profile file";
            try
            {
                // A path that no longer exists is rebased by keeping everything from the LON
                // folder on and placing it under sDevFolder. With sDevFolder 'E:\proj',
                // 'D:\old\LON\Target\a.xml' becomes 'E:\proj\LON\Target\a.xml'. Paths without
                // '\LON\' after the first character are tried unchanged.
                if (!File.Exists(sProfFile))
                {
                    int k = sProfFile.LastIndexOf("\\LON\\");
                    if (k > 0)
                    {
                        sProfFile = sProfFile.Substring(k + 1);
                        sProfFile = Path.Combine(sDevFolder, sProfFile);
                    }
                }

                // The using blocks close the streams even when Load throws; the explicit Close
                // calls repeat that on success.
                using (FileStream reader = new FileStream(sProfFile, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sreader = new StreamReader(reader))
                    {
                        // Load it into the XML document
                        xdFile.Load(sreader);
                        sreader.Close();
                        reader.Close();
                    }
                }
                String sProfId = null;
                String sNvId = null;
                String sNetKey = null;
                String sSelName = null;
                String sSelType = null;
                String sActScale = "no";
                String sSelectors = null;
                String sSelDescript = null;
                String sScaleText = null;

                // Only the first fpt element is read; a file without one makes the attribute
                // access throw into the catch block.
                xNptr = xdFile.SelectSingleNode("ProfileDescriptionFile/ldrf/items/fpt");
                for (iIdx = 0; iIdx < xNptr.Attributes.Count; iIdx++)
                {
                    if (xNptr.Attributes[iIdx].Name == "id")
                    {
                        sProfId = xNptr.Attributes[iIdx].Value;
                    }
                    if (xNptr.Attributes[iIdx].Name == "key")
                    {
                        sNetKey = xNptr.Attributes[iIdx].Value;
                    }
                }

                // The branch is appended, so its index is the last position in the collection.
                tV.Nodes.Add(sProfName.Trim());   // add branch head with profile name
                iNodeProfInList = tV.Nodes.Count-1; //find index for added node
                xNptr = xdFile.SelectSingleNode("ProfileDescriptionFile/ldrf/items/fpt/icon_sel");
                tV.Nodes[iNodeProfInList].ImageIndex = Convert.ToInt32(xNptr.InnerXml);
                // The Tag keeps file, id and key in the order StoreTargetProfile reads them back.
                // With more than one block, a fourth field '=[n' records the count; for 3 blocks
                // it ends in ';=[3'.
                if (numProfs > 1)
                {
                    tV.Nodes[iNodeProfInList].Tag = sProfFile + ";" + sProfId + ";" + sNetKey + ";=[" + numProfs;
                }
                else
                {
                    tV.Nodes[iNodeProfInList].Tag = sProfFile + ";" + sProfId + ";" + sNetKey;
                }

                sErrorMessage = "error reading NV data";
                xNlist = xdFile.SelectNodes("ProfileDescriptionFile/ldrf/items/fpt/f-nvs/f-nv");
                for (iIdx = 0; iIdx < xNlist.Count; iIdx++)
                {
                    for (iNcnt = 0; iNcnt < xNlist[iIdx].Attributes.Count; iNcnt++)
                    {
                        if (xNlist[iIdx].Attributes[iNcnt].Name == "id")
                        {
                            sNvId = xNlist[iIdx].Attributes[iNcnt].Value;
                        }
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("member");
                    sSelName = xNptr.InnerXml;

                    // sActScale is set only when a polled element exists. An NV without one keeps
                    // the value from the previous NV, or 'no' for the first.
                    xNptr = xNlist[iIdx].SelectSingleNode("polled");
                    if (xNptr != null)
                    {
                        sActScale = xNptr.InnerXml;
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("ref");
                    // The first attribute of ref, the href StoreTargetProfile writes, becomes the
                    // Tag's first field and later locates the type file.
                    sSelectors = xNptr.Attributes[0].Value;
                    sSelType = xNptr.InnerXml;
                    // NV Text is 'id;#member,type'; the '#' marks where GetIndexFromName starts
                    // reading.
                    tV.Nodes[iNodeProfInList].Nodes.Add(sNvId + ";#" + sSelName + "," + sSelType);
                    // The type name SNVT_xxx only triggers a warning; the entry is still added.
                    if (sSelType == "SNVT_xxx")
                    {
                        MessageBox.Show("changeable NV type not supported", "ILLEGAL FORMAT");
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("icon_sel");
                    // Indexing the child by iIdx relies on this branch being new, so its n-th
                    // child is the n-th NV.
                    tV.Nodes[iNodeProfInList].Nodes[iIdx].ImageIndex = Convert.ToInt32(xNptr.InnerXml);
                    // The Tag layout 'href;type;member;pl=...' is what StoreTargetProfile splits
                    // back when saving.
                    tV.Nodes[iNodeProfInList].Nodes[iIdx].Tag = sSelectors + ";" + sSelType + ";" + sSelName + ";pl=" + sActScale;  //add tag with colleations 
                    xResTypes = xNlist[iIdx].SelectNodes("element");
                    for (iNcnt = 0; iNcnt < xResTypes.Count; iNcnt++)
                    {
                        xNptr = xResTypes[iNcnt].SelectSingleNode("icon_sel");
                        int iImage = Convert.ToInt32(xNptr.InnerXml);
                        xNptr = xResTypes[iNcnt].SelectSingleNode("name");
                        String sName = xNptr.InnerXml;
                        String sSel = xNptr.InnerXml;
                        xNptr = xResTypes[iNcnt].SelectSingleNode("PCD_map");
                        sSelDescript = xNptr.InnerXml;
                        xNptr = xResTypes[iNcnt].SelectSingleNode("PCD_scaling");
                        int iPcdScale = 0;
                        // A missing or empty PCD_scaling shows a warning naming the file, NV and
                        // element, and keeps 0. Text that TryParse rejects yields 0 without a
                        // warning. LON_scaling below is handled the same way.
                        if ((xNptr != null) && (!String.IsNullOrEmpty(xNptr.InnerXml)))
                        {
                            Int32.TryParse(xNptr.InnerXml, out iPcdScale);
                        }
                        else
                        {
                            MessageBox.Show(String.Format("PCD Scaling value missing: {0}: {1}: {2}",Path.GetFileName(sProfFile),sNvId,sName), "Lip File Error");
                        }
                        xNptr = xResTypes[iNcnt].SelectSingleNode("LON_scaling");
                        int iLonScale = 0;
                        if ((xNptr != null) && (!String.IsNullOrEmpty(xNptr.InnerXml)))
                        {
                            Int32.TryParse(xNptr.InnerXml, out iLonScale);
                        }
                        else
                        {
                            MessageBox.Show(String.Format("LON Scaling value missing: {0}: {1}: {2}", Path.GetFileName(sProfFile), sNvId, sName), "Lip File Error");
                        }
                        // For map F the PCD scale is forced to 0 before the scale text is looked
                        // up, so the text shown agrees with what StoreTargetProfile writes.
                        if (sSelDescript.Trim() == "F")
                        {
                            iPcdScale = 0;
                        }
                        // The scale text is placed after ';' in the element Text;
                        // StoreTargetProfile reads only the part before it.
                        sScaleText = global::LonIP_Configurator.ResClass.GetScaleText(iPcdScale);
                        tV.Nodes[iNodeProfInList].Nodes[iIdx].Nodes.Add(sSel + ":" + sSelDescript + "  ;" + sScaleText);
                        tV.Nodes[iNodeProfInList].Nodes[iIdx].Nodes[iNcnt].ImageIndex = iImage;
                        // 'B=lon;S=pcd' is the element Tag layout the store path searches by
                        // prefix; for LON 3 and PCD 2 it is 'B=3;S=2'.
                        tV.Nodes[iNodeProfInList].Nodes[iIdx].Nodes[iNcnt].Tag = "B=" + iLonScale + ";S=" + iPcdScale;
                    }
                    // This is set for every NV, so the CP child index below starts after the
                    // last NV.
                    iShortIdx = iIdx+1;
                }

                sErrorMessage = "error reading CP data";
                // CP children are appended after the NVs, at index iShortIdx + iIdx. With 3 NVs
                // the first CP is child 3; with no NVs iShortIdx stays 0.
                xNlist = xdFile.SelectNodes("ProfileDescriptionFile/ldrf/items/fpt/f-cps/f-cp");
                for (iIdx = 0; iIdx < xNlist.Count; iIdx++)
                {
                    for (iNcnt = 0; iNcnt < xNlist[iIdx].Attributes.Count; iNcnt++)
                    {
                        if (xNlist[iIdx].Attributes[iNcnt].Name == "id")
                        {
                            sNvId = xNlist[iIdx].Attributes[iNcnt].Value;
                        }
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("member");
                    // The member name is read with InnerXml, as in the NV pass.
                    sSelName = xNptr.InnerXml;
                    xNptr = xNlist[iIdx].SelectSingleNode("ref");
                    sSelectors = xNptr.Attributes[0].Value;
                    sSelType = xNptr.InnerXml;
                    // CP Text is 'id;member,type' without '#', so GetIndexFromName reads from the
                    // first digit after the ';'.
                    tV.Nodes[iNodeProfInList].Nodes.Add(sNvId + ";" + sSelName + "," + sSelType);
                    xNptr = xNlist[iIdx].SelectSingleNode("icon_sel");
                    tV.Nodes[iNodeProfInList].Nodes[iShortIdx+iIdx].ImageIndex = Convert.ToInt32(xNptr.InnerXml);
                    String sProfApp = null;
                    String sDefVal = null;
                    String sSize = null;
                    String addrInfo = null;
                    // Each optional element becomes a prefixed field. An absent one leaves an
                    // empty field, because null concatenates as an empty string, so the field
                    // positions stay fixed.
                    xNptr = xNlist[iIdx].SelectSingleNode("applies");
                    if (xNptr != null)
                    {
                        sProfApp = "ap=" + xNptr.InnerXml.Trim();
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("default");
                    if (xNptr != null)
                    {
                        sDefVal = "dV=" + xNptr.InnerXml;
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("size");
                    if (xNptr != null)
                    {
                        sSize = "sz=" + xNptr.InnerXml;
                    }
                    xNptr = xNlist[iIdx].SelectSingleNode("restrictions");
                    if (xNptr != null)
                    {
                        addrInfo = "fl=" + xNptr.InnerXml;
                    }
                    // Layout 'href;type;fl=...;ap=...;sz=...;dV=...', which StoreTargetProfile
                    // scans by prefix.
                    tV.Nodes[iNodeProfInList].Nodes[iShortIdx + iIdx].Tag = sSelectors + ";" + sSelType + ";" + addrInfo + ";" + sProfApp + ";" + sSize + ";" + sDefVal;
                    xResTypes = xNlist[iIdx].SelectNodes("element");
                    for (iNcnt = 0; iNcnt < xResTypes.Count; iNcnt++)
                    {
                        xNptr = xResTypes[iNcnt].SelectSingleNode("icon_sel");
                        int iImage = Convert.ToInt32(xNptr.InnerXml);
                        xNptr = xResTypes[iNcnt].SelectSingleNode("name");
                        String sName = xNptr.InnerXml;
                        xNptr = xResTypes[iNcnt].SelectSingleNode("PCD_map");
                        sSelDescript = xNptr.InnerXml;
                        xNptr = xResTypes[iNcnt].SelectSingleNode("PCD_scaling");
                        // Both scalings are converted with Convert.ToInt32, so a missing element
                        // or non-numeric text throws and ends the profile with the error node.
                        int iPcdScale = Convert.ToInt32(xNptr.InnerXml);
                        xNptr = xResTypes[iNcnt].SelectSingleNode("LON_scaling");
                        int iLonScale = Convert.ToInt32(xNptr.InnerXml);
                        // For map F, it is the LON scale that is set to 0 here, while the PCD
                        // scale is kept.
                        if (sSelDescript.Trim() == "F")
                        {
                            iLonScale = 0;
                        }
                        sScaleText = global::LonIP_Configurator.ResClass.GetScaleText(iPcdScale);
                        tV.Nodes[iNodeProfInList].Nodes[iShortIdx+iIdx].Nodes.Add(sName + ":" + sSelDescript + "  ;" + sScaleText);
                        tV.Nodes[iNodeProfInList].Nodes[iShortIdx+iIdx].Nodes[iNcnt].ImageIndex = iImage;
                        tV.Nodes[iNodeProfInList].Nodes[iShortIdx + iIdx].Nodes[iNcnt].Tag = "B=" + iLonScale + ";S=" + iPcdScale;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(sErrorMessage, "File restore Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                tV.Nodes.Add(sErrorMessage + " " + sProfFile);
                MainDialogue.bIsInError = true;
            }
            return tV;
        }
        /// <summary>
        /// Backs up all files in the LON IP target directory, creating a date time stamp .
        /// </summary>
        public bool BackupTarget(string sInitialDir)
        {
            // Returns true after copying. Any failure, including a null sInitialDir, shows the
            // exception message, sets bIsInError and returns false.
            String sDirectory = null;
            String sTmpDir = null;
            bool bSuccess = false;

            try
            {

                if (sInitialDir==null)
                {
                    throw new Exception("Base directory is undefined");
                }
                // LON, LON\tmp and LON\Target are created under sInitialDir if absent, so the
                // backup also runs for a project without them.
                sTmpDir = Path.Combine(sInitialDir, "LON");
                if (!Directory.Exists(sTmpDir))
                {
                    Directory.CreateDirectory(sTmpDir);
                }
                sTmpDir = Path.Combine(sTmpDir, "tmp");
                if (!Directory.Exists(sTmpDir))
                {
                    Directory.CreateDirectory(sTmpDir);
                }
                sTmpDir = Path.Combine(sInitialDir, @"LON\Target");
                if (!Directory.Exists(sTmpDir))
                {
                    Directory.CreateDirectory(sTmpDir);
                }
                sDirectory = sTmpDir;
                // DateTime.Now is formatted with the current culture. Dots, colons, slashes and
                // spaces become underscores to form the folder name; other separators a culture
                // uses are kept.
                String sDateTime = Convert.ToString(DateTime.Now);
                sDateTime = sDateTime.Replace('.', '_');
                sDateTime = sDateTime.Replace(':', '_');
                sDateTime = sDateTime.Replace('/', '_');
                sDateTime = sDateTime.Replace(' ', '_');
                sTmpDir = Path.Combine(sDirectory, sDateTime);
                if (!Directory.Exists(sTmpDir))
                {
                    Directory.CreateDirectory(sTmpDir);
                }
                // GetFiles lists only files directly in the Target folder, so earlier backup
                // subfolders are not copied again.
                String[] sFiles = System.IO.Directory.GetFiles(sDirectory);
                for (int i = 0; i < sFiles.Length; i++)
                {
                    String sFilName = Path.GetFileName(sFiles[i]);
                    // File.Copy without overwrite throws when the file already exists, which
                    // happens if a second backup produces the same timestamp text.
                    File.Copy(sFiles[i], Path.Combine(sTmpDir, sFilName));
                }
                bSuccess = true;
            }
            catch (Exception backupException)
            {
                MessageBox.Show(backupException.Message, "File backup Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MainDialogue.bIsInError = true;
            }
            return bSuccess;
        }
        /// <summary>
        /// Creates a NodeDescription file
        /// </summary>
        public bool StoreTargetNode(string sInitialDir, String sProgID, String sProgName)
        {
            // Writes LonNodeDesc.xml into the folder given by the directory helper's third output
            // and returns true on success. The helper's last output overwrites the initial file
            // name, which is then replaced.
            bool bSuccess = false;
            String sFileName = "TargetDesc.xml";
            string sDirectory = null;
            String sSubDirname = null;
            String saveDir;
            String sErrorMessage = "Error creating directory structure";

            try
            {
                // When the helper returns false, nothing is written and no message is shown.
                if (!clsDirHlpr.CheckAndCreateDirectories(sInitialDir, out saveDir, out sSubDirname, out sDirectory, out sFileName))
                {
                    return false;
                }
                sFileName = "LonNodeDesc.xml";
                // An existing LonNodeDesc.xml is overwritten, whereas StoreTargetProfile writes a
                // .rpl file next to an existing profile.
                String sCompletePath = Path.Combine(sDirectory, sFileName);
                sErrorMessage = "Error creating " + sCompletePath + " file";
                xwXmlFile = XmlWriter.Create(sCompletePath);
                sErrorMessage = "Error writing file header";
                xwXmlFile.WriteStartDocument();
                xwXmlFile.WriteStartElement("NodeDescriptionFile");
                xwXmlFile.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                xwXmlFile.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "http://tempuri.org/LonIP_config.xsd");
                xwXmlFile.WriteAttributeString("xmlVersion", "0");
                xwXmlFile.WriteComment("Configurator Version: " + MainDialogue.sConfiguratorVersion);
                xwXmlFile.WriteComment("This version does not allow Visual Studio to check the Syntax");
                xwXmlFile.WriteComment("xmlns=http::/tempuri.org/LonIP_config.xsd xmlVersion=0 ");
                xwXmlFile.WriteStartElement("ldrf");
                xwXmlFile.WriteStartElement("control");
                xwXmlFile.WriteStartElement("selector");
                xwXmlFile.WriteValue("4");
                xwXmlFile.WriteEndElement();
                xwXmlFile.WriteStartElement("base");
                String changedDir = saveDir.Trim();
                if (Path.IsPathRooted(changedDir))
                {
                    changedDir = clsDirHlpr.EvaluateRelativePath(sInitialDir, changedDir);
                }
                xwXmlFile.WriteValue(changedDir);
                xwXmlFile.WriteEndElement();
                xwXmlFile.WriteStartElement("folder");
                xwXmlFile.WriteValue("Target");
                xwXmlFile.WriteEndElement();
                xwXmlFile.WriteEndElement();
                sErrorMessage = " Error creating Profile entries";
                xwXmlFile.WriteStartElement("items");
                sErrorMessage = " Error creating Node entry";
                // These three values are what ReStoreTarget reads back from NdDesc.
                xwXmlFile.WriteStartElement("NdDesc");
                xwXmlFile.WriteStartElement("progid");
                xwXmlFile.WriteValue(sProgID);
                xwXmlFile.WriteEndElement();
                xwXmlFile.WriteStartElement("progname");
                xwXmlFile.WriteValue(sProgName);
                xwXmlFile.WriteEndElement();
                xwXmlFile.WriteStartElement("XifVersion");
                // ReStoreTarget parses this value with Convert.ToInt16, so it must lie between
                // -32768 and 32767 to be read back.
                xwXmlFile.WriteValue(MainDialogue.iXifVersion);
                xwXmlFile.WriteEndElement();
                xwXmlFile.WriteEndElement();
  
                // The root children of tmp\FUP.XML and tmp\NVTM.XML under the base folder are
                // copied into items after NdDesc. A missing file or root element throws into the
                // catch block, where the message still names the node entry stage.
                XmlDocument xdDesc = new XmlDocument();
                xdDesc.Load(Path.Combine(saveDir,"tmp\\FUP.XML"));
                XmlNode xReqNode = xdDesc.SelectSingleNode("FunctionalProfileDescriptors");
                xReqNode.WriteContentTo(xwXmlFile);

                xdDesc.Load(Path.Combine(saveDir, "tmp\\NVTM.XML"));
                xReqNode = xdDesc.SelectSingleNode("NetworkVariableTableMap");
                xReqNode.WriteContentTo(xwXmlFile);
                xwXmlFile.WriteEndElement();  //items
                xwXmlFile.WriteEndElement(); //ldrf
                xwXmlFile.WriteEndDocument();
                xwXmlFile.Close();
                bSuccess = true;
            }
            catch (Exception)
            {
                MessageBox.Show(sErrorMessage, "File backup Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MainDialogue.bIsInError = true;
                if (xwXmlFile != null)
                {
                    xwXmlFile.Close();
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns the Tag text before the first ';', which for profile branches is the file path:
        /// 'dir\a.xml;id;key' gives 'dir\a.xml'. A non-string Tag, a Tag without ';', or one
        /// starting with ';' gives null.
        /// </summary>
        public static String GetFileNameFromTag(Object tag)
        {
            String tagStr = tag as String;
            if (tagStr != null)
            {
                int idx = tagStr.IndexOf(';');
                if (idx > 0)
                {
                    return tagStr.Substring(0, idx);
                }
            }
            return null;
        }

        /// <summary>
        /// Parses a number from node Text. The scan waits for the first ';', then starts after a
        /// '#' or at the first digit, and takes everything up to the next ',' or the end of the
        /// text. For 'nvoX;#12,T' the span is '12' and the result is 12. Without a number the
        /// result is -1.
        /// </summary>
        public static int GetIndexFromName(Object name)
        {
            String nameStr = name as String;
            if (nameStr != null)
            {
                int start = -1;
                bool incAfter = false;
                int end = -1;
                for (int i = 0; i < nameStr.Length; i++)
                {
                    if (start == -1)
                    {
                        // Characters after the ';' that are neither '#' nor digits are skipped
                        // until a start is found.
                        if (incAfter)
                        {
                            if (nameStr[i] == '#')
                            {
                                start = i + 1;
                            }
                            else if (Char.IsDigit(nameStr[i]))
                            {
                                start = i;
                            }
                        }
                        else if (nameStr[i] == ';')
                        {
                            incAfter = true;
                        }
                    }
                    else
                    {
                        if (nameStr[i] == ',')
                        {
                            break;
                        }
                        else
                        {
                            // end is set only in iterations after the one that sets start. A digit
                            // start therefore needs a second character: 'x;5,' yields -1, while
                            // 'x;#5,' and 'x;57,' yield 5 and 57.
                            end = i;
                        }
                    }
                }
                if (start > -1 && end > -1)
                {
                    // Trim removes surrounding spaces, but TryParse still fails on inner text such
                    // as '12 ab', which returns -1.
                    nameStr = nameStr.Substring(start, end - start + 1).Trim();
                    int result;
                    if (Int32.TryParse(nameStr, out result))
                    {
                        return result;
                    }
                }
            }
            return -1;
        }

    }
}

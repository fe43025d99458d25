/*
 * Converts between a WinForms TreeView that describes device profiles and XML profile description
 * files. StoreProfile walks each top-level node and writes one file for it. Its first pass over
 * the children writes f-nv entries for ids starting with nv, and its second pass writes f-cp
 * entries for ids starting with nc; both read values packed into semicolon-separated Text and Tag
 * strings. Type definitions referenced by those entries are looked up through
 * clsXmlHlp.getTypeNode, gathered without duplicates in static scratch documents, and appended
 * after the fpt element. ReStoreProfile reads the first fpt of such a file into a new TreeView and
 * rebuilds the Text and Tag strings in the layout StoreProfile splits again. Both methods report a
 * failure only by a message box showing the last stage reached, and they set
 * MainDialogue.bIsInError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;
using ElveRo.PG5.LonIP_Configurator.nsClassLib;
using LonIP_Configurator;


namespace ElveRo.PG5.LonIP_Configurator
{
    /// <summary>
    /// The only per-instance state is Modified; the writer and the four documents are static, so
    /// every instance shares them and each StoreProfile pass overwrites them.
    /// </summary>
    public class cProfStoreClass
    {
        /// <summary>
        /// Writer for the profile file currently being produced; the catch block in StoreProfile
        /// closes it when a write fails part-way.
        /// </summary>
        static XmlWriter xwFPF;
        /// <summary>
        /// Scratch documents, each with an items root, rebuilt for every top-level node; xdNVT and
        /// xdCPT gather the unique nvt and cpt definitions copied into the file, while xdFPF and
        /// xdENUMT get only their root here.
        /// </summary>
        static XmlDocument xdFPF, xdNVT, xdCPT, xdENUMT;
        /// <summary>
        /// Cleared by StoreProfile and set by ReStoreProfile when the user agrees to renumber
        /// member indices, so it marks a loaded tree that no longer matches its file.
        /// </summary>
        public bool Modified;

        /// <summary>
        /// Writes one XML profile per top-level node of tV into profiledir and returns true, or
        /// false once a step has thrown and a message has been shown. The first file takes its name
        /// from filename, and each later file is named after the following node's text. filename's
        /// directory also receives a copy of every file, basedir is the root for relative
        /// type-source paths, sProjectDir is the base used to make basedir relative, and
        /// sBackupFile is an optional extra source of NV types.
        /// </summary>
        public bool StoreProfile(TreeView tV, string filename, string basedir, string profiledir, string sProjectDir, string sBackupFile)
        {
            int i, j, k, l;
            bool result = true;
            string[] s, sProf, sNV, sCP, sNVitent;
            string sFilename = null;
            string sSubDir = null;
            string sKey = null;
            // Reassigned before each risky step so the catch block can name the stage that failed;
            // it never carries the exception text itself.
            string sErr = "Error creating Dialogue";
            XmlDeclaration xdDecl;
            XmlElement xeItems;
            XmlNode xdi;
            XmlNodeList dpl;
            bool blZeroSelected;
            int kk, km, atrSiz;
            string atrAppliesTo, atrDefaultValue, atrCPRestrict;

            Modified = false;
            try
            {
                // filename is split once: its directory is where finished files are copied, and
                // its name is used for the first profile written into profiledir.
                sSubDir = Path.GetDirectoryName(filename);
                sFilename = Path.GetFileName(filename);
                // tV contains the ProfileDialogue informations
                for (i = 0; i < tV.Nodes.Count; i++)
                {
                    sErr = "Error creating " + Path.Combine(profiledir, sFilename) + " file";
                    // A new writer is opened for every top-level node; XmlWriter.Create replaces
                    // an existing file of the same name in profiledir.
                    xwFPF = XmlWriter.Create(Path.Combine(profiledir, sFilename));
                    sErr = "Error writing file header";
                    // The header, control block and opening items element are written before the
                    // node is read, so a later failure leaves a partial file that the catch block
                    // closes.
                    xwFPF.WriteStartDocument();
                    xwFPF.WriteStartElement("ProfileDescriptionFile");
                    xwFPF.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                    xwFPF.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "http://tempuri.org/LonIP_config.xsd");
                    xwFPF.WriteAttributeString("xmlVersion", "0");
                    xwFPF.WriteComment("Configurator Version: " + MainDialogue.sConfiguratorVersion);
                    xwFPF.WriteComment("This version allows Visual Studio to check the Syntax with LonIP.xsd");
                    xwFPF.WriteComment("xmlns=http::/tempuri.org/LonIP_config.xsd xmlVersion=0 ");
                    xwFPF.WriteStartElement("ldrf");
                    xwFPF.WriteStartElement("control");
                    xwFPF.WriteStartElement("selector");
                    xwFPF.WriteValue("4");
                    xwFPF.WriteEndElement();

                    xwFPF.WriteStartElement("base");
                    // A rooted base directory is written relative to sProjectDir via clsDirHlpr; a
                    // relative one is written unchanged after trimming.
                    string sbase = basedir.Trim();
                    if (Path.IsPathRooted(sbase))
                    {
                        sbase = clsDirHlpr.EvaluateRelativePath(sProjectDir, sbase);
                    }
                    xwFPF.WriteValue(sbase);
                    xwFPF.WriteEndElement();

                    xwFPF.WriteStartElement("folder");
                    xwFPF.WriteValue("Profiles");
                    xwFPF.WriteEndElement();

                    xwFPF.WriteEndElement(); // control
                    xwFPF.WriteStartElement("items");

                    // fpt item -------------------------------------------------------
                    // every time we start with a fpt item
                    // a specific FPT profile treenode got a device profile info
                    // (ProfileName, Section, Key) + ";" + (isIP?,  NetMask, Broadcast) + ";" + (config filename)
                    // for xml profile file -> NetMask,isIP is fixed "" and filename is +";" + @"Profiles\" + sFilename
                    //
                    // every FPT selection is of cause the tree start level for a new FPT profile
                    // every NV entry is is below a FPT level
                    // means Childcolectiones are in the Form fpt -> nv0 - > nv1 - > nv3 - > nvn
                    // every first child is a NV-type where the subchilds are NV-indexes
                    // every first-level child is a NV-type declaration with the profile filename as child
                    // under a NV-type declaration are the definitions of the Network variables.
                    // and a reference if the NV-type or not exist
                    // each NV type got a tag object where all the INFO-sequence is stored
                    // for profile-filechange first level tags (is always the fist data-profile element)
                    // retrieved the profile-section from the treeview
                    // same for each NV-type definition element.
                    //
                    // this means:
                    // we always retreive a section + path and 
                    // search for follow the file to retrieve the
                    // datatype definition.
                    // the source for the datatype could be read from the profile-tab tag 
                    s = tV.Nodes[i].Text.Split(';');
                    // The top-level Tag must hold at least three semicolon fields; field 1 is the
                    // section and field 2 the key, and fewer fields make the index throw and abort
                    // the whole store.
                    sProf = Convert.ToString(tV.Nodes[i].Tag).Split(';');

                    // The four scratch documents are recreated for every profile, so collected
                    // type definitions never carry over from one top-level node to the next.
                    xdFPF = new XmlDocument();
                    xdDecl = xdFPF.CreateXmlDeclaration("1.0", "utf-8", null);
                    xeItems = xdFPF.CreateElement("items");
                    xdFPF.InsertBefore(xdDecl, xdFPF.DocumentElement);
                    xdFPF.AppendChild(xeItems);

                    xdNVT = new XmlDocument();
                    xdDecl = xdNVT.CreateXmlDeclaration("1.0", "utf-8", null);
                    xeItems = xdNVT.CreateElement("items");
                    xdNVT.InsertBefore(xdDecl, xdNVT.DocumentElement);
                    xdNVT.AppendChild(xeItems);

                    xdCPT = new XmlDocument();
                    xdDecl = xdCPT.CreateXmlDeclaration("1.0", "utf-8", null);
                    xeItems = xdCPT.CreateElement("items");
                    xdCPT.InsertBefore(xdDecl, xdCPT.DocumentElement);
                    xdCPT.AppendChild(xeItems);

                    xdENUMT = new XmlDocument();
                    xdDecl = xdENUMT.CreateXmlDeclaration("1.0", "utf-8", null);
                    xeItems = xdENUMT.CreateElement("items");
                    xdENUMT.InsertBefore(xdDecl, xdENUMT.DocumentElement);
                    xdENUMT.AppendChild(xeItems);

                    sErr = " Error creating FPT entry";
                    xwFPF.WriteStartElement("fpt");
                    // new fpt handler
                    xwFPF.WriteAttributeString("id", s[0]);
                    xwFPF.WriteAttributeString("key", sProf[2]);
                    // The id is the node text before the first semicolon; only an id beginning
                    // with S is written with std=yes.
                    if (s[0].StartsWith(@"S")) xwFPF.WriteAttributeString("std", "yes"); else xwFPF.WriteAttributeString("std", "no");
                    xwFPF.WriteStartElement("icon_sel");
                    xwFPF.WriteValue(Convert.ToString(tV.Nodes[i].ImageIndex));
                    xwFPF.WriteEndElement();
 
                    // Keep path and filename for later 2013-09-06
                    tV.Nodes[i].Tag = filename + ";" + sProf[1] + ";" + sProf[2];
                    // Kept for the CP pass, where it becomes the applies value of any CP whose Tag
                    // has no ap= field.
                    sKey = sProf[2];

                    xwFPF.WriteStartElement("f-nvs");
                    l = 0;
                    // NVTList keeps each missing-type line once, and NVTMissingList holds the same
                    // lines joined into the warning text.
                    List<string> NVTList = new List<string>();
                    StringBuilder NVTMissingList = new StringBuilder();
                    StringBuilder sbTag = new StringBuilder();
                    // Maps an NV type name to the type node imported for it, so a type found or
                    // picked once is reused for later NVs without showing the dialog again.
                    Hashtable NVtoCreate = new Hashtable();
                    // Remembers the folder chosen in the last dialog of this profile, so the next
                    // dialog opens there instead of at basedir.
                    string InitialDir = null;
                    // First pass over the children handles only ids starting with nv; nc children
                    // wait for the second pass, which keeps every f-nv element ahead of f-cps.
                    for (j = 0; j < tV.Nodes[i].Nodes.Count; j++)
                    {
                        s = tV.Nodes[i].Nodes[j].Text.Split(';');
                        // Child Tag fields used below: 0 is the type source path, 1 the type name,
                        // 2 the member index and an optional 3 the polled flag, as ReStoreProfile
                        // builds them.
                        sNV = Convert.ToString(tV.Nodes[i].Nodes[j].Tag).Split(';');
                        sErr = " Error creating " + s[0].Trim() + " entry";
                        // NVT handling
                        if (s[0].StartsWith(@"nv"))
                        {
                            // f NVT entries already uses the default scaling
                            xwFPF.WriteStartElement("f-nv");
                            xwFPF.WriteAttributeString("id", s[0].Trim());

                            xwFPF.WriteStartElement("member");
                            xwFPF.WriteValue(sNV[2].Trim());
                            xwFPF.WriteEndElement();
                            // ReStoreProfile stores the flag as pl=yes or pl=no; only the ending
                            // is tested, so any value not ending in yes is written as no.
                            if (sNV.Length > 3)
                            {
                                // indexed NV variables can be polled
                                xwFPF.WriteStartElement("polled");
                                string sPolled = sNV[3].Trim();
                                if (sPolled.EndsWith("yes")) xwFPF.WriteString("yes");
                                else xwFPF.WriteString("no");
                                xwFPF.WriteEndElement();
                            }

                            xwFPF.WriteStartElement("ref");
                            // The href always points to the file being written under Profiles, not
                            // to the type source in sNV[0], because the type definition is copied
                            // into this file.
                            xwFPF.WriteAttributeString("href", @"Profiles\" + sFilename.Trim());
                            xwFPF.WriteValue(sNV[1].Trim());
                            xwFPF.WriteEndElement();

                            xwFPF.WriteStartElement("dir");
                            // An nvo prefix gives output; every other nv id is written as input.
                            if (s[0].StartsWith(@"nvo")) xwFPF.WriteValue("output"); else xwFPF.WriteValue("input");
                            xwFPF.WriteEndElement();
                            xwFPF.WriteStartElement("icon_sel");
                            xwFPF.WriteValue(Convert.ToString(tV.Nodes[i].Nodes[j].ImageIndex));
                            xwFPF.WriteEndElement();

                            // Each grandchild becomes one element whose idx is its position under
                            // the NV node, counting from 0.
                            for (k = 0; k < tV.Nodes[i].Nodes[j].Nodes.Count; k++)
                            {
                                sNVitent = tV.Nodes[i].Nodes[j].Nodes[k].Text.Split(';');
                                sCP = Convert.ToString(tV.Nodes[i].Nodes[j].Nodes[k].Tag).Split(';');
                                string sCPref = tV.Nodes[i].Nodes[j].Nodes[k].Tag.ToString();
                                xwFPF.WriteStartElement("element");
                                xwFPF.WriteAttributeString("idx", Convert.ToString(k));
                                xwFPF.WriteStartElement("icon_sel");
                                xwFPF.WriteValue(Convert.ToString(tV.Nodes[i].Nodes[j].Nodes[k].ImageIndex));
                                xwFPF.WriteEndElement();

                                // The grandchild text before its first semicolon must be name:map;
                                // without a colon there is no map part and the index below throws.
                                string[] sNVfield = sNVitent[0].Split(':');
                                xwFPF.WriteStartElement("name");
                                xwFPF.WriteValue(sNVfield[0].Trim());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("PCD_map");
                                xwFPF.WriteValue(sNVfield[1].Trim());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("PCD_scaling");
                                string pcd_scale = null;
                                string NV_scale = null;
                                sbTag.Length = 0;
                                // Tag fields are sorted by prefix: S= gives the PCD scaling, B=
                                // the LON scaling, and any other field is kept as written in
                                // Tag_info, joined with semicolons. Example: B=2;S=3;x=1 gives PCD
                                // 3, LON 2 and Tag_info x=1. If a prefix repeats, its last
                                // occurrence wins.
                                for (int h = 0; h < sCP.Length; h++)
                                {
                                    if (sCP[h].StartsWith(@"S="))
                                    {
                                        pcd_scale = sCP[h].Remove(0, 2);
                                    }
                                    else if (sCP[h].StartsWith(@"B="))
                                    {
                                        NV_scale = sCP[h].Remove(0, 2);
                                    }
                                    else
                                    {
                                        if (sbTag.Length > 0)
                                        {
                                            sbTag.Append(@";");
                                        }
                                        sbTag.Append(sCP[h]);
                                    }
                                }
                                // For map F a non-zero PCD scaling is forced to 0 in both the file
                                // and the node Tag, so the tree matches what was saved. Example:
                                // the Tag B=1;S=2 becomes B=1;S=0.
                                if ((sNVfield[1].Trim() == "F") && (pcd_scale != null) && (pcd_scale.Trim() != "0"))
                                {
                                    if (sCPref.Contains(@"S=" + pcd_scale))
                                    {
                                        sCPref = sCPref.Replace(@"S=" + pcd_scale, @"S=0");
                                    }
                                    pcd_scale = "0";
                                    tV.Nodes[i].Nodes[j].Nodes[k].Tag = sCPref;
                                }
                                // Without an S= field the PCD_scaling element is still written,
                                // just empty; LON_scaling below behaves the same way.
                                if (pcd_scale != null)
                                {
                                    xwFPF.WriteValue(pcd_scale.Trim());
                                }
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("LON_scaling");
                                if (NV_scale != null)
                                {
                                    xwFPF.WriteValue(NV_scale.Trim());
                                }
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("Tag_info");
                                xwFPF.WriteValue(sbTag.ToString());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteEndElement(); // element
                            }
                            xwFPF.WriteEndElement(); // f-nv
                            l++;

                            // NVT 
                            if (Path.IsPathRooted(sNV[0].Trim()))
                            {
                                // NV's from all NODEs in the same netmask
                                if (String.Compare(filename, sNV[0].Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // assume that no type of variable is defined when 
                                    // there is a reference to the same project file.
                                    xdi = null;
                                }
                                else
                                {
                                    // Looks for an nvt node named by sNV[1]; a null result moves
                                    // on to the fallbacks below.
                                    xdi = clsXmlHlp.getTypeNode(sNV[0].Trim(), "nvt", sNV[1].Trim());
                                }
                            }
                            else
                            {
                                // NV's from all "Profile" sections in the same project
                                if (String.Compare(filename, basedir + "\\" + sNV[0].Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // assume that no type of variable is defined when 
                                    // there is a reference to the same project file.
                                    xdi = null;
                                }
                                else
                                {
                                    // A relative source is joined to basedir with a backslash; a
                                    // reference to the file being saved skips this lookup and
                                    // relies on the fallbacks.
                                    xdi = clsXmlHlp.getTypeNode(basedir + "\\" + sNV[0].Trim(), "nvt", sNV[1].Trim());
                                }
                            }
                            // Fallback order when nothing was found: the backup file, then a node
                            // already imported for this type name in this profile, then a folder
                            // dialog; if all of them fail, the type is reported as missing.
                            if (xdi == null)
                            {
                                if (sBackupFile != null)
                                {
                                    xdi = clsXmlHlp.getTypeNode(sBackupFile, "nvt", sNV[1].Trim());
                                }
                                if (xdi == null)
                                {
                                    // try to find the data type in all profiles
                                    nvtDefForm nvtForm = new nvtDefForm();
                                    
                                    if (InitialDir != null)
                                    {
                                        nvtForm.sInitialDir = InitialDir;
                                    }
                                    else
                                    {
                                        nvtForm.sInitialDir = basedir;
                                    }
                                    nvtForm.lblNvName.Text = sNV[1].Trim();
                                    // Any type name imported earlier in this profile is answered
                                    // from NVtoCreate, so the dialog is not shown twice for the
                                    // same type.
                                    if (NVtoCreate.ContainsKey(sNV[1].Trim()))
                                    {
                                        xdi = (XmlNode)NVtoCreate[sNV[1].Trim()];
                                    }
                                    else if (nvtForm.ShowDialog() == DialogResult.OK)
                                    {
                                        // sSelDir is treated as relative to basedir, and the
                                        // chosen folder becomes the start folder of the next
                                        // dialog; cancelling leaves xdi null.
                                        xdi = clsXmlHlp.getTypeNode(basedir + "\\" + nvtForm.sSelDir, "nvt", sNV[1].Trim());
                                        InitialDir = string.Format("{0}\\{1}", basedir, nvtForm.sSelDir); 
                                    }
                                }
                            }
                            // writeout NVT info
                            if (xdi != null)
                            {
                                // Duplicates are found by comparing the first attribute of the
                                // found node with the first attribute of every nvt already
                                // collected; a match skips the import.
                                blZeroSelected = false;
                                dpl = xdNVT.SelectNodes("items/nvt");
                                for (kk = 0; kk < dpl.Count; kk++)
                                {
                                    if (xdi.Attributes[0].Value == dpl[kk].Attributes[0].Value)
                                    {
                                        blZeroSelected = true;
                                        break;
                                    }
                                }
                                if (!blZeroSelected)
                                {
                                    // ImportNode with a deep copy is needed because the node
                                    // belongs to another document; the copy goes into xdNVT, while
                                    // the source node is stored in NVtoCreate under the type name.
                                    XmlNode xmlNVT = xdNVT.ImportNode(xdi, true);
                                    xdNVT.DocumentElement.AppendChild(xmlNVT);
                                    NVtoCreate.Add(sNV[1].Trim(), xdi);
                                }
                            }
                            else
                            {
                                // A missing entry is type name, colon, source path and a line
                                // break; each distinct pair appears once in the warning.
                                string missing = string.Format("{0}:{1}\r\n", sNV[1].Trim(), sNV[0].Trim());
                                if (!NVTList.Contains(missing))
                                {
                                    NVTList.Add(missing);
                                    NVTMissingList.Append(missing);
                                }
                            }
                        }
                    }
                    // The warning is shown once per profile after all NVs have been processed, and
                    // the file is still written without the missing types.
                    if (NVTMissingList.Length > 0)
                    {
                    MessageBox.Show(NVTMissingList.ToString(), "NV-types not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    xwFPF.WriteEndElement();
                    // f-nv's loop -------------------------------------
                    xwFPF.WriteStartElement("f-cps");

                        // f-cps loop -------------------------------------
                    l = 0;
                    // Second pass over the same children writes the nc entries; NV children are
                    // skipped here.
                    for (j = 0; j < tV.Nodes[i].Nodes.Count; j++)
                    {
                        // The CP attributes are reset for each child, so no value carries from one
                        // CP to the next.
                        atrSiz = 0;
                        atrAppliesTo = null;
                        atrDefaultValue = null;
                        atrCPRestrict = null;

                        s = tV.Nodes[i].Nodes[j].Text.Split(';');
                        sNV = Convert.ToString(tV.Nodes[i].Nodes[j].Tag).Split(';');
                        sErr = " Error creating " + s[0].Trim() + " entry";
                        if (s[0].StartsWith(@"nc"))
                        {
                            xwFPF.WriteStartElement("f-cp");

                            xwFPF.WriteAttributeString("id", s[0].Trim());

                            xwFPF.WriteStartElement("member");
                            // The node text after the first semicolon is split on commas, and its
                            // first piece is the member. Example: text ncA;2,T gives member 2.
                            string[] index = s[1].Split(',');
                            xwFPF.WriteValue(index[0].Trim());
                            xwFPF.WriteEndElement();

                            xwFPF.WriteStartElement("ref");
                            xwFPF.WriteAttributeString("href", @"Profiles\" + sFilename.Trim());
                            xwFPF.WriteValue(sNV[1].Trim());
                            xwFPF.WriteEndElement();

                            // handling of attributes gauged to CP's
                            for (k = 0; k < sNV.Length; k++)
                            {
                                if (sNV[k] != null)
                                {
                                    if (sNV[k].StartsWith(@"ap="))
                                    {
                                        atrAppliesTo = sNV[k].Remove(0, 3).Trim();
                                    }
                                    if (sNV[k].StartsWith(@"sz="))
                                    {
                                        // The sz= value must parse as an integer or Convert
                                        // throws. If no dV= has been seen yet, a default of that
                                        // many "00 " groups is built, for example sz=3 gives "00
                                        // 00 00 ". A dV= later in the Tag replaces it, but a dV=
                                        // earlier in the Tag is kept.
                                        atrSiz = Convert.ToInt32(sNV[k].Remove(0,3));
                                        if (atrDefaultValue == null)
                                        {
                                            for (km = 0; km < atrSiz; km++)
                                            {
                                                atrDefaultValue += "00 ";
                                            }
                                        }
                                    }
                                    if (sNV[k].StartsWith(@"dV="))
                                    {
                                        atrDefaultValue = sNV[k].Remove(0, 3);
                                    }
                                    if (sNV[k].StartsWith(@"fl="))
                                    {
                                        atrCPRestrict = sNV[k].Remove(0, 3);
                                    }
                                }
                            }

                            // The size element is always written and is 0 when the Tag has no sz=
                            // field.
                            xwFPF.WriteStartElement("size");
                            xwFPF.WriteValue(Convert.ToString(atrSiz));
                            xwFPF.WriteEndElement();

                            // Default and restrictions are written only when present, trimmed, so
                            // a built default "00 00 00 " is stored as "00 00 00".
                            if (atrDefaultValue != null)
                            {
                                xwFPF.WriteStartElement("default");
                                xwFPF.WriteValue(atrDefaultValue.Trim());
                                xwFPF.WriteEndElement();
                            }
                            if (atrCPRestrict != null)
                            {
                                xwFPF.WriteStartElement("restrictions");
                                xwFPF.WriteValue(atrCPRestrict.Trim());
                                xwFPF.WriteEndElement();
                            }

                            // When there is no ap= field, the profile key taken from the top-level
                            // Tag is written instead.
                            xwFPF.WriteStartElement("applies");
                            if (atrAppliesTo != null)
                            {
                                xwFPF.WriteValue(atrAppliesTo.Trim());
                            }
                            else
                            {
                                xwFPF.WriteValue(sKey.Trim());
                            }
                            xwFPF.WriteEndElement();

                            xwFPF.WriteStartElement("scope");
                            if (s[1].StartsWith(@"S"))
                                xwFPF.WriteValue("0");  // static-segment include's failures
                            else
                                xwFPF.WriteValue("4");  // external-segment
                            xwFPF.WriteEndElement();

                            // icon info
                            xwFPF.WriteStartElement("icon_sel");
                            xwFPF.WriteValue(Convert.ToString(tV.Nodes[i].Nodes[j].ImageIndex));
                            xwFPF.WriteEndElement();

                            // Elements are parsed like the NV elements above, except that there is
                            // no map F adjustment here and both the S= and B= fields must be
                            // present, because their values are trimmed without a null check.
                            for (k = 0; k < tV.Nodes[i].Nodes[j].Nodes.Count; k++)
                            {
                                sNVitent = tV.Nodes[i].Nodes[j].Nodes[k].Text.Split(';');
                                sCP = Convert.ToString(tV.Nodes[i].Nodes[j].Nodes[k].Tag).Split(';');
                                xwFPF.WriteStartElement("element");
                                xwFPF.WriteAttributeString("idx", Convert.ToString(k));

                                // icon sel info
                                xwFPF.WriteStartElement("icon_sel");
                                xwFPF.WriteValue(Convert.ToString(tV.Nodes[i].Nodes[j].Nodes[k].ImageIndex));
                                xwFPF.WriteEndElement();

                                string[] sNVfield = sNVitent[0].Split(':');
                                xwFPF.WriteStartElement("name");
                                xwFPF.WriteValue(sNVfield[0].Trim());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("PCD_map");
                                xwFPF.WriteValue(sNVfield[1].Trim());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("PCD_scaling");
                                string pcd_scale = null;
                                string NV_scale = null;
                                sbTag.Length = 0;
                                for (int h = 0; h < sCP.Length; h++)
                                {
                                    if (sCP[h].StartsWith(@"S="))
                                    {
                                        pcd_scale = sCP[h].Remove(0, 2);
                                    }
                                    else if (sCP[h].StartsWith(@"B="))
                                    {
                                        NV_scale = sCP[h].Remove(0, 2);
                                    }
                                    else
                                    {
                                        if (sbTag.Length > 0)
                                        {
                                            sbTag.Append(@";");
                                        }
                                        sbTag.Append(sCP[h]);
                                    }
                                }
                                xwFPF.WriteValue(pcd_scale.Trim());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("LON_scaling");
                                xwFPF.WriteValue(NV_scale.Trim());
                                xwFPF.WriteEndElement();

                                xwFPF.WriteStartElement("Tag_info");
                                xwFPF.WriteValue(sbTag.ToString());
                                xwFPF.WriteEndElement();
                                xwFPF.WriteEndElement(); // element
                            }
                            xwFPF.WriteEndElement(); // f-cp
                            l++;

                            // CPT
                            if (Path.IsPathRooted(sNV[0].Trim()))
                            {
                                // CP types are looked up only in the referenced source; unlike
                                // NVs, there is no self-reference check, backup file, dialog or
                                // missing-type warning.
                                xdi = clsXmlHlp.getTypeNode(sNV[0].Trim(), "cpt", sNV[1].Trim());
                            }
                            else
                            {
                                xdi = clsXmlHlp.getTypeNode(basedir + "\\" + sNV[0].Trim(), "cpt", sNV[1].Trim());
                            }
                            // writeout CPT info
                            if (xdi != null)
                            {
                                // The same first-attribute comparison as for NV types keeps each
                                // cpt definition once per profile.
                                blZeroSelected = false;
                                dpl = xdCPT.SelectNodes("items/cpt");
                                for (kk = 0; kk < dpl.Count; kk++)
                                {
                                    if (xdi.Attributes[0].Value == dpl[kk].Attributes[0].Value)
                                    {
                                        blZeroSelected = true;
                                        break;
                                    }
                                }
                                if (!blZeroSelected)
                                {
                                    XmlNode xmlNVT = xdCPT.ImportNode(xdi, true);
                                    xdCPT.DocumentElement.AppendChild(xmlNVT);
                                }
                            }
                        } // ending with the Hostdevice profile entries
                    }
                    xwFPF.WriteEndElement();   // f-cps

                    xwFPF.WriteEndElement(); // fpt close

                    // end of profile tab entries ------------
                    // Enum section (for each column) is not impemented (style like NVT)
                    // output NVT's and CPT's

                    sErr = "Error creating NVT type declaration";
                    // Copies the collected definitions as siblings of fpt inside items, all nvt
                    // elements before all cpt elements; WriteContentTo writes the children of the
                    // items root, not the root itself.
                    xdi = xdNVT.SelectSingleNode("items");
                    xdi.WriteContentTo(xwFPF);
                    sErr = "Error creating CPT type declaration";
                    xdi = xdCPT.SelectSingleNode("items");
                    xdi.WriteContentTo(xwFPF);

                    xwFPF.WriteEndElement(); // items
                    xwFPF.WriteEndElement(); // ldrf
                    xwFPF.WriteEndElement(); // ProfileDescFile
                    xwFPF.WriteEndDocument();
                    xwFPF.Close();


                    // When filename's directory differs from profiledir (ordinal, ignoring case),
                    // the finished file is copied there. Any existing copy is deleted first
                    // because File.Copy without overwrite fails on an existing target.
                    if (String.Compare(Path.Combine(sSubDir, sFilename), Path.Combine(profiledir, sFilename), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        sErr = @"Error copyying " + sFilename + @" from " + profiledir + @" to " + sSubDir;
                        File.Delete(Path.Combine(sSubDir, sFilename));
                        File.Copy(Path.Combine(profiledir, sFilename), Path.Combine(sSubDir, sFilename));
                    }
                    // The next node's text plus .xml names the file for the next iteration; after
                    // the last node sFilename stays as it is.
                    if (tV.Nodes.Count > i + 1)
                    {
                        sFilename = tV.Nodes[i + 1].Text + ".xml";
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the whole store, including the top-level nodes not yet
                // written; the user sees only the stage text, the error flag is raised, and the
                // writer is closed to release the partial file.
                MessageBox.Show(sErr, "File creation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MainDialogue.bIsInError = true;
                result = false;
                if (xwFPF != null)
                {
                    xwFPF.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a file written by StoreProfile and returns a new TreeView with one root for the
        /// first fpt element. It returns null when there is no fpt, or after a message when reading
        /// fails. NV children are added first and CP children after them, so a CP node sits at
        /// index nCur + i.
        /// </summary>
        public TreeView ReStoreProfile(string sFilePath)
        {
            int i, j, k;
            XmlDocument xd;
            int nCur = 0;
            string sErr = @"Error reading XML file";
            XmlNodeList pl, nl;
            XmlNode dp;
            TreeView tVret;

            try
            {
                xd = new XmlDocument();
                // With no resolver, external resources such as DTDs are not fetched while the file
                // loads.
                xd.XmlResolver = null;
                tVret = new TreeView();

                // The file is opened read-only, and both readers are closed in finally even if
                // Load throws; the outer catch then reports the failure.
                FileStream fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                try
                {
                    xd.Load(sr);
                }
                finally
                {
                    sr.Close();
                    fs.Close();
                }

                // Collects every NV type name referenced by the file; names later found as nvt ids
                // are removed, leaving only the missing ones.
                List<string> NVTMissingList = new List<string>();
                // Non-empty only after the user has agreed to renumber, and that state switches on
                // the index shifting for every following NV.
                List<string> NVIndexToChange = new List<string>();
                // Becomes true at the first NV with member 0, so the renumbering question is asked
                // at most once per file.
                bool blFirstIndex0 = false;
                // root section
                // new fpt handler
                dp = xd.SelectSingleNode("ProfileDescriptionFile/ldrf/items/fpt");
                // Only the first fpt is read; any further fpt in the same file is ignored.
                if (dp == null)
                {
                    return null;
                }
                string sSection = null;
                string sIndex = null;
                string sKey = null;
                string sNVType = null;
                string sPolled = "no";
                string sPath = null;
                string sMask = null;
                string sScale = null;
                string sTag = null;
                // get attributes
                for (k = 0; k < dp.Attributes.Count; k++)
                {
                    if (dp.Attributes[k].Name == "id")
                    {
                        sSection = dp.Attributes[k].Value;
                    }
                    if (dp.Attributes[k].Name == "key")
                    {
                        sKey = dp.Attributes[k].Value;
                    }
                }
                // An fpt without an id attribute leaves sSection null, so this Trim throws and the
                // failure is reported as a read error.
                tVret.Nodes.Add(sSection.Trim());
                dp = xd.SelectSingleNode("ProfileDescriptionFile/ldrf/items/fpt/icon_sel");
                // The icon_sel text must be an integer, otherwise Convert throws.
                tVret.Nodes[0].ImageIndex = System.Convert.ToInt32(dp.InnerXml);

                // Keep path and filename for later 2013-09-06
                tVret.Nodes[0].Tag = sFilePath + ";" + sSection + ";" + sKey;

                // get NV's
                sErr = @"error reading NV data";
                nl = xd.SelectNodes("ProfileDescriptionFile/ldrf/items/fpt/f-nvs/f-nv");
                for (i = 0; i < nl.Count; i++) // scan the node-list
                {
                    for (k = 0; k < nl[i].Attributes.Count; k++)
                    {
                        if (nl[i].Attributes[k].Name == "id")		// get NV-index
                        {
                            sNVType = nl[i].Attributes[k].Value;
                        }
                    }
                    dp = nl[i].SelectSingleNode("member");		// get NV-index
                    sIndex = dp.InnerXml;
                    dp = nl[i].SelectSingleNode("polled");
                    if (dp != null)		// get NV-poll
                    {
                        sPolled = dp.InnerXml;
                    }

                    // get the NV-type and the source path
                    dp = nl[i].SelectSingleNode("ref");
                    // The first attribute of ref (the href StoreProfile writes) becomes the first
                    // Tag field, and the ref text is the type name.
                    sMask = dp.Attributes[0].Value;
                    sPath = dp.InnerXml;
                    if (!NVTMissingList.Contains(sPath)) NVTMissingList.Add(sPath);

                    // 2014-09-25: chk if index is not zero or change otherwise of all elements
                    if (sIndex == "0")
                    {
                        // At the first member 0 the user is asked once. With Yes this NV becomes 1
                        // and Modified is set; with No, nothing is renumbered for the rest of the
                        // file.
                        if (!blFirstIndex0)
                        {
                            if (MessageBox.Show(string.Format("Invalid index in '{0}', must be started from 1.\r\n\r\nDo you agree to correct the indexes?", sNVType), "Profile Error", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                NVIndexToChange.Add(sNVType); 
                                sIndex = "1";
                                Modified = true;
                            }
                            blFirstIndex0 = true;
                        }
                        else if (NVIndexToChange.Count > 0)
                        {
                            // Later NVs with member 0 are set to 1 only when the user agreed
                            // earlier.
                            NVIndexToChange.Add(sNVType);
                            sIndex = "1";
                        }
                    }
                    else if ((NVIndexToChange.Count > 0) && Int32.TryParse(sIndex, out k)) 
                    {
                        // if index 0 was found, increment the found index by one.
                        sIndex = (++k).ToString();
                    }
                    
                    // The node text is id;#index,type and the Tag is href;type;index;pl=flag, the
                    // layout StoreProfile reads back. Example after agreeing: members 0, 1, 2 in
                    // that order become 1, 2, 3.
                    tVret.Nodes[0].Nodes.Add(sNVType + @";#" + sIndex + @"," + sPath);
                    dp = nl[i].SelectSingleNode("icon_sel");
                    // Nodes[i] is the child just added, because NV children are appended in order
                    // to a root that starts empty.
                    tVret.Nodes[0].Nodes[i].ImageIndex = System.Convert.ToInt32(dp.InnerXml);
                    tVret.Nodes[0].Nodes[i].Tag = sMask + ";" + sPath + ";" + sIndex + ";pl=" + sPolled;
                    // The message is only a warning; the NV node stays in the tree.
                    if (sPath == "SNVT_xxx") 
                        MessageBox.Show("changeable NV type not supported", "ILLEGAL FORMAT");
                    // writeout NVT info - itterate over all elements
                    pl = nl[i].SelectNodes("element");

                    sTag = null;
                    for (j = 0; j < pl.Count; j++)
                    {
                        dp = pl[j].SelectSingleNode("icon_sel");
                        Int32 imgIdx = System.Convert.ToInt32(dp.InnerXml);
                        dp = pl[j].SelectSingleNode("name");
                        string sName = dp.InnerXml;
                        dp = pl[j].SelectSingleNode("PCD_map");
                        string sPCD_Map = dp.InnerXml;
                        dp = pl[j].SelectSingleNode("PCD_scaling");
                        Int32 nS = 0;
                        // A missing, empty or non-numeric scaling leaves 0, since TryParse also
                        // yields 0 on failure.
                        if ((dp != null) && (!string.IsNullOrEmpty(dp.InnerXml)))
                        {
                            Int32.TryParse(dp.InnerXml, out nS);
                        }
                        dp = pl[j].SelectSingleNode("LON_scaling");
                        Int32 nB = 0;
                        if ((dp != null) && (!string.IsNullOrEmpty(dp.InnerXml)))
                        {
                            Int32.TryParse(dp.InnerXml, out nB);
                        }
                        // 2014-09-22: change scaling if PCD-map is F for true
                        if (sPCD_Map.Trim() == "F") nS = 0;
                        dp = pl[j].SelectSingleNode("Tag_info");
                        if (dp != null)
                        {
                            sTag = dp.InnerXml;
                        }
                        else 
                        {
                            sTag = null;
                        }
                        // The node text is name:map, two spaces, a semicolon and the text
                        // ResClass.GetScaleText returns for nS; StoreProfile reads only the part
                        // before that semicolon.
                        sScale = ResClass.GetScaleText(nS);
                        tVret.Nodes[0].Nodes[i].Nodes.Add(sName + @":" + sPCD_Map + @"  ;" + sScale);
                        tVret.Nodes[0].Nodes[i].Nodes[j].ImageIndex = imgIdx;
                        // The Tag is rebuilt as B= and S= plus any Tag_info fields, the layout
                        // StoreProfile splits again. Example: LON 1, PCD 3 and Tag_info x=1 give
                        // B=1;S=3;x=1.
                        tVret.Nodes[0].Nodes[i].Nodes[j].Tag = @"B=" + nB + @";S=" + nS;
                        if (!string.IsNullOrEmpty(sTag))
                        {
                            tVret.Nodes[0].Nodes[i].Nodes[j].Tag += @";" + sTag;
                        }
                    }
                    nCur = i + 1;
                }
                // checking for missing NV types
                nl = xd.GetElementsByTagName("nvt");
                // GetElementsByTagName finds nvt elements anywhere in the document, so the type
                // definitions written after fpt remove their names from the missing list.
                for (i = 0; i < nl.Count; i++)
                {
                    XmlAttributeCollection xac = nl[i].Attributes;
                    for (j = 0; j < xac.Count; j++)
                    {
                        if ((xac[j].Name == "id" )&& (NVTMissingList.Contains(xac[j].Value)))
                        {
                            NVTMissingList.Remove(xac[j].Value);
                        }
                    }
                }
                // Missing types are only reported; loading goes on with the CP entries.
                if (NVTMissingList.Count > 0)
                { 
                    string missing = ""; 
                    foreach(string item in NVTMissingList) missing += item + "\r\n"; 
                    MessageBox.Show("Missing type definitions: \r\n" + missing, "Type is missing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
 
                sErr = @"error reading CP data";
                nl = xd.SelectNodes("ProfileDescriptionFile/ldrf/items/fpt/f-cps/f-cp");
                for (i = 0; i < nl.Count; i++)
                {
                    for (k = 0; k < nl[i].Attributes.Count; k++)
                    {
                        if (nl[i].Attributes[k].Name == "id")		// get NV-index
                        {
                            sNVType = nl[i].Attributes[k].Value;
                        }
                    }
                    dp = nl[i].SelectSingleNode("member");		// get NV-index
                    // The member text is kept unchanged; CP indices are never renumbered.
                    sIndex = dp.InnerXml;
                    // get the NV-type and the source path
                    dp = nl[i].SelectSingleNode("ref");
                    sMask = dp.Attributes[0].Value;
                    sPath = dp.InnerXml;
                    // CP text is id;index,type without the #; StoreProfile splits the part after
                    // the semicolon on commas and writes its first piece back as the member.
                    tVret.Nodes[0].Nodes.Add(sNVType + ";" + sIndex + @"," + sPath);
                    dp = nl[i].SelectSingleNode("icon_sel");
                    // Offset by nCur, the number of NV children added above, so CP nodes follow
                    // the NV nodes; without NVs nCur is 0.
                    tVret.Nodes[0].Nodes[nCur + i].ImageIndex = System.Convert.ToInt32(dp.InnerXml);
                    string atrSiz = null;
                    string atrAppliesTo = null;
                    string atrDefaultValue = null;
                    string atrCPRestrict = null;
                    // Optional CP elements become the prefixed fields StoreProfile scans, and
                    // absent ones join as empty fields. Example: size 2 and applies K give
                    // href;T;;ap=K;sz=2; as the Tag.
                    dp = nl[i].SelectSingleNode("applies");
                    if (dp != null)
                    {
                        atrAppliesTo = @"ap=" + dp.InnerXml.Trim();
                    }
                    dp = nl[i].SelectSingleNode("default");
                    if (dp != null)
                    {
                        atrDefaultValue = @"dV=" + dp.InnerXml;
                    }
                    dp = nl[i].SelectSingleNode("size");
                    if (dp != null)
                    {
                        atrSiz = @"sz=" + dp.InnerXml;
                    }
                    dp = nl[i].SelectSingleNode("restrictions");
                    if (dp != null)
                    {
                        atrCPRestrict = @"fl=" + dp.InnerXml;
                    }
                    tVret.Nodes[0].Nodes[nCur + i].Tag = sMask + ";" + sPath + ";" + atrCPRestrict + ";" + atrAppliesTo + ";" + atrSiz + ";" + atrDefaultValue;

                    // writeout CP configuration - for each element
                    pl = nl[i].SelectNodes("element");

                    sTag = null;
                    for (j = 0; j < pl.Count; j++)
                    {
                        dp = pl[j].SelectSingleNode("icon_sel");
                        Int32 imgIdx = System.Convert.ToInt32(dp.InnerXml);
                        dp = pl[j].SelectSingleNode("name");
                        string sName = dp.InnerXml;
                        dp = pl[j].SelectSingleNode("PCD_map");
                        string sPCD_Map = dp.InnerXml;
                        dp = pl[j].SelectSingleNode("PCD_scaling");
                        // Both scalings must be present and numeric here, otherwise Convert throws
                        // and the whole read fails.
                        Int32 nS = System.Convert.ToInt32(dp.InnerXml);
                        dp = pl[j].SelectSingleNode("LON_scaling");
                        Int32 nB = System.Convert.ToInt32(dp.InnerXml);
                        // 2014-09-22: change scaling if PCD-map is F for true
                        if (sPCD_Map.Trim() == "F") nB = 0;
                        dp = pl[j].SelectSingleNode("Tag_info");
                        if (dp != null)
                        {
                            sTag = dp.InnerXml;
                        }
                        else 
                        {
                            sTag = null;
                        }
                        // For CP elements the displayed scale text comes from the LON scaling, and
                        // map F sets that value to 0 instead of the PCD scaling.
                        sScale = ResClass.GetScaleText(nB);
                        tVret.Nodes[0].Nodes[nCur + i].Nodes.Add(sName + @":" + sPCD_Map + @"  ;" + sScale);
                        tVret.Nodes[0].Nodes[nCur + i].Nodes[j].ImageIndex = imgIdx;
                        tVret.Nodes[0].Nodes[nCur + i].Nodes[j].Tag = @"B=" + nB + @";S=" + nS;
                        if (!string.IsNullOrEmpty(sTag))
                        {
                            tVret.Nodes[0].Nodes[nCur + i].Nodes[j].Tag += @";" + sTag;
                        }
                    }
                }
                // return tVret
                return tVret;
            }
            catch (Exception e)
            {
                // Any failure shows the last stage text, raises MainDialogue.bIsInError and falls
                // through to return null, so a partly built tree is discarded.
                MessageBox.Show(sErr, "File readback Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MainDialogue.bIsInError = true;
            }
            return null;
        }
    }
}

/*
 * Exports a project configuration to semicolon-separated files, one per device or object shortcut
 * and per server or client side, and imports such files back. On export, BuildExportFile opens a
 * writer for each default server or client device and default object, writes its header row, and
 * files it in a SortedList under its shortcut; WriteObject2File then finds that writer by shortcut
 * and appends one row per configured device and object, and Export closes all writers at the end.
 * On import, BuildImportFile opens a reader per existing file and keeps its header,
 * WriteObjects2TempFile turns each row into a bracketed section with "name = value" lines in one
 * temporary file, and BACNetFile.Import loads that file into an emptied device list. If that load
 * fails, the previous device list and datalink are put back. The instance fields sPathName and
 * sFileStart carry the directory and the file-name pattern between these steps, so Export must set
 * sPathName before any export file is built.
 */
#pragma warning disable 1591

namespace GalraRo {
    
    
    /// <summary>
    ///Klasse für CSV-File Import und Export
    ///</summary>
    internal class CsvFile {
        
        /// <summary>
        ///An alle Objekte gilt:
        ///es wird, falls vorhanden, der erste Eintrag in der Definitionsliste
        ///als PropertyDefinition benutzt.
        ///</summary>
        private string sObjectHead = "OBJECT";
        
        /// <summary>
        /// Export directory with a trailing backslash, set by Export and used as a prefix by
        /// BuildExportFile; Import ignores it and works from its own path parameter.
        /// </summary>
        private string sPathName = "";
        
        /// <summary>
        /// Composite-format pattern for file names: {0} takes "srv" or "cln" and {1} the shortcut.
        /// </summary>
        private string sFileStart = "";
        
        /// <summary>
        /// Column separator; only its first character is used for splitting and trimming, so it is
        /// in effect one character.
        /// </summary>
        protected static string EXCSep = ";";
        
        /// <summary>
        /// Placeholder that stands in for separators inside text values on export;
        /// WriteObjects2TempFile turns it back into the separator on import, so a value containing
        /// ";" cannot shift the columns.
        /// </summary>
        protected static string REPLSep = "_@SEMIK@_";
        
        /// <summary>
        /// Name of the subdirectory below the project directory that holds the exchange files.
        /// </summary>
        protected static string EXCPath = "csv";
        
        protected PCD3Config pcd3Config;
        
        /// <summary>
        /// Derives sFileStart from the configuration's file name. For example, "plant.cfg" gives
        /// "plant_{0}_{1}.csv", which later becomes "plant_srv_X.csv" for server shortcut "X".
        /// </summary>
        internal CsvFile(PCD3Config config) {
            this.pcd3Config = config;
            string fileName = this.pcd3Config.FileName;
            // Only the part after the last dot is removed; a name without a dot is kept whole.
            if ((fileName.LastIndexOf(".") > -1)) {
                fileName = fileName.Substring(0, fileName.LastIndexOf("."));
            }
            this.sFileStart = (fileName + "_{0}_{1}.csv");
        }
        
        /// <summary>
        ///Erweitert den mitgegebenen String mit dem EXCSep-Zeichen auf die gewünschte
        ///Menge.
        ///</summary>
        private string FillWithSeps(string str, int t) {
            // Counts the fields by splitting on the separator and appends one separator for each
            // field missing up to t. For example, "a;b" with t = 4 splits into 2 fields, so two
            // separators are added, giving "a;b;;".
            string ret = str;
            char[] sep = new char[1];
            sep[0] = EXCSep[0];
            string[] sa = str.Split(sep);
            if ((sa != null)) {
                for (int i = sa.Length; (i < t); i = (i + 1)) {
                    ret = (ret + EXCSep);
                }
            }
            return ret;
        }
        
        /// <summary>
        ///sucht den Liste einen Eintrag mit dem geforderten Wert.
        ///</summary>
        private CsvFile.ObjectFile GetObjectFile(string sShortcut, System.Collections.SortedList list) {
            // The SortedList indexer yields null for an unknown key, and anything that is not an
            // ObjectFile is treated the same way, so callers only need to test for null.
            object o = list[sShortcut];
            if ((o is CsvFile.ObjectFile)) {
                return (o as CsvFile.ObjectFile);
            }
            return null;
        }
        
        /// <summary>
        /// Looks up the property by column name on a device or an object; any other kind of value
        /// gives null, which WriteObject2File turns into an empty cell.
        /// </summary>
        private PCD3Property GetProperty(string definition, object obj) {
            if ((obj is PCD3Device)) {
                return (obj as PCD3Device).GetProperty(definition);
            }
            else {
                if ((obj is PCD3Object)) {
                    return (obj as PCD3Object).GetProperty(definition);
                }
            }
            return null;
        }
        
        /// <summary>
        ///erzeugt die Exportfiles für alle Objecte, Devices und Default Files.
        ///</summary>
        private void BuildExportFile(object objref, ref System.Collections.SortedList list, bool bSrv) {
            // Opens one export file for a default device or default object and writes its header
            // row. The column names go both into the written line and into objFile.head in the
            // same order, because WriteObject2File later fills each row by walking head.
            System.IO.StreamWriter sw = null;
            string sFileName = "";
            System.Collections.ArrayList al = null;
            System.Collections.ArrayList alSpecDef = null;
            // "srv" or "cln" fills placeholder {0} of sFileStart, so the server and client files
            // for the same shortcut stay apart.
            string ssrv = "srv";
            if ((bSrv == false)) {
                ssrv = "cln";
            }
            if ((objref is PCD3Device)) {
                PCD3Device dev = (objref as PCD3Device);
                sFileName = dev.sShortcut;
                al = dev.PropList;
            }
            else {
                if ((objref is PCD3Object)) {
                    PCD3Object obj = (objref as PCD3Object);
                    sFileName = obj.sShortcut;
                    al = obj.PropList;
                    // Objects get extra columns from the global object property list of the
                    // default device on the same side. These come after the object's own property
                    // columns.
                    if ((bSrv == true)) {
                        alSpecDef = this.pcd3Config.DefaultServerDevice.GblObjPropList;
                    }
                    else {
                        alSpecDef = this.pcd3Config.DefaultClientDevice.GblObjPropList;
                    }
                }
                else {
                    // Values that are neither devices nor objects produce no file.
                    return;
                }
            }
            // Creates or overwrites the file in code page 1252. The writer stays open after this
            // method returns, because it is owned by the ObjectFile placed in the list, and Export
            // closes it.
            sw = new System.IO.StreamWriter((((this.sPathName + System.String.Format(this.sFileStart, ssrv, sFileName))) + ""), false, System.Text.Encoding.GetEncoding(1252));
            CsvFile.ObjectFile objFile = new CsvFile.ObjectFile(sw);
            // The first column is OBJECT, which receives the bracketed identifier on each data
            // row.
            string pLine = (sObjectHead + EXCSep);
            objFile.head.Add(sObjectHead);
            // The second column holds the name. Client files add a description column, named
            // cl-description for devices and clobject-description for objects, which
            // WriteObject2File fills from a different source in each case.
            if ((bSrv == true)) {
                pLine = (pLine + ("object-name" + EXCSep));
                objFile.head.Add("object-name");
            }
            else {
                pLine = (pLine + ("clobject-name" + EXCSep));
                objFile.head.Add("clobject-name");
                if ((objref is PCD3Device)) {
                    objFile.head.Add("cl-description");
                    pLine = (((pLine + "cl-description")) + EXCSep);
                }
                else {
                    if ((objref is PCD3Object)) {
                        objFile.head.Add("clobject-description");
                        pLine = ((((pLine + "clobject-description")
                                        + EXCSep)));
                    }
                }
            }
            // Only properties with a non-empty definition list get a column; the first definition
            // is used as the column name.
            if ((al != null)) {
                foreach (object o in al) {
                    PCD3Property prp = ((PCD3Property)(o));
                    if (((prp.DefinitionList != null) 
                                && (prp.DefinitionList.Count > 0))) {
                        objFile.head.Add(prp.DefinitionList[0].ToString());
                        pLine = ((pLine + ((prp.DefinitionList[0] + EXCSep))));
                    }
                }
            }
            if ((alSpecDef != null)) {
                foreach (object o in alSpecDef) {
                    PCD3Property prp = ((PCD3Property)(o));
                    if (((prp.DefinitionList != null) 
                                && (prp.DefinitionList.Count > 0))) {
                        objFile.head.Add(prp.DefinitionList[0].ToString());
                        pLine = ((pLine + ((prp.DefinitionList[0] + EXCSep))));
                    }
                }
            }
            // Strips the separator left after the last column name.
            char[] sep = new char[1];
            sep[0] = EXCSep[0];
            pLine = pLine.TrimEnd(sep);
            sw.WriteLine(pLine);
            // Keyed by shortcut. SortedList.Add throws ArgumentException if two default entries on
            // the same side share a shortcut.
            list.Add(sFileName.ToString(), objFile);
        }
        
        /// <summary>
        /// Appends one data row to the export file that matches the item's shortcut. For a device
        /// it first recurses into its objects, so each object row goes to that object's own file
        /// before the device row is written.
        /// </summary>
        private void WriteObject2File(object objref, System.Collections.SortedList list) {
            CsvFile.ObjectFile objFile = null;
            bool bSrv = false;
            string sShort = "";
            string sGUID = "";
            string sDesc = "";
            PCD3Device dev = null;
            PCD3Object obj = null;
            if ((objref is PCD3Device)) {
                dev = (objref as PCD3Device);
                bSrv = dev.IsServer();
                sShort = dev.sShortcut;
                if ((dev.IsServer() == true)) {
                    // Server identifiers are "[shortcut id]" and client identifiers put the device
                    // number first. For example, a device "DEV" with nID 5 gives "[DEV 5]" on the
                    // server and "[5.DEV 5]" on a client.
                    sGUID = (((((("[" + dev.sShortcut) + " ")
                                    + dev.nID) + "]")));
                }
                else {
                    sGUID = (((((((("[" + dev.nID) + ".")
                                    + dev.sShortcut) + " ")
                                    + dev.nID) + "]")));
                }
                sDesc = dev.sName;
                foreach (PCD3Object o in dev.ObjList) {
                    WriteObject2File(o, list);
                }
            }
            else {
                if ((objref is PCD3Object)) {
                    obj = (objref as PCD3Object);
                    bSrv = obj.Device.IsServer();
                    sShort = obj.sShortcut;
                    if ((obj.Device.IsServer() == true)) {
                        // Objects use their type shortcut inside the identifier but are filed
                        // under sShortcut. An object with type shortcut "AI" and nID 2 on client
                        // device 3 gives "[3.AI 2]".
                        sGUID = (((((("[" + obj.ObjTypeShortCut) + " ")
                                        + obj.nID) + "]")));
                    }
                    else {
                        sGUID = (((((((("[" + obj.Device.nID) + ".")
                                        + obj.ObjTypeShortCut) + " ")
                                        + obj.nID) + "]")));
                    }
                    sDesc = obj.sName;
                }
                else {
                    return;
                }
            }
            // No export file for this shortcut means no default entry was built for it, and the
            // row is dropped; for a device, its object rows have already been written by then.
            objFile = this.GetObjectFile(sShort, list);
            // The identifier and the escaped name fill the first two header columns, OBJECT and
            // object-name or clobject-name.
            string line = (((sGUID + EXCSep) 
                        + (sDesc.Replace(EXCSep, REPLSep) + EXCSep)));
            if ((objFile == null)) {
                return;
            }
            foreach (string s in objFile.head) {
                // Fixed columns are the ones not filled from properties. On the server these are
                // OBJECT and object-name; on a client they are OBJECT, clobject-name and the two
                // description columns.
                bool bSingle = (((s == sObjectHead) 
                            || ((s == "clobject-name") 
                            || (s == "clobject-description"))));
                if ((bSrv == true)) {
                    bSingle = ((bSingle == true) 
                                || (s == "object-name"));
                }
                else {
                    bSingle = ((bSingle == true) 
                                || (s == "cl-description"));
                }
                if ((bSingle == false)) {
                    // Property columns always add a separator, even when the property is missing
                    // or its value is "---", so the later cells stay aligned with head.
                    PCD3Property pl = this.GetProperty(s, objref);
                    if (((pl != null) 
                                && (pl.oValue.ToString() != "---"))) {
                        string sTemp = pl.oValue.ToString().Replace(EXCSep, REPLSep);
                        // The cell is the escaped value, a space, and the flag string from
                        // BACNetFile.BuildPropFlagsString for this side.
                        line = (line + (((sTemp + (" " + BACNetFile.BuildPropFlagsString(pl, bSrv, false)))))
                            );
                    }
                    line = (line + EXCSep);
                }
                else {
                    // Client description columns: cl-description is filled from the device's
                    // client description when the row is a device, and clobject-description from
                    // the object's description when the row is an object.
                    if ((bSrv == false)) {
                        if ((s == "cl-description")) {
                            if ((dev != null)) {
                                string sTemp = dev._clDevDescription.Replace(EXCSep, REPLSep);
                                line = (((line + sTemp)) + EXCSep);
                            }
                        }
                        else {
                            if ((s == "clobject-description")) {
                                if ((obj != null)) {
                                    string sTemp = obj.sDescription.Replace(EXCSep, REPLSep);
                                    line = (((line + sTemp)) + EXCSep);
                                }
                            }
                        }
                    }
                }
            }
            char[] sep = new char[1];
            sep[0] = EXCSep[0];
            // Empty trailing cells are cut off; on import, cells past the end of the row are
            // simply absent.
            line = line.TrimEnd(sep);
            objFile.sw.WriteLine(line);
        }
        
        /// <summary>
        ///erzeugt das ante ManagedFileFormat (.csv) passend zur Konfigurationsdatei.
        ///</summary>
        internal bool Export(System.Windows.Forms.IWin32Window owner) {
            // Builds PrjPath\PrjName\csv. With an empty PrjPath the result starts with a backslash
            // and gets a leading "." to make it relative, for example "\proj\csv" becomes
            // ".\proj\csv".
            bool ret = true;
            this.sPathName = System.String.Format("{0}\\{1}\\{2}", this.pcd3Config.PrjPath.TrimEnd(new char[] {
                            '\\'}), this.pcd3Config.PrjName, CsvFile.EXCPath);
            if (this.sPathName.StartsWith("\\", true, null)) {
                this.sPathName = "." + this.sPathName;
            }
            try {
                // A failure here is caught and discarded, so a directory problem surfaces only
                // when the first export file is created.
                System.IO.Directory.CreateDirectory(this.sPathName);
            }
            catch (System.Exception x) {
                string m = x.Message;
            }
            this.sPathName = this.sPathName + "\\";
            // Server side: all header files must exist before WriteObject2File runs, because it
            // finds its writers by shortcut. Only the single device returned by GetServerDevice is
            // written.
            System.Collections.SortedList srvList = new System.Collections.SortedList();
            this.BuildExportFile(this.pcd3Config.DefaultServerDevice, ref srvList, true);
            foreach (object o in this.pcd3Config.DefObjList) {
                PCD3Object obj = ((PCD3Object)(o));
                this.BuildExportFile(obj, ref srvList, true);
            }
            PCD3Device dev = this.pcd3Config.GetServerDevice();
            if ((dev != null)) {
                this.WriteObject2File(dev, srvList);
            }
            // Client side works the same way, with every device in DeviceList that is not the
            // server.
            System.Collections.SortedList clList = new System.Collections.SortedList();
            this.BuildExportFile(this.pcd3Config.DefaultClientDevice, ref clList, false);
            foreach (object o in this.pcd3Config.DefClObjList) {
                PCD3Object obj = ((PCD3Object)(o));
                this.BuildExportFile(obj, ref clList, false);
            }
            foreach (PCD3Device d in this.pcd3Config.DeviceList) {
                if ((d.IsServer() == false)) {
                    this.WriteObject2File(d, clList);
                }
            }
            // Removing "_{1}" and changing the extension turns "plant_{0}_{1}.csv" into
            // "plant_{0}.txt", and the format call then gives "plant_DataLink.txt", written
            // through BACNetFile.ExportDataLink.
            string fileName = this.sFileStart.Replace("_{1}", "").Replace(".csv", ".txt");
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter((this.sPathName 
                                + (System.String.Format(fileName, "DataLink") + "")), false, System.Text.Encoding.GetEncoding(1252))) {
                BACNetFile.ExportDataLink(sw, this.pcd3Config);
            }
            // Closing the writers flushes the rows buffered since BuildExportFile.
            foreach (System.Collections.DictionaryEntry entry in srvList) {
                if ((entry.Value is CsvFile.ObjectFile)) {
                    (entry.Value as CsvFile.ObjectFile).sw.Close();
                }
            }
            foreach (System.Collections.DictionaryEntry entry in clList) {
                if ((entry.Value is CsvFile.ObjectFile)) {
                    (entry.Value as CsvFile.ObjectFile).sw.Close();
                }
            }
            return ret;
        }
        
        /// <summary>
        ///Baut die notwendigen Objeke und sucht das entsprechende File (s.u.)
        ///zusammen in das temporaere Import-ManagedFileFormat.
        ///</summary>
        private void BuildImportFile(object objref, ref System.Collections.SortedList list, string sPathName, bool bSrv) {
            // Mirrors BuildExportFile's naming to find the file of one default device or object. A
            // missing file is skipped without notice, so that shortcut contributes nothing to the
            // import.
            System.IO.StreamReader sr = null;
            string sFileName = "";
            string ssrv = "srv";
            if ((bSrv == false)) {
                ssrv = "cln";
            }
            if ((objref is PCD3Device)) {
                PCD3Device dev = (objref as PCD3Device);
                sFileName = dev.sShortcut;
            }
            else {
                if ((objref is PCD3Object)) {
                    PCD3Object obj = (objref as PCD3Object);
                    sFileName = obj.sShortcut;
                }
                else {
                    return;
                }
            }
            string fileName = (sPathName + System.String.Format(this.sFileStart, ssrv, sFileName));
            if (System.IO.File.Exists(fileName)) {
                // The reader stays open inside the ObjectFile, because WriteObjects2TempFile
                // continues from the second line, and Import's finally block closes it.
                sr = new System.IO.StreamReader(fileName, System.Text.Encoding.GetEncoding(1252));
                CsvFile.ObjectFile objFile = new CsvFile.ObjectFile(sr);
                string line = sr.ReadLine();
                // The header row is trimmed of whitespace and of outer separators before
                // splitting, and each name is trimmed, so head indexes match the cell positions in
                // the data rows.
                line = line.Trim();
                line = line.Trim(new char[] {
                                EXCSep[0]});
                if ((line != "")) {
                    string[] hl = line.Split(new char[] {
                                    EXCSep[0]});
                    if (((hl != null) 
                                && (hl.Length > 0))) {
                        foreach (string s in hl) {
                            objFile.head.Add(s.Trim());
                        }
                    }
                }
                // Like on export, SortedList.Add throws on a duplicate shortcut.
                list.Add(sFileName.ToString(), objFile);
            }
        }
        
        /// <summary>
        ///schreibt die einzelnen Daten der Objekte aus dem Importeinlesen
        ///in das temporaere ManagedFileFormat.
        ///</summary>
        private void WriteObjects2TempFile(CsvFile.ObjectFile oFile, System.IO.StreamWriter sw, bool bServer) {
            // Converts each remaining data row into one section of the temporary file. Rows with
            // fewer than two cells, or whose first cell does not start with "[", write nothing
            // except the blank line that follows every row read.
            string line = "";
            while ((line = oFile.sr.ReadLine()) != null) {
                line = line.Trim();
                line = line.Trim(new char[] {
                                EXCSep[0]});
                string[] cols = line.Split(new char[] {
                                EXCSep[0]});
                if (((cols != null) 
                            && (cols.Length > 1))) {
                    if (cols[0].StartsWith("[", true, null)) {
                        // The bracketed identifier from the OBJECT column becomes the section
                        // header.
                        sw.WriteLine(cols[0]);
                        // Starts at index 1 because index 0 is the identifier. Cells beyond the
                        // header length are ignored, and empty cells produce no line.
                        for (int i = 1; ((i < cols.Length) 
                                    && (i < oFile.head.Count)); i = (i + 1)) {
                            if ((cols[i].Trim() != "")) {
                                string sCol = oFile.head[i].ToString();
                                // Client name and description columns are written with a "#@"
                                // prefix, which marks them apart from property keys for the reader
                                // of the temporary file.
                                if (((sCol.Trim() == "clobject-name") 
                                            && (bServer == false))) {
                                    sCol = "#@" + sCol;
                                }
                                if (((sCol.Trim() == "clobject-description") 
                                            && (bServer == false))) {
                                    sCol = "#@" + sCol;
                                }
                                if (((sCol.Trim() == "cl-description") 
                                            && (bServer == false))) {
                                    sCol = "#@" + sCol;
                                }
                                // Turns the placeholder back into the separator.
                                string sVal = cols[i].Trim().Replace(REPLSep, EXCSep);
                                // Undoes spreadsheet-style quoting when a value is enclosed in
                                // quotes and contains doubled quotes. For example, "x ""y"" z"
                                // becomes x "y" z after the pairs are reduced and the outer quotes
                                // trimmed.
                                if (((sVal.StartsWith("\"", true, null) 
                                            && (sVal.EndsWith("\"", true, null) 
                                            && sVal.Contains("\"\"")))))
                                {
                                    sVal = sVal.Replace("\"\"", "\"").Trim(new char[] {
                                                        '"'});
                                }
                                sw.WriteLine((sCol + (" = " + sVal)));
                            }
                        }
                    }
                }
                sw.WriteLine("");
            }
        }
        
        /// <summary>
        ///importiert das ManagedFileFormat in die derzeitige Konfigurationsdatei.
        ///</summary>
        internal bool Import(System.Windows.Forms.IWin32Window owner, string sPathName) {
            bool ret = true;
            // An empty path selects the same default directory that Export writes to, with a
            // trailing backslash.
            if ((sPathName == "")) {
                sPathName = (((System.String.Format("{0}\\{1}\\{2}\\", this.pcd3Config.PrjPath.TrimEnd(new char[] {
                                            '\\'}), this.pcd3Config.PrjName, CsvFile.EXCPath) 
                                + "")));
                if (sPathName.StartsWith("\\", true, null)) {
                    sPathName = "." + sPathName;
                }
            }
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sPathName);
            if (di.Exists) {
                // Opens readers for the server defaults and then the client defaults; missing
                // files are skipped.
                System.Collections.SortedList srvList = new System.Collections.SortedList();
                this.BuildImportFile(this.pcd3Config.DefaultServerDevice, ref srvList, di.FullName, true);
                foreach (object o in this.pcd3Config.DefObjList) {
                    PCD3Object obj = ((PCD3Object)(o));
                    this.BuildImportFile(obj, ref srvList, di.FullName, true);
                }
                System.Collections.SortedList clList = new System.Collections.SortedList();
                this.BuildImportFile(this.pcd3Config.DefaultClientDevice, ref clList, di.FullName, false);
                foreach (object o in this.pcd3Config.DefClObjList) {
                    PCD3Object obj = ((PCD3Object)(o));
                    this.BuildImportFile(obj, ref clList, di.FullName, false);
                }
                // di.FullName is used as a plain prefix, so the temporary file and the DataLink
                // file are looked up directly inside the import directory.
                string tmpFileName = (di.FullName + "pcd3_excImport.tmp");
                try {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(tmpFileName, false, System.Text.Encoding.GetEncoding(1252))) {
                        // Writes the header block and the [header] section that BACNetFile.Import
                        // reads from the temporary file. The date parts are written without zero
                        // padding, and the version numbers are taken from BACNetFile.
                        sw.WriteLine("# Attention:                         #");
                        sw.WriteLine("# PCD3 Configurator generated file   #");
                        sw.WriteLine("# manual changing is not recommended #");
                        sw.WriteLine("");
                        sw.WriteLine("");
                        sw.WriteLine("[header]");
                        sw.WriteLine(("name = " 
                                        + (tmpFileName + "")));
                        System.DateTime dt = System.DateTime.Now;
                        sw.WriteLine((((((((("date = " 
                                        + dt.Day) 
                                        + ("." 
                                        + dt.Month)) 
                                        + ("." 
                                        + (dt.Year + " ")) 
                                        + (dt.Hour + (":" 
                                        + dt.Minute)) 
                                        + (":" 
                                        + (dt.Second + (""))))))))));
                        sw.WriteLine(("mayor-version = " 
                                        + (BACNetFile.actual_mayor_version + "")));
                        sw.WriteLine(("minor-version = " 
                                        + (BACNetFile.actual_minor_version + "")));
                        sw.WriteLine("modification-index = 0");
                        sw.WriteLine("");
                        // The default device's rows come first, then all other files of the same
                        // side in key order, skipping the device's own shortcut so it is not
                        // written twice.
                        CsvFile.ObjectFile objFile = this.GetObjectFile(this.pcd3Config.DefaultServerDevice.sShortcut, srvList);
                        if ((objFile != null)) {
                            this.WriteObjects2TempFile(objFile, sw, true);
                            objFile = null;
                        }
                        foreach (System.Collections.DictionaryEntry entry in srvList) {
                            if ((entry.Key.ToString() != this.pcd3Config.DefaultServerDevice.sShortcut)) {
                                if ((entry.Value is CsvFile.ObjectFile)) {
                                    objFile = (entry.Value as CsvFile.ObjectFile);
                                    this.WriteObjects2TempFile(objFile, sw, true);
                                    objFile = null;
                                }
                            }
                        }
                        // Client files follow all server files, in the same order: device first,
                        // then the rest.
                        objFile = this.GetObjectFile(this.pcd3Config.DefaultClientDevice.sShortcut, clList);
                        if ((objFile != null)) {
                            this.WriteObjects2TempFile(objFile, sw, false);
                        }
                        foreach (System.Collections.DictionaryEntry entry in clList) {
                            if ((entry.Key.ToString() != this.pcd3Config.DefaultClientDevice.sShortcut)) {
                                if ((entry.Value is CsvFile.ObjectFile)) {
                                    objFile = (entry.Value as CsvFile.ObjectFile);
                                    this.WriteObjects2TempFile(objFile, sw, false);
                                    objFile = null;
                                }
                            }
                        }
                        // The DataLink text file, if present, is copied line by line after a blank
                        // line, using the same name pattern as on export.
                        string fileName = this.sFileStart.Replace("_{1}", "").Replace(".csv", ".txt");
                        string dlFile = (di.FullName + System.String.Format(fileName, "DataLink"));
                        if (System.IO.File.Exists(dlFile)) {
                            sw.WriteLine("");
                            string line = "";
                            try {
                                using (System.IO.StreamReader sr = new System.IO.StreamReader(dlFile, System.Text.Encoding.GetEncoding(1252))) {
                                    while ((line = sr.ReadLine()) != null) {
                                        sw.WriteLine(line);
                                    }
                                }
                            }
                            catch (System.IO.IOException) {
                                string m = System.String.Format(GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE, dlFile);
                                m = (m + GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE_NO_IMPORT);
                                System.Windows.Forms.MessageBox.Show(owner, m, GalraRo.Strings.PcdStrings.ERR_IO_HEAD, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                return false;
                            }
                        }
                    }
                }
                catch (System.IO.IOException) {
                    string m = System.String.Format(GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE, sPathName);
                    m = (m + GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE_NO_IMPORT);
                    System.Windows.Forms.MessageBox.Show(owner, m, GalraRo.Strings.PcdStrings.ERR_IO_HEAD, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return false;
                }
                finally {
                    foreach (System.Collections.DictionaryEntry entry in srvList) {
                        if ((entry.Value is CsvFile.ObjectFile)) {
                            (entry.Value as CsvFile.ObjectFile).sr.Close();
                        }
                    }
                    foreach (System.Collections.DictionaryEntry entry in clList) {
                        if ((entry.Value is CsvFile.ObjectFile)) {
                            (entry.Value as CsvFile.ObjectFile).sr.Close();
                        }
                    }
                }
                if ((ret == true)) {
                    // The current device list and datalink are set aside and replaced with empty
                    // ones, so BACNetFile.Import builds the configuration from the temporary file
                    // alone. The temporary file is deleted whatever the result.
                    System.Collections.ArrayList tmpDeviceList = this.pcd3Config.DeviceList;
                    PCD3Datalink tmpDatalink = this.pcd3Config.pcd3Datalink;
                    this.pcd3Config.DeviceList = new System.Collections.ArrayList();
                    this.pcd3Config.pcd3Datalink = new PCD3Datalink();
                    BACNetFile bnFile = new BACNetFile(this.pcd3Config);
                    ret = bnFile.Import(owner, tmpFileName, true);
                    System.IO.File.Delete(tmpFileName);
                    if ((ret == true)) {
                        if ((owner is frmPCD3Main)) {
                            (owner as frmPCD3Main).BuildTree();
                        }
                        (owner as frmPCD3Main).SetPrjModified(true);
                        // On success the main form rebuilds its tree, the project is marked
                        // modified, and the old device list is cleared.
                        tmpDeviceList.Clear();
                    }
                    else {
                        // On failure the saved device list and datalink are restored before the
                        // error is shown.
                        this.pcd3Config.DeviceList = tmpDeviceList;
                        this.pcd3Config.pcd3Datalink = tmpDatalink;
                        string m = GalraRo.Strings.PcdStrings.CSV_IMP_ERROR;
                        System.Windows.Forms.MessageBox.Show(owner, m, GalraRo.Strings.PcdStrings.ERR_IO_HEAD, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
                else {
                    string m = GalraRo.Strings.PcdStrings.CSV_IMP_ERROR;
                    System.Windows.Forms.MessageBox.Show(owner, m, GalraRo.Strings.PcdStrings.ERR_IO_HEAD, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else {
                // The import directory does not exist, so nothing is read and the method returns
                // false.
                System.Windows.Forms.MessageBox.Show(owner, GalraRo.Strings.PcdStrings.CSV_IMP_NOTFOUND, GalraRo.Strings.PcdStrings.ERR_IO_HEAD, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                ret = false;
            }
            return ret;
        }
        
        /// <summary>
        /// Holds one CSV file's open stream together with its header column names in file order.
        /// The export constructor sets only the writer and the import constructor sets only the
        /// reader, so the other field stays null.
        /// </summary>
        private class ObjectFile {
            
            internal System.IO.StreamWriter sw;
            
            internal System.IO.StreamReader sr;
            
            /// <summary>
            /// Column names in file order; a cell's index in a data row selects its name here.
            /// </summary>
            internal System.Collections.ArrayList head = new System.Collections.ArrayList();
            
            internal ObjectFile(System.IO.StreamWriter s) {
                this.sw = s;
            }
            
            internal ObjectFile(System.IO.StreamReader r) {
                this.sr = r;
            }
        }
    }
}

#pragma warning restore 1591

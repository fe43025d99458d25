using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using LonIP_Configurator;
using ElveRo.PG5.LonIP_Configurator.nsSaiaCode;
using ElveRo.PG5.Build;
using ElveRo.PG5.AddOnTool;

namespace ElveRo.PG5.LonIP_Configurator.nsLIPGen
{
	/// <summary>
	/// Every member is static, so the class keeps no per-instance data. One generation run is
	/// spread across makeLonIP_defs, OpenLIPstreams and AddNodeDesc, and those three are where the
	/// shared counters, writers and documents are put back to their starting values.
	/// </summary>
	public class clsLIPGen
	{
		/// <summary>
		/// Written as PcdScaling when a member tag has no S= entry. The value is passed to
		/// ResClass.GetScaleText like any other scaling.
		/// </summary>
		private const int C_UNKNOWN_SCALING = 9999999;
		/// <summary>
		/// There is one writer per output section. xwLIP holds the ConfigFile root and the
		/// NodeDescriptor, and each of the others holds a single open root element. Each writer
		/// stays open from OpenLIPstreams until CloseLIPstreams ends and closes it, so nothing may
		/// write to them outside that window.
		/// </summary>
		private static XmlWriter xwLIP;
		private static XmlWriter xwFUP;
		private static XmlWriter xwNVD;
		private static XmlWriter xwCPD;
		private static XmlWriter xwNVTM;
		private static XmlWriter xwNVPCM;
		private static XmlWriter xwCPPCM;
		private static XmlWriter xwCPDEF;
		private static XmlWriter xwRoCPDEF;
		/// <summary>
		/// The struct_idx counter for the table map. It is reset in OpenLIPstreams and advanced on
		/// every AddNVTM call.
		/// </summary>
		private static int gVirtNvIndexCnt = 0;

		/// <summary>
		/// These are in-memory documents for LmTypes, LmElements and LmUnions. The proc* helpers
		/// append every element-id to xdLMT.DocumentElement.LastChild, so the LmType being filled
		/// must remain the last child of LonMarkTypes until all its members have been added.
		/// </summary>
		private static XmlDocument xdLMT;
		private static XmlDocument xdLME;
		private static XmlDocument xdLMU;
		/// <summary>
		/// The next free lme_idx, type, union, NV and CP descriptor numbers. AddNodeDesc sets them
		/// to just past its fixed entries. They are shared by all proc* helpers and must only grow
		/// while a generation runs.
		/// </summary>
		private static int gFirstFreeLmElement = 22;
		private static int gFirstFreeLmType = 15;
		private static int gFirstFreeLmUnion = 1;
		private static int gFirstFreeNvDesc = 8;
		private static int gFirstFreeCpDesc = 4;
		/// <summary>
		/// These are the sequence numbers written as nvm_idx and cpm_idx. Each AddNvPCDMapping or
		/// AddCpPCDMapping call takes the current value and then advances it. OpenLIPstreams resets
		/// both to 0, so the seven system-variable mappings get nvm_idx 0 to 6 and user mappings
		/// follow.
		/// </summary>
		private static int gNvMapIndex = 0;
		private static int gCpMapIndex = 0;
		/// <summary>
		/// The running register and flag allocation pointers. They are reset at the start of
		/// makeLonIP_defs.
		/// </summary>
		private static int gR_addr = 1001;
		private static int gF_addr = 1003;
		/// <summary>
		/// dirname is the folder of the generated symbol file. procRefElement also reads it to
		/// resolve href paths below dirname\LON, so it must be set before any descriptor that can
		/// contain a ref member is built.
		/// </summary>
		private static string filename = null;
		private static string dirname = null;

		/// <summary>
		/// Set by procEnumElement and read by procAggrElement, so an enum must be processed before
		/// the union aggregate it selects.
		/// </summary>
		private static string sLastEnumType = null;
		/// <summary>
		/// These are the default value texts for the four node object CPs written in AddNodeDesc.
		/// C_sLocation and C_sMaxStsSendT go to the writable value file, while C_sDevMajVer and
		/// C_sDevMinVer go to the read-only one. Each is written raw, so its text must stay valid
		/// XML content.
		/// </summary>
		private const string C_sLocation = "00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00";
		private const string C_sMaxStsSendT = "00 00 00 00 00 00 00";
		private const string C_sDevMajVer = "00";
		private const string C_sDevMinVer = "91";

		/// <summary>
		/// Returns the repeat count from a tag entry of the form "=[n". Only tags with at least
		/// three ';' parts are searched. Without such an entry the result is 1, but an entry that
		/// does not parse as a number gives 0, because TryParse sets its output to 0 on failure.
		/// </summary>
		public static int GetArraySize(string sItemTag)
		{
			int iArray = 1;
			string strSlTag = sItemTag;
			string[] sSubTags = strSlTag.Split(';');
			string strArraySize;
			int j;
			// Tags with fewer than three ';' parts, for example "file.xml;type", are never
			// searched. They give 1 even if one part starts with "=[". A profile tag "p.xml;t;=[3"
			// gives 3.
			if (sSubTags.Length > 2)
			{
				for (j = 0; j < sSubTags.Length; j++)
				{
					if (sSubTags[j].StartsWith("=["))
					{
						// Removing the two leading characters leaves the count text. For example
						// "=[12" becomes "12", which TryParse turns into 12.
						strArraySize = sSubTags[j].Remove(0, 2);
						// If several "=[" entries are present, the last one wins.
						Int32.TryParse(strArraySize, out iArray);
					}
				}
			}
			return iArray;
		}
		/// <summary>
		/// This method builds the symbol file and the .lip configuration from treeViewPCD in one
		/// pass. It returns false when an NV descriptor fails or when any exception reaches the
		/// outer catch. A cancelled save dialog and a failed registration both still return true.
		/// The method never clears MainDialogue.bIsInError, so a flag that is already set makes the
		/// profile loop exit on its first pass. The flag must therefore be false when a run starts.
		/// </summary>
		[STAThread]
		public static bool makeLonIP_defs(string PG5ProjFilepath, string s5pcFile, TreeView treeViewPCD, string sProgID, string sProgName, string sConfiguratorVersion, bool bAddToCPU, bool bModal)
		{
			int nr, array_cnt, j;
			// locInstNr and locFFInstInd are the running NV and CP indices across all profiles.
			// They start just past the node object's NVs 0 to 6 and CPs 0 to 3, and they keep
			// counting through every array copy, so no two datapoints share an index.
			int locInstNr = 7;
			int locFFInstInd = 4;
			int repet_cnt = 0;
			int rep = 0;
			int fixStart = 0;
			int fixCnt = 0;
			int pcdFact;
			int i, j_cp;
			string arrayName = null, sP, pcdFactTxt, sTextDecl;
			string strHead;
			// errIns is replaced before each stage. The single catch at the end then names the
			// stage that was running, for example opening the file, processing the tree or closing
			// the XML, without needing a catch per stage.
			string errIns = "Error opening file";
			FileStream fs = null;
			bool bReturnValue = true;

			// The previous error log is removed first, so a leftover log never describes an
			// earlier run. A new log is written only if a name was too long.
			string sLogFileName = Path.Combine(PG5ProjFilepath, "LonIP_defs.err");
			if (File.Exists(sLogFileName))
			{
				File.Delete(sLogFileName);
			}
			// This collects one line per symbol path longer than 80 characters. It is written to
			// LonIP_defs.err only after the symbol file and the .lip have been produced, so an
			// exception earlier in the run leaves no new log.
			System.Text.StringBuilder sbLonSy5Log = new System.Text.StringBuilder();

			// When no symbol file is given, it defaults to LonIP_defs.sy5 in the project folder.
			if (s5pcFile == null)
			{
				s5pcFile = Path.Combine(PG5ProjFilepath, "LonIP_defs.sy5");
			}
			// The register and flag allocation restarts for every generation: registers at 1001
			// and flags at 1003.
			gR_addr = 1001;
			gF_addr = 1003;
			dirname = null;
			filename = null;
			// This branch runs only if s5pcFile is still null after the default above, so the save
			// dialog is reached only when that assignment has not happened.
			if (s5pcFile == null)
			{
				SaveFileDialog sDia = new SaveFileDialog();
				sDia.Filter = "PG5 Symbol file (*.sy5)|*.sy5";
				sDia.Title = "Save PG5 Symbol file ";
				sDia.AddExtension = true;
				sDia.CheckFileExists = false;

				// A cancel returns before any file is created or any XML writer is opened, so no
				// partial output exists after it.
				if (sDia.ShowDialog() == DialogResult.Cancel)
				{
					return true;
				}
				filename = sDia.FileName;
				dirname = Path.GetDirectoryName(filename);
			}
			else
			{
				dirname = Path.GetDirectoryName(s5pcFile);
				// The output always uses the fixed name LonIP_defs.sy5 in the folder of the given
				// file, whatever that file is named.
				filename = Path.Combine(dirname, "LonIP_defs.sy5");
			}

			try
			{
				errIns = "Error opening " + filename;
				// FileMode.Create truncates an existing symbol file of the same name, so the new
				// output replaces it rather than being appended.
				fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
				sw.Flush();

				// The XML writers must be opened before any descriptor or mapping call, because
				// all of them write to these static writers.
				OpenLIPstreams(dirname, sConfiguratorVersion);

				errIns = "error processing PCD definition";
				// The header declares the system variables inside a $IFNINC block. It then gives,
				// in a $IFINC block, the matching EXTN references for files that include this one.
				// Every group written below uses the same two-block pattern, so both blocks must
				// name the same symbols.
				sw.WriteLine(@";This file was created by LONIP configurator");
				sw.WriteLine(@"; Don't edit it manually");
				sw.WriteLine(@"$IFNINC");
				sw.WriteLine(@"$GROUP    LONIP   ; LON Interface data");
				sw.WriteLine(@"$GROUP    SYSTEM; ");
				sw.WriteLine("      ServicePin\tEQU\tF\t; System Variable, service pin to LON Stack");
				sw.WriteLine("      ServiceLed\tEQU\tF\t; System Variable, service LED status from LON Stack");
				sw.WriteLine("      WinkActive\tEQU\tF\t; System Variable, wink status from LON Stack");
				sw.WriteLine("      LonLiveSign\tEQU\tR\t; System Variable, status from LON Stack");
				sw.WriteLine("      config_stat\tEQU\tR\t; System Variable, configuration status");
				sw.WriteLine("      online_stat\tEQU\tR\t; System Variable, online status");
				sw.WriteLine("      reset_stat\tEQU\tR\t; System Variable, reset status");
				sw.WriteLine(@"   PUBL   ServicePin");
				sw.WriteLine(@"   PUBL   ServiceLed");
				sw.WriteLine(@"   PUBL   WinkActive");
				sw.WriteLine(@"   PUBL   LonLiveSign");
				sw.WriteLine(@"   PUBL   config_stat");
				sw.WriteLine(@"   PUBL   online_stat");
				sw.WriteLine(@"   PUBL   reset_stat");
				sw.WriteLine(@"$ENDGROUP     ; System ");
				sw.WriteLine(@"$ENDIF");
				sw.WriteLine(@"$IFINC");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.ServicePin");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.ServiceLed");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.WinkActive");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.LonLiveSign");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.config_stat");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.online_stat");
				sw.WriteLine(@"  EXTN  LONIP.SYSTEM.reset_stat");
				sw.WriteLine(@"$ENDIF");
 

				// AddNodeDesc must run before any profile is processed. It fills in the fixed node
				// object entries and resets the first-free counters that every later descriptor
				// depends on.
				AddNodeDesc(sProgID, sProgName);
				// The PCD system variables are mapped to the reserved NV indices 65529 to 65535.
				// Each AddNvPCDMapping is followed by its closing AddPCDMapping.
				AddNvPCDMapping(65533, 0, 0, 1);
				// Each system variable is mapped to the whole NV, with element index 0, array
				// index 0 and element count 1. Its scaling is 0 rather than a value read from a
				// tag.
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.ServicePin", 0);
				AddNvPCDMapping(65534, 0, 0, 1);
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.ServiceLed", 0);
				AddNvPCDMapping(65535, 0, 0, 1);
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.WinkActive", 0);
				AddNvPCDMapping(65532, 0, 0, 1);
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.LonLiveSign", 0);
				AddNvPCDMapping(65531, 0, 0, 1);
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.config_stat", 0);
				AddNvPCDMapping(65530, 0, 0, 1);
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.online_stat", 0);
				AddNvPCDMapping(65529, 0, 0, 1);
				AddPCDMapping(xwNVPCM, "LONIP.SYSTEM.reset_stat", 0);

				//------------------:NodeObject
				sw.WriteLine(@"$IFNINC");
				// The NodeObject group declares no symbols. Its NVs appear only as comment lines,
				// while their real descriptors and table-map rows come from AddNodeDesc, so
				// editing these lines changes only the text of the symbol file.
				sw.WriteLine(@"$GROUP     NodeObject; Node level interface (only user added datapoints visible)");
				sw.WriteLine(@";  nviRequest  System Variable ");
				sw.WriteLine(@";  nvoStatus   System Variable ");
				sw.WriteLine(@";  nviTimeSet  System Variable ");
				sw.WriteLine(@";  nviTimeSet  System Variable ");
				sw.WriteLine(@";  nvoAlarm2   System Variable ");
				sw.WriteLine(@";  nviFileReq  System Variable ");
				sw.WriteLine(@";  nvoFileStat System Variable ");
				sw.WriteLine(@";  nviFilePos  System Variable ");
				sw.WriteLine(@"$ENDGROUP     ;NodeObject ");
				sw.WriteLine(@"$ENDIF");
				sw.WriteLine(@"$IFINC");
				sw.WriteLine(@"  EXTN  LONIP.NodeObject");
				sw.WriteLine(@"$ENDIF");


                // Tree node 0 is skipped. Every other root node is one functional profile, and its
                // children are the datapoints.
                for (nr = 1; nr < treeViewPCD.Nodes.Count; nr++)
                {
                    // The global error flag is set by every helper's catch block. Checking it at
                    // each loop level stops generation soon after the first failure.
                    if (MainDialogue.bIsInError) break;
                    // The node text becomes the group name. The tag string starts with the profile
                    // file path that AddFuncProfDesc opens, and it may contain a "=[n" entry that
                    // sets the copy count.
                    arrayName = treeViewPCD.Nodes[nr].Text;
                    sP = Convert.ToString(treeViewPCD.Nodes[nr].Tag);
                    // The repeat count comes from the profile tag. Anything other than a value
                    // above 1 produces a single, non-indexed group.
                    repet_cnt = GetArraySize(sP);
                    string profName = null;
                    // firstprofnum records the tree index where an array profile starts. nr does
                    // not change inside the copy and datapoint loops, so nr - firstprofnum is 0 in
                    // every offset computed below for this profile.
                    int firstprofnum = 0;
                    if (repet_cnt > 1)
                    {
                        // rep is read only by the interleaved offset formulas. It is set only for
                        // array profiles, and single profiles never read it.
                        rep = repet_cnt;

                        // The start indices are frozen when an array profile begins. Its NV and CP
                        // numbers are then computed from these values, while locInstNr and
                        // locFFInstInd go on counting through every copy.
                        fixStart = locInstNr;
                        fixCnt = locFFInstInd;

                        // The array group name is the profile text without its last
                        // space-separated word, with _<copy> appended. Example: "Lamp 1" with 2
                        // copies gives Lamp_0 and Lamp_1. If the text has no space, profName stays
                        // null and the names start with "_".
                        int ofs = arrayName.LastIndexOf(' ');
                        if (ofs > 0)
                        {
                             profName = arrayName.Remove(ofs);
                        }
                        firstprofnum = nr;
                    }
                    else
                    {
                        profName = arrayName;

                    }
                    // Each pass writes one complete group with its datapoints and members. A
                    // single profile passes once with array_cnt 0. If the count is 0, because the
                    // =[ entry did not parse, this loop does not run, and neither a group nor any
                    // descriptor is written for the profile.
                    for (array_cnt = 0; array_cnt < repet_cnt; array_cnt++)
                    {
                        /*start SYM-group*/
                        sw.WriteLine(@"$IFNINC");
                        if (repet_cnt > 1)
                        {
                            // sChkMapable is applied to the joined name, so the "_<copy>" suffix
                            // counts toward its 80-character cut and is included in the symbol
                            // check. For example "Lamp" and copy 1 give the candidate "Lamp_1".
                            sw.WriteLine(@"$GROUP     " + sChkMapable(String.Format(@"{0}_{1}", profName, array_cnt)));
                        }
                        else
                        {
                            sw.WriteLine(@"$GROUP     " + sChkMapable(arrayName));
                        }
                        sw.WriteLine(@"$ENDIF");
                        // Descriptors are written only for the first copy. The copies share them,
                        // and nFb in FpDesc records the count.
                        if (array_cnt == 0)
                        {
                            // profName is passed, not the full node text, so for an array profile
                            // the key lookup in the profile file uses the shortened name. For
                            // example "Lamp 1" is looked up as "Lamp".
                            AddFuncProfDesc(PG5ProjFilepath, profName, treeViewPCD, nr);
                        }
                        // i counts NV datapoints and j_cp counts CP datapoints within the current
                        // copy. They are the per-profile positions used in the interleaved array
                        // offsets, and they restart at 0 for every copy.
                        i = j_cp = 0;
                        for (j = 0; j < treeViewPCD.Nodes[nr].Nodes.Count; j++)
                        {
							// This flag is declared per datapoint. It is set by a register member
							// whose resource is an R[n] array containing "char", and it is read
							// when that member's EQU line is built, to add the companion _text
							// declaration.
							bool bIsCharArray = false;
                            // For a non-array profile, this value is the final NV index. locInstNr
                            // has already been advanced by one for every earlier NV datapoint, and
                            // array_cnt is 0.
                            int NvNum_offset = locInstNr + array_cnt;
                            if (MainDialogue.bIsInError) break;
                            /*start SYM - scalar group nviName etc. */
                            sw.WriteLine(@"$IFNINC");
                            // The datapoint text may carry a ';' part after the name. semiC[0] is
                            // the name used in paths, descriptors and table-map rows, and semiC[1]
                            // starts the comment text on every EQU line of this datapoint.
                            string datapointName = treeViewPCD.Nodes[nr].Nodes[j].Text;
                            string s_tags = Convert.ToString(treeViewPCD.Nodes[nr].Nodes[j].Tag);
                            // Write, not WriteLine, leaves the $GROUP line open. The NV branch
                            // below then appends ", nv_index=n" to the same line, and the CP
                            // branch ends it with an empty WriteLine.
                            sw.Write(@"$GROUP     " + sChkMapable(datapointName));
                            string[] semiC = datapointName.Split(';');
                            string declar = semiC.Length > 1 ? semiC[1] : "";
                            bool isMapped;

                            // Only datapoints whose text starts with "nv" receive an nv_index and
                            // a table-map entry. Everything else is handled as a configuration
                            // property.
                            if (datapointName.StartsWith("nv"))
                            {
                                new NVClass(datapointName, s_tags);
                                if (repet_cnt > 1)
                                {
                                    // For an array profile, instances are interleaved. All copies
                                    // of the i-th NV come in one run of rep consecutive indices,
                                    // and nr - firstprofnum adds the offset of the current tree
                                    // node. Example: fixStart 7, rep 3, array_cnt 2, i 1, same
                                    // node gives 7 + 2 + 3 + 0 = 12.
                                    NvNum_offset = fixStart + array_cnt + (i * rep) + (nr - firstprofnum);
                                }
                                
                                sw.WriteLine(@",   nv_index=" + NvNum_offset);
                                // The index is also appended to the declaration text, so it
                                // appears in the comment of each member's EQU line.
                                declar = declar + ",   nv_index=" + NvNum_offset + " , ";
                                if (repet_cnt > 1)
                                {
                                    // The table-map name is group.datapoint, without the LONIP
                                    // prefix and without a member. This differs from the EXTN path
                                    // built later, which has both.
                                    AddNVTM(NvNum_offset, sChkMapable(String.Format(@"{0}_{1}", profName, array_cnt)) + "." + sChkMapable(semiC[0].Trim()));
                                }
                                else
                                {
                                    AddNVTM(NvNum_offset, sChkMapable(arrayName) + "." + sChkMapable(semiC[0].Trim()));
                                }
                            }
                            else
                            {
                                // A CP datapoint ends its $GROUP line here without an index,
                                // because CP indices are not shown in the symbol file.
                                sw.WriteLine();
                            }
                            sw.WriteLine(@"$ENDIF");

                            // datapointName and semiC[0] share their leading characters, because
                            // 'n' and 'v' are not ';'. This branch therefore agrees with the nv
                            // test above.
                            if (semiC[0].StartsWith("nv"))
                            {
                                if (array_cnt == 0)
                                {
                                    // A failed NV descriptor makes the whole generation report
                                    // false, but the symbol file is still written to the end.
                                    if (!AddNvDesc(PG5ProjFilepath, semiC[0].Trim(), treeViewPCD, nr, j))
                                    {
                                        bReturnValue = false;
                                    }

                                }
                                // isMapped chooses, for every member of this datapoint, the NV
                                // mapping file and the NV counters. When it is false, the CP
                                // mapping file and the CP counters are used instead.
                                isMapped = true;
                            }
                            else
                            {
                                if (array_cnt == 0)
                                {
                                    // AddCpDesc returns nothing, so a failed CP descriptor leaves
                                    // bReturnValue unchanged. It only raises the global error
                                    // flag, which stops the loops at their next check.
                                    AddCpDesc(PG5ProjFilepath, semiC[0].Trim(), treeViewPCD, nr, j);
                                }
                                isMapped = false;
                                string sCpRefType = null;
                                String declar_bak = null;
                                // fl= gives the CP's restriction flags and dV= gives its default
                                // value text. The value goes to the read-only file only when the
                                // flags contain "constant".
                                String[] semiC_idx = s_tags.Split(';');
                                for (int k = 0; k < semiC_idx.Length; k++)
                                {
                                    if (semiC_idx[k] != null)
                                    {
                                        if (semiC_idx[k].StartsWith("fl="))
                                        {
                                            sCpRefType = semiC_idx[k].Remove(0, 3);
                                        }
                                        if (semiC_idx[k].StartsWith("dV="))
                                        {
                                            declar_bak = semiC_idx[k].Remove(0, 3);
                                        }
                                    }
                                }
                                if (sCpRefType != null)
                                {
                                    if ((sCpRefType.Contains("constant")))
                                    {
                                        xwRoCPDEF.WriteRaw("  ");
                                        xwRoCPDEF.WriteRaw(declar_bak);
                                        // Each value is written raw with surrounding spaces and a
                                        // newline. The files hold plain text inside their root
                                        // element, not nested XML.
                                        xwRoCPDEF.WriteRaw("\n  ");
                                    }
                                    else
                                    {
                                        xwCPDEF.WriteRaw("  ");
                                        xwCPDEF.WriteRaw(declar_bak);
                                        xwCPDEF.WriteRaw("\n  ");
                                    }
                                }
                                else
                                {
                                    // Without an fl= entry the value goes to the writable file.
                                    // When dV= is also missing, declar_bak is null, and WriteRaw
                                    // adds nothing between the surrounding spaces.
                                    xwCPDEF.WriteRaw("  ");
                                    xwCPDEF.WriteRaw(declar_bak);
                                    xwCPDEF.WriteRaw("\n  ");
                                }
                            }

                            /* the member */
                            for (int k = 0; k < treeViewPCD.Nodes[nr].Nodes[j].Nodes.Count; k++)
                            {
                                // iArray stays 0 for single registers and for every flag, and that
                                // 0 is passed as ElementCount in the member's mapping. Only an
                                // R[n] member passes n. For example "R[4]" gives ElementCount 4,
                                // while "R" gives 0.
                                int iArray = 0;
                                int subidx = k;
                                // iConfigPar is never changed, so ArrayIndex is 0 in every member
                                // mapping written below.
                                int iConfigPar = 0;
                                if (MainDialogue.bIsInError) break;
                                // Only members whose tree image marks them as selected get a
                                // symbol and a mapping. Unselected members still keep their place,
                                // because subidx is the raw child position.
                                if (bMapIt(treeViewPCD.Nodes[nr].Nodes[j].Nodes[k].ImageIndex))
                                {
                                    sw.WriteLine(@"$IFNINC");
                                    // The member label has the form name:resource, for example
                                    // "value: R[4]; double". Slsplit[0] becomes the symbol name,
                                    // and Slsplit[1] drives both the allocation counters and the
                                    // EQU operand.
                                    string itemLabel = treeViewPCD.Nodes[nr].Nodes[j].Nodes[k].Text;
                                    string strSlTag = Convert.ToString(treeViewPCD.Nodes[nr].Nodes[j].Nodes[k].Tag);
                                    string[] Slsplit = itemLabel.Split(':');
                                    // Slsplit[1] is the resource part after the colon, for example
                                    // "R[4]; double". A label without a colon throws, and the
                                    // outer catch then aborts the whole file.
                                    if (global::LonIP_Configurator.Utils.GetResourceType(Slsplit[1]) == ResourceType.Register)
                                    {
                                        // The register or flag is written as a type only. gR_addr
                                        // and gF_addr merely track how much space has been
                                        // allocated, and the formatted number goes unused.
                                        string SlNum = String.Format(@"{0:D4}", gR_addr);
                                        int regSiz = 1;
                                        string[] wordSplit = Slsplit[1].Split(';');
                                        if (wordSplit.Length > 1)
                                        {
                                            string[] s_words = wordSplit[1].Split(' ');
                                            // Double and s32_type values, or any type whose second
                                            // word is "quad", take two registers. Everything else
                                            // takes one.
                                            if ((s_words[0] == "double") || (s_words[0] == "s32_type"))
                                            {
                                                regSiz = 2;
                                            }
                                            if (s_words.Length > 1)
                                            {
                                                if (s_words[1] == "quad")
                                                {
                                                    regSiz = 2;
                                                }
                                            }
                                        }
                                        // Both " R[" and "R[" are accepted, because splitting on
                                        // ':' keeps any space written after the colon.
                                        if ((Slsplit[1].StartsWith(" R[")) || (Slsplit[1].StartsWith(@"R[")))
                                        {
                                            // Splitting "R[4]; double" on '[' and ']' gives "R",
                                            // "4" and "; double", so element 1 is the count. A
                                            // count that is not a number makes Convert.ToInt32
                                            // throw, and the outer catch then ends the whole run.
                                            string[] strSlIdx = Slsplit[1].Split('[', ']');
                                            // For an array, the allocation is count × width.
                                            // Example: "R[4]; double" advances gR_addr by 8, from
                                            // 1001 to 1009.
                                            iArray = Convert.ToInt32(strSlIdx[1].Trim());
                                            gR_addr += (iArray * regSiz);
                                            if (Slsplit[1].Contains("char"))
                                            {
                                                // A char register array also gets a companion RAM
                                                // text of the same length, declared below.
                                                bIsCharArray = true;
                                            }
                                        }
                                        else
                                        {
                                            gR_addr += regSiz;
                                        }
                                    }
                                    else
                                    {
                                        string SlNum = String.Format(@"{0:D4}", gF_addr);
                                        if ((Slsplit[1].StartsWith(" F[")) || (Slsplit[1].StartsWith(@"F[")))
                                        {
                                            string[] strSlIdx = Slsplit[1].Split('[', ']');
                                            // A flag array advances by its element count. A single
                                            // flag advances by one.
                                            gF_addr += Convert.ToInt32(strSlIdx[1].Trim());
                                        }
                                        else
                                        {
                                            gF_addr++;
                                        }
                                    }
                                    // When the tag has no S= entry, the scaling becomes
                                    // C_UNKNOWN_SCALING, and that value is what is written to
                                    // PcdScaling.
                                    pcdFact = getPcdFact(strSlTag);
									// symbolSplit[0] is the operand written after EQU. For example
									// " R[4]; double" gives "R[4]" once trimmed, and
									// symbolSplit.Length tells whether a type part follows.
									string[] symbolSplit = Slsplit[1].Split(';');
									// The scale text is looked up even when the resource has no
									// type part. It is used only by the second branch below, where
									// it is appended after the declaration text.
									pcdFactTxt = getPcdFactTxt(pcdFact);
                                    sTextDecl = null;
                                    // The declaration is made to end with a comma separator before
                                    // the scaling text is appended.
                                    if ((declar.Length > 0) && (!declar.Trim().EndsWith(",")))
                                    {
                                        declar += @" , ";
                                    }
									// The name is adjusted once by sChkMapable. That adjusted name
									// is then used in the EQU line, in PUBL, in the EXTN path and
									// in the mapping symbol, so all four refer to the same symbol.
									string strSlName = sChkMapable(Slsplit[0].Trim());
									strHead = "      " + strSlName + @"    EQU   ";
									string strLine;
									// When the resource has no ";type" part, the scaling text is
									// left out of the EQU comment.
									if (symbolSplit.Length == 1)
                                    {
										strLine = strHead + symbolSplit[0].Trim() + "        ;" + declar;
                                    }
                                    else
                                    {
										strLine = strHead + symbolSplit[0].Trim() + "        ;" + declar + pcdFactTxt;
										if (bIsCharArray)
										{
											// This produces two lines: an EQU of a RAM Text named
											// <symbol>_text, then a TEXT definition whose length
											// is the register array count.
											sTextDecl = "      {0}_text    EQU   RAM Text;{1}{2}\r\n      TEXT  {0}_text  [{3}]  \"\"";
											// For example, a symbol Name with iArray 8 gives an
											// EQU of Name_text as RAM Text, carrying the same
											// comment and scale text, followed by a TEXT line for
											// Name_text with length [8] and an empty initial
											// value.
											sTextDecl = String.Format(sTextDecl, strSlName, declar, pcdFactTxt, iArray);
										}
                                    }

                                    sw.WriteLine(strLine);
                                    if (!String.IsNullOrEmpty(sTextDecl))
                                    {
                                        sw.WriteLine(sTextDecl);
                                    }
                                    // The _text symbol is made public right after its register
                                    // symbol. Only the register symbol receives an EXTN line and a
                                    // mapping, so including files refer to the _text symbol only
                                    // through what this group declares.
                                    sw.WriteLine("    PUBL    " + strSlName);
                                    if (!String.IsNullOrEmpty(sTextDecl))
                                    {
                                        sw.WriteLine("    PUBL    " + strSlName + "_text");
                                    }
                                    sw.WriteLine(@"$ENDIF");
                                    ///-------------------------- SCALAR EXTERN-section (2nd)-----------------
                                    sw.WriteLine(@"$IFINC");
                                    if (repet_cnt > 1)
                                    {
                                        // The EXTN name is the fully qualified
                                        // LONIP.<group>.<datapoint>.<member> path. The same string
                                        // is used as the mapping symbol below, so both must stay
                                        // in step.
                                        sP = String.Format(@"LONIP.{0}.{1}.{2}", sChkMapable(String.Format(@"{0}_{1}", profName, array_cnt)), sChkMapable(semiC[0].Trim()), strSlName);
                                    }
                                    else
                                    {
                                        sP = String.Format(@"LONIP.{0}.{1}.{2}", sChkMapable(arrayName), sChkMapable(semiC[0].Trim()), strSlName);
                                    }
                                    sw.WriteLine(" EXTN  " + sP);
                                    // Names longer than 80 characters are still written. They are
                                    // only logged to LonIP_defs.err, because sChkMapable limits
                                    // each part, not the joined path.
                                    if (sP.Length > 80)
                                    {
                                        sbLonSy5Log.AppendFormat("Symbol name '{0}' is longer than 80 chars.\r\n", sP);
                                    }
                                    sw.WriteLine(@"$ENDIF");
                                    //end SCALAR extern section(2nd)

                                    if (isMapped == true)
                                    {
                                        /* map a NV to the pcd */
                                        AddNvPCDMapping(NvNum_offset, subidx, iConfigPar, iArray);
                                        // NvNum_offset is computed once per datapoint, so every
                                        // member of one NV maps to the same NV index and differs
                                        // only by ElementIndex. Each AddNvPCDMapping is
                                        // immediately followed by its AddPCDMapping, which closes
                                        // the open NvMapping.
                                        AddPCDMapping(xwNVPCM, sP, pcdFact);
                                    }
                                    else
                                    {
                                        /* map a CP to the pcd */
                                        int CpNum_offset = 0;
                                        if (repet_cnt > 1)
                                        {
                                            // This uses the same interleaving as NV indices, but
                                            // over configuration properties. Example: fixCnt 4,
                                            // rep 2, array_cnt 1, j_cp 2, same node gives 4 + 1 +
                                            // 4 + 0 = 9.
                                            CpNum_offset = fixCnt + array_cnt + (j_cp * rep) + (nr - firstprofnum);
                                        }
                                        else
                                        {
                                            // For a non-array profile, the CP index is the running
                                            // locFFInstInd, which only advances after each CP
                                            // datapoint is finished.
                                            CpNum_offset = locFFInstInd;
                                        }
                                        // All members of one CP datapoint share CpNum_offset and
                                        // are told apart by subidx, which becomes ElementIndex.
                                        // The paired AddPCDMapping on xwCPPCM then closes the
                                        // CpMapping left open here.
                                        AddCpPCDMapping(CpNum_offset, subidx, iConfigPar, iArray);
                                        AddPCDMapping(xwCPPCM, sP, pcdFact);
                                    }
                                }
                            }
                            // The counters advance once per datapoint per array copy, not once per
                            // member. An array profile of size 3 with 2 NVs therefore advances
                            // locInstNr by 6, which matches the 3 × 2 indices it used.
                            if (isMapped == true)
                            {
                                // NV indices 0 to 6 belong to the node object entries written in
                                // AddNodeDesc, which is why locInstNr starts at 7.
                                locInstNr++;
                                i++;
                            }
                            else
                            {
                                // CP indices 0 to 3 are the node object CPs written in
                                // AddNodeDesc, which is why locFFInstInd starts at 4.
                                locFFInstInd++;
                                j_cp++;
                            }

                            sw.WriteLine(@"$IFNINC");
                            // The closing line carries the full datapoint text, including any ';'
                            // part, after the comment marker, so it is not checked or adjusted by
                            // sChkMapable.
                            sw.WriteLine(@"$ENDGROUP     ;" + datapointName);
                            sw.WriteLine(@"$ENDIF");
                        }
                        sw.WriteLine(@"$IFNINC");
                        if (repet_cnt > 1)
                        {
                            // Closing names are not passed through sChkMapable, so they may differ
                            // from the opening $GROUP names. They appear only after the ';'
                            // comment marker.
                            sw.WriteLine(@"$ENDGROUP     ;" + String.Format(@"{0}_{1}", profName, array_cnt));
                        }
                        else
                        {
                            sw.WriteLine(@"$ENDGROUP     ;" + arrayName);
                        }
                        sw.WriteLine(@"$ENDIF");
                        /*end SYM-group*/
                    }
                }
				// This closes the outer LONIP group that was opened in the header's first $IFNINC
				// block and left open through the system group, the NodeObject group and every
				// profile.
				sw.WriteLine(@"$IFNINC");
				sw.WriteLine(@"$ENDGROUP         ;LONIP (LON Interface data)");
				sw.WriteLine(@"$ENDIF");
				errIns = "error closing XML file";
				// The XML streams are closed and merged before the symbol file is closed. The
				// merged .lip file therefore exists before the file is registered with the CPU.
				CloseLIPstreams(dirname);
				errIns = "error closing sy5 file";
				sw.Close();
				fs.Close();
				if (bAddToCPU)
				{
					// Registering the file only reports success or failure in a message when the
					// caller asked for a modal run. Registration failure does not change the
					// return value.
					if(!clsSaiaCode.SPMAddOrDeleteFile(true,true,true,s5pcFile,filename))
					{
						if (bModal)
						{
							MessageBox.Show(filename + " could not be registered");
						}
					}
					else
					{
						ElveRo.PG5.AddOnTool.PG5Messaging.SPGNotifyFileSaved(s5pcFile, filename);
						if (bModal)
						{
							MessageBox.Show(filename + " generated and registered");
						}
					}
				}
				if (sbLonSy5Log.Length>0)
				{
					sbLonSy5Log.AppendLine("\n\nSuggestion: Try to use a shorter Profile or NV name");
					// Encoding.Default writes the log in the system's default code page. The
					// symbol file is written through a StreamWriter with its default encoding
					// instead.
					StreamWriter swLog= new StreamWriter(sLogFileName, false, System.Text.Encoding.Default);
					swLog.WriteLine(sbLonSy5Log.ToString());
					swLog.Flush();
					swLog.Close();
				}
			}
			catch (Exception)
			{
				// The message names the last stage set in errIns. The run then returns false and
				// raises the global flag, so a caller that checks either value sees the failure.
				MessageBox.Show(errIns, @"File Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
				bReturnValue = false;
			}
			return bReturnValue;
		}
		//-----------------------------------------------------------
		/* get PCD scaling factor */
		private static int getPcdFact(string s_tags)
		{
			// Every ';' part is scanned for "S=", so the last one wins. For example "x;S=3;y;S=5"
			// gives 5, and a tag without S= gives C_UNKNOWN_SCALING.
			int i = 0, pcdFact = C_UNKNOWN_SCALING;
			string[] semiC_idx = s_tags.Split(';');

			for (i = 0; i < semiC_idx.Length; i++)
			{
				if (semiC_idx[i] != null)
				{
					if (semiC_idx[i].StartsWith("S="))
					{
						// A value after S= that is not an integer makes Convert.ToInt32 throw.
						// Nothing here catches it, so makeLonIP_defs reports it as a failed run.
						pcdFact = Convert.ToInt32(semiC_idx[i].Remove(0, 2));
					}
				}
			}
			return pcdFact;
		}
		//--------------------------------
		private static string getPcdFactTxt(int iPcdScaling)
		{
			// The returned text is appended verbatim to EQU comments, so its format is whatever
			// ResClass.GetScaleText returns for the integer, including C_UNKNOWN_SCALING.
			string strScale = ResClass.GetScaleText(iPcdScaling);
			return strScale;
		}
		//-------------------------------
		private static void OpenLIPstreams(string dirname, string sConfiguratorVersion)
		{
			string errIns = "Error creating XML file";
			// The table-map and mapping counters are restarted here, so nv-table struct_idx,
			// nvm_idx and cpm_idx start at 0 in every generation.
			gVirtNvIndexCnt = 0;
			gNvMapIndex = 0;
			gCpMapIndex = 0;
			string strPcdDir = Path.Combine(dirname, "LON");
			string sStandbyDir;
			string sBackupDir;
			string sTmpDir;
			// strPcdDir is replaced by the folder the helper returns, and all sub-files are
			// created there.
			clsDirHlpr.CheckAndCreateDirectories(dirname, out sStandbyDir, out sBackupDir, out sTmpDir, out strPcdDir); 

			try
			{
				// There is one writer per section. Each is a separate file that CloseLIPstreams
				// later reloads and grafts under the ConfigFile root, so every root element name
				// here must match the name it is looked up by there.
				xwLIP = XmlWriter.Create(Path.Combine(strPcdDir, "LonIP_config.xml"));
				xwFUP = XmlWriter.Create(Path.Combine(strPcdDir, "FUP.xml"));
				xwNVD = XmlWriter.Create(Path.Combine(strPcdDir, "NVD.xml"));
				xwCPD = XmlWriter.Create(Path.Combine(strPcdDir, "CPD.xml"));
				xwNVTM = XmlWriter.Create(Path.Combine(strPcdDir, "NVTM.xml"));
				xwNVPCM = XmlWriter.Create(Path.Combine(strPcdDir, "NVPCM.xml"));
				xwCPPCM = XmlWriter.Create(Path.Combine(strPcdDir, "CPPCM.xml"));
				xwCPDEF = XmlWriter.Create(Path.Combine(strPcdDir, "CPDEF.xml"));
				xwRoCPDEF = XmlWriter.Create(Path.Combine(strPcdDir, "RoCPDEF.xml"));

				// These three documents are kept only in memory. CloseLIPstreams imports their
				// root elements into the merged file, and they are never saved as separate files
				// here.
				xdLMT = new XmlDocument();
				xdLME = new XmlDocument();
				xdLMU = new XmlDocument();

				errIns = "Error writing file header";
				// Only the ConfigFile writer gets a document start and the schema attributes. The
				// section writers start directly with their root element, and CloseLIPstreams
				// later reads each of them back with XmlDocument.Load.
				xwLIP.WriteStartDocument();
				xwLIP.WriteStartElement("ConfigFile");
				// These are written through WriteAttributeString with the xmlns prefix, which
				// declares the xsi namespace used by the next attribute.
				xwLIP.WriteAttributeString("xmlns", "xsi", null, @"http://www.w3.org/2001/XMLSchema-instance");
				xwLIP.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, @"http://tempuri.org/LonIP_config.xsd");
				xwLIP.WriteAttributeString("xmlVersion", "0");
				xwLIP.WriteComment("Configurator Version: " + sConfiguratorVersion);
				xwLIP.WriteComment("This version allows Visual Studio to check the Syntax with LonIP_config.xsd");
				xwLIP.WriteComment("xmlns=http::/tempuri.org/LonIP_config.xsd xmlVersion=0 ");
				errIns = "Error writing first element in sub generation files";
				xwFUP.WriteStartElement("FunctionalProfileDescriptors");
				xwNVD.WriteStartElement("NetworkVariableDescriptors");
				xwCPD.WriteStartElement("ConfigurationPropertyDescriptors");
				xwNVTM.WriteStartElement("NetworkVariableTableMap");
				xwNVPCM.WriteStartElement("NetworkVariablePcdMappings");
				xwCPPCM.WriteStartElement("ConfigurationPropertyPcdMappings");
				xwCPDEF.WriteStartElement("ConfigurationPropertyValueFile");
				xwRoCPDEF.WriteStartElement("ConfigurationPropertyReadOnlyFile");

				// The three in-memory documents collect LonMark types, elements and unions while
				// descriptors are added. Lookups in them depend on these exact root names.
				XmlDeclaration docLMT = xdLMT.CreateXmlDeclaration("1.0", "utf-8", null);
				XmlElement rootLMT = xdLMT.CreateElement("LonMarkTypes");
				xdLMT.InsertBefore(docLMT, xdLMT.DocumentElement);
				xdLMT.AppendChild(rootLMT);

				XmlDeclaration docLME = xdLME.CreateXmlDeclaration("1.0", "utf-8", null);
				XmlElement rootLME = xdLME.CreateElement("LonMarkElements");
				xdLME.InsertBefore(docLME, xdLME.DocumentElement);
				xdLME.AppendChild(rootLME);

				XmlDeclaration docLMU = xdLMU.CreateXmlDeclaration("1.0", "utf-8", null);
				XmlElement rootLMU = xdLMU.CreateElement("LonMarkUnions");
				xdLMU.InsertBefore(docLMU, xdLMU.DocumentElement);
				xdLMU.AppendChild(rootLMU);
			}
			catch (Exception)
			{
				// Close any open files.
				xwLIP.Close();
				xwFUP.Close();
				xwNVD.Close();
				xwCPD.Close();
				xwNVPCM.Close();
				xwCPPCM.Close();
				xwCPDEF.Close();
				xwRoCPDEF.Close();
				xwNVTM.Close();

				// The error is reported here and not rethrown. makeLonIP_defs goes on after
				// OpenLIPstreams returns, so any later stop depends on MainDialogue.bIsInError or
				// on the caller's own catch.
				MessageBox.Show(errIns, "XML-File Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		//-------------------------------
		private static void CloseLIPstreams(string dirname)
		{
			// The sub-files are read back from LON\tmp, so that must be the folder where
			// OpenLIPstreams created them.
			string strWorkingDir = Path.Combine(dirname, @"LON\tmp");
			XmlNode xCompleteDocument;
			XmlDocument XdCompleteDocument;
			XmlDocument XdSubDocument;
			XmlNode xNodeToAdd;
			try
			{
				// Every sub-writer must be ended and closed before its file can be loaded below,
				// otherwise the file is incomplete or still locked.
				xwFUP.WriteEndElement();
				xwFUP.Close();
				xwNVD.WriteEndElement();
				xwNVD.Close();
				xwCPD.WriteEndElement();
				xwCPD.Close();
				xwNVTM.WriteEndElement();
				xwNVTM.Close();
				xwNVPCM.WriteEndElement();
				xwNVPCM.Close();
				xwCPPCM.WriteEndElement();
				xwCPPCM.Close();
				xwCPDEF.WriteEndElement();
				xwCPDEF.Close();
				xwRoCPDEF.WriteEndElement();
				xwRoCPDEF.Close();
				// The ConfigFile writer is closed last. Its file then holds the root with the
				// NodeDescriptor and the header comments, and the other sections are added to it
				// in memory below.
				xwLIP.WriteEndElement();
				xwLIP.WriteEndDocument();
				xwLIP.Close();

				// The section order in the merged file is fixed: FUP, NVD, CPD, types, unions,
				// elements, table map, NV mappings, CP mappings, CP values, read-only CP values.
				XdCompleteDocument = new XmlDocument();
				XdSubDocument = new XmlDocument();
				// Each section file is loaded into the same XmlDocument, replacing its previous
				// content. ImportNode with deep set to true copies the root into the merged
				// document, so the copy survives the next Load.
				XdCompleteDocument.Load(Path.Combine(strWorkingDir, "LonIP_config.xml"));
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"FUP.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("FunctionalProfileDescriptors");
				// A section whose root element name does not match is skipped without a message,
				// and the merged file then lacks that section.
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"NVD.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("NetworkVariableDescriptors");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"CPD.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("ConfigurationPropertyDescriptors");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				// use xdLMT order from AddNodeDesc for LmTypes from the LMT.xml
				xCompleteDocument = xdLMT.LastChild;
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				xCompleteDocument = xdLMU.LastChild;
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				xCompleteDocument = xdLME.LastChild;
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				sortNVTM_by_struct_idx();
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"NVTM.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("NetworkVariableTableMap");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"NVPCM.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("NetworkVariablePcdMappings");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"CPPCM.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("ConfigurationPropertyPcdMappings");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"CPDEF.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("ConfigurationPropertyValueFile");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
				XdSubDocument.Load(Path.Combine(strWorkingDir, @"RoCPDEF.XML"));
				xCompleteDocument = XdSubDocument.SelectSingleNode("ConfigurationPropertyReadOnlyFile");
				if (xCompleteDocument != null)
				{
					xNodeToAdd = XdCompleteDocument.ImportNode(xCompleteDocument, true);
					XdCompleteDocument.DocumentElement.AppendChild(xNodeToAdd);
				}
                // The merged result is saved next to the symbol file under a fixed name, and any
                // earlier one is overwritten.
                XdCompleteDocument.Save(Path.Combine(dirname, @"__LonIP_config.lip"));
			}
			catch (Exception)
			{
				// A failure at any step is reported once here, and the .lip file is not saved,
				// because Save is the last statement of the try.
				xwLIP.Close();
				xwFUP.Close();
				xwNVD.Close();
				xwCPD.Close();
				xwNVPCM.Close();
				xwCPPCM.Close();
				xwCPDEF.Close();
				xwRoCPDEF.Close();
				xwNVTM.Close();
				MessageBox.Show("Error closing XML files", "XML File Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		#region Node Descriptor
		//-------------------------------
		public static void AddNodeDesc(string sProgID, string sProgName)
		{
			// This writes the fixed node description: the NodeDescriptor header, the NodeObject
			// FpDesc, seven NvDesc and four CpDesc entries with their default values, fifteen
			// LmTypes, twenty-two LmElements, one LmUnion and the table-map rows 0 to 6. Every
			// index here is hard-coded, and the counters set at the end make user entries start
			// after them. Calling it twice in one run would write all of this twice.
			try
			{
				xwLIP.WriteStartElement("NodeDescriptor");
					xwLIP.WriteStartElement("FileVersion");
					//fixed by Echelon
						xwLIP.WriteRaw("1");
					xwLIP.WriteEndElement();

					xwLIP.WriteStartElement("Capability");
					//fixed for SYS mode
					xwLIP.WriteRaw("536870912");
					xwLIP.WriteEndElement();

					xwLIP.WriteStartElement("XifVersion");
					// The XIF version goes up by one on each generation. Bit 15 marks a legacy
					// node. Example: 5 becomes 6, or 0x8006 (32774) when legacy.
					MainDialogue.iXifVersion++;
					if (MainDialogue.bIsLegacyNode)
					{
						MainDialogue.iXifVersion |= 0x8000;
					}
					else
					{
						MainDialogue.iXifVersion &= 0x7fff;
					}
					xwLIP.WriteRaw(Convert.ToString(MainDialogue.iXifVersion));
					xwLIP.WriteEndElement();

					xwLIP.WriteStartElement("NodeID");
					//fixed for SYS mode
					xwLIP.WriteRaw("00:00:00:00:00:00");
					xwLIP.WriteEndElement();

					xwLIP.WriteStartElement("ProgramID");
					// ProgramID and Name are written with WriteRaw, so the caller's strings are
					// copied unescaped and must already be valid XML text.
					xwLIP.WriteRaw(sProgID);
					xwLIP.WriteEndElement();				

					xwLIP.WriteStartElement("Name");
					xwLIP.WriteRaw(sProgName);
					xwLIP.WriteEndElement();				
				xwLIP.WriteEndElement();

				// The NodeObject FpDesc declares 7 NVs and 4 CPs, matching the descriptors below.
				// Unlike the profiles written by AddFuncProfDesc, it has no href element.
				xwFUP.WriteStartElement("FpDesc");
					xwFUP.WriteStartElement("Name");
					xwFUP.WriteRaw("NodeObject");
					xwFUP.WriteEndElement();

					xwFUP.WriteStartElement("key");
					xwFUP.WriteRaw("0");
					xwFUP.WriteEndElement();

					xwFUP.WriteStartElement("Capability");
			        // WriteRaw(null) writes nothing, which leaves an empty Capability element.
			        xwFUP.WriteRaw(null);
					xwFUP.WriteEndElement();

					xwFUP.WriteStartElement("nNvDesc");
					xwFUP.WriteRaw("7");
					xwFUP.WriteEndElement();

					xwFUP.WriteStartElement("nCpDesc");
					xwFUP.WriteRaw("4");
					xwFUP.WriteEndElement();

					xwFUP.WriteStartElement("nFb");
					xwFUP.WriteRaw("1");
					xwFUP.WriteEndElement();
				xwFUP.WriteEndElement();
				xwNVD.WriteStartElement("NvDesc");
				    // nvd_idx values 0 to 6 are taken here. User NV descriptors are numbered from
				    // gFirstFreeNvDesc, set at the end of this method.
				    xwNVD.WriteAttributeString("nvd_idx", "0");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nviRequest");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("input");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					// member is the NV's number within the node object, and type-id is the lmt_idx
					// of an LmType added further down. For example nvoStatus uses type 1,
					// SNVT_obj_status, and nviFilePos uses type 8, SNVT_file_pos.
					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("1");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("0");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("92");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("NvDesc");
				    xwNVD.WriteAttributeString("nvd_idx", "1");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nvoStatus");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("output");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("2");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("1");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("93");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("NvDesc");
				    xwNVD.WriteAttributeString("nvd_idx", "2");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nviTimeSet");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("input");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("3");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("2");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("84");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("NvDesc");
				    xwNVD.WriteAttributeString("nvd_idx", "3");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nvoAlarm2");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("output");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("9");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("3");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("164");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("NvDesc");
				    xwNVD.WriteAttributeString("nvd_idx", "4");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nviFileReq");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("input");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("5");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("4");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("73");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("NvDesc");
				    xwNVD.WriteAttributeString("nvd_idx", "5");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nvoFileStat");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("output");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("6");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("5");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("74");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("NvDesc");
				    xwNVD.WriteAttributeString("nvd_idx", "6");
					xwNVD.WriteStartElement("id");
					xwNVD.WriteRaw("nviFilePos");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("dir");
					xwNVD.WriteRaw("input");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("std");
					xwNVD.WriteRaw("yes");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("member");
					xwNVD.WriteRaw("7");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("type-id");
					xwNVD.WriteRaw("8");
					xwNVD.WriteEndElement();

					xwNVD.WriteStartElement("idx");
					xwNVD.WriteRaw("90");
					xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();

				// The CP type-ids point into the same LmType list: 12 is SCPTlocation, 13 is
				// SCPTmaxSndT, and both version CPs share 14, Version.
				xwCPD.WriteStartElement("CpDesc");
				    xwCPD.WriteAttributeString("cpd_idx", "0");
					xwCPD.WriteStartElement("id");
					xwCPD.WriteRaw("nciLocation");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("applies");
					xwCPD.WriteRaw("SFPTnodeObject");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("scope");
					xwCPD.WriteRaw("0");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("type-id");
					xwCPD.WriteRaw("12");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("idx");
					xwCPD.WriteRaw("17");
					xwCPD.WriteEndElement();

				xwCPD.WriteEndElement();
				// CP default values are written in the same order as their CpDesc entries. The
				// writable ones go to CPDEF and the constant ones to RoCPDEF, so the two streams
				// must stay in step with the descriptors.
				xwCPDEF.WriteRaw("\n    ");
				xwCPDEF.WriteRaw(C_sLocation);
				xwCPDEF.WriteRaw("\n  ");

				xwCPD.WriteStartElement("CpDesc");
				    xwCPD.WriteAttributeString("cpd_idx", "1");
					xwCPD.WriteStartElement("id");
					xwCPD.WriteRaw("nciMaxStsSentT");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("applies");
					xwCPD.WriteRaw("nvoStatus");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("scope");
					xwCPD.WriteRaw("0");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("type-id");
					xwCPD.WriteRaw("13");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("idx");
					xwCPD.WriteRaw("22");
					xwCPD.WriteEndElement();

				xwCPD.WriteEndElement();
				xwCPDEF.WriteRaw("  ");
				xwCPDEF.WriteRaw(C_sMaxStsSendT);
				xwCPDEF.WriteRaw("\n  ");

				xwCPD.WriteStartElement("CpDesc");
				    xwCPD.WriteAttributeString("cpd_idx", "2");
					xwCPD.WriteStartElement("id");
					xwCPD.WriteRaw("nciDevMajVer");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("applies");
					xwCPD.WriteRaw("SFPTnodeObject");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("scope");
					xwCPD.WriteRaw("0");
					xwCPD.WriteEndElement();

					// Only the two CPs whose values go to the read-only file carry a restrictions
					// element. The two writable CPs have none, which matches the "constant" test
					// that makeLonIP_defs applies to user CPs.
					xwCPD.WriteStartElement("restrictions");
					xwCPD.WriteRaw("constant");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("type-id");
					xwCPD.WriteRaw("14");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("idx");
					xwCPD.WriteRaw("165");
					xwCPD.WriteEndElement();

				xwCPD.WriteEndElement();
				xwRoCPDEF.WriteRaw("\n    ");
				xwRoCPDEF.WriteRaw(C_sDevMajVer);
				xwRoCPDEF.WriteRaw("\n  ");

				xwCPD.WriteStartElement("CpDesc");
				    xwCPD.WriteAttributeString("cpd_idx", "3");
					xwCPD.WriteStartElement("id");
					xwCPD.WriteRaw("nciDevMinVer");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("applies");
					xwCPD.WriteRaw("SFPTnodeObject");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("scope");
					xwCPD.WriteRaw("0");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("restrictions");
					xwCPD.WriteRaw("device specific, constant");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("type-id");
					xwCPD.WriteRaw("14");
					xwCPD.WriteEndElement();

					xwCPD.WriteStartElement("idx");
					xwCPD.WriteRaw("166");
					xwCPD.WriteEndElement();

				xwCPD.WriteEndElement();
				xwRoCPDEF.WriteRaw(" ");
				xwRoCPDEF.WriteRaw(C_sDevMinVer);
				xwRoCPDEF.WriteRaw("\n ");

				//=================LonMarkTypes======================
				XmlElement element;
				// Each LmType lists its members as element-id references into LonMarkElements by
				// lme_idx. An id repeated n times stands for n consecutive fields of that element.
				XmlNode node = xdLMT.DocumentElement;
				//ol 0
				element = xdLMT.CreateElement("LmType");
				// lmt_idx must equal the LmType's position in LonMarkTypes, because every lookup
				// returns the position i, not this attribute. Types appended later keep this
				// invariant, because gFirstFreeLmType starts at 15, the count written here.
				element.SetAttribute("id", "SNVT_obj_request");
				element.SetAttribute("lmt_idx", "0");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "0";
				// node is re-read from LastChild before each append, so each element-id lands in
				// the LmType appended just before it.
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "1";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				//sl 1
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_obj_status");
				element.SetAttribute("lmt_idx", "1");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "0";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				// The 24 repeats give the status type 24 one-bit fields, using element 2.
				for (int i = 0; i < 24; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "2";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "3";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				//zl 2
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_time_stamp");
				element.SetAttribute("lmt_idx", "2");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "4";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				// The time stamp type has six fields: one of element 4 followed by five of element
				// 5.
				for (int i = 0; i < 5; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "5";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}

				//ol 3
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_alarm_2");
				element.SetAttribute("lmt_idx", "3");
				node.AppendChild(element);
				// The alarm type lists elements 1, 1, 6, 4, 5 and 7 in that order. Positions
				// matter, because each element-id is one field of the type.
				for (int i = 0; i < 2; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "1";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "6";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "4";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "5";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "7";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				//sl 4
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_file_req");
				element.SetAttribute("lmt_idx", "4");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "1";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				for (int i = 0; i < 2; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "0";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "5";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "2";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "8";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				// After its leading fields, the file request type ends with four width-4 bitfields
				// (element 9) and three fields of element 5.
				for (int i = 0; i < 4; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "9";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}
				for (int i = 0; i < 3; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "5";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}


				//sl 5
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_file_status");
				element.SetAttribute("lmt_idx", "5");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "1";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				for (int i = 0; i < 2; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "0";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "10";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//ul 6
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_file_status_u1");
				element.SetAttribute("lmt_idx", "6");
				// Types 6 and 7 are the two interpretations used by union 0 below. Selector values
				// 1 and 3 use type 6, and any other value uses type 7.
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "11";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "12";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "0";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//ol 7
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_file_status_u2");
				element.SetAttribute("lmt_idx", "7");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "13";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				for (int i = 0; i < 3; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "5";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}

				//sl 8
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SNVT_file_pos");
				element.SetAttribute("lmt_idx", "8");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "12";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "0";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//sl 9
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				// Several entries share the id "check". Later lookups by id return the first of
				// them, at position 9.
				element.SetAttribute("id", "check");
				element.SetAttribute("lmt_idx", "9");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "14";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "15";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//sl 10
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "check");
				element.SetAttribute("lmt_idx", "10");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "1";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "14";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "16";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//sl 11
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "check");
				element.SetAttribute("lmt_idx", "11");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "5";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "17";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//sl 12
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SCPTlocation");
				element.SetAttribute("lmt_idx", "12");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "18";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//ol 13
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				element.SetAttribute("id", "SCPTmaxSndT");
				element.SetAttribute("lmt_idx", "13");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "0";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);
				for (int i = 0; i < 3; i++)
				{
					element = xdLMT.CreateElement("element-id");
					element.InnerText = "5";
					node = xdLMT.DocumentElement.LastChild;
					node.AppendChild(element);
				}
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "0";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);

				//ol 14
				node = xdLMT.DocumentElement;
				element = xdLMT.CreateElement("LmType");
				// Both version CPs share this single-field type, which uses element 5.
				element.SetAttribute("id", "Version");
				element.SetAttribute("lmt_idx", "14");
				node.AppendChild(element);
				element = xdLMT.CreateElement("element-id");
				element.InnerText = "5";
				node = xdLMT.DocumentElement.LastChild;
				node.AppendChild(element);


				//=================LonMarkElements======================
				node = xdLME.DocumentElement;
				// Each LmElement is a scalar, bitfield, enum or union-id. procScalarElement,
				// procBitfieldElement and procFloatElement compare new definitions against these
				// children, so a later type with the same nc-type, scaling and array-size reuses
				// an lme_idx from this list instead of adding one.
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "0");
					XmlElement childElement_u4_type = xdLME.CreateElement("scalar");
						XmlElement childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned long";
						XmlElement childElement_u4_Scaling = xdLME.CreateElement("scaling");
							XmlElement childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							XmlElement childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							XmlElement childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "1");
				    // Element 1 is an enum without array-size. procEnumElement returns 1 for every
				    // enum that has no array-size, without searching.
				    childElement_u4_type = xdLME.CreateElement("enum");
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "2");
				    childElement_u4_type = xdLME.CreateElement("bitfield");
					    XmlElement childElement_u4_signed = xdLME.CreateElement("signed");
					    childElement_u4_signed.InnerText = "no";
					    XmlElement childElement_u4_width = xdLME.CreateElement("width");
					    childElement_u4_width.InnerText = "1";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_signed);
					childElement_u4_type.AppendChild(childElement_u4_width);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "3");
				    childElement_u4_type = xdLME.CreateElement("bitfield");
					    childElement_u4_signed = xdLME.CreateElement("signed");
					    childElement_u4_signed.InnerText = "no";
					    childElement_u4_width = xdLME.CreateElement("width");
					    childElement_u4_width.InnerText = "8";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_signed);
					childElement_u4_type.AppendChild(childElement_u4_width);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "4");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "signed long";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "5");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned short";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "6");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned quad";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "7");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned char";
						XmlElement childElement_u4_arraySize = xdLME.CreateElement("array-size");
						childElement_u4_arraySize.InnerText = "22";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_arraySize);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "8");
				    childElement_u4_type = xdLME.CreateElement("bitfield");
					    childElement_u4_signed = xdLME.CreateElement("signed");
					    childElement_u4_signed.InnerText = "no";
					    childElement_u4_width = xdLME.CreateElement("width");
					    childElement_u4_width.InnerText = "7";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_signed);
					childElement_u4_type.AppendChild(childElement_u4_width);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "9");
				    childElement_u4_type = xdLME.CreateElement("bitfield");
					    childElement_u4_signed = xdLME.CreateElement("signed");
					    childElement_u4_signed.InnerText = "no";
					    childElement_u4_width = xdLME.CreateElement("width");
					    childElement_u4_width.InnerText = "4";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_signed);
					childElement_u4_type.AppendChild(childElement_u4_width);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "10");
				    // Element 10 refers to union 0, the file_status_t union defined below. That is
				    // why new unions start at 1.
				    childElement_u4_type = xdLME.CreateElement("union-id");
				    childElement_u4_type.InnerText = "0";
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "11");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "signed char";
						childElement_u4_arraySize = xdLME.CreateElement("array-size");
						childElement_u4_arraySize.InnerText = "16";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_arraySize);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "12");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "s32_type";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "13");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned short";
						childElement_u4_arraySize = xdLME.CreateElement("array-size");
						childElement_u4_arraySize.InnerText = "6";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_arraySize);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "14");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned short";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							// Element 14 differs from element 5 only by scaling a=5 and b=-1. The
							// scalar search therefore needs all three scaling values to match
							// before it reuses an element.
							childElement_u4_ScalingA.InnerText = "5";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "-1";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "15");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "signed short";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "16");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "signed long";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "2";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "-2";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "17");
				    childElement_u4_type = xdLME.CreateElement("bitfield");
					    childElement_u4_signed = xdLME.CreateElement("signed");
					    childElement_u4_signed.InnerText = "no";
					    childElement_u4_width = xdLME.CreateElement("width");
					    childElement_u4_width.InnerText = "1";
					    childElement_u4_arraySize = xdLME.CreateElement("array-size");
					    childElement_u4_arraySize.InnerText = "16";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_signed);
					childElement_u4_type.AppendChild(childElement_u4_width);
					childElement_u4_type.AppendChild(childElement_u4_arraySize);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "18");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned char";
						childElement_u4_arraySize = xdLME.CreateElement("array-size");
						childElement_u4_arraySize.InnerText = "31";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_arraySize);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);

				//=================LonMarkUnions======================
				XmlNode xmlUnion = xdLMU.DocumentElement;
				element = xdLMU.CreateElement("LmUnion");
				element.SetAttribute("id", "file_status_t");
				element.SetAttribute("union-id", "0");
				    // Each UnionInterpretation pairs a selector value with the lmt_idx of the type
				    // used for it, so the value attribute is compared and type-id points into
				    // LonMarkTypes.
				    childElement_u4_type = xdLMU.CreateElement("UnionInterpretation");
				    childElement_u4_type.SetAttribute("value", "1");
					    XmlElement childElement_u4_typeID = xdLMU.CreateElement("type-id");
					    childElement_u4_typeID.InnerText = "6";
				    childElement_u4_type.AppendChild(childElement_u4_typeID);
				element.AppendChild(childElement_u4_type);
				    childElement_u4_type = xdLMU.CreateElement("UnionInterpretation");
				    childElement_u4_type.SetAttribute("value", "3");
					    childElement_u4_typeID = xdLMU.CreateElement("type-id");
					    childElement_u4_typeID.InnerText = "6";
				    childElement_u4_type.AppendChild(childElement_u4_typeID);
				element.AppendChild(childElement_u4_type);
				    // The last interpretation has no value attribute and serves as the default for
				    // any other selector value.
				    childElement_u4_type = xdLMU.CreateElement("UnionInterpretation");
					    childElement_u4_typeID = xdLMU.CreateElement("type-id");
					    childElement_u4_typeID.InnerText = "7";
				    childElement_u4_type.AppendChild(childElement_u4_typeID);
				element.AppendChild(childElement_u4_type);
				xmlUnion.AppendChild(element);

				// Elements 19, 20 and 21 are the fixed targets used by procInheritedElement and
				// procChangeableElement. Their index numbers must not move.
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "19");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "s32_type";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "20");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned long";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);
				element = xdLME.CreateElement("LmElement");
				element.SetAttribute("lme_idx", "21");
				    childElement_u4_type = xdLME.CreateElement("scalar");
						childElement_u4_ncType = xdLME.CreateElement("nc-type");
						childElement_u4_ncType.InnerText = "unsigned short";
						childElement_u4_Scaling = xdLME.CreateElement("scaling");
							childElement_u4_ScalingA = xdLME.CreateElement("a");
							childElement_u4_ScalingA.InnerText = "1";
							childElement_u4_ScalingB = xdLME.CreateElement("b");
							childElement_u4_ScalingB.InnerText = "0";
							childElement_u4_ScalingC = xdLME.CreateElement("c");
							childElement_u4_ScalingC.InnerText = "0";
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingA);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingB);
						childElement_u4_Scaling.AppendChild(childElement_u4_ScalingC);
					childElement_u4_type.AppendChild(childElement_u4_ncType);
					childElement_u4_type.AppendChild(childElement_u4_Scaling);
				element.AppendChild(childElement_u4_type);
				node.AppendChild(element);


				//=================NVTM======================
				AddNVTM(0, "NodeObject.nviRequest");
				// The seven node object NVs take table rows with index 0 to 6 and struct_idx 0 to
				// 6, because OpenLIPstreams reset the struct_idx counter before this method runs.
				AddNVTM(1, "NodeObject.nvoStatus");
				AddNVTM(2, "NodeObject.nviTimeSet");
				AddNVTM(3, "NodeObject.nvoAlarm2");
				AddNVTM(4, "NodeObject.nviFileReq");
				AddNVTM(5, "NodeObject.nvoFileStat");
				AddNVTM(6, "NodeObject.nviFilePos");

				// These must match what was written above: 22 elements, 15 types, 1 union, and the
				// first user NV and CP descriptor numbers.
				gFirstFreeLmElement = 22;
				gFirstFreeLmType = 15;
				gFirstFreeLmUnion = 1;
				gFirstFreeNvDesc = 8;
				gFirstFreeCpDesc = 4;


			}
			catch (Exception)
			{
				// A failure here skips the counter assignments at the end of the try, so the
				// first-free counters keep whatever values they had before this call.
				MessageBox.Show("Error adding NodeDescriptor structure", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		//---------------------------------------------
		public static void AddNVTM(int iSlotNum, string sVarName)
		{
			// This writes one nv-table-index row with the running struct_idx, the NV index and the
			// name, then advances struct_idx. The name goes through WriteString and is escaped,
			// unlike most values in this class. Rows appear in call order: node object first, then
			// each NV of each array copy.
			xwNVTM.WriteStartElement("nv-table-index");
			xwNVTM.WriteAttributeString("struct_idx", Convert.ToString((gVirtNvIndexCnt)));
				xwNVTM.WriteStartElement("index");
				xwNVTM.WriteRaw(Convert.ToString(iSlotNum));
				xwNVTM.WriteEndElement();

				xwNVTM.WriteStartElement("name");
				xwNVTM.WriteString(sVarName);
				xwNVTM.WriteEndElement();
			xwNVTM.WriteEndElement();
			gVirtNvIndexCnt++;
		}
		//------------------------------------------------
		private static void sortNVTM_by_struct_idx()
		{

		}
		#endregion

		//---------------------------------------------

		public static void AddFuncProfDesc(string ProjectDir, string profname, TreeView tV, int profind)
		{
			// This appends one FpDesc to FUP.xml for a profile. It records the name, the key of
			// the matching fpt in the profile file, the href, the NV and CP counts and the copy
			// count as nFb. If the profile file cannot be opened, a message is shown and the error
			// flag is raised, but the FpDesc is still written, with key "0000" and href taken from
			// the tag.
			int i;
			int nvCnt = 0;
			int cpCnt = 0;
			int reps;
			string sKey = "0000";
			string sHref = null;
			string checkString;
			int fbBufferSize = 1;
			string[] sTags = null;
			Stream fs = null;
			try
			{
				// The NV and CP counts come from the datapoint names. Names starting with "nv"
				// count as NVs and everything else as CPs, the same rule the generator uses.
				for (i = 0; i < tV.Nodes[profind].Nodes.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					checkString = tV.Nodes[profind].Nodes[i].Text;
					sTags = checkString.Split(';');
					if (sTags[0].StartsWith("nv"))
					{
						nvCnt++;
					}
					else
					{
						cpCnt++;
					}
				}
				string s_params = Convert.ToString(tV.Nodes[profind].Tag);
				// This uses the same parse as the copy count in makeLonIP_defs, so nFb equals the
				// number of groups written for the profile.
				fbBufferSize = GetArraySize(s_params);

				sTags = s_params.Split(';');
				try
				{
					// The first tag part is the profile file path. Its fpt elements are searched
					// for the one whose id equals the profile name, to obtain its key.
					sHref = sTags[0];
					fs = new FileStream(Path.IsPathRooted(sTags[0]) ? sTags[0] : ProjectDir + @"\LON\" + sTags[0], FileMode.Open, FileAccess.Read);
					StreamReader sr = new StreamReader(fs);
					XmlDocument xD = new XmlDocument();
					xD.XmlResolver = null;
					// The readers are closed in the finally even when Load throws, so the profile
					// file is released before the catch shows its message.
					try
					{
						xD.Load(sr);
					}
					finally
					{
						sr.Close();
						fs.Close();
					}
					// The outer loop stops at the first fpt whose id equals profname and that also
					// has a key. Both flags are tested after every attribute, so a key attribute
					// written after the id attribute still counts.
					XmlNodeList xNL = xD.GetElementsByTagName("fpt");
					for (reps = 0; reps < xNL.Count; reps++)
					{
						if (MainDialogue.bIsInError) break;
						XmlAttributeCollection xAC = xNL[reps].Attributes;
						bool NvFoundFlag = false;
						// sKey is reset for every fpt. If no fpt matches, sKey keeps the value
						// from the last fpt that had one, or null, and the key element is written
						// from that.
						sKey = null;
						for (i = 0; i < xAC.Count; i++)
						{
							if (MainDialogue.bIsInError) break;
							if (xAC[i].Name == "id")
							{
								if (xAC[i].Value == profname)
								{
									NvFoundFlag = true;
								}
							}
							if (xAC[i].Name == "key")
							{
								sKey = xAC[i].Value;
							}
							if (sKey != null)
							{
								if (NvFoundFlag) break;
							}
						}
						if (sKey != null)
						{
							if (NvFoundFlag) break;
						}
					}
					fs.Close();
				}
				catch (Exception)
				{
					MessageBox.Show("error opening referenced XML File (FpDesc)", "Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning
						);
					MainDialogue.bIsInError = true;
				}
				xwFUP.WriteStartElement("FpDesc");
				xwFUP.WriteStartElement("Name");
				xwFUP.WriteRaw(profname);
				xwFUP.WriteEndElement();

				xwFUP.WriteStartElement("key");
				xwFUP.WriteRaw(sKey);
				xwFUP.WriteEndElement();

				xwFUP.WriteStartElement("Capability");
				xwFUP.WriteRaw(null);
				xwFUP.WriteEndElement();

				xwFUP.WriteStartElement("href");
				// An absolute href is stored relative to the project folder. Relative paths are
				// written as they are.
				if (Path.IsPathRooted(sHref))
				{
					sHref = clsDirHlpr.EvaluateRelativePath(ProjectDir, sHref);
				}
				xwFUP.WriteRaw(sHref);
				xwFUP.WriteEndElement();

				xwFUP.WriteStartElement("nNvDesc");
				xwFUP.WriteRaw(Convert.ToString(nvCnt));
				xwFUP.WriteEndElement();

				xwFUP.WriteStartElement("nCpDesc");
				xwFUP.WriteRaw(Convert.ToString(cpCnt));
				xwFUP.WriteEndElement();

				xwFUP.WriteStartElement("nFb");
				// nFb is the profile's array size, so one FpDesc covers all copies.
				xwFUP.WriteRaw(fbBufferSize.ToString());
				xwFUP.WriteEndElement();

				xwFUP.WriteEndElement();
			}
			catch (Exception)
			{
				MessageBox.Show("error adding FpDesc", "XML-File Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		//----------------------------------------
		public static bool AddNvDesc(string baseDir, string nvName, TreeView tV, int profind, int nvind)
		{
			// This appends one NvDesc to NVD.xml for the NV at position profind/nvind. Its tag
			// gives the type file, the type name, the member value and an optional pl= flag. The
			// type file is searched for an nvt with that id to get idx and std, and
			// getCreateLmTypeIndex4NV turns that nvt into a type index. It returns false when the
			// file, the direction or the type cannot be resolved.
			int i;
			string sDir = null;
			string sNet = null;
			string sSLIdx = null;
			string s_params = null;
			string s_path = null;
			string sIdx = null;
			string s_type = null;
			string errIns = null;
			string polled = "no";
			string[] sTags;
			Stream fs = null;
			XmlDocument xD = null;
			XmlNode subNode = null;
			string checkString = nvName.Trim();
			bool bReturnvalue = true;
			try
			{


				s_params = Convert.ToString(tV.Nodes[profind].Nodes[nvind].Tag);
				sTags = s_params.Split(';');
				// The tag needs at least three ';' parts. A shorter tag makes sTags[1] or sTags[2]
				// throw, and the outer catch reports it as an NvDesc error.
				s_params = sTags[0];
				s_type = sTags[1];
				sSLIdx = sTags[2];
				if (sTags.Length > 3)
				{
					// Polling is enabled only by a fourth tag part that starts with "pl=" and ends
					// with "yes" after trimming.
					sTags[3] = sTags[3].TrimStart();
					if (sTags[3].StartsWith("pl="))
					{
						sTags[3] = sTags[3].TrimEnd();
						if (sTags[3].EndsWith("yes"))
						{
							polled = "yes";
						}
					}
				}

				sTags = s_params.Split('\\');
				// s_path is the folder part of the type file path with a trailing backslash.
				// Referenced files are resolved from it.
				for (i = 0; i < (sTags.Length - 1); i++)
				{
					// For example "types\file.xml" gives "types\". A path without any backslash
					// leaves s_path null.
					s_path += sTags[i];
					s_path += '\\';
				}

				try
				{
					errIns = @"error opening referenced XML File (NvDesc): " + s_params;
					sTags = s_params.Split('\\');
					// A path whose last segment is "changeable" has no type file. The NV is
					// non-standard, and s_path becomes the marker that getCreateLmTypeIndex4NV
					// tests for.
					if (sTags[sTags.Length - 1] == "changeable")
					{
						s_path = sTags[sTags.Length - 1];
						sNet = "0";
					}
					else
					{
							// A rooted path is taken as it is. Any other path is
							// taken relative to the project's LON folder.
							if (Path.IsPathRooted(s_params))
							{
								fs = new FileStream(s_params, FileMode.Open, FileAccess.Read);
							}
							else
							{
								fs = new FileStream(baseDir + @"\LON\" + s_params, FileMode.Open, FileAccess.Read);
							}
							StreamReader sr = new StreamReader(fs);
							xD = new XmlDocument();
							xD.XmlResolver = null;
							try
							{
								xD.Load(sr);
							}
							finally
							{
								sr.Close();
								fs.Close();
							}

							errIns = @"Error searching for XML node(NvDesc): " + s_type;
							// GetElementsByTagName finds nvt elements at any depth of the type
							// file, not only directly under the root.
							XmlNodeList xNL = xD.GetElementsByTagName("nvt");
							for (i = 0; i < xNL.Count; i++)
							{
								if (MainDialogue.bIsInError) break;
								XmlAttributeCollection xAC = xNL[i].Attributes;
								bool NvFoundFlag = false;
								// idx and std are reset for every nvt, so the values kept after
								// the break are those of the matching type. Either std or stlp_std
								// marks it as standard.
								sIdx = "0";
								sNet = null;
								for (int j = 0; j < xAC.Count; j++)
								{
									if (MainDialogue.bIsInError) break;
									if (xAC[j].Name == "id")
									{
										if (xAC[j].Value == s_type)
										{
											NvFoundFlag = true;
											subNode = xNL[i];
										}
									}
									if (xAC[j].Name == "idx")
									{
										sIdx = xAC[j].Value;
									}
									if (xAC[j].Name == "std")
									{
										sNet = xAC[j].Value;
									}
									if (xAC[j].Name == "stlp_std")
									{
										sNet = xAC[j].Value;
									}
									if (sIdx != null && sNet != null)
									{
										if (NvFoundFlag) break;
									}
								}
								if (sIdx != null && sNet != null)
								{
									if (NvFoundFlag) break;
								}
							}
						}
					// This stage also runs for changeable NVs, so every NV name must start with
					// nvi or nvo, whatever its type.
					errIns = "Error with nv name NvDesc): " + checkString + ";" + s_type;
					// The direction comes only from the name prefix.
					if (checkString.StartsWith("nvi"))
						sDir = "input";
					else if (checkString.StartsWith("nvo"))
						sDir = "output";
					else
					{
						string sErrTxt = @"direction not defined for " + checkString + "(: must be nvi or nvo)";
						MessageBox.Show(sErrTxt, "Error in NV name ",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning
						);
						// A bad prefix changes only the return value. The NvDesc is still written
						// below, with sDir null, which WriteRaw writes as nothing.
						bReturnvalue = false;
					}
					if (fs != null)
					{
						fs.Close();
					}
				}
				catch (Exception)
				{
					MessageBox.Show(errIns, "XML file Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning
						);
					bReturnvalue = false;
					MainDialogue.bIsInError = true;
				}

				xwNVD.WriteStartElement("NvDesc");
				xwNVD.WriteAttributeString("nvd_idx", Convert.ToString(gFirstFreeNvDesc));
				gFirstFreeNvDesc++;

				xwNVD.WriteStartElement("id");
				xwNVD.WriteRaw(checkString);
				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("dir");
				xwNVD.WriteRaw(sDir);
				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("std");
				// sNet is null when the matching nvt had neither std nor stlp_std, and it is then
				// written as "no". A changeable NV writes the "0" set above instead.
				if (sNet == null)
				{
					sNet = "no";
				}
				xwNVD.WriteRaw(sNet);
				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("polled");
				xwNVD.WriteString(polled);
				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("member");
				xwNVD.WriteRaw(sSLIdx);
				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("type-id");
				// This throws when the type was not found. A changeable NV has no type node and
				// is not checked here. The outer catch then reports the NvDesc error, and the
				// NvDesc element is left open in the stream.
				if (subNode == null && s_path != "changeable")
				{
					errIns = String.Format("XML node(NvDesc): {0} not found", s_type);
					throw new System.Exception("XML error");
				}
				// For a changeable NV, subNode is null and s_path is "changeable".
				// getCreateLmTypeIndex4NV then adds element 19 without reading the node.
				xwNVD.WriteRaw(getCreateLmTypeIndex4NV(s_type, subNode, s_path));
				xwNVD.WriteEndElement();

				xwNVD.WriteStartElement("idx");
				// For a changeable NV no nvt is searched, so sIdx stays null and the idx element
				// is written empty.
				xwNVD.WriteRaw(sIdx);
				xwNVD.WriteEndElement();

				xwNVD.WriteEndElement();
			}
			catch (Exception)
			{
				MessageBox.Show("error adding NvDesc", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
				bReturnvalue = false;
			}
			return bReturnvalue;
		}
		//----------------------------------------
		public static void AddCpDesc(string baseDir, string cpName, TreeView tV, int profind, int cpind)
		{
			// This appends one CpDesc to CPD.xml. It reads two files: the profile file from the
			// profile tag, to find the CP's applies text under the fpt whose id is the profile
			// tag's second part, and the CP type file from the datapoint tag, to get scope, idx
			// and the cpt node. A failure in either read shows a message and raises the error
			// flag, but the writing below is still attempted.
			int i;
			string sIdx = null;
			string sScope = null;
			string s_params = null;
			string s_path = null;
			string sCpScp = null;
			string s_type = null;
			string[] sTags;
			bool NvFoundFlag = false;
			Stream fs = null;
			XmlNode subNode = null;
			String sError = null;
			string checkString = cpName.Trim();
			try
			{
				s_params = Convert.ToString(tV.Nodes[profind].Tag);
				sTags = s_params.Split(';');

				s_params = sTags[0];
				s_type = sTags[1];
				// s_path is the profile file's folder plus '\', not the CP type file's folder.
				// getCreateLmTypeIndex4CP resolves ref files from it.
				s_path = Path.GetDirectoryName(s_params) + '\\';

				try
				{
					if (Path.IsPathRooted(s_params))
					{
						fs = new FileStream(s_params, FileMode.Open, FileAccess.Read);
					}
					else
					{
						fs = new FileStream(baseDir + @"\LON\" + s_params, FileMode.Open, FileAccess.Read);
					}
					StreamReader sr = new StreamReader(fs);
					XmlDocument xDocFup = new XmlDocument();
					xDocFup.XmlResolver = null;
					try
					{
						xDocFup.Load(sr);
					}
					finally
					{
						sr.Close();
						fs.Close();
					}
					NvFoundFlag = false;
					XmlNodeList xNL = xDocFup.GetElementsByTagName("fpt");
					for (i = 0; i < xNL.Count; i++)
					{
						if (MainDialogue.bIsInError) break;
						XmlAttributeCollection xAC = xNL[i].Attributes;
						NvFoundFlag = false;
						for (int j = 0; j < xAC.Count; j++)
						{
							if (MainDialogue.bIsInError) break;
							if (xAC[j].Name == "id")
							{
								if (xAC[j].Value == s_type)
								{
									NvFoundFlag = true;
									break;
								}
							}
						}
						if (NvFoundFlag) break;
					}
					if (NvFoundFlag)
					{
						// The first path takes the f-cps children directly. When none are found,
						// the fallback looks for ldrf/items/fpt[n]/f-cps, with n = the matching
						// fpt position + 1, relative to that fpt.
						string strXPATH = string.Format(@"f-cps/*", i + 1);
						XmlNodeList xNLCP = xNL[i].SelectNodes(strXPATH);
						if (xNLCP.Count == 0)
						{
							strXPATH = string.Format(@"ldrf/items/fpt[{0}]/f-cps/*", i + 1);
						}
						xNLCP = xNL[i].SelectNodes(strXPATH);///< was local fix for f-cps under ldrf/item/fpt[2]/f-cps at fpt OF INDEX 1
						NvFoundFlag = false;
						int cpCounter;
						for (cpCounter = 0; cpCounter < xNLCP.Count; cpCounter++)
						{
							if (MainDialogue.bIsInError) break;
							XmlAttributeCollection xAC = xNLCP[cpCounter].Attributes;
							NvFoundFlag = false;
							for (i = 0; i < xAC.Count; i++)
							{
								if (MainDialogue.bIsInError) break;
								if (xAC[i].Name == "id")
								{
									if (xAC[i].Value == checkString)
									{
										NvFoundFlag = true;
										break;
									}
								}
							}
							if (NvFoundFlag) break;
						}
						
						if (NvFoundFlag)
						{
							strXPATH = string.Format(@"applies");
							XmlNode appliesNode = xNLCP[cpCounter].SelectSingleNode(strXPATH);
							// Applies is the text of the matching CP's applies child. A CP with no
							// applies child throws, and the catch reports that the file could not
							// be opened.
							sCpScp = string.Format(appliesNode.FirstChild.Value);
						}
					}
					fs.Close();
				}
				catch (Exception)
				{
					MessageBox.Show("error opening referenced XML File (FpDesc)", "Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning
						);
					MainDialogue.bIsInError = true;
				}

				s_params = Convert.ToString(tV.Nodes[profind].Nodes[cpind].Tag);
				sTags = s_params.Split(';');

				int iSizeCp = 0;
				String sTypeCp = null;
				for (int k = 0; k < sTags.Length; k++)
				{
					if (sTags[k].StartsWith("sz="))
					{
						// sz= gives the byte size, which is used only for inherited CP types. A
						// non-numeric value throws and aborts this CpDesc.
						iSizeCp = System.Convert.ToInt32(sTags[k].Remove(0, 3));
					}
					if (sTags[k].StartsWith("fl="))
					{
						sTypeCp = System.Convert.ToString(sTags[k].Remove(0, 3));
					}
					// An ap= entry in the datapoint tag overrides the applies value read from the
					// profile.
					if (sTags[k].StartsWith("ap="))
					{
						sCpScp = System.Convert.ToString(sTags[k].Remove(0, 3));
					}
				}

				try
				{
					// In the datapoint tag, sTags[0] is the CP type file, sTags[1] is the cpt id
					// that is searched for, and sTags[2] is the type text.
					if (Path.IsPathRooted(sTags[0]))
					{
						fs = new FileStream(sTags[0], FileMode.Open, FileAccess.Read);
					}
					else
					{
						fs = new FileStream(baseDir + @"\LON\" + sTags[0], FileMode.Open, FileAccess.Read);
					}
					StreamReader sr = new StreamReader(fs);
					XmlDocument xD = new XmlDocument();
					xD.XmlResolver = null;
					try
					{
						xD.Load(sr);
					}
					finally
					{
						sr.Close();
						fs.Close();
					}
					// The scope is read once per CP type file, not per cpt.
					sScope = readScope(xD);
					XmlNodeList xNL = xD.GetElementsByTagName("cpt");
					NvFoundFlag = false;
					for (i = 0; i < xNL.Count; i++)
					{
						if (MainDialogue.bIsInError) break;
						XmlAttributeCollection xAC = xNL[i].Attributes;
						NvFoundFlag = false;
						sIdx = null;
						// idx is reset for every cpt. The loop breaks on the first cpt whose id
						// matches and that has an idx, leaving subNode and sError set to that cpt
						// and its id.
						for (int j = 0; j < xAC.Count; j++)
						{
							if (MainDialogue.bIsInError) break;
							if (xAC[j].Name == "id")
							{
								if (xAC[j].Value == sTags[1])
								{
									NvFoundFlag = true;
									subNode = xNL[i];
									sError = sTags[1];
								}
							}
							if (xAC[j].Name == "idx")
							{
								sIdx = xAC[j].Value;
							}
							if (sIdx != null && sScope != null)
							{
								if (NvFoundFlag) break;
							}
						}
						if (sIdx != null && sScope != null)
						{
							if (NvFoundFlag) break;
						}
					}
					string sCpType = sTags[2];
					if (fs != null)
					{
						fs.Close();
					}
				}
				catch (Exception)
				{
					MessageBox.Show("error opening referenced XML File (CpDesc)", @"Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning
						);
					MainDialogue.bIsInError = true;
				}

				xwCPD.WriteStartElement("CpDesc");
				// AddNodeDesc set gFirstFreeCpDesc to 4, so the first user CP gets cpd_idx 4. This
				// is the same number locFFInstInd starts from in makeLonIP_defs.
				xwCPD.WriteAttributeString("cpd_idx", Convert.ToString(gFirstFreeCpDesc));
				gFirstFreeCpDesc++;
				xwCPD.WriteStartElement("id");
				xwCPD.WriteRaw(checkString);
				xwCPD.WriteEndElement();

				xwCPD.WriteStartElement("applies");
				// When neither the profile nor the tag supplied an applies value, sCpScp is null,
				// Trim throws, and no CpDesc is completed.
				xwCPD.WriteRaw(sCpScp.Trim());
				xwCPD.WriteEndElement();

				xwCPD.WriteStartElement("scope");
				// This is the readScope result. It is "Scope not found" when the type file has no
				// selector, and that text is written as the scope.
				xwCPD.WriteRaw(sScope);
				xwCPD.WriteEndElement();

				xwCPD.WriteStartElement("restrictions");
				xwCPD.WriteRaw(sTypeCp);
				xwCPD.WriteEndElement();

				xwCPD.WriteStartElement("type-id");
				// sError is null when no cpt matched, and subNode is then null.
				// getCreateLmTypeIndex4CP then fails on the node, shows its own message and
				// returns null, so type-id is written empty.
				xwCPD.WriteRaw(getCreateLmTypeIndex4CP(sError, subNode, s_path, iSizeCp));
				xwCPD.WriteEndElement();

				xwCPD.WriteStartElement("idx");
				xwCPD.WriteRaw(sIdx);
				xwCPD.WriteEndElement();

				xwCPD.WriteEndElement();
			}
			catch (Exception)
			{
				MessageBox.Show("error ading CpDesc", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		//--------------------------
		public static void AddPCDMapping(XmlWriter xwM, string sSymbol, int iScaling)
		{
			// The symbol is written raw, so characters that are special in XML reach the file
			// unescaped.
			string s = sSymbol.Trim();
			try
			{
				// PcdScaling is the integer from the member's S= tag, or C_UNKNOWN_SCALING when
				// there is none. The system variables pass 0.
				xwM.WriteStartElement("PcdPart");
				xwM.WriteStartElement("Symbol");
				xwM.WriteRaw(s);
				xwM.WriteEndElement();
				xwM.WriteStartElement("PcdScaling");
				xwM.WriteRaw(Convert.ToString(iScaling));
				xwM.WriteEndElement();
				xwM.WriteEndElement();
				// This second end tag closes the NvMapping or CpMapping element left open by
				// AddNvPCDMapping or AddCpPCDMapping. Calling this method on its own would close
				// whatever element is open above PcdPart.
				xwM.WriteEndElement();
			}
			catch (Exception)
			{
				MessageBox.Show("error adding PCDMapping", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		//--------------------------
		public static void AddNvPCDMapping(int iNvIndex, int iElementIndex, int iArrayIndex, int iElementCnt)
		{
			try
			{
				// This leaves NvMapping open on purpose. The matching AddPCDMapping(xwNVPCM, ...)
				// writes PcdPart and then closes NvMapping with its second WriteEndElement, so the
				// two calls must always be made as a pair and in this order.
				xwNVPCM.WriteStartElement("NvMapping");
				xwNVPCM.WriteAttributeString("nvm_idx",Convert.ToString(gNvMapIndex));
				gNvMapIndex++;
				// NvPart holds the NV index, the member position as ElementIndex, ArrayIndex and
				// ElementCount. NvPart itself is closed at the end of this method, while NvMapping
				// stays open.
				xwNVPCM.WriteStartElement("NvPart");
				xwNVPCM.WriteStartElement("Index");
				xwNVPCM.WriteRaw(Convert.ToString(iNvIndex));
				xwNVPCM.WriteEndElement();	
				xwNVPCM.WriteStartElement("ElementIndex");
				xwNVPCM.WriteRaw(Convert.ToString(iElementIndex));
				xwNVPCM.WriteEndElement();
				xwNVPCM.WriteStartElement("ArrayIndex");
				xwNVPCM.WriteRaw(Convert.ToString(iArrayIndex));
				xwNVPCM.WriteEndElement();
				xwNVPCM.WriteStartElement("ElementCount");
				xwNVPCM.WriteRaw(Convert.ToString(iElementCnt));
				xwNVPCM.WriteEndElement();
				xwNVPCM.WriteEndElement();
			}
			catch (Exception)
			{
				MessageBox.Show("error adding NvPCDMapping", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}
		//------------------------------
		public static void AddCpPCDMapping(int iCpIndex, int iElementIndex, int iArrayIndex, int iElementCnt)
		{
			try
			{
				// This leaves CpMapping open in the same way as AddNvPCDMapping. The following
				// AddPCDMapping(xwCPPCM, ...) closes it, so the calls must stay paired.
				xwCPPCM.WriteStartElement("CpMapping");
				xwCPPCM.WriteAttributeString("cpm_idx", Convert.ToString(gCpMapIndex));
				gCpMapIndex++;
				// CpPart has the same four fields as NvPart, with the CP index in Index.
				xwCPPCM.WriteStartElement("CpPart");
				xwCPPCM.WriteStartElement("Index");
				xwCPPCM.WriteRaw(Convert.ToString(iCpIndex));
				xwCPPCM.WriteEndElement();	
				xwCPPCM.WriteStartElement("ElementIndex");
				xwCPPCM.WriteRaw(Convert.ToString(iElementIndex));
				xwCPPCM.WriteEndElement();
				xwCPPCM.WriteStartElement("ArrayIndex");
				xwCPPCM.WriteRaw(Convert.ToString(iArrayIndex));
				xwCPPCM.WriteEndElement();
				xwCPPCM.WriteStartElement("ElementCount");
				xwCPPCM.WriteRaw(Convert.ToString(iElementCnt));
				xwCPPCM.WriteEndElement();
				xwCPPCM.WriteEndElement();
			}
			catch (Exception)
			{
				MessageBox.Show("error adding CpPCDMapping", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
		}

		#region addNvHelper
		//----------------------
		/*reads the scope from the selector section*/
		private static string readScope(XmlDocument xDoc)
		{
			// This takes the text of the last child of the first selector under ldrf/control. It
			// tries ldrf as the root first, then ProfileDescriptionFile/ldrf. An empty result
			// throws on index 0, which gives "Scope not found" and raises the error flag.
			XmlNodeList xScopeTagList;
			string scope = null;

			try
			{
				string strXPATH = string.Format(@"ldrf/control/selector");
				xScopeTagList = xDoc.SelectNodes(strXPATH);
				if (xScopeTagList.Count == 0)
				{
					strXPATH = string.Format(@"ProfileDescriptionFile/ldrf/control/selector");
					xScopeTagList = xDoc.SelectNodes(strXPATH);
				}
				scope = xScopeTagList[0].LastChild.Value;
			}
			catch (Exception)
			{
				scope = "Scope not found";
				MainDialogue.bIsInError = true;
			}
			return scope;
		}
		//---------------------------
		private static string getCreateLmTypeIndex4CP(string cptype, XmlNode xNode, string wdir, int iSize)
		{
			// This returns the LmType position for a CP type. If the cpt has a ref child, the
			// referenced file is opened and the named nvt is passed to getCreateLmTypeIndex4NV,
			// whose result is returned directly. Otherwise the type is looked up by id in xdLMT
			// and, if absent, appended and filled by the first matching body: scalar, enum,
			// aggregate, inheriting or float.
			string xPath;
			string sIndex = null;
			string errorString;
			try
			{
				//First test referenced files
				int i, j, reps;
				XmlNodeList refNodeList = xNode.SelectNodes("ref");
				XmlAttributeCollection checkAttributes;
				string RefFileName;
				string tNvtName;
				XmlDocument tempDoc;
				if (refNodeList.Count > 0)
				{
					RefFileName = null;
					// The ref element's text is the nvt id that is searched for in the referenced
					// file, and its href attribute names that file relative to wdir.
					tNvtName = refNodeList[0].InnerText;//name of NVT in foreign file
					tempDoc = new XmlDocument();
					tempDoc.XmlResolver = null;
					checkAttributes = refNodeList[0].Attributes;
					reps = checkAttributes.Count;
					for (j = 0; j < reps; j++)
					{
						if (checkAttributes[j].Name == "href")
						{
							RefFileName = checkAttributes[j].Value;
							break;
						}
					}

					try
					{
						FileStream fs = null;
						if (File.Exists(wdir + RefFileName))
						{
							fs = new FileStream(wdir + RefFileName, FileMode.Open, FileAccess.Read);
						}
						else
						{
							// When the referenced file is not next to the type file, one folder up
							// is tried. The trailing backslash is removed first, so
							// GetDirectoryName climbs one level.
							wdir = Path.GetDirectoryName(wdir.Remove(wdir.Length - 1, 1));//cut off '\\'
							fs = new FileStream(Path.Combine(wdir, RefFileName), FileMode.Open, FileAccess.Read);
						}
						StreamReader sr = new StreamReader(fs);
						tempDoc.Load(sr);
						sr.Close();
						fs.Close();

						// If the referenced file has no nvt with that id, nothing is returned
						// here. The method then falls through to the normal lookup using the CP's
						// own name and node.
						refNodeList = tempDoc.SelectNodes("ldrf/items/nvt");
						for (i = 0; i < refNodeList.Count; i++)
						{
							checkAttributes = refNodeList[i].Attributes;
							reps = checkAttributes.Count;
							for (j = 0; j < reps; j++)
							{
								if (checkAttributes[j].Name == "id")
								{
									if (checkAttributes[j].Value == tNvtName)
									{
										xNode = refNodeList[i];
										return getCreateLmTypeIndex4NV(tNvtName, xNode, wdir);
									}
								}
							}
						}
					}
					catch
					{
						// A missing or unreadable ref file shows a message but does not raise the
						// error flag. The method then also falls through to the normal lookup.
						errorString = @"error adding LM type for CP " + cptype;
						MessageBox.Show(errorString, "nvt ref file not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}

				xPath = "LonMarkTypes/*";
				refNodeList = xdLMT.SelectNodes(xPath);

				for (i = 0; i < refNodeList.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					checkAttributes = refNodeList[i].Attributes;
					reps = checkAttributes.Count;
					for (j = 0; j < reps; j++)
					{
						if (checkAttributes[j].Name == "id")
						{
							if (checkAttributes[j].Value == cptype)
							{
								sIndex = Convert.ToString(i);
								break;
							}
						}
					}
					if (sIndex != null) break;
				}

				if (sIndex == null)
				{
					XmlNode xmlDocRoot;
					XmlElement refElement;
					xmlDocRoot = xdLMT.DocumentElement;
					// The returned index is the LmType's position, meaning the count before it is
					// appended.
					sIndex = Convert.ToString(refNodeList.Count);

					refElement = xdLMT.CreateElement("LmType");
					refElement.SetAttribute("id", cptype);
					// The new type is added as the last child, so the following proc* call appends
					// its element-id references to this type. Nothing may be appended to
					// LonMarkTypes between these two steps.
					refElement.SetAttribute("lmt_idx", Convert.ToString(gFirstFreeLmType));
					gFirstFreeLmType++;
					xmlDocRoot.AppendChild(refElement);
					refNodeList = xNode.SelectNodes("scalar");
					if (refNodeList.Count > 0)
					{
						XmlNode xmlSubRoot = refNodeList[0];
						// The ImportNode result is discarded. The call matters only for the proc*
						// call inside it, which adds the element and the element-id.
						xdLMT.ImportNode(procScalarElement(xmlSubRoot), true);
					}
					else
					{
						refNodeList = xNode.SelectNodes("enum");
						if (refNodeList.Count > 0)
						{
							XmlNode xmlSubRoot = refNodeList[0];
							xdLMT.ImportNode(procEnumElement(xmlSubRoot), true);
						}
						else
						{
							refNodeList = xNode.SelectNodes("aggregate");
							if (refNodeList.Count > 0)
							{
								XmlNode xmlSubRoot = refNodeList[0];
								xdLMT.ImportNode(procAggrElement(xmlSubRoot, cptype), true);
							}
							else
							{
								refNodeList = xNode.SelectNodes("inheriting");
								if (refNodeList.Count > 0)
								{
									// An inheriting type takes its width from the CP's sz= value.
									// If inheriting is not "yes", the type is left with no
									// members.
									if (refNodeList[0].InnerText == "yes")
									{
										XmlNode xmlSubRoot = refNodeList[0];
										xdLMT.ImportNode(procInheritedElement(xmlSubRoot, iSize), true);
									}
								}
								else
								{
									refNodeList = xNode.SelectNodes("float");
									if (refNodeList.Count > 0)
									{
										XmlNode xmlSubRoot = refNodeList[0];
										xdLMT.ImportNode(procFloatElement(xmlSubRoot), true);
									}
									else
									{
										// An unsupported body leaves the new LmType without
										// element-ids, but its position is still returned and
										// written as type-id.
										errorString = @"error adding LM type for CP " + cptype;
										MessageBox.Show(errorString, "Node element not supported", MessageBoxButtons.OK, MessageBoxIcon.Warning);
									}
								}

							}
						}
					}
				}
			}
			catch (Exception)
			{
				errorString = @"error adding LM type for CP " + cptype;
				MessageBox.Show(errorString, "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			return sIndex;
		}
		//--------------------------------------------------
		private static string getCreateLmTypeIndex4NV(string nvtype, XmlNode xNode, string wdir)
		{
			// This performs the same find-or-append as the CP variant, for NV types. It has no ref
			// handling and no inheriting case. A changeable NV, marked by wdir, gets element 19.
			// The result is the LmType's position in xdLMT as a string, and AddNvDesc writes it as
			// type-id.
			string xPath;
			string sIndex = null;
			string errorString;
			try
			{
				xPath = "LonMarkTypes/*";
				XmlNodeList refNodeList = xdLMT.SelectNodes(xPath);
				int i, reps, j;
				for (i = 0; i < refNodeList.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					XmlAttributeCollection checkAttributes = refNodeList[i].Attributes;
					for (reps = checkAttributes.Count, j = 0; j < reps; j++)
					{
						if (checkAttributes[j].Name == "id")
						{
							if (checkAttributes[j].Value == nvtype)
							{
								sIndex = Convert.ToString(i);
								break;
							}
						}
					}
					if (sIndex != null) break;
				}

				if (sIndex == null)
				{
					XmlNodeList ListNode;
					XmlNode xmlDocRoot;
					XmlElement refElement;
					xmlDocRoot = xdLMT.DocumentElement;
					sIndex = Convert.ToString(refNodeList.Count);

					refElement = xdLMT.CreateElement("LmType");
					refElement.SetAttribute("id", nvtype);
					refElement.SetAttribute("lmt_idx", Convert.ToString(gFirstFreeLmType));
					gFirstFreeLmType++;
					xmlDocRoot.AppendChild(refElement);
					// A changeable NV has no type file. Its type always refers to element 19.
					if (wdir == "changeable")
					{
						xdLMT.ImportNode(procChangeableElement(), true);
					}
					else
					{
						ListNode = xNode.SelectNodes("scalar");
						if (ListNode.Count > 0)
						{
							XmlNode xmlSubRoot = ListNode[0];
							xdLMT.ImportNode(procScalarElement(xmlSubRoot), true);
						}
						else
						{
							ListNode = xNode.SelectNodes("enum");
							if (ListNode.Count > 0)
							{
								XmlNode xmlSubRoot = ListNode[0];
								xdLMT.ImportNode(procEnumElement(xmlSubRoot), true);
							}
							else
							{
								ListNode = xNode.SelectNodes("aggregate");
								if (ListNode.Count > 0)
								{
									XmlNode xmlSubRoot = ListNode[0];
									xdLMT.ImportNode(procAggrElement(xmlSubRoot, nvtype), true);
								}
								else
								{
									ListNode = xNode.SelectNodes("float");
									if (ListNode.Count > 0)
									{
										XmlNode xmlSubRoot = ListNode[0];
										xdLMT.ImportNode(procFloatElement(xmlSubRoot), true);
									}
									else
									{
										errorString = @"error adding LM type for NV " + nvtype;
										MessageBox.Show(errorString, "Node element not supported", MessageBoxButtons.OK, MessageBoxIcon.Warning);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				errorString = @"error adding LM type for NV " + nvtype;
				MessageBox.Show(errorString, "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			return sIndex;
		}
		//-----------
		private static string getCreateLmTypeIndex4Union(string nvtype, XmlNode xNode)
		{
			// This finds or appends an LmType for one aggregate interpretation of a union. Unlike
			// the NV variant, it adds one element-id per child of members/member, choosing the
			// helper by the node name. Member kinds that have no case, such as ref, add nothing.
			string xPath;
			string sIndex = null;
			string errorString;
			try
			{
				xPath = "LonMarkTypes/*";
				XmlNodeList refNodeList = xdLMT.SelectNodes(xPath);
				int i, reps, j;
				for (i = 0; i < refNodeList.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					XmlAttributeCollection checkAttributes = refNodeList[i].Attributes;
					for (reps = checkAttributes.Count, j = 0; j < reps; j++)
					{
						if (checkAttributes[j].Name == "id")
						{
							if (checkAttributes[j].Value == nvtype)
							{
								sIndex = Convert.ToString(i);
								break;
							}
						}
					}
					if (sIndex != null) break;
				}

				if (sIndex == null)
				{
					XmlNodeList ListNode;
					XmlNode xmlDocRoot;
					XmlElement refElement;

					xmlDocRoot = xdLMT.DocumentElement;
					sIndex = Convert.ToString(refNodeList.Count);

					refElement = xdLMT.CreateElement("LmType");
					refElement.SetAttribute("id", nvtype);
					refElement.SetAttribute("lmt_idx", Convert.ToString(gFirstFreeLmType));
					gFirstFreeLmType++;
					xmlDocRoot.AppendChild(refElement);
					ListNode = xNode.SelectNodes("members/member/*");
					for (i = 0; i < ListNode.Count; i++)
					{
						if (MainDialogue.bIsInError) break;
						switch (ListNode[i].Name)
						{
							// Each helper appends to xdLMT's last LmType, which is the one just
							// appended above, as long as no helper appends another LmType first.
							case "bitfield":
								procBitfieldElement(ListNode[i]);
								break;
							case "aggregate":
								procAggrElement(ListNode[i], nvtype);
								break;
							case "enum":
								procEnumElement(ListNode[i]);
								break;
							case "scalar":
								procScalarElement(ListNode[i]);
								break;
							case "float":
								procFloatElement(ListNode[i]);
								break;
							default:
								break;
						}
					}
				}
			}
			catch (Exception)
			{
				errorString = @"error adding LM type for Union " + nvtype;
				MessageBox.Show(errorString, "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			return sIndex;
		}

		//------------------------------------
		private static XmlNode procEnumElement(XmlNode xSubNode)
		{
			// This finds or creates the LmElement for an enum and appends its lme_idx as an
			// element-id to the last LmType. With an array-size, the first enum element of the
			// same size is reused, or a new one is appended. The return value is the LonMarkTypes
			// root, which callers pass to ImportNode and then discard.
			XmlElement tmpChildLm;
			string lmEnumIndex;
			XmlNode n_xSubNode;
			int iArraySize = -1;
			XmlNodeList xSearchList;
			bool bLmElementFound = false;
			lmEnumIndex = "1";

			try
			{
				n_xSubNode = xSubNode.SelectSingleNode("ref");
				if (n_xSubNode != null)
				{
					// This is remembered for a following union aggregate, which takes its union
					// name from it.
					sLastEnumType = n_xSubNode.InnerXml;
				}

				n_xSubNode = xSubNode.SelectSingleNode("array-size");
				if (n_xSubNode != null)
				{
					// An array-size that is not a number throws and is reported by the outer
					// catch. The element-id is still appended, with the initial index "1".
					iArraySize = Convert.ToInt32(n_xSubNode.InnerXml);
				}
				if (iArraySize > 0)
				{
					xSearchList = xdLME.SelectNodes("LonMarkElements/LmElement/enum");
					for (int i = 0; i < xSearchList.Count; i++)
					{
						if (MainDialogue.bIsInError) break;
						n_xSubNode = xSearchList[i].SelectSingleNode("array-size");
						if (n_xSubNode != null)
						{
							if (Convert.ToInt32(n_xSubNode.InnerXml) == iArraySize)
							{
								bLmElementFound = true;
								// The lme_idx of the matching element's parent LmElement is taken,
								// not the enum node's position in the search list.
								XmlAttributeCollection xAC = xSearchList[i].ParentNode.Attributes;
								for (int j = 0; j < xAC.Count; j++)
								{
									if (MainDialogue.bIsInError) break;
									if (xAC[j].Name == "lme_idx")
									{
										lmEnumIndex = xAC[j].Value;
									}
								}
								break;
							}
						}
					}
				}
				else
				{
					bLmElementFound = true;
					lmEnumIndex = "1";
				}

				if (!bLmElementFound)
				{
					try
					{
						XmlNode xNodeRoot = xdLME.SelectSingleNode("LonMarkElements");
						lmEnumIndex = Convert.ToString(gFirstFreeLmElement);
						XmlElement rootChild = xdLME.CreateElement("LmElement");
						rootChild.SetAttribute("lme_idx", lmEnumIndex);
						XmlElement rootSubChild = xdLME.CreateElement("enum");
						XmlElement rootSubSubChild = null;
						// On this path iArraySize is always above 0, because -1 and 0 take the
						// element 1 branch above, so the new enum always gets an array-size.
						if (iArraySize >= 0)
						{
							rootSubSubChild = xdLME.CreateElement("array-size");
							rootSubSubChild.InnerText = Convert.ToString(iArraySize);
							rootSubChild.AppendChild(rootSubSubChild);
						}
						rootChild.AppendChild(rootSubChild);
						xNodeRoot.AppendChild(rootChild);

						gFirstFreeLmElement++;
					}
					catch (Exception)
					{
						MessageBox.Show("error processing Enum for LonElement", "XML-Syntax Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning
							);
						MainDialogue.bIsInError = true;
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("error processing Enum for LonType", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			///<element-id>0</element-id>
			tmpChildLm = xdLMT.CreateElement("element-id");
			tmpChildLm.InnerText = lmEnumIndex;
			XmlNode xParentNode = xdLMT.DocumentElement.LastChild;
			xParentNode.AppendChild(tmpChildLm);
			return xdLMT.LastChild;
		}
		//--------------------------------------
		private static XmlNode procScalarElement(XmlNode xSubNode)
		{
			// This finds or creates a scalar LmElement matching nc-type, scaling a, b and c, and
			// array-size, then appends its lme_idx as an element-id to the last LmType. Missing
			// scaling values count as 0, and a missing array-size counts as -1, which matches only
			// elements that have no array-size. New elements take gFirstFreeLmElement.
			XmlElement NewElement;
			string lmScalarIndex = null;
			string xNc_type = null;
			int iS = 0;
			int iA = 0;
			int iB = 0;
			int iSize = -1;
			XmlNode n_xSubNode, n_xSearchNode, rootSubSubChild;
			XmlNodeList xSearchList;
			bool bLmElementFound = false;

			try
			{
				n_xSubNode = xSubNode.SelectSingleNode("nc-type");
				if (n_xSubNode != null)
				{
					xNc_type = n_xSubNode.InnerXml;
				}
				n_xSubNode = xSubNode.SelectSingleNode("scaling/a");
				if (n_xSubNode != null)
				{
					// The variable names are shifted: iS holds a, iA holds b and iB holds c. They
					// are compared and written back in that same order, so the values stay paired
					// correctly.
					iS = Convert.ToInt32(n_xSubNode.InnerXml);
				}
				n_xSubNode = xSubNode.SelectSingleNode("scaling/b");
				if (n_xSubNode != null)
				{
					iA = Convert.ToInt32(n_xSubNode.InnerXml);
				}
				n_xSubNode = xSubNode.SelectSingleNode("scaling/c");
				if (n_xSubNode != null)
				{
					iB = Convert.ToInt32(n_xSubNode.InnerXml);
				}
				n_xSubNode = xSubNode.SelectSingleNode("array-size");
				if (n_xSubNode != null)
				{
					iSize = Convert.ToInt32(n_xSubNode.InnerXml);
				}

				// Float elements are also scalar nodes, so they take part in this search. They can
				// match only when nc-type is "float" or "double float".
				xSearchList = xdLME.SelectNodes("LonMarkElements/LmElement/scalar");
				for (int i = 0; i < xSearchList.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					n_xSearchNode = xSearchList[i].SelectSingleNode("nc-type");
					// Every existing scalar element is assumed to have nc-type and scaling a, b
					// and c. One without them throws, and the catch leaves the element-id empty.
					if (n_xSearchNode.InnerXml == xNc_type)
					{
						n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/a");
						if (Convert.ToInt32(n_xSearchNode.InnerXml) == iS)
						{
							n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/b");
							if (Convert.ToInt32(n_xSearchNode.InnerXml) == iA)
							{
								n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/c");
								if (Convert.ToInt32(n_xSearchNode.InnerXml) == iB)
								{
									n_xSearchNode = xSearchList[i].SelectSingleNode("array-size");
									if (n_xSearchNode != null)
									{
										if (Convert.ToInt32(n_xSearchNode.InnerXml) == iSize)
										{
											bLmElementFound = true;
										}
									}
									else if (iSize < 0)
									{
										bLmElementFound = true;
									}
									if (bLmElementFound)
									{
										XmlAttributeCollection xAC = xSearchList[i].ParentNode.Attributes;
										for (int j = 0; j < xAC.Count; j++)
										{
											if (MainDialogue.bIsInError) break;
											if (xAC[j].Name == "lme_idx")
											{
												lmScalarIndex = xAC[j].Value;
											}
										}
										break;
									}
								}
							}
						}
					}
				}
				if (!bLmElementFound)
				{
					try
					{
						XmlNode xNodeRoot = xdLME.SelectSingleNode("LonMarkElements");
						lmScalarIndex = Convert.ToString(gFirstFreeLmElement);
						XmlElement rootChild = xdLME.CreateElement("LmElement");
						rootChild.SetAttribute("lme_idx", lmScalarIndex);
						XmlElement rootSubChild = xdLME.CreateElement("scalar");
						XmlElement rootSubSubChild1 = xdLME.CreateElement("nc-type");
						rootSubSubChild1.InnerText = xNc_type;
						rootSubSubChild = null;
						// New elements put array-size after scaling, while the fixed elements put
						// it before. The search reads children with SelectSingleNode by name, so
						// their order does not affect matching.
						if (iSize >= 0)
						{
							rootSubSubChild = xdLME.CreateElement("array-size");
							rootSubSubChild.InnerText = Convert.ToString(iSize);
						}
						XmlElement rootSubSubChild2 = xdLME.CreateElement("scaling");
						XmlElement rootSubSubChild3 = xdLME.CreateElement("a");
						rootSubSubChild3.InnerText = Convert.ToString(iS);
						XmlElement rootSubSubChild4 = xdLME.CreateElement("b");
						rootSubSubChild4.InnerText = Convert.ToString(iA);
						XmlElement rootSubSubChild5 = xdLME.CreateElement("c");
						rootSubSubChild5.InnerText = Convert.ToString(iB);
						rootSubSubChild2.AppendChild(rootSubSubChild3);
						rootSubSubChild2.AppendChild(rootSubSubChild4);
						rootSubSubChild2.AppendChild(rootSubSubChild5);
						rootSubChild.AppendChild(rootSubSubChild1);
						rootSubChild.AppendChild(rootSubSubChild2);
						if (iSize >= 0)
						{
							rootSubChild.AppendChild(rootSubSubChild);
						}
						rootChild.AppendChild(rootSubChild);
						xNodeRoot.AppendChild(rootChild);
						gFirstFreeLmElement++;
					}
					catch (Exception)
					{
						MessageBox.Show("error processing Scalar for LonType", "XML-Syntax Error",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						MainDialogue.bIsInError = true;
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("error processing Scalar in Nvt Definition", "XML-Syntax Error",
					MessageBoxButtons.OK, MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			// The element-id is appended even after an error, so the LmType keeps one entry per
			// processed member whatever happened above.
			NewElement = xdLMT.CreateElement("element-id");
			NewElement.InnerText = lmScalarIndex;
			XmlNode xParentNode = xdLMT.DocumentElement.LastChild;
			xParentNode.AppendChild(NewElement);
			return xdLMT.LastChild;
		}
		//--------------------------------------
		private static XmlNode procBitfieldElement(XmlNode xSubNode)
		{
			// This is the same find-or-create as procScalarElement, for bitfields, matched on
			// signed, width, scaling and array-size. Here signed, width and all three scaling
			// values must be present. A bitfield without them throws before the search, and its
			// element-id gets no index.
			XmlElement NewElement;
			string lmBitfieldIndex = null;
			string xSigned, xWidth;
			int iS, iA, iB;
			int iSize = -1;
			XmlNode n_xSubNode, n_xSearchNode;
			XmlNodeList xSearchList;
			bool bLmElementFound = false;

			try
			{
				n_xSubNode = xSubNode.SelectSingleNode("signed");
				xSigned = n_xSubNode.InnerXml;
				n_xSubNode = xSubNode.SelectSingleNode("width");
				xWidth = n_xSubNode.InnerXml;
				n_xSubNode = xSubNode.SelectSingleNode("scaling/a");
				iS = Convert.ToInt32(n_xSubNode.InnerXml);
				n_xSubNode = xSubNode.SelectSingleNode("scaling/b");
				iA = Convert.ToInt32(n_xSubNode.InnerXml);
				n_xSubNode = xSubNode.SelectSingleNode("scaling/c");
				iB = Convert.ToInt32(n_xSubNode.InnerXml);
				n_xSubNode = xSubNode.SelectSingleNode("array-size");
				if (n_xSubNode != null)
				{
					iSize = Convert.ToInt32(n_xSubNode.InnerXml);
				}
				// signed and width are compared as text, so "1" and "01" count as different widths
				// and lead to a new element.
				xSearchList = xdLME.SelectNodes("LonMarkElements/LmElement/bitfield");
				for (int i = 0; i < xSearchList.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					n_xSearchNode = xSearchList[i].SelectSingleNode("signed");
					if (n_xSearchNode.InnerXml == xSigned)
					{
						n_xSearchNode = xSearchList[i].SelectSingleNode("width");
						if (n_xSearchNode.InnerXml == xWidth)
						{
							n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/a");
							if (Convert.ToInt32(n_xSearchNode.InnerXml) == iS)
							{
								n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/b");
								if (Convert.ToInt32(n_xSearchNode.InnerXml) == iA)
								{
									n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/c");
									if (Convert.ToInt32(n_xSearchNode.InnerXml) == iB)
									{
										n_xSearchNode = xSearchList[i].SelectSingleNode("array-size");
										if (n_xSearchNode != null)
										{
											if (Convert.ToInt32(n_xSearchNode.InnerXml) == iSize)
											{
												bLmElementFound = true;
											}
										}
										else if (iSize < 0)
										{
											bLmElementFound = true;
										}
										if (bLmElementFound)
										{
											XmlAttributeCollection xAC = xSearchList[i].ParentNode.Attributes;
											for (int j = 0; j < xAC.Count; j++)
											{
												if (MainDialogue.bIsInError) break;
												if (xAC[j].Name == "lme_idx")
												{
													lmBitfieldIndex = xAC[j].Value;
												}
											}
											break;
										}
									}
								}
							}
						}
					}
				}
				if (!bLmElementFound)
				{
					try
					{
						XmlNode xNodeRoot = xdLME.SelectSingleNode("LonMarkElements");
						lmBitfieldIndex = Convert.ToString(gFirstFreeLmElement);
						XmlElement rootChild = xdLME.CreateElement("LmElement");
						rootChild.SetAttribute("lme_idx", lmBitfieldIndex);
						XmlElement rootSubChild = xdLME.CreateElement("bitfield");
						XmlElement rootSubSubChild1 = xdLME.CreateElement("signed");
						rootSubSubChild1.InnerText = xSigned;
						XmlElement rootSubSubChild2 = xdLME.CreateElement("width");
						rootSubSubChild2.InnerText = xWidth;
						XmlElement rootSubSubChild4 = null;
						if (iSize >= 0)
						{
							rootSubSubChild4 = xdLME.CreateElement("array-size");
							rootSubSubChild4.InnerText = Convert.ToString(iSize);
						}
						XmlElement rootSubSubChild3 = xdLME.CreateElement("scaling");
						XmlElement rootSubSubChild3a = xdLME.CreateElement("a");
						rootSubSubChild3a.InnerText = Convert.ToString(iS);
						XmlElement rootSubSubChild3b = xdLME.CreateElement("b");
						rootSubSubChild3b.InnerText = Convert.ToString(iA);
						XmlElement rootSubSubChild3c = xdLME.CreateElement("c");
						rootSubSubChild3c.InnerText = Convert.ToString(iB);
						rootSubSubChild3.AppendChild(rootSubSubChild3a);
						rootSubSubChild3.AppendChild(rootSubSubChild3b);
						rootSubSubChild3.AppendChild(rootSubSubChild3c);
						rootSubChild.AppendChild(rootSubSubChild1);
						rootSubChild.AppendChild(rootSubSubChild2);
						rootSubChild.AppendChild(rootSubSubChild3);
						rootChild.AppendChild(rootSubChild);
						if (iSize >= 0)
						{
							rootSubChild.AppendChild(rootSubSubChild4);
						}
						rootChild.AppendChild(rootSubChild);
						xNodeRoot.AppendChild(rootChild);
						gFirstFreeLmElement++;
					}
					catch (Exception)
					{
						MessageBox.Show("error processing bitfield for LonType", "XML-Syntax Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning
							);
						MainDialogue.bIsInError = true;
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("error processing bitfield in Nvt Definition", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			NewElement = xdLMT.CreateElement("element-id");
			NewElement.InnerText = lmBitfieldIndex;
			XmlNode xParentNode = xdLMT.DocumentElement.LastChild;
			xParentNode.AppendChild(NewElement);
			return xdLMT.LastChild;
		}

		//--------------------------------
		private static XmlNode procRefElement(XmlNode xParNode, string iop_type)
		{
			// This resolves a ref member of an aggregate. Its href, with '/' turned into '\', is
			// placed below dirname\LON. The ldrf/items/nvt with id equal to iop_type is found
			// there, and its scalar, enum, aggregate or float body is added to the current LmType.
			// The matched nvt is returned, or null, and procAggrElement ignores it.
			XmlNode xmlParent = null;
			XmlDocument tempDoc;
			XmlNodeList searchRoot, searchNodeList;
			string iopRef = null;
			XmlAttributeCollection checkAttributes = xParNode.Attributes;
			int attrcount;
			for (attrcount = 0; attrcount < checkAttributes.Count; attrcount++)
			{
				if (MainDialogue.bIsInError) break;
				if (checkAttributes[attrcount].Name == "href")
				{
					iopRef = checkAttributes[attrcount].Value;
					if (iopRef != null)
					{
						string[] hrefs = iopRef.Split('/');
						iopRef = dirname + "\\LON\\";
						for (int j = 0; j < hrefs.Length; j++)
						{
							iopRef += hrefs[j];
							if (j < hrefs.Length - 1)
							{
								iopRef += '\\';
							}
						}
					}
				}
			}
			try
			{
				// Without an href attribute, iopRef stays null and FileStream throws. The catch
				// then shows the reference message and raises the error flag.
				FileStream fs = new FileStream(iopRef, FileMode.Open, FileAccess.Read);
				StreamReader sr = new StreamReader(fs);
				tempDoc = new XmlDocument();
				tempDoc.XmlResolver = null;
				tempDoc.Load(sr);
				sr.Close();
				fs.Close();

				searchRoot = tempDoc.SelectNodes("ldrf/items/nvt");
				for (int i = 0; i < searchRoot.Count; i++)
				{
					checkAttributes = searchRoot[i].Attributes;
					attrcount = checkAttributes.Count;
					if (MainDialogue.bIsInError) break;
					for (int j = 0; j < attrcount; j++)
					{
						if (checkAttributes[j].Name == "id")
						{
							// The loops do not stop at a match, so every nvt with this id adds its
							// body to the current LmType.
							if (checkAttributes[j].Value == iop_type)
							{
								xmlParent = searchRoot[i];
								searchNodeList = xmlParent.SelectNodes("scalar");
								if (searchNodeList.Count > 0)
								{
									XmlNode xmlSubRoot = searchNodeList[0];
									xdLMT.ImportNode(procScalarElement(xmlSubRoot), true);
								}
								else
								{
									searchNodeList = xmlParent.SelectNodes("enum");
									if (searchNodeList.Count > 0)
									{
										XmlNode xmlSubRoot = searchNodeList[0];
										xdLMT.ImportNode(procEnumElement(xmlSubRoot), true);
									}
									else
									{
										searchNodeList = xmlParent.SelectNodes("aggregate");
										if (searchNodeList.Count > 0)
										{
											XmlNode xmlSubRoot = searchNodeList[0];
											xdLMT.ImportNode(procAggrElement(xmlSubRoot, iop_type), true);
										}
										else
										{
											searchNodeList = xmlParent.SelectNodes("float");
											if (searchNodeList.Count > 0)
											{
												XmlNode xmlSubRoot = searchNodeList[0];
												xdLMT.ImportNode(procFloatElement(xmlSubRoot), true);
											}
											else
											{
												string errorString = @"error adding LM type for NV " + iop_type;
												MessageBox.Show(errorString, "Node element not supported", MessageBoxButtons.OK, MessageBoxIcon.Warning);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				string errorString = @"error adding LM elements for aggregate references  " + iop_type;
				MessageBox.Show(errorString, "nvt ref file not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				MainDialogue.bIsInError = true;
			}
			return xmlParent;
		}
		//---------------------
		private static XmlNode procAggrElement(XmlNode xSubNode, string iop_type)
		{
			// This expands an aggregate into element-ids on the current LmType, passing each child
			// of members/member to its helper. A union aggregate also adds a union-id element.
			// When the union is new, it builds an LmUnion with one UnionInterpretation per
			// aggregate member plus a default. Nested plain aggregates recurse with the same
			// iop_type.
			XmlNodeList ListNode, searchList;
			XmlNode xmlSubRoot = null;
			XmlElement unionElement = null, unionUnter = null, valTypeIDTag = null;
			int i;
			int unionUnterCount = 0;
			int attrCnt;
			string unionIndex = null;
			string lastTypeRef = null;
			string unionTypeIndex = null;
			bool TypenameUndefined = false;
			bool ExistUnionReturn = false;
			// A union aggregate is one whose first attribute is cat="union". Its name comes from
			// sLastEnumType, which procEnumElement sets from the enum's ref. So the enum that
			// selects the union must be processed before the union aggregate, or the union is
			// filed under the previous enum's name.
			if (xSubNode.Attributes[0].Name == "cat" && xSubNode.Attributes[0].Value == "union")
			{

				string xPath = "LonMarkUnions/LmUnion";
				searchList = xdLMU.SelectNodes(xPath);
				for (i = 0; i < searchList.Count; i++)
				{
					if (MainDialogue.bIsInError) break;
					XmlAttributeCollection checkAttributes = searchList[i].Attributes;
					{
						attrCnt = checkAttributes.Count;
						for (int j = 0; j < attrCnt; j++)
						{
							if (checkAttributes[j].Name == "id")
							{
								if (checkAttributes[j].Value == sLastEnumType)
								{
									unionTypeIndex = Convert.ToString(i);
									break;
								}
							}
						}
					}
					if (unionTypeIndex != null) break;
				}

				if (unionTypeIndex == null)
				{
					TypenameUndefined = true;
					// New unions take the next gFirstFreeLmUnion. For an existing union, its
					// position in LonMarkUnions is used as the id, which equals its union-id as
					// long as unions are appended in id order.
					unionTypeIndex = Convert.ToString(gFirstFreeLmUnion);
					gFirstFreeLmUnion++;
					xmlSubRoot = xdLMU.DocumentElement;
					unionElement = xdLMU.CreateElement("LmUnion");
					unionElement.SetAttribute("id", sLastEnumType);
					unionElement.SetAttribute("union-id", unionTypeIndex);
					unionUnterCount = 0;
				}
				else
				{
					ExistUnionReturn = true;
				}

				// procUnionElement appends the union-id element to the current LmType for both new
				// and existing unions. When the union already exists, the method returns right
				// after this, so its members are not expanded a second time.
				procUnionElement(unionTypeIndex);
				if (ExistUnionReturn) return null;
			}
			try
			{
				ListNode = xSubNode.SelectNodes("members/member/*");
				for (i = 0; i < ListNode.Count; i++)
				{
					switch (ListNode[i].Name)
					{
						case "bitfield":
							procBitfieldElement(ListNode[i]);
							break;
						case "aggregate":
							if (TypenameUndefined)
							{
								string foundSubStruct = null;
								// Each aggregate member of a new union becomes its own LmType,
								// named "<enum type>(UnionInterpretation n)" with n counted from
								// 0. The names therefore stay unique within one union.
								foundSubStruct = sLastEnumType + @"(UnionInterpretation " + unionUnterCount + ")";
								lastTypeRef = getCreateLmTypeIndex4Union(foundSubStruct, ListNode[i]);
								unionUnter = xdLMU.CreateElement("UnionInterpretation");
								// Interpretation values count aggregate members only, starting at
								// 0. Bitfields, scalars and other members of the union do not
								// advance them.
								unionUnter.SetAttribute("value", Convert.ToString(unionUnterCount));
								valTypeIDTag = xdLMU.CreateElement("type-id");
								valTypeIDTag.InnerText = lastTypeRef;
								unionUnter.AppendChild(valTypeIDTag);
								unionElement.AppendChild(unionUnter);
								if (unionIndex == null)
								{
									// The first interpretation's type is kept so that the closing
									// default UnionInterpretation, which has no value attribute,
									// can point at it.
									unionIndex = lastTypeRef;///<remember 1st occurrence of union
								}
								unionUnterCount++;
							}
							else
							{
								procAggrElement(ListNode[i], iop_type);
							}
							break;
						case "enum":
							procEnumElement(ListNode[i]);
							break;
						case "scalar":
							procScalarElement(ListNode[i]);
							break;
						case "float":
							procFloatElement(ListNode[i]);
							break;
						case "ref":
							procRefElement(ListNode[i], ListNode[i].InnerXml);
							break;
						default:
							break;
					}
				}
				// The LmUnion is attached to LonMarkUnions only after all members are processed.
				// If an exception is thrown earlier, the union id has already been consumed but no
				// LmUnion element exists for it.
				if (TypenameUndefined)
				{
					unionUnter = xdLMU.CreateElement("UnionInterpretation");
					valTypeIDTag = xdLMU.CreateElement("type-id");
					// The default interpretation repeats the first interpretation's type. If the
					// union had no aggregate members, unionIndex is still null, and the default's
					// type-id is empty.
					valTypeIDTag.InnerText = unionIndex;
					unionUnter.AppendChild(valTypeIDTag);
					unionElement.AppendChild(unionUnter);
					xmlSubRoot.AppendChild(unionElement);
				}
			}
			catch (Exception)
			{
				MessageBox.Show("error processing aggregate in Nvt Definition", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			// The returned node is the XML declaration of xdLMT. Callers only pass it to
			// ImportNode and discard the result.
			return xdLMT.FirstChild;
		}
		//--------------------------------------
		private static XmlNode procInheritedElement(XmlNode xSubNode, int iSize)
		{
			// An inherited type maps its byte size to a fixed element: 1 byte to 21, 2 bytes to
			// 20, 4 bytes to 19. Any other size shows a message and falls back to 19.
			XmlElement NewElement;
			string typeindex = "19";
			XmlNode xParentNode;
			int s = iSize;
			//19 signed long
			//20 unsigned long
			//21 unsigned short
			switch (s)
			{
				case 1:
					typeindex = "21";
					break;
				case 2:
					typeindex = "20";
					break;
				case 4:
					typeindex = "19";
					break;
				default:
					// The message has no caption and does not raise the error flag, so generation
					// continues with the default element 19.
					System.Windows.Forms.MessageBox.Show(@"inherited size " + iSize + " not supported");
					break;
			}

			try
			{
				//<element-id>0</element-id>
				NewElement = xdLMT.CreateElement("element-id");
				NewElement.InnerText = typeindex;
				xParentNode = xdLMT.DocumentElement.LastChild;
				xParentNode.AppendChild(NewElement);
			}
			catch (Exception)
			{
				MessageBox.Show("error processing Inherited for LonType", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			return xdLMT.FirstChild;
		}

		//--------------------------------------
		private static XmlNode procUnionElement(string sLmUnionIndex)
		{
			// This finds the LmElement whose union-id text equals sLmUnionIndex, creating it at
			// gFirstFreeLmElement if it is absent, and appends its lme_idx as an element-id to the
			// last LmType. For union 0 it finds element 10 from AddNodeDesc.
			XmlElement NewElement;
			XmlNodeList searchList;
			XmlNode xParentNode;
			string lmUnionIndex = null;
			try
			{
				searchList = xdLME.SelectNodes("LonMarkElements/LmElement/union-id");
				for (int i = 0; i < searchList.Count; i++)
				{
					// The loop does not break, so if several elements carry the same union-id, the
					// last one wins.
					if (searchList[i].InnerText == sLmUnionIndex)
					{
						// lme_idx is assumed to be the element's first attribute, which holds for
						// every element created here.
						lmUnionIndex = searchList[i].ParentNode.Attributes[0].Value;
					}
				}
				if (lmUnionIndex == null)
				{
					xParentNode = xdLME.SelectSingleNode("LonMarkElements");
					// A new union link element consumes one lme_idx, just like scalar and enum
					// elements, so gFirstFreeLmElement stays in step with the elements in the
					// document.
					lmUnionIndex = Convert.ToString(gFirstFreeLmElement);
					NewElement = xdLME.CreateElement("LmElement");
					NewElement.SetAttribute("lme_idx", lmUnionIndex);
					XmlElement tmpChildLm = xdLME.CreateElement("union-id");
					tmpChildLm.InnerText = sLmUnionIndex;
					NewElement.AppendChild(tmpChildLm);
					xParentNode.AppendChild(NewElement);
					gFirstFreeLmElement++;
				}
				NewElement = xdLMT.CreateElement("element-id");
				NewElement.InnerText = lmUnionIndex;
				xParentNode = xdLMT.DocumentElement.LastChild;
				xParentNode.AppendChild(NewElement);
			}
			catch (Exception)
			{
				MessageBox.Show("error processing union link for LonType", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			return xdLMT.FirstChild;
		}
		#endregion
		//--------------------------------------
		private static XmlNode procFloatElement(XmlNode xSubNode)
		{
			// This finds or creates a scalar LmElement whose nc-type is "float" or "double float",
			// with all scaling values 0, and appends its element-id to the last LmType. The kind
			// is read from the first child's text, so "double float" must appear in that first
			// child.
			string lmScalarIndex = null;
			string xNc_type = @"float";
			int iS = 0;
			int iA = 0;
			int iB = 0;
			int iSize = -1;
			XmlNode n_xSubNode, n_xSearchNode, rootSubSubChild;
			XmlNodeList xSearchList;
			bool bLmElementFound = false;

			try
			{
				// A node with no children throws here, and the catch leaves the index null for the
				// element-id appended at the end.
				if (xSubNode.FirstChild.InnerText == "double float")
				{
					xNc_type = @"double float";
				}
				n_xSubNode = xSubNode.SelectSingleNode("array-size");
				if (n_xSubNode != null)
				{
					iSize = Convert.ToInt32(n_xSubNode.InnerXml);
				}

				xSearchList = xdLME.SelectNodes("LonMarkElements/LmElement/scalar");
				for (int i = 0; i < xSearchList.Count; i++)
				{
					n_xSearchNode = xSearchList[i].SelectSingleNode("nc-type");
					if (n_xSearchNode.InnerXml == xNc_type)
					{
						n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/a");
						// iS, iA and iB stay 0, so a float matches only elements with a=0, b=0 and
						// c=0. The fixed scalar elements all have a of 1 or more, so a float never
						// reuses them.
						if (Convert.ToInt32(n_xSearchNode.InnerXml) == iS)
						{
							n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/b");
							if (Convert.ToInt32(n_xSearchNode.InnerXml) == iA)
							{
								n_xSearchNode = xSearchList[i].SelectSingleNode("scaling/c");
								if (Convert.ToInt32(n_xSearchNode.InnerXml) == iB)
								{
									n_xSearchNode = xSearchList[i].SelectSingleNode("array-size");
									// Unlike the scalar search, this requires an array-size on the
									// existing element. A float without an array (-1) therefore
									// never matches, and a new element is created each time.
									if (n_xSearchNode != null && Convert.ToInt32(n_xSearchNode.InnerXml) == iSize)
									{
										bLmElementFound = true;
										{
											XmlAttributeCollection xAC = xSearchList[i].ParentNode.Attributes;
											for (int j = 0; j < xAC.Count; j++)
											{
												if (MainDialogue.bIsInError) break;
												if (xAC[j].Name == "lme_idx")
												{
													lmScalarIndex = xAC[j].Value;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// A new float element is built the same way as a new scalar element in
				// procScalarElement: scaling first, then an optional array-size.
				if (!bLmElementFound)
				{
					try
					{
						XmlNode xNodeRoot = xdLME.SelectSingleNode("LonMarkElements");
						lmScalarIndex = Convert.ToString(gFirstFreeLmElement);
						XmlElement rootChild = xdLME.CreateElement("LmElement");
						rootChild.SetAttribute("lme_idx", lmScalarIndex);
						XmlElement rootSubChild = xdLME.CreateElement("scalar");
						XmlElement rootSubSubChild1 = xdLME.CreateElement("nc-type");
						rootSubSubChild1.InnerText = xNc_type;
						rootSubSubChild = null;
						if (iSize >= 0)
						{
							rootSubSubChild = xdLME.CreateElement("array-size");
							rootSubSubChild.InnerText = Convert.ToString(iSize);
						}
						XmlElement rootSubSubChild2 = xdLME.CreateElement("scaling");
						XmlElement rootSubSubChild3 = xdLME.CreateElement("a");
						rootSubSubChild3.InnerText = Convert.ToString(iS);
						XmlElement rootSubSubChild4 = xdLME.CreateElement("b");
						rootSubSubChild4.InnerText = Convert.ToString(iA);
						XmlElement rootSubSubChild5 = xdLME.CreateElement("c");
						rootSubSubChild5.InnerText = Convert.ToString(iB);
						rootSubSubChild2.AppendChild(rootSubSubChild3);
						rootSubSubChild2.AppendChild(rootSubSubChild4);
						rootSubSubChild2.AppendChild(rootSubSubChild5);
						rootSubChild.AppendChild(rootSubSubChild1);
						rootSubChild.AppendChild(rootSubSubChild2);
						if (iSize >= 0)
						{
							rootSubChild.AppendChild(rootSubSubChild);
						}
						rootChild.AppendChild(rootSubChild);
						xNodeRoot.AppendChild(rootChild);
						gFirstFreeLmElement++;
					}
					catch (Exception)
					{
						MessageBox.Show("error processing float for LonType", "XML-Syntax Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning
							);
						MainDialogue.bIsInError = true;
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("error processing float in Nvt Definition", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			XmlElement NewElement_1 = xdLMT.CreateElement("element-id");
			NewElement_1.InnerText = lmScalarIndex;
			XmlNode xParentNode = xdLMT.DocumentElement.LastChild;
			xParentNode.AppendChild(NewElement_1);
			return xdLMT.LastChild;
		}
		//--------------------------------------
		private static XmlNode procChangeableElement()
		{
			// This appends element-id 19, the fixed s32_type element from AddNodeDesc, to the
			// LmType just created for a changeable NV.
			XmlElement NewElement;
			string typeindex = "19";
			try
			{
				//<element-id>19</element-id>
				NewElement = xdLMT.CreateElement("element-id");
				NewElement.InnerText = typeindex;
				XmlNode xParentNode = xdLMT.DocumentElement.LastChild;
				xParentNode.AppendChild(NewElement);
			}
			catch (Exception)
			{
				MessageBox.Show("error processing float for LonType", "XML-Syntax Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
				MainDialogue.bIsInError = true;
			}
			return xdLMT.FirstChild;
		}
		//-------------------------
		private static bool bMapIt(int iIlSel)
		{
			// This returns true for seven image indices taken from MainDialogue.eISel. A member
			// shown with any other image gets no symbol and no mapping.
			bool bRet = false;
			if (iIlSel == Convert.ToInt32(MainDialogue.eISel.eProfSel) ||
				iIlSel == Convert.ToInt32(MainDialogue.eISel.eNvSel) ||
				iIlSel == Convert.ToInt32(MainDialogue.eISel.eNviSel) ||
				iIlSel == Convert.ToInt32(MainDialogue.eISel.eNvoSel) ||
				iIlSel == Convert.ToInt32(MainDialogue.eISel.eCfgSel) ||
				iIlSel == Convert.ToInt32(MainDialogue.eISel.eFlagSel) ||
				iIlSel == Convert.ToInt32(MainDialogue.eISel.eRegSel))
			{
				bRet = true;
			}
			return bRet;
		}
		
		//-------------------------
		private static string sChkMapable(string sIn)
		{
			// This cuts the text to 80 characters, splits off a ';' comment part, checks the name
			// with Sasm52.PcdIsSymbolValid, applies the adjustment for the returned code, and then
			// re-attaches the comment. The cut happens before the split, so the comment counts
			// toward the 80 characters. A ';' at position 0 is not treated as a comment, and the
			// whole text is checked.
			string sRet=null;
			if(sIn.Length>80)
			{
				sIn=sIn.Remove(80);
			}
			int iComment=sIn.IndexOf(';');
			string sComment=null;
			if(iComment>0)
			{
				sComment=sIn.Substring(iComment);
				sIn=sIn.Remove(iComment).Trim();
			}
										
			// The name is trimmed only when a comment part was removed. A name without ';' is
			// checked with any surrounding spaces it has.
			int iSybmbolChkRes= ElveRo.PG5.Build.Sasm52.PcdIsSymbolValid(sIn,false);
			if(iSybmbolChkRes==0)
			{
				sRet=sIn;
			}
			else
			{
				// Each check result has its own fix-up. Code 1 prefixes "_", codes 3 and 5 append
				// "_", code 4 cuts the name to 40 characters, and code 2 replaces every
				// non-alphanumeric character with "_". Example for code 2: "Temp-1 A" becomes
				// "Temp_1_A".
				switch(iSybmbolChkRes)
				{
					case 1:
						sRet="_" + sIn;
						break;
					case 3:
						sRet=sIn + "_";
						break;
					case 5:
						sRet=sIn + "_";
						break;
					case 4:
						// This assumes the name has more than 40 characters. A shorter name would
						// make Remove throw.
						sRet=sIn.Remove(40);
						break;
					case 2:
						System.Text.StringBuilder sbBuf= new System.Text.StringBuilder();
						for (int i=0; i< sIn.Length; i++)
						{
							if (!char.IsLetterOrDigit(sIn[i]))
							{
								sbBuf.Append('_');
							}
							else
							{
								sbBuf.Append(sIn[i]);
							}
						}
						sRet=sbBuf.ToString();
						break;	

					default:
						// Any other nonzero code returns the name unchanged.
						sRet=sIn;
						break;
				}
			}

			if(sComment!=null)
			{
				sRet+=sComment;
			}
			return sRet;
		}
	}
}

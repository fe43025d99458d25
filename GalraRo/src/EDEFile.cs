/*
 * Writes and reads Engineering-Data-Exchange CSV files for the devices and objects held by a
 * PCD3Config. Export walks the server devices and their objects and turns each property list into
 * one semicolon-separated row through BuildLine and FillLineFromProps. It writes four files into
 * the project's doc folder: the data table, the object type codes, the unit texts and the state
 * texts gathered while the rows were built. Import parses an EDE table with a small state machine
 * (layout version, mandatory flags, column names, then data rows) and sorts the rows into
 * client-device rows and object rows by their object-type code. It then creates or updates devices
 * and objects, falling back to preset templates or defaults. Both directions share the code lists
 * loaded in the constructor and the column tables StdFields, StdFields2_2 and StdAccess, which
 * must keep the same length and order.
 */
using System;

namespace GalraRo
{
	internal class EDEFile
	{
		/// <summary>
		/// Header keys are written by name through ToString, so renaming a member changes the key
		/// text in exported files and, for VERSION_OF_LAYOUT, the text Import searches for.
		/// </summary>
		protected enum HeaderKeys
		{
			PROJECT_NAME,
			VERSION_OF_REFERENCEFILE,
			TIMESTAMP_OF_LAST_CHANGE,
			AUTHOR_OF_LAST_CHANGE,
			VERSION_OF_LAYOUT,
			LIMITED_RESOURCES
		}

		/// <summary>
		/// The member names are written verbatim as the first column row on export and compared
		/// case-insensitively on import, so they must stay "mandatory" and "optional".
		/// </summary>
		protected enum FieldState
		{
			mandatory,
			optional
		}

		/// <summary>
		/// Column names of the EDE table in file order; each entry's index is the field position
		/// that BuildLine, FillLineFromProps and GetKeyPos use, parallel to StdAccess.
		/// </summary>
		protected static string[ ] StdFields = new string [ ]{
            "keyname"                             //  0
            , "device-object-instance"            //  1
            , "object-name"                       //  2
            , "object-type"                       //  3
            , "object-instance"                   //  4
            , "description"                       //  5
            , "present-value-default"             //  6
            , "min-present-value"                 //  7
            , "max-present-value"                 //  8
            , "commandable"                       //  9
            , "supports COV"                      //  10
            , "hi-limit"                          //  11
            , "low-limit"                         //  12
            , "state-text-reference"              //  13
            , "unit-code"                         //  14
            , "vendor-specific-address"           //  15
        };

		/// <summary>
		/// Same layout as StdFields except index 9, which reads "settable" instead of
		/// "commandable"; chosen on export and import when version and subversion are both at least
		/// 2.
		/// </summary>
		protected static string[ ] StdFields2_2 = new string [ ]{ 
            "keyname"                             //  0
            , "device-object-instance"            //  1
            , "object-name"                       //  2
            , "object-type"                       //  3
            , "object-instance"                   //  4
            , "description"                       //  5
            , "present-value-default"             //  6
            , "min-present-value"                 //  7
            , "max-present-value"                 //  8
            , "settable"                          //  9
            , "supports COV"                      //  10
            , "hi-limit"                          //  11
            , "low-limit"                         //  12
            , "state-text-reference"              //  13
            , "unit-code"                         //  14
            , "vendor-specific-address"           //  15
        };


		/// <summary>
		/// Mandatory flag per column, parallel to StdFields: the first five columns (keyname
		/// through object-instance) are mandatory, the remaining eleven optional. Its length also
		/// fixes the number of fields in every built row.
		/// </summary>
		protected FieldState[ ] StdAccess = new FieldState [ ]{
            FieldState.mandatory
            , FieldState.mandatory
            , FieldState.mandatory
            , FieldState.mandatory
            , FieldState.mandatory
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
            , FieldState.optional
        };

		/// <summary>
		/// Object-type choices loaded once from the XML config; each entry pairs a shortcut
		/// (sDispVal) with the code written to the file (sWriteVal).
		/// </summary>
		protected System.Collections.ArrayList objectIds;
		/// <summary>
		/// Unit choices from the same XML file, written out as the unit text reference file.
		/// </summary>
		protected System.Collections.ArrayList unitCodes;

		protected PCD3Config pcd3Config;
		/// <summary>
		/// Only the first character is used for splitting and padding, so the separator must stay a
		/// single character.
		/// </summary>
		protected string EDESep = ";";

		/// <summary>
		/// Both lookup lists are read from the config's XML file with the "*" selector, so the
		/// config must have its XML path set before an EDEFile is created.
		/// </summary>
		internal EDEFile(PCD3Config config)
		{
			pcd3Config = config;
			objectIds = pcd3Config.ReadValueListXML(pcd3Config.sXmlConfigFile, "*", "ObjectType");
			unitCodes = pcd3Config.ReadValueListXML(pcd3Config.sXmlConfigFile, "*", "Units");
		}

		/// <summary>
		/// Pads a line with trailing separators until it has t fields, so every line of a file has
		/// the same field count. Example: "a;b" with t = 4 splits into 2 parts and gains 2
		/// separators, giving "a;b;;". A line already holding t or more fields is returned
		/// unchanged.
		/// </summary>
		private string FillWithSeps( string str, int t )
		{
			string res = str;
			var slist = str.Split(this.EDESep[0]);

			if ( slist != null )
			{
				int l = slist.Length;
				for ( ; l < t; l++ )
				{
					res += this.EDESep;
				}
			}

			return res;
		}

		/// <summary>
		/// Maps a column or property field name to its StdFields index, ignoring case and accepting
		/// "obj." for "object", so "Obj.-Instance" yields 4. The two separate state-text fields
		/// return -2 and -3 so callers can tell them from unknown names, which return -1. Only
		/// StdFields is searched.
		/// </summary>
		private int GetKeyPos( string txt )
		{
			if ( txt == "state-text-inactive" )
				return -2;
			else if ( txt == "state-text-active" )
				return -3;

			for ( int i = 0; i < this.StdAccess.Length; i++ )
			{
				if ( string.Compare( txt, EDEFile.StdFields[i], true ) == 0
					|| string.Compare( txt.Replace("obj.", "object"), EDEFile.StdFields[i], true ) == 0)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Translates an object-type shortcut to its code by exact, case-sensitive match; returns
		/// an empty string when the shortcut is not listed.
		/// </summary>
		private string GetObjectId( string shortcut )
		{
			foreach ( PCD3Config.ChoiceValueType obj in objectIds )
			{
				if (string.Compare(obj.sDispVal, shortcut) == 0) return obj.sWriteVal;
			}

			return "";
		}

		/// <summary>
		/// Reverse of GetObjectId, code to shortcut, with an empty string when nothing matches;
		/// Import uses that empty result to report unknown object types.
		/// </summary>
		private string GetObjectShortcut( string id )
		{
			foreach ( PCD3Config.ChoiceValueType obj in objectIds )
			{
				if (string.Compare(obj.sWriteVal, id) == 0) return obj.sDispVal;
			}

			return "";
		}

		/// <summary>
		/// Translates a unit shortcut to its code the same way, empty string when not found.
		/// </summary>
		private string GetUnitCode( string shortcut )
		{
			foreach ( PCD3Config.ChoiceValueType obj in unitCodes )
			{
				if (string.Compare(obj.sDispVal, shortcut) == 0) return obj.sWriteVal;
			}

			return "";
		}

		/// <summary>
		/// Builds one data row with one field per StdAccess entry, joined by the separator. Fields
		/// 0 to 5 come from the arguments (field 3 as the type code looked up from the shortcut),
		/// field 9 is set here, and the rest come from the property list. State texts found are
		/// appended to the shared stateTexts list, whose position decides the reference number
		/// written in the row.
		/// </summary>
		private string BuildLine( string keyname
								, string devID
								, string name
								, string shortcut
								, string Id
								, string description
								, System.Collections.ArrayList propList
								, System.Collections.ArrayList stateTexts
								, bool bCommandable )
		{
			string[] fields = new string [ this.StdAccess.Length ];
			// Every field starts empty so unset optional columns give empty cells rather than
			// null.
			for ( int i = 0; i < fields.Length; i++ ) fields[i] = "";

			fields[0] = keyname;
			fields[1] = devID;
			fields[2] = name;
			fields[3] = this.GetObjectId(shortcut);
			fields[4] = Id;
			fields[5] = description;

			// The commandable/settable cell is "Y" only when the caller passed true and the
			// shortcut is not the default server device's; device rows pass false and get "N".
			// FillLineFromProps leaves index 9 alone, so this value survives.
			if ( shortcut != pcd3Config.DefaultServerDevice.sShortcut && bCommandable )
			{
				fields[9] = "Y";
			}
			else
			{
				fields[9] = "N";
			}

			this.FillLineFromProps(fields, propList, stateTexts, shortcut);

			string res = "";
			foreach ( string fld in fields )
			{
				res += fld + this.EDESep;
			}

			// Drops the trailing separator added by the loop; the field array is never empty, so
			// there is always one to remove.
			res = res.Substring( 0, res.Length - 1 );

			return res;
		}

		/// <summary>
		/// Copies property values into their columns of strPosts. A property is used only when
		/// GetKeyPos knows its field, its value is neither "---" nor empty, and it is neither a
		/// symbol nor an address. State-text lists are added to stateTexts and the cell receives
		/// that list's index plus 3.
		/// </summary>
		private void FillLineFromProps( string[] strPosts,
										System.Collections.ArrayList propList, 
										System.Collections.ArrayList stateTexts,
										string shortcut )
		{
			char[] cs = new char[]{ this.EDESep[0] };
			string inactTxt = "";
			string actTxt = "";
			foreach ( PCD3Property prop in propList )
			{
				int pos = this.GetKeyPos( prop.edeField );
				if ( pos != -1
					&& prop.oValue.ToString() != "---"
					&& prop.oValue.ToString() != ""
					&& !prop.IsSymbol
					&& !prop.IsAddress )
				{
					switch ( prop.edeField )
					{
					// A reference value such as ("Off","On") is stripped of its parentheses, its
					// commas become separators, it is split and the quotes removed, giving the
					// list [Off, On]. If stateTexts was empty before, IndexOf returns 0 and the
					// cell becomes "3".
					case "state-text-reference":
						string vals = prop.oValue.ToString();
						char[] scs = new char[]{ '(', ')' };
						vals = vals.Trim(scs);
						vals = vals.Replace(",", this.EDESep);
						var alist = vals.Split(cs);
						if ( alist != null )
						{
							System.Collections.ArrayList trlst = new System.Collections.ArrayList();
							foreach ( string s in alist )
							{
								string damned = s;
								trlst.Add(damned.Replace( "\"", "" ));
							}
							stateTexts.Add(trlst);
							// ArrayList compares these lists by reference, so IndexOf finds the
							// list just added and equal texts on different rows get separate
							// reference numbers.
							strPosts[pos] = System.Convert.ToString(stateTexts.IndexOf(trlst) + 3);
						}
						break;
						
					// The inactive and active texts are only remembered here; they are combined
					// into one list after all properties are seen.
					case "state-text-inactive":
						inactTxt = prop.oValue.ToString();
						break;

					case "state-text-active":
						actTxt = prop.oValue.ToString();
						break;

					case "description":
						strPosts[pos] = prop.oValue.ToString();
						break;

					// Numeric and choice-valued fields go through GetValueFromProp so choices
					// become codes and reals use a dot as decimal separator.
					case "unit-code":
					case "supports COV":
					case "vendor-specific-address":
					case "present-value-default":
					case "min-present-value":
					case "max-present-value":
					case "hi-limit":
					case "low-limit":
						strPosts[pos] = this.GetValueFromProp(prop, shortcut);
						break;

					// Other known fields, including index 9 and the identity columns, keep what
					// BuildLine put there.
					default:
						break;
					}
				}
			}

			// Builds a two-state list when either separate text is present. Example: inactive
			// "Stop" and active "Run" give [Stop, Run]; active "Run" alone gives [0, Run], the "0"
			// keeping the active text second. This runs after the property loop, so it replaces
			// any reference set from a state-text-reference property on the same row.
			System.Collections.ArrayList statetexts = new System.Collections.ArrayList();
			if ( inactTxt != "" ) statetexts.Add( inactTxt );
			if ( actTxt != "" )
			{
				if ( statetexts.Count == 0 )
					statetexts.Add( "0" );
				statetexts.Add( actTxt );
			}
			if ( statetexts.Count > 0 )
			{
				stateTexts.Add(statetexts);
				strPosts[GetKeyPos("state-text-reference")] = System.Convert.ToString(stateTexts.IndexOf(statetexts) + 3);
			}
		}

		/// <summary>
		/// Returns the property value as file text. For CHOICE_XML the displayed value is replaced
		/// by its write value from the XML list named by sXmlList, or by the property name when
		/// that is empty, read for the row's shortcut; an unmatched value stays as displayed. For
		/// REAL and UREAL the system decimal separator becomes a dot, so "21,5" turns into "21.5"
		/// where the separator is a comma.
		/// </summary>
		private string GetValueFromProp( PCD3Property prop, string shortcut )
		{
			string val = prop.oValue.ToString();
			if ( prop.ValueType(true) == EnumFormat.CHOICE_XML )
			{
				string xmlLstKey = prop.sXmlList;
				if ( xmlLstKey.Equals("") ) xmlLstKey = prop.sName;
				System.Collections.ArrayList choices = pcd3Config.ReadValueListXML( pcd3Config.sXmlConfigFile, shortcut, xmlLstKey );
				foreach ( PCD3Config.ChoiceValueType obj in choices )
				{
					if ( obj.sDispVal == val )
					{
						val = obj.sWriteVal;
						break;
					}
				}
			}
			else if ( prop.ValueType(true) == EnumFormat.REAL || prop.ValueType(true) == EnumFormat.UREAL )
			{
				val = val.Replace(SystemTools.decimalSep, ".");
			}

			return val;
		}

		/// <summary>
		/// Writes the four EDE files and returns false when there is no configuration or a file
		/// cannot be opened. Files are written in order (data table, object types, unit texts,
		/// state texts); an IO error shows a message and stops, leaving the files already written
		/// in place. The state-text file comes last because its content is collected while the data
		/// rows are built.
		/// </summary>
		internal bool Export(System.Windows.Forms.IWin32Window owner, int nVersion, int nSubVersion)
		{
			bool bOk = true;

			if ( this.pcd3Config == null ) return false;

			string s = pcd3Config.FileName;
			// Base name of the configuration file without extension, the prefix of every output
			// file name.
			s = s.Substring( 0, s.LastIndexOf( "." ) );

			char[] cs = {'\\'};
			char[] an_csp = { this.EDESep[0] };
			string[] slist = StdFields;

			string sSubVersion = nVersion.ToString();

			bool bSub2_2 = false;
			// When version and subversion are both at least 2 the suffix is
			// "<version>_<subversion>", e.g. "2_2", and the "settable" column set is used;
			// otherwise only the major number is used, e.g. "1", with StdFields.
			if ( nVersion >= 2
				&& nSubVersion >= 2 )
			{
				slist = StdFields2_2;
				sSubVersion = $"{nVersion}_{nSubVersion}";
				bSub2_2 = true;
			}

			// Output folder is PrjPath\PrjName\doc, with trailing backslashes removed from PrjPath
			// first so they are not doubled.
			string sPath = pcd3Config.PrjPath.TrimEnd(cs) + "\\" + pcd3Config.PrjName + "\\doc";

			// when path starts with only one '\' , .NET adds the drive letter at the beginning
			if (sPath.StartsWith(@"\")) sPath = "." + sPath;

			try
			{
				// Folder creation failures are ignored here; opening the first file then fails
				// instead and is reported there.
				System.IO.Directory.CreateDirectory( sPath );
			}
			catch ( System.Exception ex )
			{
				string sx = ex.Message;
			}

			sPath = sPath + "\\" + s + "_V";

            // Example: configuration "plant.cfg" exported as 2.2 gives ...\doc\plant_V2_2_EDE.csv,
            // and the three companion files share the "plant_V2_2_" prefix.
            string EDEFileName = string.Format("{0}{1}_EDE.csv", sPath, sSubVersion);
            string objTypesFileName = string.Format("{0}{1}_Object-Types.csv", sPath, sSubVersion);
            string unitTextFileName = string.Format("{0}{1}_Unit-Texts.csv", sPath,sSubVersion);
            string stateTextFileName = string.Format("{0}{1}_State-Texts.csv", sPath, sSubVersion);

			// Collects every state-text list produced while building rows; a list's index plus 3
			// is its reference number in both the EDE and the state-text file.
			System.Collections.ArrayList stateTexts = new System.Collections.ArrayList();

			try
			{
				// All files use Windows code page 1252 and overwrite existing files; Import reads
				// with the same encoding.
				using ( System.IO.StreamWriter sw = new System.IO.StreamWriter( EDEFileName, false, System.Text.Encoding.GetEncoding(1252) ) )
				{
					string st;

					st = "";

					// Header lines are padded to the full column count so every line of the table
					// has the same number of fields.
					sw.WriteLine(this.FillWithSeps( "#Engineering-Data-Exchange", slist.Length ));
					sw.WriteLine(this.FillWithSeps( HeaderKeys.PROJECT_NAME.ToString() + this.EDESep + pcd3Config.PrjName + '\\' + pcd3Config.FileName, slist.Length ));
					sw.WriteLine(this.FillWithSeps( HeaderKeys.TIMESTAMP_OF_LAST_CHANGE.ToString() + this.EDESep + System.DateTime.Now.ToString(), slist.Length ));
					sw.WriteLine(this.FillWithSeps( HeaderKeys.AUTHOR_OF_LAST_CHANGE + this.EDESep + "Contoso-BACnetConfigurator Rel." + sVerInfo.cVersion, slist.Length ));
					// The layout version is written with a dot, "2_2" becoming "2.2"; Import reads
					// the major digit and the subversion from this line.
					sw.WriteLine(this.FillWithSeps($"{HeaderKeys.VERSION_OF_LAYOUT}{this.EDESep}{sSubVersion.Replace('_', '.')}", slist.Length));

					// First column row, "#mandatory;...;optional" from StdAccess; Import
					// recognises it by its "#mandatory" prefix.
					st = "#";
					foreach ( FieldState field in this.StdAccess )
					{
						st = st + field.ToString() + this.EDESep;
					}
					st = st.TrimEnd( an_csp );
					sw.WriteLine(this.FillWithSeps( st, slist.Length ));

					// Second column row, "# keyname;..." with this version's field names; Import
					// finds it as "#keyname" after removing spaces.
					st = "# ";
					foreach ( string s2 in slist )
					{
						string as2 = s2;
						st = st + as2.ToString() + this.EDESep;
					}
					st = st.TrimEnd( an_csp );
					sw.WriteLine(this.FillWithSeps( st, EDEFile.StdFields.Length ));

					// Only server devices are exported: one row for the device itself, then one
					// row per object.
					foreach ( PCD3Device dev in pcd3Config.DeviceList )
					{
						if ( dev.IsServer() )
						{
							string strID  = System.Convert.ToString(dev.nID);

							string devName = dev.sName;
							if ( !dev.IsServer() && devName == "" )
							{
								devName = "Client_" + strID;
							}

							// Device row: keyname and object-name are both the device name,
							// device-object-instance and object-instance are both the device id,
							// and the row is never commandable.
							st = this.BuildLine( devName, strID, devName, dev.sShortcut, strID, dev._clDevDescription, dev.PropList, stateTexts, false );

	                        sw.WriteLine(this.FillWithSeps(st, EDEFile.StdFields.Length));

							foreach ( PCD3Object obj in dev.ObjList )
							{
	                            // Object rows are commandable when the object is settable in a
	                            // 2.2-or-later layout, belongs to the "Commandable" group, or has
	                            // a type ending in "Output" in any case. The same row is built
	                            // twice, once from the object's own properties and once from its
	                            // global properties.
	                            st = this.BuildLine(devName + "." + obj.sName, strID, obj.sName, obj.sShortcut, System.Convert.ToString(obj.nID), "", obj.PropList, stateTexts, (obj.IsSettable && bSub2_2)||obj.IsOfGroup("Commandable")||obj.sType.EndsWith("Output",StringComparison.InvariantCultureIgnoreCase));
	                            string st2 = this.BuildLine(devName + "." + obj.sName, strID, obj.sName, obj.sShortcut, System.Convert.ToString(obj.nID), "", obj.GblPropList, stateTexts, (obj.IsSettable && bSub2_2)||obj.IsOfGroup("Commandable")||obj.sType.EndsWith("Output",StringComparison.InvariantCultureIgnoreCase));
								// Merges the two rows cell by cell: an empty cell in the object's
								// row takes the global row's value. Example: if only the global
								// list sets unit-code to 62, the merged row carries 62; a cell
								// filled in both keeps the object's own value.
								if ( st2.Trim( an_csp ) != "" )
								{
									string[] l1 = st.Split(an_csp);
									string[] l2 = st2.Split(an_csp);
									if ( l1 != null  && l2 != null )
									{
										st = "";
										for ( int j = 0; j < l1.Length; j++ )
										{
											if ( l1[j] == "" && l2[j] != "" )
											{
												l1[j] = l2[j];
											}
											st = st + l1[j] + this.EDESep;
										}
										st = st.TrimEnd(an_csp);
									}

								}
	                            sw.WriteLine(this.FillWithSeps(st, EDEFile.StdFields.Length));
							}
						}
					}
				}
			}
			catch ( System.IO.IOException )
			{
				// The message names the file that could not be opened; export stops at this file.
				string msg = string.Format( GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE, EDEFileName );
				msg += GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE_NO_EXPORT;
				System.Windows.Forms.MessageBox.Show( owner, msg
					, GalraRo.Strings.PcdStrings.ERR_IO_HEAD
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Stop );

				return false;
			}

			try
			{
				// Type codes here come from the "ObjectNames" list, not the ObjectType list used
				// for data rows, and are written as code;name pairs padded to four columns.
				System.Collections.ArrayList objTypeCodes = pcd3Config.ReadValueListXML( pcd3Config.sXmlConfigFile, "*", "ObjectNames" );

				using ( System.IO.StreamWriter sw = new System.IO.StreamWriter( objTypesFileName, false, System.Text.Encoding.GetEncoding(1252) ) )
				{
					sw.WriteLine(this.FillWithSeps( "#Encoding of BACnet Object Types", 4 ));
					sw.WriteLine(this.FillWithSeps( "#Code" + this.EDESep + "Object Type", 4 ));

					foreach ( Object obj in objTypeCodes )
					{
						PCD3Config.ChoiceValueType chval = (PCD3Config.ChoiceValueType)obj;
						sw.WriteLine(this.FillWithSeps( chval.sWriteVal + this.EDESep + chval.sDispVal, 4 ));
					}
				}
			}
			catch ( System.IO.IOException )
			{
				string msg = string.Format( GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE, objTypesFileName );
				msg += GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE_NO_EXPORT;
				System.Windows.Forms.MessageBox.Show( owner, msg
					, GalraRo.Strings.PcdStrings.ERR_IO_HEAD
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Stop );

				return false;
			}

			try
			{
				using ( System.IO.StreamWriter sw = new System.IO.StreamWriter( unitTextFileName, false, System.Text.Encoding.GetEncoding(1252) ) )
				{
					// Unit texts reuse the list loaded in the constructor, written as code;text in
					// two columns.
					sw.WriteLine(this.FillWithSeps( "# Unit Texts Reference", 2 ));
					foreach ( Object obj in this.unitCodes )
					{
						PCD3Config.ChoiceValueType chval = (PCD3Config.ChoiceValueType)obj;
						sw.WriteLine(this.FillWithSeps( chval.sWriteVal + this.EDESep + chval.sDispVal, 2 ));
					}
				}
			}
			catch ( System.IO.IOException )
			{
				string msg = string.Format( GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE, unitTextFileName );
				msg += GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE_NO_EXPORT;
				System.Windows.Forms.MessageBox.Show( owner, msg
					, GalraRo.Strings.PcdStrings.ERR_IO_HEAD
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Stop );

				return false;
			}

			try
			{
				using ( System.IO.StreamWriter sw = new System.IO.StreamWriter( stateTextFileName, false, System.Text.Encoding.GetEncoding(1252) ) )
				{
					string st;
					int col = 0;

					// Column count is the length of the longest state list, plus one for the
					// reference number column in layouts above version 1.
					foreach ( Object obj in stateTexts )
					{
						System.Collections.ArrayList lst = (System.Collections.ArrayList)obj;
						if ( lst.Count > col )
							col = lst.Count;
					}

					if ( nVersion > 1 )
						col++;

					sw.WriteLine(this.FillWithSeps( "#State Text Reference", col ));

					st = "#";
					if ( nVersion > 1 )
						st = st + "Reference Number" + this.EDESep;

					for ( int j = 0; j < col; j++ )
					{
						st = st + "State " + System.Convert.ToString(j + 1) + this.EDESep;
					}

					// Removes the trailing separator from the header; each row below is trimmed
					// the same way.
					st = st.Substring( 0, st.Length - 1 );

					sw.WriteLine(this.FillWithSeps( st, col ));

					foreach ( Object obj in stateTexts )
					{
						System.Collections.ArrayList lst = (System.Collections.ArrayList)obj;
						st = "";
						// The reference number is recomputed as index plus 3, matching the value
						// written into the state-text-reference cells of the EDE file.
						if ( nVersion > 1 )
							st = st + System.Convert.ToString(stateTexts.IndexOf(lst) + 3) + this.EDESep;

						foreach ( Object o in lst )
						{
							string damned = (string)o;
							st = st + damned + this.EDESep;
						}

						st = st.Substring( 0, st.Length - 1 );

						sw.WriteLine(this.FillWithSeps( st, col ));
					}
				}
			}
			catch ( System.IO.IOException )
			{
				string msg = string.Format( GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE, stateTextFileName );
				msg += GalraRo.Strings.PcdStrings.ERR_FILE_IN_USE_NO_EXPORT;
				System.Windows.Forms.MessageBox.Show( owner, msg
					, GalraRo.Strings.PcdStrings.ERR_IO_HEAD
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Stop );

				return false;
			}

			return bOk;
		}

		/// <summary>
		/// Import parser states in the order they normally occur: layout version line,
		/// mandatory/optional row, column name row, then data rows.
		/// </summary>
		private enum ImpStep
		{
			version,
			mand,
			col,
			obj
		}

		/// <summary>
		/// Per-column data for the file being imported. It is a struct, so Import must store each
		/// modified copy back into the columns list.
		/// </summary>
		private struct EColumn
		{
			internal bool bMandatory;
			internal string sName;
        }

        /// <summary>
        /// Finds a column by name ignoring case and returns its index, or -1 when absent.
        /// </summary>
        private int FindColIdx(System.Collections.ArrayList arr, string name)
        {
	        for (int t = 0; t < arr.Count; t++)
	        {
		        if (arr[t] is EColumn col)
		        {
			        if ( string.Compare(col.sName, name,StringComparison.OrdinalIgnoreCase) == 0 )
			        {
				        return t; 
			        }
		        }
	        }

	        return -1;
        }
        
        /// <summary>
        /// Walks the properties and locates each one's column in the imported row; the two separate
        /// state-text properties are looked up under the state-text-reference column, and only
        /// non-empty cells reach the switch.
        /// </summary>
        private void ValueProps(System.Collections.ArrayList columns, System.Collections.ArrayList properties, System.Collections.ArrayList states, int nVersion, int nSubversion, string[] sSvr, string shortcut)
        {
            string val;

            foreach ( PCD3Property prop in properties )
            {
                int pos = FindColIdx( columns, prop.edeField );
                if ( prop.edeField == "state-text-inactive" || prop.edeField == "state-text-active" )
                {
                    pos = FindColIdx( columns, "state-text-reference" );
                }
                if ( pos > -1 )
                {
                    val = sSvr[pos].Trim();
                    if ( val != "" )
                    {
                        switch ( prop.edeField )
						{
							case "state-text-inactive":
								break;

							default:
								break;
						}
                    }
                }
            }
        }

        /// <summary>
        /// Reads an EDE table and adds the client devices and objects it describes to the
        /// configuration. The first pass only parses and sorts rows; objects are created
        /// afterwards, when column order and mandatory flags are known. Problems are gathered in
        /// messages and shown in one box at the end. Returns true when parsing ended in the
        /// data-row state, even if some rows were rejected.
        /// </summary>
        internal bool Import(System.Windows.Forms.IWin32Window owner, string sEdePathName, string sStatesPathName)
        {
			bool bOk = false;

            char[ ] csStripSeps = { this.EDESep[ 0 ] };
            char[ ] csStripChars = { '#', ' ' };
			int nVersion = 0;
			int nSubversion = 0;
			// Index of the object-type column, set from the column row; data rows are classified
			// by the code in this column.
			int posId = 0;

			System.Collections.ArrayList devs = new System.Collections.ArrayList();
			System.Collections.ArrayList objs = new System.Collections.ArrayList();
			System.Collections.ArrayList states = new System.Collections.ArrayList();
			System.Collections.ArrayList columns = new System.Collections.ArrayList();
			System.Collections.ArrayList messages = new System.Collections.ArrayList();

			try
			{
				ImpStep stpMode = ImpStep.version;

				using ( System.IO.StreamReader sr = new System.IO.StreamReader( sEdePathName, System.Text.Encoding.GetEncoding(1252) ) )
				{
					string s = "";
					int iLine = 0;
					// bRepeat makes the loop handle the current line again in a new state without
					// reading another line.
					bool bRepeat = false;
					bool bFirst = true; 

					while ( bRepeat || (s = sr.ReadLine()) != null )
					{
						if ( !bRepeat ) iLine++;
						else bRepeat = false;
						string sx = s.Trim( csStripChars );
						sx = s.Trim( csStripSeps );
						// Lines made up only of separators are skipped in every state.
						if ( sx == "" ) continue;
						switch ( stpMode )
						{
							case ImpStep.version:
								// Lines before a VERSION_OF_LAYOUT line are ignored, so other
								// header lines are not checked.
								if ( s.IndexOf(HeaderKeys.VERSION_OF_LAYOUT.ToString()) >= 0 )
								{
									sx = s.Trim(csStripChars);
									string[] sList = sx.Split(csStripSeps);
									if ( sList != null && sList[0].Trim() == HeaderKeys.VERSION_OF_LAYOUT.ToString() )
									{
										try
	                                    {
		                                    // The major version is the first character of the
		                                    // value only: "2.2" gives 2, while a value starting
		                                    // with a letter leaves nVersion at 0.
		                                    string v = sList[1].Trim();
		                                    if (v.Length > 0)
		                                    {
			                                    v = v[0].ToString();
		                                    }
		                                    if (int.TryParse(v, out var vint))
		                                    {
			                                    nVersion = vint;
		                                    }

		                                    // extract subversion, it can be "2.2" or "V2.4" , "1.0 (2022-01-01)"...
		                                    v = sList[1].Trim();
		                                    // The subversion is the run of digits after the first
		                                    // dot, skipping spaces before it and stopping at the
		                                    // first non-digit or at a space after a digit.
		                                    // Example: "1.10 x" gives 10, "2.2" gives 2, "2."
		                                    // leaves it at 0.
		                                    if (v.Contains("."))
	                                        {
			                                    var i = v.IndexOf('.');
	                                            if (i > -1)
	                                            {
		                                            bool bWasDigit = false;
		                                            string sVal = "";
		                                            for (int j = i+1; j < v.Length; j++)
	                                                {
		                                                bool bBreak = false;
	                                                	if ( v[j] == ' ' )
	                                                    {
		                                                    if ( bWasDigit ) break;
	                                                    }
		                                                else
	                                                    {
	                                                        if ( !char.IsDigit(v[j]) )
	                                                        {
	                                                            bBreak = true;
	                                                        }
	                                                        else
	                                                        {
	                                                            bWasDigit = true;
	                                                            sVal += v[j];
	                                                        }
		                                                    if (bBreak) break;
	                                                    }
	                                                }
	                                                if ( int.TryParse( sVal, out vint) )
	                                                {
		                                                nSubversion = vint;                                                    
	                                                }
	                                            }
	                                        }
	                                    }
										catch ( System.Exception )
										{
											// A failure while parsing resets both numbers, records
											// an error and leaves this line.
											nVersion = 0;
											nSubversion = 0;
											messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_VERSION, iLine ) );
											break;
	                                    }

										// Only layouts 1.x and 2.x with a subversion of at most 2
										// are accepted; otherwise an error is recorded but the
										// parser stays in this state and can still accept a later
										// version line.
										if ( nVersion > 0 && nVersion <= 2 && nSubversion <=2 )
	                                    {
	  										stpMode = ImpStep.mand;
	                                    }
										else
	                                    {
											messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_VERSION_NOT_SUPPORTED, iLine ) );
	                                    }
	                                }
									else
									{
										messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_VERSION_INCONSIST, iLine ) );
									}
								}
								break;

							case ImpStep.mand:
								// Spaces are removed only to recognise the row; the fields are
								// split from the original line.
								string s0 = s.Replace(" ", "");
								if ( s0.IndexOf( "#mandatory" ) == 0 )
								{
									sx = s.Trim( csStripChars );
									string[] stlist = sx.Split(csStripSeps);
									// The first mandatory row creates the column list; a later one
									// must match its length and only updates the flags.
									if ( stlist != null && stlist.Length > 0 && (bFirst || columns.Count == stlist.Length) )
									{
										for ( int m = 0; m < stlist.Length; m++ )
										{
											string sm = stlist[m];
											EColumn eColumn = bFirst ? new EColumn() : (EColumn) columns[m];
											eColumn.bMandatory = (string.Compare( sm.Trim(), FieldState.mandatory.ToString(), StringComparison.OrdinalIgnoreCase ) == 0);
											if (bFirst) columns.Add(eColumn);
											else columns[m] = eColumn;
										}
										// A mandatory row after the column row completes the
										// header and moves on to data rows; the first one waits
										// for the column row.
										if ( !bFirst ) stpMode = ImpStep.obj;
										else
										{
											bFirst = false;
											stpMode = ImpStep.col;
										}
									}
									else
									{
										messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_MANDATORY_INCONSIST, iLine ) );
									}
								}
								else
								{
									// A column row arriving before any mandatory row is re-read in
									// the column state.
									var ls = StdFields;
									if (nVersion >= 2 && nSubversion >= 2)
									{
										ls = StdFields2_2;
									}
									if ( s0.IndexOf( "#" + ls[0] ) == 0 )
									{
										bRepeat = true;
										stpMode = ImpStep.col;
									}
								}
								break;

							case ImpStep.col:
								var fld = StdFields;
								if (nVersion >= 2 && nSubversion >= 2)
								{
									fld = StdFields2_2;
								}
								s0 = s.Replace( " ", "" );
								// The column row is recognised as "#keyname" after removing
								// spaces; other lines in this state are ignored.
								if ( s0.IndexOf( "#" + fld[0] ) == 0 )
								{
									sx = s.Trim( csStripChars );
									string[ ] stlist = sx.Split( csStripSeps );
									if ( stlist != null && stlist.Length > 0 && ( bFirst || columns.Count == stlist.Length ) )
									{
										for ( int m = 0; m < stlist.Length; m++ )
										{
											EColumn eColumn = bFirst ? new EColumn() : (EColumn) columns[ m ];
											// The column titles "device object-instance" and
											// "device obj.-instance" are normalised to
											// "device-object-instance".
											if ( string.Compare( stlist[m].Trim(), "device object-instance", StringComparison.OrdinalIgnoreCase ) == 0
												 || string.Compare( stlist[ m ].Trim(), "device obj.-instance", StringComparison.OrdinalIgnoreCase ) == 0 )
											{
												stlist[m] = EDEFile.StdFields[1];
	                        				}

											eColumn.sName = stlist[ m ].Trim( );
											// Remembers the position of the object-type column for
											// classifying data rows.
											if ( string.Compare( eColumn.sName, fld[3], StringComparison.OrdinalIgnoreCase ) == 0 )
											{
												posId = m;
											}

											// Without a preceding mandatory row, the flag comes
											// from StdAccess for known names and is false for
											// unknown ones.
											if ( bFirst )
											{
												int pk = this.GetKeyPos( eColumn.sName );
												if ( pk >= 0 )
												{
													eColumn.bMandatory = this.StdAccess[pk] == FieldState.mandatory;
												}
												else
												{
													eColumn.bMandatory = false;
												}
												columns.Add( eColumn );
											}
											else
											{
												columns[m] = eColumn;
											}
										}
										bFirst = false;
										stpMode = ImpStep.obj;
									}
									else
									{
										messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_COLUMN_INCONSIST, iLine ) );
									}
								}
								break;

							case ImpStep.obj:
								s0 = s.Replace( " ", "" );
								// A mandatory row among data rows sends the parser back to update
								// the flags, then on to data rows again.
								if ( s0.IndexOf( "#mandatory" ) == 0 )
								{
									bRepeat = true;
									stpMode = ImpStep.mand;
									break;
								}

								sx = s.Trim( csStripChars );
								string[] ssvr = sx.Split( csStripSeps );
								if ( ssvr != null )
								{
									// Rows shorter than the header are padded with empty cells, so
									// every stored row has at least as many cells as there are
									// columns.
									int diff = columns.Count - ssvr.Length;
									if ( diff > 0 )
									{
										for ( int j = 0; j < diff; j++ )
										{
											sx += csStripSeps[0].ToString();
										}
										ssvr = sx.Split(csStripSeps);
									}
	                            }

								if ( ssvr != null && columns.Count <= ssvr.Length )
								{
									// A row whose type maps to the default client device's
									// shortcut is a device row, any other known type an object
									// row; an unknown code is reported with its line number.
									string sShortcut = this.GetObjectShortcut( ssvr[posId].Trim() );
									if ( sShortcut != "" )
									{
										if ( string.Compare( sShortcut, pcd3Config.DefaultClientDevice.sShortcut ) == 0 )
										{
											devs.Add( ssvr );
										}
										else
										{
											objs.Add( ssvr );
										}
									}
									else
									{
										messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_UNKNOWN_TYPE, iLine, ssvr[ posId ].Trim( ) ) );
									}
								}
								else
								{
									messages.Add( string.Format( GalraRo.Strings.PcdStrings.EDE_ERR_OBJCET_INCONSIST, iLine ) );
								}
								break;
						}
					}

					// A file that never reached the data-row state is treated as an unknown
					// format.
					if ( stpMode == ImpStep.obj)
						bOk = true;
				}
            }
			catch ( System.Exception )
			{
				System.Windows.Forms.MessageBox.Show( owner, GalraRo.Strings.PcdStrings.ERR_EDE_IMPORT_EDE
					, GalraRo.Strings.PcdStrings.ERR_IO_HEAD
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Stop );

				return false;
			}

			if ( bOk )
			{
				// Lookup names follow the layout: in a 2.2 file column 9 is "settable".
				string[] fieldList = StdFields;
				
				if (nVersion >= 2 && nSubversion >= 2)
				{
					fieldList = StdFields2_2;
				}
				
				if ( devs.Count > 0 )
                {
					int nSafePos = -1;
					// Device rows are applied first so object rows can attach to devices created
					// from the same file.
					for (int n = 0; n < devs.Count; n++)
					{
						if (nSafePos == n) continue;
						bool bOkEntry = true;
						string[] sDv = (string[]) devs[n];
						for (int q = 0; q < sDv.Length && q < columns.Count; q++)
						{
							// Every mandatory column must have a value; a row with gaps is
							// reported once per missing column and skipped.
							if ( sDv[q].Trim() == "" && ((EColumn)(columns[q])).bMandatory )
							{
								messages.Add(string.Format(
									             GalraRo.Strings.PcdStrings
										             .EDE_ERR_MAND_MISS_CLIENT_DEV,
									             ((EColumn)(columns[q])).sName,
									             sDv[FindColIdx(columns, "keyname")]));
								bOkEntry = false;
                            }
                        }

						if (bOkEntry)
						{
							try
							{
								// The device id is read from the object-instance column; an
								// existing client device with that id is left unchanged.
								int nId = int.Parse(sDv[FindColIdx(columns, fieldList[4])]);
								PCD3Device dev = pcd3Config.GetClientDevice( nId );
								if (dev == null)
								{
									// A new device comes from a preset template or the default
									// client device; template problems are reported, but the
									// device is still added with the row's name and description.
									dev = GetClDeviceFromTemplate(nId);
									if ( dev.bError )
									{
										messages.Add( string.Format( GalraRo.Strings.PcdStrings.OBJ_DESCR, dev.sType + " " + nId) + " " + dev.sMessage );
									}
									dev.sName = sDv[FindColIdx(columns, "object-name")].Trim();
									int nDescPos = FindColIdx(columns, "description");
									if ( nDescPos > -1 ) dev._clDevDescription = sDv[nDescPos].Trim();
									this.ValueProps( columns, dev.PropList, states, nVersion, nSubversion, sDv, dev.sShortcut);
									pcd3Config.AddDevice( dev );
								}
							}
							catch (Exception)
							{
								messages.Add(string.Format(
									             GalraRo.Strings.PcdStrings
										             .EDE_ERR_INVAL_ID_CLIENT_DEV,
									             sDv[FindColIdx(columns, StdFields[4])]));

							}
						}
					}
				}
				// Each object row gets the same mandatory check, then is applied to the device
				// named by its device-object-instance column.
				foreach ( string[] sOb in objs )
				{
					bool bOkEntry = true;
					for ( int q = 0; q < columns.Count; q++ )
					{
						if ( sOb[q].Trim() == "" && ((EColumn) (columns[q])).bMandatory )
						{
							messages.Add( string.Format(
								GalraRo.Strings.PcdStrings.EDE_ERR_MAND_MISS_OBJ,
								((EColumn) (columns[q])).sName,
								sOb[FindColIdx(columns, StdFields[0])].Trim()) );
							bOkEntry = false;
						}
					}
					if ( bOkEntry )
					{
						try
						{
							// An unparsable object id is caught by the outer handler; an
							// unparsable device id or another failure inside goes to the inner
							// one, each with its own message.
							int nId = int.Parse( sOb[ FindColIdx(columns, StdFields[ 4 ])].Trim( ) );
							int nDescPos = FindColIdx(columns, StdFields[ 5 ]);
							string sDesc = nDescPos > -1 ? sOb[ nDescPos ].Trim( ) : "";
							try
							{
								int nDevId = int.Parse( sOb[ FindColIdx(columns, fieldList[ 1 ])].Trim( ) );
								PCD3Device dev = pcd3Config.GetClientDevice( nDevId );
								if ( dev == null )
								{
									dev = GetClDeviceFromTemplate( nDevId );
									if ( dev.bError )
									{
										messages.Add( string.Format( GalraRo.Strings.PcdStrings.OBJ_DESCR, dev.sType + " " + nDevId ) + " " + dev.sMessage );
									}
									// A device referenced only by objects is created on demand and
									// named "Client <id>".
									dev.sName = "Client " + nDevId;
									pcd3Config.AddDevice( dev );
								}
								if ( dev != null && dev.nID == nDevId )
								{
									// Objects on a server device are built from the default object
									// definition for the type, with the device's global object
									// properties.
									if ( dev.IsServer() )
									{
										PCD3Object obj = new PCD3Object();
										PCD3Object cobj = pcd3Config.GetDefObjFromShortcut(this.GetObjectShortcut( sOb[ FindColIdx(columns, StdFields[ 3 ])].Trim( ) ));
										if ( cobj == null )
										{
											messages.Add(string.Format(
												             GalraRo.Strings.PcdStrings
													             .EDE_ERR_NO_DEFAULT_OBJ, nId,
												             sOb[FindColIdx(columns, StdFields[3])]
													             .Trim()));
										}
										else
										{
											obj.Init( cobj.PropList, dev.GblObjPropList, cobj.sShortcut, cobj.sType, sOb[ FindColIdx(columns, StdFields[ 2 ])].Trim( ), nId,
												sDesc );
											// An object with the same id and type already on the
											// device is updated instead of added. An earlier
											// object with the same name makes the name unique with
											// the id, e.g. "Temp" with id 5 becomes "Temp_5"; the
											// matched object also takes that name.
											bool bNew = true;
											PCD3Object pobj = null;
											foreach ( PCD3Object pcd3Object in dev.ObjList )
											{
												var tobj = pcd3Object;
												if ( tobj.nID == obj.nID && tobj.sType == obj.sType )
												{
													bNew = false;
													pobj = tobj;
													break;
												}

												if ( tobj.sName == obj.sName )
												{
													obj.sName = obj.sName + "_" + System.Convert.ToString( obj.nID );
												}
											}
											if ( bNew )
											{
												this.ValueProps( columns, obj.PropList, states, nVersion, nSubversion, sOb, obj.sShortcut);
												dev.AddObject( obj );
											}
											else
											{
												if ( pobj != null )
												{
													this.ValueProps( columns, pobj.PropList, states, nVersion, nSubversion, sOb, pobj.sShortcut);
													pobj.sName = obj.sName;
												}
											}
                                        }
                                    }
                                    else
									{
										// Objects on client devices use the client variant of the
										// type, whose shortcut is the type shortcut plus "_" and
										// the config's client object shortcut; null means no such
										// default exists.
										PCD3Object obj = this.GetClObjectFromTemplate(this.GetObjectShortcut( sOb[ FindColIdx(columns, fieldList[ 3 ])].Trim( ) ) + "_" + pcd3Config.sClientObjShortcut
											, sOb[ FindColIdx(columns, fieldList[ 2 ])].Trim( ), nId, sDesc );
										if ( obj == null )
										{
											messages.Add(string.Format(
												             GalraRo.Strings.PcdStrings
													             .EDE_ERR_NO_DEFAULT_OBJ, nId,
												             sOb[FindColIdx(columns, StdFields[3])]
													             .Trim()));
										}
										else 
										{
											if ( obj.bError )
											{
												messages.Add( string.Format( GalraRo.Strings.PcdStrings.OBJ_DESCR, obj.sType + " " + nId ) + " " + obj.sMessage );
											}

											bool bNew = true;
											PCD3Object pobj = null;
											foreach ( PCD3Object pcd3Object in dev.ObjList )
											{
												var tobj = pcd3Object;
												if ( tobj.nID == obj.nID && tobj.sType == obj.sType )
												{
													bNew = false;
													pobj = tobj;
													break;
												}

												if ( tobj.sName == obj.sName )
												{
													obj.sName = obj.sName + "_" + System.Convert.ToString( obj.nID );
												}
											}
											if ( bNew )
											{
												this.ValueProps( columns, obj.PropList, states, nVersion, nSubversion, sOb, obj.sShortcut);
												dev.AddObject( obj );
											}
											else
											{
												if ( pobj != null )
												{
													this.ValueProps( columns, pobj.PropList, states, nVersion, nSubversion, sOb, pobj.sShortcut);
													pobj.sName = obj.sName;
												}
											}

											obj.ShowPresentGroups( );

											// When a commandable/settable column exists, a value
											// starting with T or Y in any case shows the object's
											// "Commandable" group.
											int pg = FindColIdx( columns, fieldList[ 9 ] );
											if ( pg > -1 )
											{
												string s = sOb[ FindColIdx(columns, fieldList[ 9 ])].Trim( );
												if ( s != null && s != "" && ( s.ToUpper()[0] == 'T' || s.ToUpper()[0] == 'Y' ) )
												{
													obj.ShowGroup( "Commandable" );
												}
											}

                                        }
                                    }
								} 

                            }
							catch (Exception)
							{
								messages.Add(string.Format(
									GalraRo.Strings.PcdStrings.EDE_ERR_INVAL_DEVID_OBJ,
									sOb[FindColIdx(columns, StdFields[1])].Trim()));
							}
						}
						catch (Exception)
						{
							messages.Add(string.Format(
								GalraRo.Strings.PcdStrings.EDE_ERR_INVAL_ID_OBJ,
								sOb[FindColIdx(columns, StdFields[4])].Trim()));

                        }
					}
				}
            }
			else
			{
				messages.Add( GalraRo.Strings.PcdStrings.EDE_ERR_EDE_UNKNOWN_FORMAT );
			}

			// All collected messages are shown together, one per line, after the whole file has
			// been processed.
			if ( messages.Count > 0 )
			{
				string msg = "";
				foreach ( Object obj in messages )
				{
					string tmp = (string)obj;
					msg = msg + tmp + "\n";
				}

				System.Windows.Forms.MessageBox.Show( owner, msg, GalraRo.Strings.PcdStrings.EDE_ERR_REPORT, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop );
			}

			return bOk;
        }

        /// <summary>
        /// Looks for a preset device with the given id in EDE*.bnv files, searching the project
        /// preset folder before the server preset folder; the first match wins. Empty paths are
        /// skipped, and an error while scanning a folder moves on to the next. Without a match a
        /// new device is initialised from the default client device.
        /// </summary>
        private PCD3Device GetClDeviceFromTemplate(int id)
        {
	        PCD3Device ret = null;

	        string[] sPathes = new string[2];
	        sPathes[ 0 ] = pcd3Config.sProjectPresetPath;
	        sPathes[ 1 ] = pcd3Config.sServerPresetPath;

	        for ( int i = 0; i < 2; i++ )
	        {
		        if ( sPathes[ i ] != "" )
		        {
			        try
			        {
				        System.IO.DirectoryInfo ipf = new System.IO.DirectoryInfo( sPathes[ i ] );

				        System.IO.FileInfo[ ] files = ipf.GetFiles( "EDE*.bnv" );
				        foreach ( System.IO.FileInfo fif in files )
				        {
					        ret = pcd3Config.GetPresetDevice( sPathes[ i ], fif.Name, id, false );
					        if (ret != null) break;
				        }
			        }
			        catch
			        {
				        ret = null;
			        }
		        }

		        if ( ret != null )break;
	        }

	        if ( ret == null )
	        {
		        ret = new PCD3Device();
		        ret.Init(pcd3Config.DefaultClientDevice, id, false);
	        }

	        return ret;
        }

		/// <summary>
		/// Returns null when no default client object exists for the shortcut. Otherwise it
		/// searches the same preset folders for an EDE*.bnv file whose preset matches the type. If
		/// none matches, it falls back to a new object built from the default definition with the
		/// given name, id and description.
		/// </summary>
		private PCD3Object GetClObjectFromTemplate( string sShortcut, string sName, int id, string sDesc )
		{
			PCD3Object ret = null;

			PCD3Object obj = pcd3Config.GetDefClObjFromShortcut( sShortcut );
			if ( obj != null )
			{
				string[] sPathes = new string[2];
				sPathes[0] = pcd3Config.sProjectPresetPath;
				sPathes[1] = pcd3Config.sServerPresetPath;

				for (int i = 0; i < 2; i++)
				{
					if (sPathes[i] != "")
					{
						try
						{
							System.IO.DirectoryInfo ipf = new System.IO.DirectoryInfo(sPathes[i]);

							System.IO.FileInfo[] files = ipf.GetFiles("EDE*.bnv");
							foreach (System.IO.FileInfo fif in files)
							{
								string sTmp = obj.ToString();
								if (pcd3Config.CheckIfPresetIsType(sPathes[i], fif.Name, sTmp, sShortcut))
								{
									ret = pcd3Config.GetPresetObject(sPathes[i], fif.Name, id);
									if (ret != null) break;
								}
							}
						}
						catch
						{
							ret = null;
						}
					}

					if (ret != null) break;
				}

				if (ret == null)
				{
					ret = new PCD3Object();
					ret.Init(obj.PropList, pcd3Config.DefaultClientDevice.GblObjPropList, obj.sShortcut, obj.sType, sName, id, sDesc);
				}
			}

			return ret;
		}

    }
}

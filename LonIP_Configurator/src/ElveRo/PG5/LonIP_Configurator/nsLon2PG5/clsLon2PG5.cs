/*
 * Converts a LonWorks-style type definition held in XML resource files into a flat list of text
 * rows. Each row is a root node of a TreeView: its Text holds a name and an ':R' or ':F' picture,
 * and its Tag holds a 'B=..;S=..' string that may be followed by ';Ls' or ';Lu' level,offset
 * pairs. sGetPG5 finds the first href ref in the given node, maps that href to a file under
 * workDir and passes the ref's id to sGetPG5Param. sGetPG5Param loads that file, picks the nvt
 * (or, when the file has no nvt, the cpt) element with that id and dispatches on its children.
 * Enum, float, scalar and bitfield children become single rows through their own helpers; struct
 * and union aggregates recurse through sGetPG5ParAggregate and sGetPG5ParUnion, and ref children
 * re-enter sGetPG5Param for another file. The static depth counters and MainDialogue.bIsInError
 * are shared by all calls, and every loop that tests the flag stops early once it is set.
 */
using System;
using LonIP_Configurator;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ElveRo.PG5.LonIP_Configurator.nsLon2PG5
{
	public class clsLon2PG5
	{
		/// <summary>
		/// Depth of the sGetPG5ParAggregate calls now active, written after 'Ls' in each member
		/// tag. Being static, it is shared by every call, so nested and recursive calls see each
		/// other's increments.
		/// </summary>
		static int iStructLevel = 0;
		/// <summary>
		/// Same as iStructLevel but for sGetPG5ParUnion, written after 'Lu' in tags.
		/// </summary>
		static int iUnionLevel = 0;

		/// <summary>
		/// Resolves the type that xTypeDef points at. Only the first ref element whose first
		/// attribute is href is used: its text is the type id and its href a slash-separated path
		/// relative to workDir. Returns the rows from sGetPG5Param, or a single hint row when no
		/// such ref exists.
		/// </summary>
		[STAThread]
		public static TreeView sGetPG5 (string workDir, string sProfile, string sName, XmlNode xTypeDef)
		{
			#region == Type Reference ==
			XmlAttributeCollection xAtt;
			TreeView tView = new TreeView();
			XmlNodeList xNodeList;
			string pcKey = null;//reference attribute
			string pcValue = null;// reference value "datann"
			string pStream = null;

			XmlDocument xPicXml = new XmlDocument();
			// Copies the node into its own document so that GetElementsByTagName searches only
			// this definition and its descendants.
			xPicXml.InnerXml = xTypeDef.OuterXml;

			// we find the node with value
			xNodeList = xPicXml.GetElementsByTagName("ref");
			if (xNodeList.Count > 0)
			{
				for (int ist = 0; ist < xNodeList.Count; ist++)
				{
					// Stops as soon as any earlier step has set the shared error flag.
					if (MainDialogue.bIsInError) break;
					xAtt = xNodeList[ist].Attributes;
					if (xAtt.Count > 0)
					{
						// Only the first attribute is checked, so a ref whose href is not first
						// counts as having none.
						if (xAtt.Item(0).Name == "href")
							pcKey = xAtt.Item(0).Value;
						else
							pcKey = null;
					}

					// The ref's first child, normally its text, is the id searched for in the
					// referenced file.
					pcValue = xNodeList[ist].FirstChild.Value;
					if (pcKey != null)
					{
						string[] path = pcKey.Split(new Char [] {'/'}); 
						// workDir is prefixed as it is, so it must end with a separator. Example:
						// workDir 'C:\res\' and href 'a/b.xml' give 'C:\res\a\b.xml'.
						pStream = workDir;
						//remap reference to our C: tree
						for (int i=0; i<path.Length; i++)
						{
							pStream += path[i];
							if (i<(path.Length-1))
								pStream+="\\";
						}
						tView = sGetPG5Param(workDir, sProfile, sName, pStream, pcValue);	
						// Returns at the first usable ref, so later ref elements are never read.
						return tView;
					}
				}
			}
			#endregion

			// Reached when there is no ref, or when no ref has href as its first attribute.
			tView = new TreeView();//clear tree view
			tView.Nodes.Clear();//clear tree view
			tView.Nodes.Add("changeable: R   ; !! check profile, you must define a datatype");

			return tView;			
		}
		/// <summary>
		/// For CFG parameters only resolve NVT and CPT
		/// changeable parameter =R
		/// delta-range = min,max   <descriptive>
		/// range       = min.max    <functional> -20.50,20.50
		/// </summary>
		/// <param name="tstream"></param>
		/// <returns></returns>
		public static TreeView sGetPG5Param (string workDir, string sProfile, string sName,string tstream, string nvcptype)
		{
			// Loads the XML file tstream and looks for the nvt whose id equals nvcptype; cpt
			// elements are searched only when the file has no nvt at all. On a match, the rows
			// built from that element's children are returned at once. When there is no match, or
			// after any error, one 'format not resolved' row naming sProfile, sName and nvcptype
			// is appended and returned.
			TreeView xPgTree= new TreeView();//return type
			FileStream rDoc =null;

			XmlNodeList xDocList;
			string pcModifier;
			TreeView xPartView=null;
			int iVLength = 0;
			int i;
			string pPic = null;
			string pValLimit = null;
			string pStream = null;
			StreamReader sr;

			try
			{
				// A failure to open the file goes to the outer catch, which sets
				// MainDialogue.bIsInError so that the callers' loops stop.
				rDoc = new FileStream(tstream, FileMode.Open, FileAccess.Read);
				sr = new StreamReader(rDoc);
				try
				{	
					string pSubScript=null;
					pcModifier = null;
					XmlDocument xDoc = new XmlDocument();
					// The reader and the stream are closed as soon as loading ends, whether it
					// succeeds or throws; the rest works on the document in memory.
					try
					{
						xDoc.Load(sr);
					}
					finally
					{
						sr.Close();
						rDoc.Close();
					}

					xDocList = xDoc.GetElementsByTagName("nvt");
					if (xDocList.Count > 0 )
					{
						for (i=0; i<xDocList.Count; i++)
						{
							if (MainDialogue.bIsInError) break;
							XmlAttributeCollection xAtt = xDocList[i].Attributes;
							// The id must be the first attribute. Otherwise a message is shown and
							// the search goes on with the next nvt.
							if (xAtt[0].Name == "id")
							{
								if (xAtt[0].Value == nvcptype)
								{
									//
									// We check only the one we are searching
									// throw away all others
									//
									pPic=null;
									pValLimit=null;
									// nvt[i+1] is XPath's 1-based position among the nvt children
									// of ldrf/items. It picks the same element as xDocList[i] only
									// when every nvt in the file sits directly under ldrf/items.
									string pc2 = String.Format("ldrf/items/nvt[{0}]/*",(i+1));
									XmlNodeList xDocList2 = xDoc.SelectNodes(pc2);
									
									// Children are handled in document order. A scalar or float
									// child must come before p-name, because p-name emits a row
									// only once pPic is set.
									if (xDocList2.Count > 0)
									{
										for (int j=0; j<xDocList2.Count; j++)
										{
											if (MainDialogue.bIsInError) break;
											switch (xDocList2[j].Name)
											{
												case "obsolete":
													break;
												case "name":
													break;
												case "comment":
													break;
												case "unit":
													break;
												case "formats":
													break;
												case "refs":// ref "40"
													break;
												case "size":
													// iVLength is read only by the cpt 'inheriting' case
													// below.
													iVLength = Convert.ToInt32(xDocList2[j].InnerText);
													break;
												case "enum":
													pcModifier = String.Format("ldrf/items/nvt[{0}]/enum/*",(i+1));
													xPartView = new TreeView();
													// Enum rows go straight into the result with a fixed
													// tag and need no p-name.
													xPartView = sGetPG5ParEnum(xDoc, pcModifier);
													for (int m=0; m<xPartView.Nodes.Count; m++)
													{
														xPgTree.Nodes.Add(pSubScript + xPartView.Nodes[m].Text);
														xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = "B=0;S=1;";
													}
													break;
												case "aggregate":
													xAtt = xDocList2[j].Attributes;
													if (xAtt[0].Name == "cat")
													{
														pcModifier = String.Format("ldrf/items/nvt[{0}]/aggregate",(i+1));
														if (xAtt[0].Value == "union")
														{
															xPartView = new TreeView();
															// The union's rows keep their own texts and tags,
															// which already carry their ';Lu' level,offset
															// pairs.
															xPartView = sGetPG5ParUnion(xDoc, pcModifier, workDir, sProfile, sName);
															for (int m=0; m<xPartView.Nodes.Count; m++)
															{
																xPgTree.Nodes.Add(xPartView.Nodes[m].Text);
																xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = xPartView.Nodes[m].Tag;
															}
														}
														else if (xAtt[0].Value == "struct")
														{
															xPartView = new TreeView();
															xPartView = sGetPG5ParAggregate(xDoc, pcModifier, workDir, sProfile, sName, nvcptype);
															for (int m=0; m<xPartView.Nodes.Count; m++)
															{
																xPgTree.Nodes.Add(pSubScript + xPartView.Nodes[m].Text);
																xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = xPartView.Nodes[m].Tag;
															}
														}
														else
														{
															MessageBox.Show(xAtt[0].Value + " in " + nvcptype + " not supported");
														}
													}
													break;
												case "scalar":
													pcModifier = String.Format("ldrf/items/nvt[{0}]/scalar/*",(i+1));
													xPartView = new TreeView();
													xPartView = sGetPG5ParScalar(xDoc, pcModifier);
													// The scalar helper returns exactly one row; its
													// text becomes the picture and its tag the limit
													// string used by the p-name that follows.
													pPic = xPartView.Nodes[0].Text;
													pValLimit = Convert.ToString(xPartView.Nodes[0].Tag);
													break;
												case "float":
													pcModifier = String.Format("ldrf/items/nvt[{0}]/float/*",(i+1));
													xPartView = new TreeView();
													xPartView = sGetPG5ParFloat(xDoc, pcModifier);
													for (int m=0; m<xPartView.Nodes.Count; m++)
													{
														// The float helper returns one row, and its tag is
														// replaced by the fixed 'B=0;S=1'.
														pPic = xPartView.Nodes[m].Text;
														pValLimit = "B=0;S=1";
													}
													break;
												case "p-name":
													if (pPic == null) break;
													// Drops the first underscore-separated part when it
													// is 'SNVT', and otherwise whenever there is more
													// than one part. 'SNVT_temp_p' gives 'temp_p',
													// 'X_a_b' gives 'a_b', and 'plain' stays 'plain'.
													string[] splits = xDocList2[j].InnerText.Split(new Char [] {'_'});
													string pPName;
													if (splits[0] == "SNVT")
													{
														pPName = splits[1];
														for (int k=2; k<splits.Length; k++)
														{
															pPName = pPName + "_" + splits[k];
														}
													}
													else
													{
														pPName = splits.Length > 1 ? splits[1] : splits[0];
														for (int k=2; k<splits.Length; k++)
														{
															pPName = pPName + "_" + splits[k];
														}
													}
													// pSubScript stays null, and concatenating null adds
													// nothing, so the row is the shortened name followed
													// by the picture, for example 'temp_p' plus
													// ':R;...'.
													xPgTree.Nodes.Add(pSubScript + pPName + pPic);
													xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = pValLimit;
													break;
												case "ref":
													MessageBox.Show("NVT referenced by file not yet observed: please report format files");
													break;
												default:
													string sFail="NVT scan does not support " + xDocList2[j].Name;
													MessageBox.Show(sFail);
													break;
											}
										}
									}
									else
									{
										// A matching nvt with no child elements yields only this
										// hint row.
										xPgTree.Nodes.Add(pSubScript + nvcptype + "NVT: Inner Node definition missing");
									}
									// Returning here skips the 'format not resolved' row that is
									// appended after the try blocks.
									return xPgTree;
								}
							}
							else
							{
								string sFail="XML Error:" + pSubScript + nvcptype + " nvt[" + i + "] id Attribute missing";
								MessageBox.Show(sFail);
							}
						}
					}
					else
					{
						// Reached only when the file holds no nvt element; a file that has both
						// kinds never searches its cpt elements.
						xDocList = xDoc.GetElementsByTagName("cpt");
						if (xDocList.Count > 0)
						{
							for (i=0; i<xDocList.Count; i++)
							{
								if (MainDialogue.bIsInError) break;
								XmlAttributeCollection xAtt = xDocList[i].Attributes;
								if (xAtt[0].Name == "id")
								{
									if (xAtt[0].Value == nvcptype)
									{
										//
										// We check only the one we are searching
										// throw away all others
										//
										pPic=null;
										pValLimit=null;
										// Uses the same 1-based position rule as the nvt branch,
										// so every cpt must sit directly under ldrf/items.
										string pc2 = String.Format("ldrf/items/cpt[{0}]/*",(i+1));
										XmlNodeList xDocList2 = xDoc.SelectNodes(pc2);
									
										if (xDocList2.Count > 0)
										{
											for (int j=0; j<xDocList2.Count; j++)
											{
												switch (xDocList2[j].Name)
												{
													case "obsolete":
														break;
													case "name":
														break;
													case "comment":
														break;
													case "unit":
														break;
													case "refs":// ref "40"
														break;
													case "min":
														break;
													case "max":
														break;
													case "size":
														iVLength = Convert.ToInt32(xDocList2[j].InnerText);
														break;
													case "enum":
														pcModifier = String.Format("ldrf/items/cpt[{0}]/enum/*",(i+1));
														xPartView = new TreeView();
														xPartView = sGetPG5ParEnum(xDoc, pcModifier);
														for (int m=0; m<xPartView.Nodes.Count; m++)
														{
															if (pSubScript == null)
															{
																xPgTree.Nodes.Add(xPartView.Nodes[m].Text);
																xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = "B=0;S=1";
															}
															else
															{
																xPgTree.Nodes.Add(pSubScript + "." + xPartView.Nodes[m].Text + ": R");
																xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = "B=0;S=1";
															}
														}
														break;
													case "aggregate":
														xAtt = xDocList2[j].Attributes;
														if (xAtt[0].Name == "cat")
														{
															pcModifier = String.Format("ldrf/items/cpt[{0}]/aggregate",(i+1));
															if (xAtt[0].Value == "union")
															{
																xPartView = new TreeView();
																xPartView = sGetPG5ParUnion(xDoc, pcModifier, workDir, sProfile, sName);
																for (int m=0; m<xPartView.Nodes.Count; m++)
																{
																	xPgTree.Nodes.Add(pSubScript + xPartView.Nodes[m].Text);
																	xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = xPartView.Nodes[m].Tag;
																}
															}
															else if (xAtt[0].Value == "struct")
															{
																xPartView = new TreeView();
																xPartView = sGetPG5ParAggregate(xDoc, pcModifier, workDir, sProfile, sName, nvcptype);
																for (int m=0; m<xPartView.Nodes.Count; m++)
																{
																	xPgTree.Nodes.Add(pSubScript + xPartView.Nodes[m].Text);
																	xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = xPartView.Nodes[m].Tag;
																}
															}
															else
															{
																MessageBox.Show(xAtt[0].Value + " in " + nvcptype + " not supported");
															}
														}
														break;
													case "scalar":
														pcModifier = String.Format("ldrf/items/cpt[{0}]/scalar/*",(i+1));
														xPartView = new TreeView();
														xPartView = sGetPG5ParScalar(xDoc, pcModifier);
														pPic = xPartView.Nodes[0].Text;
														pValLimit = Convert.ToString(xPartView.Nodes[0].Tag);
														break;
													case "float":
														pcModifier = String.Format("ldrf/items/cpt[{0}]/float/*",(i+1));
														xPartView = new TreeView();
														xPartView = sGetPG5ParFloat(xDoc, pcModifier);
														for (int m=0; m<xPartView.Nodes.Count; m++)
														{
															pPic = xPartView.Nodes[m].Text;
															pValLimit = "B=0;S=1";
														}
														break;
													case "ref":
														xAtt = xDocList2[j].Attributes;
														if (xAtt[0].Name == "href")
														{
															pStream = xAtt[0].Value;//"MP Room Status 25R5/cpt404";
															if (pStream == null) break;
															// Uses the same mapping as sGetPG5: the href's
															// slash-separated parts are appended to workDir,
															// joined by backslashes.
															string[] path = pStream.Split(new Char [] {'/'}); 
															pStream = workDir;
															//remap reference to our C: tree
															for (int k=0; k<path.Length; k++)
															{
																pStream += path[k];
																if (k<(path.Length-1))
																	pStream+="\\";
															}
															// The referenced type replaces xPgTree entirely, so
															// rows built from earlier children of this cpt are
															// dropped. The ref's text is the id looked up in the
															// mapped file.
															xPgTree = sGetPG5Param (workDir,sProfile, sName,pStream, xDocList2[j].InnerText);	
														}
														break;
													case "p-name":
														if (pPic == null) break;
														// Splits at the first letter 'T'. "SCPTdelay" gives
														// "delay". When the first part is not "SCP", that
														// 'T' becomes '_' and the rest is kept whole.
														string[] splits = xDocList2[j].InnerText.Split(new Char [] {'T'}, 2);
														string pPName;
														if (splits[0] == "SCP")
														{
															pPName = splits[1];
															for (int k=2; k<splits.Length; k++)
															{
																pPName = pPName + "_" + splits[k];
															}
														}
														else
														{
															pPName = splits[0];
															for (int k=1; k<splits.Length; k++)
															{
																pPName = pPName + "_" + splits[k];
															}
														}
														xPgTree.Nodes.Add(pSubScript + pPName + pPic);
														xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = pValLimit;
														break;
													case "formats":
														string pFname = xDocList2[j].InnerText;
														break;
													case "default":
														// The text after the first '*' becomes iVLength, so
														// '0*8' gives 8; text without a '*' leaves iVLength
														// unchanged.
														string [] values = xDocList2[j].InnerText.Split(new Char [] {'*'});
														if (values.Length <= 1) break;
														iVLength = Convert.ToInt32(values[1]);
														break;
													case "inheriting":
														if (xDocList2[j].InnerText == "yes")
														{
															string p = "inheriting : R";
															// A count is added only when iVLength/4, an integer
															// division, is above 1. iVLength 12 gives
															// 'inheriting : R[3]', while 4 or 7 give no count.
															// iVLength comes from whichever size or default
															// child came last before this one.
															if ((iVLength / 4) > 1)
															{
																p = p + "[" + (iVLength / 4) + "]";
															}
															p = p + "  ;1 bit-> see inherited NV type";
															xPgTree.Nodes.Add(p);
															xPgTree.Nodes[xPgTree.Nodes.Count-1].Tag = "B=0;S=1";
														}
														break;
													default:
														string sFail="CPT scan does not support " + xDocList2[j].Name;
														MessageBox.Show(sFail);
														break;
												}
											}
										}
										else
										{
											xPgTree.Nodes.Add(pSubScript + nvcptype + " nvt[" + i + "] id Attribute missing");
										}
										return xPgTree;
									}
								}
								else
								{
									string sFail="XML Error: cpt[" + i + "] id Attribute missing";
									MessageBox.Show(sFail);
								}
							}
						}
					}

				}
				catch (XmlException xmlExc)
				{
					MessageBox.Show(xmlExc.Message);
					MainDialogue.bIsInError = true;
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message);
					MainDialogue.bIsInError = true;
				}

			}
			catch (Exception)
			{
				MessageBox.Show("Error opening file", "File Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				MainDialogue.bIsInError = true;
			}

			// Reached when nothing matched or an exception was caught; the row is appended after
			// any rows xPgTree already holds.
			xPgTree.Nodes.Add(sProfile +"." + sName + "." + nvcptype + ": format not resolved");

			// Close on a FileStream that the finally above already closed has no further effect.
			// This call matters only when opening the StreamReader failed after the FileStream was
			// opened.
			if (rDoc != null) rDoc.Close();
			return xPgTree;
		}

		/// <summary>
		/// Turns an enum element's children into one row tagged 'B=0;S=1'. Only ref and array-size
		/// change the text: ref 'x' with array-size 4 gives 'x:R[4]   ; enumeration', and with no
		/// ref the row starts with ':R'. Unknown children show a message box but do not stop the
		/// scan.
		/// </summary>
		public static TreeView sGetPG5ParEnum(XmlDocument xDoc, string xPathReference)
		{
			TreeView tView = new TreeView();
			XmlNodeList xDocList;
			int i;
			string pcPar = ":R";
			string pRef = null;
			
			xDocList = xDoc.SelectNodes(xPathReference);
			for (i=0; i<xDocList.Count; i++)
			{
				if (MainDialogue.bIsInError) break;
				switch (xDocList[i].Name)
				{
					case "min":
						break;
					case "max":
						break;
					case "idx":// enum idx
						break;
					case "selector":// enum selector
						break;
					case "ref":
						pRef = xDocList[i].InnerText;
						break;
					case "array-size":
						// Non-numeric text throws FormatException, which propagates to the caller.
						int iSize = Convert.ToInt32(xDocList[i].InnerText);
						pcPar = ":R[" + iSize + "]";
						break;
					default:
						MessageBox.Show (xDocList[i].Name + ": unknown enum type"); 
						break;
				}
			}

			tView.Nodes.Add(pRef + pcPar + "   ; enumeration");
			tView.Nodes[tView.Nodes.Count-1].Tag = "B=0;S=1";

			return tView;
		}

		/// <summary>
		/// Builds the same row shape as the enum helper, but ending in ';' plus the nc-type text,
		/// or 'float' when there is none. For example, ref 'v' with nc-type 'double' gives 'v:R
		/// ;double'.
		/// </summary>
		public static TreeView sGetPG5ParFloat(XmlDocument xDoc, string xPathReference)
		{
			TreeView tView = new TreeView();
			XmlNodeList xDocList;
			int i;
			string pcPar = ":R";
			string pRef = null;
			string pnc = "float";
			
			xDocList = xDoc.SelectNodes(xPathReference);
			for (i=0; i<xDocList.Count; i++)
			{
				if (MainDialogue.bIsInError) break;
				switch (xDocList[i].Name)
				{
					case "min":
						break;
					case "max":
						break;
					case "idx":// enum idx
						break;
					case "selector":// enum selector
						break;
					case "ref":
						pRef = xDocList[i].InnerText;
						break;
					case "nc-type":
						pnc = xDocList[i].InnerText;
						break;
					case "array-size":
						int iSize = Convert.ToInt32(xDocList[i].InnerText);
						pcPar = ":R[" + iSize + "]";
						break;
					default:
						MessageBox.Show (xDocList[i].Name + ": unknown float type"); 
						break;
				}
			}

			tView.Nodes.Add(pRef + pcPar + "   ;" + pnc);
			tView.Nodes[tView.Nodes.Count-1].Tag = "B=0;S=1";

			return tView;
		}

		/// <summary>
		/// Builds one row ':R;' followed by the nc-type text and then the text returned for the
		/// scale, in the order those children appear. The tag is 'B=' with the negated scale, then
		/// 'S=0' for a character type or 'S=1' otherwise; nc-type 'unsigned short' with scale -2
		/// gives tag 'B=2;S=1'.
		/// </summary>
		public static TreeView sGetPG5ParScalar(XmlDocument xDoc, string xPathReference)
		{
			TreeView tView = new TreeView();
			XmlNodeList xDocList;
			int i;
			int iScale = 0;
            string p = null;
            string[] sSplit;
            string iNC_Type = null;
			bool isCharacter = false;

			xDocList = xDoc.SelectNodes(xPathReference);
			p = ":R;";
			for (i=0; i<xDocList.Count; i++)
			{
				if (MainDialogue.bIsInError) break;
				switch (xDocList[i].Name)
				{
					case "min":
						break;
					case "max":
						break;
					case "invalid"://invalid
						break;
					case "nc-type":// character type
						p = p + xDocList[i].InnerText;
						iNC_Type = xDocList[i].InnerText;
						// isCharacter is set only when the first occurrence of 'char' is a whole
						// word: at the start or after a space, and at the end or before a space.
						// 'unsigned char' qualifies, while 'char16' does not.
						int iString = iNC_Type.IndexOf("char");
						if (iString > -1 && ((iString == 0) || ((iString > 0) && (iNC_Type[iString - 1]) == ' '))
							&& ((iNC_Type.Length == (iString + 4)) || (iNC_Type[iString + 4] == ' '))) isCharacter = true;
						break;
					case "scaling":
						//	<offset type="sint">-2</offset>
						//	<suffix>T</suffix>
						iScale = Convert.ToInt32(xDocList[i].ChildNodes[1].InnerText);
						p = p + ResClass.GetScaleText((-iScale));
						break;
					case "array-size":
						int iSize = Convert.ToInt32(xDocList[i].InnerText);
						// Keeps only the text between the first and second ';' and rebuilds the
						// row around it. ':R;unsigned short' with array-size 3 becomes
						// ':R[3];unsigned short'; if nc-type has not been read yet, the result is
						// ':R[3];'.
						sSplit = p.Split(';');//look after the fic format string definition
						p = ":R[" + iSize + "];" + sSplit[1].Trim();
						break;
					default:
						MessageBox.Show (xDocList[i].Name + ":unknown scalar type"); 
						break;
				}
			}

			tView.Nodes.Add(p);
			// Nodes[0] is the only row.
			tView.Nodes[0].Tag = "B=" + Convert.ToString(-iScale) + ";S=" + (isCharacter? 0 : 1);

			return tView;
		}

		/// <summary>
		/// Expands the members of a struct aggregate into rows: one row per scalar, enum, float or
		/// bitfield member, plus every row of nested aggregates and refs. A member's type child
		/// stores its picture and tag, and the member's p-name then emits the row, so p-name must
		/// follow the type child. Every tag gets ';Ls' plus the depth and the member's position
		/// counter. Nested rows keep their inner suffixes as well, so a scalar at offset 0 one
		/// level down, inside member offset 2, ends with ';Ls2,0;Ls1,2'.
		/// </summary>
		public static TreeView sGetPG5ParAggregate(XmlDocument xDoc, string xPathReference, string workDir, string sProfile, string sName, string nvcptype)
		{
			TreeView tView = new TreeView();
			TreeView tView2;
			XmlNodeList xDocList, xMemberList;
			int i, j;
			string sf = "error searching members";
			string pName;
			string pcPar = null;
			string cpt_child_tag = null;
			string pStream = null;
			int iOffsetCnt = 0;

			// Incremented before the members are read, so nested calls see a depth one higher. The
			// matching decrement is the last statement of the try block.
			iStructLevel++;

			try 
			{
				xDocList = xDoc.SelectNodes(xPathReference + "/members/*");
				for (i=0; i<xDocList.Count; i++)// Go to through members and process them in loop
				{
					if (MainDialogue.bIsInError) break;
					if (xDocList[i].Name != "member")// Check if error
					{
						MessageBox.Show ("XML: members structure error"); 
					}
					else
					{
						int iEnd = 0;
						string mPathRef = xPathReference + String.Format("/members/member[{0}]/",(i+1));
						xMemberList = xDoc.SelectNodes(mPathRef + "*");
						string pMemberRef = null;
						for (j=0; j<xMemberList.Count; j++)
						{	
							if (MainDialogue.bIsInError) break;
							switch (xMemberList[j].Name)
							{
								case "name":
									break;
								case "comment":
									break;
								case "unit":
									break;
								case "bitfield":
									sf = "error in bitfield";
									tView2 = new TreeView();
									tView2 = sGetPG5ParBitfield(xDoc, mPathRef + "bitfield/*");
									for (int k=0; k<tView2.Nodes.Count; k++)
									{
										pcPar = tView2.Nodes[k].Text;
										// Convert.ToString of a null tag gives an empty string, so
										// a bitfield without scaling yields a tag that starts with
										// ';Ls'.
										cpt_child_tag = Convert.ToString(tView2.Nodes[k].Tag) + ";Ls" + iStructLevel + "," + iOffsetCnt;
									}
									iOffsetCnt++;
									break;
								case "scalar":
									tView2 = new TreeView();
									sf = "error in scalar";
									tView2 = sGetPG5ParScalar(xDoc, mPathRef + "scalar/*");
									for (int k=0; k<tView2.Nodes.Count; k++)// should only be one
									{
										pcPar = tView2.Nodes[k].Text;
										cpt_child_tag = Convert.ToString(tView2.Nodes[k].Tag) + ";Ls" + iStructLevel + "," + iOffsetCnt;
									}
									iOffsetCnt++;
									break;
								case "enum":
									sf = "error in enum";
									tView2 = new TreeView();
									tView2 = sGetPG5ParEnum(xDoc, mPathRef + "enum/*");
									for (int k=0; k<tView2.Nodes.Count; k++)
									{
										pcPar = tView2.Nodes[k].Text;
										cpt_child_tag = "B=0;S=1;Ls" + iStructLevel + "," + iOffsetCnt;
									}
									iOffsetCnt++;
									// With pMemberRef set to '_', member 'm' with enum row 'e:R
									// ; enumeration' becomes 'm_e:R   ; enumeration'.
									pMemberRef = "_";
									break;
								case "aggregate":
									sf = "error in next level aggregate";
									XmlAttributeCollection xAtt = xMemberList[j].Attributes;
									if (xAtt[0].Name == "cat")
									{
										if (xAtt[0].Value == "union")
										{
											tView2 = new TreeView();
											tView2 = sGetPG5ParUnion(xDoc, mPathRef + "aggregate", workDir, sProfile, sName);
											pMemberRef = "_";
											// iEnd records how many rows the nested aggregate
											// added, so the following p-name prefixes exactly
											// those rows instead of adding a new one.
											iEnd = tView2.Nodes.Count;
											for (int k=0; k<tView2.Nodes.Count; k++)
											{
												tView.Nodes.Add(tView2.Nodes[k].Text);
												tView.Nodes[tView.Nodes.Count-1].Tag = tView2.Nodes[k].Tag + ";Ls" + iStructLevel + "," + iOffsetCnt;
											}
											iOffsetCnt++;
										}
										else if (xAtt[0].Value == "struct")
										{
											tView2 = new TreeView();
											tView2 = sGetPG5ParAggregate(xDoc, mPathRef + "aggregate", workDir, sProfile, sName, nvcptype);
											pMemberRef = "_";
											iEnd = tView2.Nodes.Count;
											for (int k=0; k<tView2.Nodes.Count; k++)
											{
												tView.Nodes.Add(tView2.Nodes[k].Text);
												tView.Nodes[tView.Nodes.Count-1].Tag = tView2.Nodes[k].Tag + ";Ls" + iStructLevel + "," + iOffsetCnt;
											}
											iOffsetCnt++;
										}
										else
										{
											MessageBox.Show (xAtt[0].Value + " in " + sName + " not supported");
										}
									}
									break;
								case "float":
									sf = "error in float";
									tView2 = sGetPG5ParFloat(xDoc, mPathRef + "float/*");
									for (int k=0; k<tView2.Nodes.Count; k++)
									{
										pcPar = tView2.Nodes[k].Text;
										cpt_child_tag = "B=0;S=1;Ls" + iStructLevel + "," + iOffsetCnt;
									}
									iOffsetCnt++;
									break;
								case "ref":
									sf = "error in reference";
									pMemberRef = "_";
									XmlAttributeCollection xDocRefAtt = xMemberList[j].Attributes;
									if (xDocRefAtt[0].Name == "href")
									{
										pStream = xMemberList[j].Attributes[0].Value;//"MP Room Status 25R5/cpt404";
										if (pStream == null) break;
										// iEnd holds the row count before the call here and the
										// number of rows added after it.
										iEnd = tView.Nodes.Count;
										string[] path = pStream.Split(new Char [] {'/'}); 
										pStream = workDir;
										//remap reference to our C: tree
										for (int k=0; k<path.Length; k++)
										{
											pStream += path[k];
											if (k<(path.Length-1))
												pStream+="\\";
										}
										// Uses the member ref's inner XML as the type id to look
										// up in the mapped file.
										tView2 = sGetPG5Param (workDir,sProfile,sName,pStream, xMemberList[j].InnerXml);	
										for (int k=0; k<tView2.Nodes.Count; k++)
										{
											tView.Nodes.Add(tView2.Nodes[k].Text);
											tView.Nodes[tView.Nodes.Count-1].Tag = tView2.Nodes[k].Tag + ";Ls" + iStructLevel + "," + iOffsetCnt;
										}
										iEnd = tView.Nodes.Count-iEnd;
										iOffsetCnt++;
									}
									break;
								case "p-name":
									sf = "error in p-name";
									pName = xMemberList[j].InnerText;
									// Prefixes the last iEnd rows with the member name: with 5
									// rows and iEnd 2, rows 3 and 4 become 'pName_' plus their old
									// text.
									if (iEnd > 0)
									{
										for (int k=0; k<iEnd; k++)
										{
											tView.Nodes[k+tView.Nodes.Count-iEnd].Text = pName + "_" + tView.Nodes[k+tView.Nodes.Count-iEnd].Text;
										}
									}
									else
									{
										// pMemberRef is null unless an enum, aggregate or ref
										// child set it. A scalar member 'm' therefore gives
										// 'm:R;...'.
										tView.Nodes.Add(pName + pMemberRef + pcPar);
										tView.Nodes[tView.Nodes.Count-1].Tag = cpt_child_tag;
									}
									break;
								default:
									MessageBox.Show (xMemberList[j].Name + ": unknown aggregate member type"); 
									break;
							}
						}
					}
				}
				iStructLevel--;
			}
			catch (Exception)
			{
				// sf names the member kind that was being handled when the exception occurred. The
				// depth is reset to 0 because the decrement in the try block was skipped, and the
				// error flag stops the callers' loops.
				MessageBox.Show (sf, "Error in sGetPG5ParAggregate", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); 
                iStructLevel = 0;
				MainDialogue.bIsInError = true;
			}
			return tView;
		}
		/// <summary>
		/// Works like sGetPG5ParAggregate but for union members, using iUnionLevel and ';Lu' in
		/// tags; nested structs are expanded with an empty type id. There is no try block, so a
		/// parse error propagates to the caller's handler.
		/// </summary>
		public static TreeView sGetPG5ParUnion(XmlDocument xDoc, string xPathReference, string workDir, string sProfile, string sName)
		{
			TreeView tView = new TreeView();
			TreeView tView2 = new TreeView();
			TreeView tView3 = new TreeView();
			XmlNodeList xDocList, xMemberList;
			string pName;
			string cpt_child = null;
			string cpt_child_tag = null;
			string pStream = null;
			int i, j;
			int iOffsetCnt = 0;

			iUnionLevel++;
			xDocList = xDoc.SelectNodes(xPathReference + "/members/*");
			for (i=0; i<xDocList.Count; i++)
			{
				if (MainDialogue.bIsInError) break;
				if (xDocList[i].Name != "member")
				{
					MessageBox.Show ("XML: members structure error"); 
				}
				else
				{
					int iEnd = 0;
					string mPathRef = xPathReference + String.Format("/members/member[{0}]/",(i+1));
					xMemberList = xDoc.SelectNodes(mPathRef + "*");
					string pMemberRef = null;
					for (j=0; j<xMemberList.Count; j++)
					{	
						switch (xMemberList[j].Name)
						{
							case "name":
								break;
							case "comment":
								break;
							case "unit":
								break;
							case "bitfield":
								tView2 = new TreeView();
								tView2 = sGetPG5ParBitfield(xDoc, mPathRef + "bitfield/*");
								for (int k=0; k<tView2.Nodes.Count; k++)
								{
									cpt_child = tView2.Nodes[k].Text;
									cpt_child_tag = Convert.ToString(tView2.Nodes[k].Tag) + ";Lu" + iUnionLevel + "," + iOffsetCnt;
								}
								iOffsetCnt++;
								break;
							case "scalar":
								tView2 = new TreeView();
								tView2 = sGetPG5ParScalar(xDoc, mPathRef + "scalar/*");
								for (int k=0; k<tView2.Nodes.Count; k++)// should only be one
								{
									cpt_child = tView2.Nodes[k].Text;
									cpt_child_tag = Convert.ToString(tView2.Nodes[k].Tag) + ";Lu" + iUnionLevel + "," + iOffsetCnt;
								}
								iOffsetCnt++;
								break;
							case "enum":
								tView2 = new TreeView();
								tView2 = sGetPG5ParEnum(xDoc, mPathRef + "enum/*");
								for (int k=0; k<tView2.Nodes.Count; k++)
								{
									cpt_child = tView2.Nodes[k].Text;
									cpt_child_tag = "B=0;S=1;Lu" + iUnionLevel + "," + iOffsetCnt;
								}
								iOffsetCnt++;
								pMemberRef = "_";
								break;
							case "aggregate":
								XmlAttributeCollection xAtt = xMemberList[j].Attributes;
								if (xAtt[0].Name == "cat")
								{
									if (xAtt[0].Value == "union")
									{
										tView2 = new TreeView();
										tView2 = sGetPG5ParUnion(xDoc, mPathRef + "aggregate", workDir, sProfile, sName);
										pMemberRef = "_";
										iEnd = tView2.Nodes.Count;
										for (int k=0; k<tView2.Nodes.Count; k++)
										{
											tView.Nodes.Add(tView2.Nodes[k].Text);
											tView.Nodes[tView.Nodes.Count-1].Tag = tView2.Nodes[k].Tag + ";Lu" + iUnionLevel + "," + iOffsetCnt;
										}
										iOffsetCnt++;
									}
									else if (xAtt[0].Value == "struct")
									{
										tView2 = new TreeView();
										tView2 = sGetPG5ParAggregate(xDoc, mPathRef + "aggregate", workDir, sProfile, sName, "");
										pMemberRef = "_";
										iEnd = tView2.Nodes.Count;
										for (int k=0; k<tView2.Nodes.Count; k++)
										{
											tView.Nodes.Add(tView2.Nodes[k].Text);
											tView.Nodes[tView.Nodes.Count-1].Tag = tView2.Nodes[k].Tag + ";Lu" + iUnionLevel + "," + iOffsetCnt;
										}
										iOffsetCnt++;
									}
									else
									{
										MessageBox.Show (xAtt[0].Value + " in " + sName + " not supported");
									}
								}
								break;
							case "float":
								tView2 = sGetPG5ParFloat(xDoc, mPathRef + "float/*");
								for (int k=0; k<tView2.Nodes.Count; k++)
								{
									cpt_child = tView2.Nodes[k].Text;
									cpt_child_tag = "B=0;S=1;Lu" + iUnionLevel + "," + iOffsetCnt;
								}
								iOffsetCnt++;
								break;
							case "ref":
								pMemberRef = "_";
								XmlAttributeCollection xDocRefAtt = xMemberList[j].Attributes;
								if (xDocRefAtt[0].Name == "href")
								{
									pStream = xMemberList[j].Attributes[0].Value;//"MP Room Status 25R5/cpt404";
									if (pStream != null)
									{
										iEnd = tView.Nodes.Count;
										string[] path = pStream.Split(new Char [] {'/'}); 
										pStream = workDir;
										//remap reference to our C: tree
										for (int k=0; k<path.Length; k++)
										{
											pStream += path[k];
											if (k<(path.Length-1))
												pStream+="\\";
										}
										// Only the last row text of the resolved type is kept,
										// with a fixed 'B=0;S=1' tag. No rows are added to tView
										// here, so iEnd ends at 0 and the following p-name emits
										// one row: 'pName_' plus that text.
										tView3 = sGetPG5Param (workDir,sProfile, sName, pStream, xMemberList[j].InnerText);	
										for (int k=0; k<tView3.Nodes.Count; k++)
										{
											cpt_child = tView3.Nodes[k].Text;
											cpt_child_tag = "B=0;S=1;Lu" + iUnionLevel + "," + iOffsetCnt;
										}
										iEnd = tView.Nodes.Count-iEnd;
									}
									// The position counter advances for every href ref, even when
									// the href value is null.
									iOffsetCnt++;
								}
								break;
							case "p-name":
								pName = xMemberList[j].InnerText;
								if (iEnd > 0)
								{
									for (int k=0; k<iEnd; k++)
									{
										// Renames the rows a nested aggregate just added, as in
										// sGetPG5ParAggregate.
										tView.Nodes[k+tView.Nodes.Count-iEnd].Text = pName + "_" + tView.Nodes[k+tView.Nodes.Count-iEnd].Text;
									}
								}
								else
								{
									tView.Nodes.Add(pName + pMemberRef + cpt_child);
									tView.Nodes[tView.Nodes.Count-1].Tag = cpt_child_tag;
								}
								break;
							default:
								MessageBox.Show (xMemberList[j].Name + ": unknown aggregate member type"); 
								break;
						}
					}
				}
			}
			iUnionLevel--;
			return tView;
		}
		/// <summary>
		/// Describes one bitfield as a row: ':F' for width 1 or ':R' for wider fields, then ';
		/// signed ' or '; unsigned ', then a scale factor text. The tag is 'B=&lt;n&gt;;S=1' when
		/// scaling is present and null otherwise. offset, min and max are only parsed, so
		/// non-numeric text in them still throws FormatException.
		/// </summary>
		public static TreeView sGetPG5ParBitfield(XmlDocument xDoc, string xPathReference)
		{
			TreeView tView = new TreeView();
			XmlNodeList xDocList;
			int i;
			int iOffset = 0;
			int iWidth = 0;
			int iScale = 0;
			string p = null;
			string p1 = "; unsigned ";
			string pt = ":F";
			string sLimit = null;

			xDocList = xDoc.SelectNodes(xPathReference);
			for (i=0; i<xDocList.Count; i++)
			{
				if (MainDialogue.bIsInError) break;
				switch (xDocList[i].Name)
				{
					case "signed":
						if (xDocList[i].InnerText == "yes")
							p1 = "; signed ";
						break;
					case "width":
						// A width of 0, or no width child, also keeps ':F'.
						iWidth = Convert.ToInt32(xDocList[i].InnerText);
						if (iWidth > 1)
							pt = ":R";
						break;
					case "offset":
						iOffset = Convert.ToInt32(xDocList[i].InnerText);
						break;
					case "min":
						int x = Convert.ToInt32(xDocList[i].InnerText);
						break;
					case "max":
						int y = Convert.ToInt32(xDocList[i].InnerText);
						break;
					case "scaling":
						// A negative scale s gives '0.' followed by |s|-1 zeros and a final '1',
						// and iScale ends one higher. s = -3 gives '0.001' with tag 'B=2;S=1'; s =
						// -1 gives '0.1' with 'B=0;S=1'.
						iScale = Convert.ToInt32(xDocList[i].ChildNodes[1].InnerText);
						if (iScale < 0)
						{
							p = "0.";
							iScale++;	
							for (int j=iScale; j<0; j++)
							{
								p = p + "0";
							}
							p = p + "1";
						}
						else
						{
							// A non-negative s gives '1' followed by s zeros, since p starts null
							// and concatenation begins from an empty string. s = 2 gives '100' and
							// tag 'B=-2;S=1'.
							p = p + "1";	
							for (int j=iScale; j>0; j--)
							{
								p = p + "0";
							}
						}
						sLimit = "B=" + (-iScale) + ";S=1";
						break;
					default:
						MessageBox.Show (xDocList[i].Name + "not supported in bitfield structure"); 
						break;
				}
			}

			// A signed field of width 4 with scale -1 gives ':R; signed 0.1'. Without scaling the
			// row ends after the signedness word and the tag stays null.
			tView.Nodes.Add(pt + p1 + p);
			tView.Nodes[tView.Nodes.Count-1].Tag = sLimit;

			return tView;
		}
	}
}

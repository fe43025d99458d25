using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using GalraRo.Strings;



namespace GalraRo
{
	/// <summary>
	/// Summary description for UploadMerge.
	/// </summary>
	internal class UploadMerge
	{
		#region class internal members

		/// <summary>
		/// ONCE answers make the matching dialog appear again at the next case, while ALL answers
		/// stick for the rest of this instance's merge.
		/// </summary>
		public enum KeepAnswer
		{
			YES_ONCE = 0,
			NO_ONCE = 1,
			YES_ALL = 2,
			NO_ALL = 3,

		}

		#endregion

		#region internal members
		/// <summary>
		/// Paths for an example with PrjPath "C:\P\" and PrjName "A": sRootPath "C:\P\A\temp",
		/// sPathname "C:\P\A\temp\temp", sMergePrj "C:\P\A\temp\temp.bnt".
		/// </summary>
		private PCD3Config pcd3Conf = null;
		private string		sPathname = "";
		private string		sMergePrj = "";
		private string		sPrjExt = ".bnt";
		private string		sRootPath = "";

		// standard message answers
		private KeepAnswer kaSymbols = KeepAnswer.YES_ALL;
		/// <summary>
		/// Defaults: symbols always take the project value without asking, while the first missing
		/// client device and the first missing object each open a dialog.
		/// </summary>
		private KeepAnswer kaClDev = KeepAnswer.NO_ONCE;
		private KeepAnswer kaObj = KeepAnswer.NO_ONCE;
		/// <summary>
		/// Combo indices from UploadMergeRecipients: 0 takes the project's list, 2 clears it to
		/// "()", and 1 leaves the uploaded list as it is.
		/// </summary>
		private int choiceTimeRecipients = 0;
		private int choiceRestartRecipients = 0;
		private int choiceNotifiRecipients = 0;

		/// <summary>
		/// Set only when the recipients dialog is cancelled, so that Merge can skip the
		/// missing-file error.
		/// </summary>
		private bool cancelled = false;
 
		// host passed thought
		private frmPCD3Main main = null;

		#endregion

		public UploadMerge(PCD3Config config)
		{
			pcd3Conf = config;
			// TrimEnd keeps a PrjPath that ends in a backslash from giving a doubled separator.
			sRootPath = Path.Combine(pcd3Conf.PrjPath, pcd3Conf.PrjName, "temp");
			sPathname = Path.Combine(sRootPath, "temp");
			sMergePrj = sPathname + sPrjExt;
			main = null;
		}
		public void Run(frmPCD3Main owner)
		{
			// Created first because the upload tool writes into this folder and Disassemble
			// searches it.
			Directory.CreateDirectory(sRootPath);
			//
			// set host for passing gui output
			main = owner;
			//
			// upload PCD from target device
			if (!Upload() ) throw new Exception( String.Format("Upload failed: {0}", sPathname));
			//
			// start disassembler to get project format to file
			if (!Disassemble()) throw new Exception(String.Format("Disassemble failed: {0}",sMergePrj));
			//
			// merge project file into existing model
			Merge();
		}
		private bool Upload()
		{
			//
			// set correct pathname to upload
			return this.ExecuteCall(string.Format(pcd3Conf.sUpload,sPathname));
		}
		private bool Disassemble()
		{
			string sBacFile = "";
			//
			// test state of directory and look for *.5bn file
			sBacFile = this.FindBacNetFile(sRootPath);
			// {0} is the found .5bn path without extension and {1} is the .bnt target; an empty
			// string goes through when no .5bn file is found.
			return this.ExecuteCall(string.Format(pcd3Conf.sDisassembler,sBacFile,sMergePrj));
		}
		private string FindBacNetFile(string pathname)
		{
			string sFile;
			string[] sFiles = Directory.GetFiles(pathname);
			for (int i = 0; i < sFiles.Length; i++) 
			{
				sFile = sFiles[i];
				// Returns the path without extension, e.g. "C:\P\A\temp\temp.5bn" gives
				// "C:\P\A\temp\temp".
				if (Path.GetExtension(sFile).ToLower().CompareTo(".5bn") == 0)
					return (Path.ChangeExtension(sFile, null));
			}
			return "";
		}
		
		private void Merge()
		{
			DialogResult ret;
			//
			// check if target project exists
			if (File.Exists(sMergePrj) && AskRecipients() )
			{
				//
				// ask if modified current project shall be overwritten
				if (main.bPrjModified)
				{
					ret = MessageBox.Show("Do you want to save the project before you start upload/merge?", "Save", MessageBoxButtons.YesNo);
					if (ret == DialogResult.Yes)
					{
						main.SaveProject(false);
					}
				}
				// Only the references are kept; Import fills the fresh list and datalink, and
				// every failure path puts these references back.
				ArrayList oldDeviceList = pcd3Conf.DeviceList;			// make backup in case of merge failure
				PCD3Datalink oldDatalink = pcd3Conf.pcd3Datalink;
				pcd3Conf.DeviceList = new ArrayList();
				pcd3Conf.pcd3Datalink = new PCD3Datalink();
				BACNetFile file = new BACNetFile(pcd3Conf);
				bool bImMerge = file.Import(main, sMergePrj,true);
				if (bImMerge)
				{
					// try to merge
					bool bOk = false;
					try 
					{
						// merge data link
						bOk = MergeDatalink(pcd3Conf.pcd3Datalink, oldDatalink);
						// merge devices
						if (bOk)
							bOk = MergeDevices(pcd3Conf.DeviceList, oldDeviceList);
					}
					catch (Exception e)
					{
						// this error should not occcur normally!
						// restore original status of Deviedlist and Datalink if file is corrupted
						pcd3Conf.DeviceList = oldDeviceList;
						pcd3Conf.pcd3Datalink = oldDatalink;
						// delete merge file
						DeleteTempFiles();
						throw e;
					} 
					// merge seems to have worked out
					if (bOk) 
					{
						//
						// rebuild tree
						main.BuildTree();
						main.SetPrjModified(true);
						// now we can discard the old device list
						oldDeviceList.Clear();
					} 
					else 
					{
						// merge process was cancelled by user, restore original status of Devicelist and Datalink
						pcd3Conf.DeviceList = oldDeviceList;
						pcd3Conf.pcd3Datalink = oldDatalink;
					}
					// The temp folder is removed on success and on user abort alike.
					DeleteTempFiles();
				}
				else 
				{
					// restore original status of Devicelist and Datalink if file is corrupted
					pcd3Conf.DeviceList = oldDeviceList;
					pcd3Conf.pcd3Datalink = oldDatalink;
					DeleteTempFiles();
					throw new Exception(string.Format(PcdStrings.ERR_MERGE_READ, sMergePrj));
				}
			}
			else
			{
				DeleteTempFiles();
				if (!cancelled)
				{
					throw new Exception( string.Format(PcdStrings.ERR_MERGE_NOFILE, sMergePrj));
				}
			}
		}
		/// <summary>
		/// Returns false only on cancel, and the recipient choices are stored only on OK.
		/// </summary>
		private bool AskRecipients()
		{
			bool bRet = false;
			bool [] bUpdateAll = new bool[3];			// { time-sync, remote restart, notification } merge selections

			UploadMergeRecipients dlg = new UploadMergeRecipients();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				this.choiceNotifiRecipients = dlg.comboNotRec.SelectedIndex;
				this.choiceRestartRecipients = dlg.comboDevRestRec.SelectedIndex;
				this.choiceTimeRecipients = dlg.comboDevTimeRec.SelectedIndex;
				bRet = true;
			}
			else
			{
				cancelled = true;
			}

			return bRet;
		}
		private bool MergeDatalink(PCD3Datalink newDl, PCD3Datalink orgDl)
		{
			return true;
		}
		private bool MergeDevices(ArrayList newDl, ArrayList orgDl)
		{
			PCD3Device newDev, orgDev;
			// test if one of the 2 server exists
			PCD3Device newServerDev = GetServerDevice(newDl);
			PCD3Device oldServerDev = GetServerDevice(orgDl);
			// if no new server device found in uploaded file, diplay the existing current server with solid color, since we shall not overwrite it
			if (newServerDev == null)
			{
				// normally repair part of DeviceList, if defective device list was shown on screen
				if (oldServerDev != null)
				{
				    UploadMergeInstName dlg = new UploadMergeInstName(pcd3Conf, UploadMergeInstName.InfType.ServerInst, oldServerDev, newDl);
					// Ignore aborts the whole merge, and Merge then restores the original lists.
					if (dlg.ShowDialog(main) == DialogResult.Ignore)
						return false;
					newDl.Add(oldServerDev);
				}
			}
			else
			{
				if (oldServerDev != null)
				{
					if (newServerDev.nID != oldServerDev.nID)
					{
						// Answering No to differing server instance numbers aborts the whole
						// merge.
						if (MessageBox.Show(main, String.Format(PcdStrings.MERGE_SRVINST_DIFFER,newServerDev.nID,newServerDev.sName,oldServerDev.nID,oldServerDev.sName),PcdStrings.MERGE_HEAD,MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No)
							return false;
					}

					MergeDevice(newServerDev,oldServerDev);
				}
			}

			// Clients that exist in both lists are merged, and clients found only in the upload
			// stay as uploaded.
			foreach (object obj in newDl)
			{
				newDev = (PCD3Device)obj;				
				if (newDev.IsServer()) continue;		// do not again
				//
				//get corresponding client device
				orgDev = GetClientDevice(newDev.nID, orgDl);
				// if not existing catch up new device else merge
				if (orgDev != null)
					MergeDevice(newDev,orgDev);
			}

			// now collect all devices, which have 
			foreach (object obj in orgDl)
			{
				orgDev = (PCD3Device)obj;				
				if (orgDev.IsServer()) continue;		// do not again
				//
				// get corresponding client device
				newDev = GetClientDevice(orgDev.nID, newDl);
				// if no client device found catch up new device else merge
				if (newDev == null)
				{
					if (kaClDev == KeepAnswer.NO_ONCE || kaClDev == KeepAnswer.YES_ONCE)
					{
						UploadMergeDecideProgress dlg = new UploadMergeDecideProgress(orgDev,null,UploadMergeDecideProgress.InfType.ClientDev);
						dlg.ShowDialog(main);
						kaClDev = dlg.Answer;
					}

					if (kaClDev == KeepAnswer.YES_ONCE || kaClDev == KeepAnswer.YES_ALL)
					{
						newDl.Add(orgDev);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Treats all changes needed to handle a schedule.
		/// Generate the right objectname and checks the types
		/// </summary>
		/// <param name="obj"></param>
		private void HandleSchedule(PCD3Object obj) 
		{
			// Runs only when the reference list has a value, and the schedule type is then
			// inferred from substrings of its text.
			PCD3Property prop = obj.GetProperty ("list-of-object-property-references");
			if (prop != null && prop.oValue != null) 
			{
				PCD3Property propPresentValue = obj.GetProperty("present-value");
				PCD3Property propScheduledefault = obj.GetProperty("schedule-default");
				PCD3Property propWeeklySchedule = obj.GetProperty("weekly-schedule");
				PCD3Property propExceptionSchedule = obj.GetProperty("exception-schedule");

				bool bKnownType = true;
				string sPropRef = prop.oValue.ToString();
				// The check order decides the type, so text holding both "binary" and "analog"
				// becomes binary.
				if (sPropRef.Contains("binary"))  
				{
					obj.sType = "Schedule Binary";
					obj.sShortcut="SC-B";
					prop.DialogType = DrataVan.DataType.BACnetDeviceObjectPropRefListBinary;
					if (propPresentValue != null) 
					{
						propPresentValue.sFormat= EnumFormat.CHOICE_XML.ToString();
						propPresentValue.sXmlList="BinaryPV";
						propPresentValue.nSymbolFilter = OpenSymbolDlg.ParseSymbolFlags("PCDTYPEFLAG_F|PCDTYPEFLAG_I|PCDTYPEFLAG_O");
					}
					if (propScheduledefault != null) 
					{
						propScheduledefault.sFormat = EnumFormat.CHOICE_XML.ToString();
						propScheduledefault.sXmlList = "BinaryPV";
					}
					if (propWeeklySchedule != null) 
					{
						propWeeklySchedule.DialogType = DrataVan.DataType.BACnetWeeklyScheduleBinary;
					}
					if (propExceptionSchedule != null) 
					{
						propExceptionSchedule.DialogType = DrataVan.DataType.BACnetExceptionScheduleBinary;
					}
				} 
				else if (sPropRef.Contains("analog")) 
				{
					obj.sType = "Schedule Analog";
					obj.sShortcut="SC-A";
					prop.DialogType = DrataVan.DataType.BACnetDeviceObjectPropRefListAnalog;
					if (propPresentValue != null) 
					{
						propPresentValue.sFormat= EnumFormat.REAL.ToString();
					}
					if (propScheduledefault != null) 
					{
						propScheduledefault.sFormat = EnumFormat.REAL.ToString();
					}
					if (propWeeklySchedule != null) 
					{
						propWeeklySchedule.DialogType = DrataVan.DataType.BACnetWeeklyScheduleAnalog;
					}
					if (propExceptionSchedule != null) 
					{
						propExceptionSchedule.DialogType = DrataVan.DataType.BACnetExceptionScheduleAnalog;
					}
				} 
				else if (sPropRef.Contains("multistate")) 
				{
					obj.sType = "Schedule Multistate";
					obj.sShortcut="SC-M";
					prop.DialogType = DrataVan.DataType.BACnetDeviceObjectPropRefListUnsigned;
					if (propPresentValue != null) 
					{
						propPresentValue.sFormat= EnumFormat.UINTNN.ToString();
					}
					if (propScheduledefault != null) 
					{
						propScheduledefault.sFormat = EnumFormat.REAL.ToString();
					}
					if (propWeeklySchedule != null) 
					{
						propWeeklySchedule.DialogType = DrataVan.DataType.BACnetWeeklyScheduleUnsigned;
					}
					if (propExceptionSchedule != null) 
					{
						propExceptionSchedule.DialogType = DrataVan.DataType.BACnetExceptionScheduleUnsigned;
					}
				} 
				else 
				{
					// no known type
					bKnownType = false; 
				}

				// for client devices numbers have to be appended to the shortcuts
				if (bKnownType && obj.Device!=null && (!obj.Device.IsServer()))  
				{
					obj.sShortcut = obj.sShortcut + "_"+this.pcd3Conf.sClientObjShortcut;
				}
			}
		}

		/// <summary>
		/// gets an old schedule objects type based on the id
		/// </summary>
		/// <param name="dev">PCD3Device Object</param>
		/// <param name="nID">object instance number</param>
		/// <returns></returns>
		private PCD3Object GetScheduleObject(PCD3Device dev, int nID) 
		{
			// first try new type with new ID
			PCD3Object obj = dev.GetObject(nID, "Schedule");
			if (obj == null) obj = dev.GetObject(nID, "Schedule Analog");
			if (obj == null) obj = dev.GetObject(nID, "Schedule Binary");
			if (obj == null) obj = dev.GetObject(nID, "Schedule Multistate");
			return obj;
		}

		private void MergeDevice(PCD3Device newDev, PCD3Device orgDev)
		{
			PCD3Object newObj;
			PCD3Object orgObj;

			// merge all global (device) properties
			main.PrintToLog("MergeDevice: {0}", newDev.sName);
			// Device properties are merged for server and clients, but names and descriptions are
			// taken over only for clients.
			MergeProperties(newDev.PropList, orgDev.PropList);

			// do not ask for server objects!
			if (!newDev.IsServer())
			{
				newDev.sName = orgDev.sName;
				newDev._clDevDescription = orgDev._clDevDescription;
				//
				// update only names and descriptions
				foreach(object obj1 in newDev.ObjList)
				{
					newObj = (PCD3Object)obj1;	
					foreach(object obj2 in orgDev.ObjList)
					{
						orgObj = (PCD3Object)obj2;	
						// Objects are matched by instance number alone, so the first project
						// object with that nID supplies the name and description whatever its
						// type.
						if (orgObj.nID == newObj.nID)
						{
							newObj.sDescription = orgObj.sDescription;
							newObj.sName = orgObj.sName;
							break;
						}
					}
				}
			}
			foreach(object obj in newDev.ObjList)
			{
				newObj = (PCD3Object)obj;	
				orgObj = null;
				// we have to check if a schedule has changed its type, which is likely
				// another possible situation would be, that we have two different schedule object with the same ID
				// but a different object reference. This is only a issue if we use other schedules inside.
				// In this case Device->ObjectHandler the datalink compiles a refernce to a wrong schedule object and the whole communication fails
				if (newObj.sType == "Schedule") 
				{
					HandleSchedule(newObj);
					// search for the old schedule object
					orgObj = GetScheduleObject(orgDev, newObj.nID);

					// handle the case, where a simple schedule has changed its structure
					if (orgObj != null && newObj.sType == "Schedule" && orgObj.sType != newObj.sType) 
					{
						newObj.sType = orgObj.sType;
						newObj.sShortcut = orgObj.sShortcut;
						
						// restore property description and values
						PCD3Property propOldValue = orgObj.GetProperty("present-value");
						if (propOldValue != null) 
						{
							PCD3Property propNewValue = newObj.GetProperty("present-value");
							if (propNewValue != null) 
							{
								propNewValue.sFormat = propOldValue.sFormat;
								propNewValue.sXmlList = propOldValue.sXmlList;
								propNewValue.nSymbolFilter = propOldValue.nSymbolFilter;
							}
						}
						propOldValue = orgObj.GetProperty("schedule-default");
						if (propOldValue != null) 
						{
							PCD3Property propNewValue = newObj.GetProperty("schedule-default");
							if (propNewValue != null) 
							{
								propNewValue.sFormat = propOldValue.sFormat;
								propNewValue.sXmlList = propOldValue.sXmlList;
							}
						}
						propOldValue = orgObj.GetProperty("list-of-object-property-references");
						if (propOldValue != null) 
						{
							PCD3Property propNewValue = newObj.GetProperty("list-of-object-property-references");
							if (propNewValue != null) 
							{
								propNewValue.DialogType = propOldValue.DialogType;
							}
						}
						propOldValue = orgObj.GetProperty("weekly-schedule");
						if (propOldValue != null) 
						{
							PCD3Property propNewValue = newObj.GetProperty("weekly-schedule");
							if (propNewValue != null) 
							{
								propNewValue.DialogType = propOldValue.DialogType;
							}
						}
						propOldValue = orgObj.GetProperty("exception-schedule");
						if (propOldValue != null) 
						{
							PCD3Property propNewValue = newObj.GetProperty("exception-schedule");
							if (propNewValue != null) 
							{
								propNewValue.DialogType = propOldValue.DialogType;
							}
						}
					}
				}
				else 
				{
					orgObj = orgDev.GetObject(newObj.nID, newObj.sType);
				}
				// Objects with no counterpart in the project get their notification recipient list
				// set according to choiceNotifiRecipients.
				if (orgObj != null)
				{
					this.MergeObject(newObj,orgObj);
				}

				else
				{
					main.PrintToLog("NewObject: {0}", newObj.sName);
					switch(choiceNotifiRecipients)
					{
						case 0:		// keep current in all
							// Device->ObjectHandler removes multiple, doubled recipients
							if (newObj.sType.StartsWith("Notification")) 
							{
								PCD3Property prop = newObj.GetProperty("recipient-list");
								if (prop != null) 
								{
									// this puts the recipient lists in its original state 
									prop.oValue = "---";
								}
							}
							break;
						case 1:		// merge original into all
							break;
						case 2:		// clear everything
							if (newObj.sType.StartsWith("Notification")) 
							{
								PCD3Property prop = newObj.GetProperty("recipient-list");
								if (prop != null) 
								{
									prop.oValue = "()";
								}
							}
							break;
					}
				}
			}

			// Project objects missing from the upload are offered for keeping, with schedules
			// looked up under any of their type names.
			foreach(object obj in orgDev.ObjList)
			{
				// get property of orginal device to be checked for new device
				orgObj = (PCD3Object)obj;
				// in case of schedule we may have to handle type changes
				newObj  = null;
				if (orgObj.sType.StartsWith("Schedule")) 
				{
					newObj = GetScheduleObject(newDev, orgObj.nID);
				} 
				else newObj = newDev.GetObject(orgObj.nID, orgObj.sType);

				if (newObj == null)
				{
					// not available in new device any more
					if (kaObj == KeepAnswer.NO_ONCE || kaObj == KeepAnswer.YES_ONCE)
					{
						UploadMergeDecideProgress dlg = new UploadMergeDecideProgress(orgObj,null,UploadMergeDecideProgress.InfType.Object);
						dlg.ShowDialog(main);
						kaObj = dlg.Answer;
					}

					if (kaObj == KeepAnswer.YES_ALL || kaObj == KeepAnswer.YES_ONCE)
					{
						PCD3Object existObj;
						// If an object with a clashing address or name already exists, the rename
						// dialog runs first, and Ignore drops this object.
						existObj = pcd3Conf.GetIfObjExist(newDev,orgObj,orgObj.GetAddr(),orgObj.sName);
						if (existObj!=null)
						{
							UploadMergeInstName dlg = new UploadMergeInstName(pcd3Conf,UploadMergeInstName.InfType.ObjName,orgObj,newDev.ObjList);
							if (dlg.ShowDialog(main) == DialogResult.Ignore)
								continue;
						}
						newDev.ObjList.Add(orgObj);
					}
				}

			}

		}
		private void MergeObject(PCD3Object newObj, PCD3Object orgObj)
		{
			main.PrintToLog("MergeObject: new={0} original={1}", newObj.sName, orgObj.sName);
			// first global properties
			MergeProperties(newObj.GblPropList, orgObj.GblPropList);
			MergeProperties(newObj.PropList, orgObj.PropList);
		}
		

		private void MergeProperties(ArrayList newProps, ArrayList orgProps)
		{
			PCD3Property newProp, orgProp;
			for(int j = 0; j < newProps.Count; j++)
			{
				newProp = newProps[j] as PCD3Property;
				// Properties without a definition name are left untouched.
				if (newProp.DefinitionList.Count > 0)
				{
					//
					//only keep the organal value of the new value is empty!
					orgProp = GetProperty(newProp.DefinitionList[0].ToString(), orgProps);
					main.PrintToLog(" new: {0}={1} original: {2}={3}", newProp.DefinitionList[0], newProp.oValue, newProp.DefinitionList[0], orgProp != null ? orgProp.oValue : null);
					// A missing or empty project value keeps the uploaded property.
					if (orgProp == null || this.isPropEmpty(orgProp))
					{
						this.main.PrintToLog("  ->Skip. because empty");
						continue;
					}
					if (isPropEmpty(newProp)) 
					{
						PCD3Property oldProp = newProps[j] as PCD3Property;
						main.PrintToLog("  ->Replace: {0}:{1} with {2}:{3}", oldProp.DefinitionList[0], oldProp.oValue, orgProp.DefinitionList[0], orgProp.oValue);
						// An empty uploaded property is replaced in place by the project's
						// property object itself, not by a copy of its value.
						takeProp(orgProp, newProps, j);
						continue; 
					}

					// these cases are brand new, and allow the setting to be taken over from the original
					// the normal symbol replacement handler shall be skiped for this case
					if (newProp.IsDefinition("recipient-list"))
					{
						// The recipient choices apply to matched properties; choice 1 leaves the
						// uploaded value.
						if (choiceNotifiRecipients == 0)
						{
							newProp.oValue = orgProp.oValue;
						}
						else if (choiceNotifiRecipients == 2)
						{
							newProp.oValue = "()";
						}
					}
					if (newProp.IsDefinition("time-synchronization-recipients"))
					{
						if (choiceTimeRecipients == 0)
						{
							newProp.oValue =  orgProp.oValue;
						}
						else if (choiceTimeRecipients == 2)
						{
							newProp.oValue = "()";
						}
					}
					if (newProp.IsDefinition("restart-notification-recipients"))
					{
						if (choiceRestartRecipients == 0)
						{
							newProp.oValue =  orgProp.oValue;
						}
						else if (choiceRestartRecipients == 2)
						{
							newProp.oValue =  "()";
						}
					}
					// merging symbols
					if (orgProp.IsSymbol)
					{
						if (kaSymbols == KeepAnswer.NO_ONCE || kaSymbols == KeepAnswer.YES_ONCE)
						{
							UploadMergeDecideProgress dlg = new UploadMergeDecideProgress(orgProp, newProp ,UploadMergeDecideProgress.InfType.Symbol);
							dlg.ShowDialog(main);
							kaSymbols = dlg.Answer;
						}

						if (kaSymbols == KeepAnswer.YES_ONCE || kaSymbols == KeepAnswer.YES_ALL)
							newProp.oValue =  orgProp.oValue;
					}
				}
			}
		}
		
		private PCD3Property GetProperty(string sDefinition, ArrayList props)
		{
			foreach(PCD3Property prop in props)
			{
				foreach(string def in prop.DefinitionList)
				{
					if (def == sDefinition)
						return prop;	//erstes Item reicht aus, dass gleicher Name
				}
			}
			return null;
		}

		private void takeProp(PCD3Property prop, ArrayList propList, int index)
		{
			propList.RemoveAt(index);
			propList.Insert(index, prop);
		}

		private bool isPropEmpty(PCD3Property prop) 
		{
			// return if property is empty ('' or ---)
			return !(prop.oValue != null  && prop.oValue.ToString() !="") || prop.oValue.ToString()=="---" ; 
		}
		private PCD3Device GetServerDevice(ArrayList deviceList)
		{
			foreach (PCD3Device dev in deviceList)
			{
				if (dev.IsServer())
				{
					return dev; 
				}
			}
			return null;
		}
		private PCD3Device GetClientDevice(int nID, ArrayList deviceList)
		{
			foreach (PCD3Device dev in deviceList)
			{
				// The server is excluded so that a client sharing its nID is still found.
				if (dev.nID == nID && !dev.IsServer())
				{
					return dev; 
				}
			}
			return null;
		}
		private bool CheckIfDevExist(PCD3Device devSelf, int nID, ArrayList deviceList)
		{
			foreach (PCD3Device dev in deviceList)
			{
				if (dev.nID == nID && devSelf != dev)
				{
					return true; 
				}
			}
			return false;
		}
		private void DeleteTempFiles()
		{
			try
			{
				string sTmp;
				// Rebuilt from the same parts as sRootPath, so the whole temp folder with the
				// uploaded files goes, and errors during removal are ignored.
				sTmp = pcd3Conf.PrjPath.TrimEnd('\\') + "\\" + pcd3Conf.PrjName + "\\" + "temp";
				if (Directory.Exists(sTmp))
					Directory.Delete(sTmp,true);
			}
			catch {}
		}
		private Process ParseCommand(string call)
		{
			// get pathname of app
			int		nStart=-1, nEnd=-1;
			// Expects the form "\"app\" args": the program is the text between the first two
			// double quotes, and the remainder, leading space included, becomes the arguments.
			nStart = call.IndexOf('"');
			nEnd = call.IndexOf('"',nStart+1);
			string appName = call.Substring(nStart+1, nEnd-nStart-1);

			// try to solve relative paths, otherwise it won't work!
			if (appName.StartsWith("."))
				appName = Path.Combine(Application.StartupPath, appName);

			Process process = new Process();
			process.StartInfo.FileName = appName;
		    if ( (nEnd+1) < call.Length ) 
			{
				process.StartInfo.Arguments = call.Substring(nEnd+1);
				// The shell-execute switch is turned off only when arguments exist; otherwise the
				// default stays.
				process.StartInfo.UseShellExecute = false;
			}
			return process;
		}
		/// <summary>
		/// Calls the Upload or Disassembler application
		/// </summary>
		/// <param name="call"></param>
		private bool ExecuteCall(string call)
		{
			Process process = this.ParseCommand(call);
			try
			{
				process.Start();
				// Blocks the calling thread until the tool exits.
				process.WaitForExit();
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(PcdStrings.MERGE_ERR_CALL, call) + e.Message);
			}

			// Only exit code 0 counts as success, and a failure to start is rethrown with the
			// command text in front.
			return process.ExitCode == 0;
		}
	}
}

/*
 * Dialog that edits 40 service flags, one check box each, stored in the inherited sProperty string
 * as a comma-separated list. The constructor indexes every grouped check box by its numeric Tag
 * into cbBoxes, so a box's Tag is its position in the string. On load, ScanPropertyString parses
 * sProperty into the boxes. OK runs BuildPropertyString to write them back as "(1,0,...)" and then
 * closes. If the Tag indexing fails, both methods return false at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetServicesSupported.
	/// </summary>
	public class frmBACnetServicesSupported : DatatypeBaseForm
	{
		/// <summary>
		/// Length of cbBoxes and the number of fields expected in sProperty. The designer assigns
		/// Tags 0 through 39, one per check box, so this must equal the highest Tag plus one.
		/// </summary>
		private const int ARRAY_LENGTH = 40;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.GroupBox grpAlarmNEvent;
		private System.Windows.Forms.GroupBox grpFileAccess;
		private System.Windows.Forms.GroupBox grpObjectAccess;
		private System.Windows.Forms.GroupBox grpRemDevManagement;
		private System.Windows.Forms.GroupBox grpVirtTerminal;
		private System.Windows.Forms.GroupBox grpSecurity;
		private System.Windows.Forms.GroupBox grpUnconfirmed;
		private System.Windows.Forms.CheckBox cbAckAlarm;
		private System.Windows.Forms.CheckBox cbConfCOVNotif;
		private System.Windows.Forms.CheckBox cbConfEventNotif;
		private System.Windows.Forms.CheckBox cbGetAlarmSum;
		private System.Windows.Forms.CheckBox cbGetEnrollSumm;
		private System.Windows.Forms.CheckBox cbGetEventInfo;
		private System.Windows.Forms.CheckBox cbSubscribeCOV;
		private System.Windows.Forms.CheckBox cbSubsCOVProp;
		private System.Windows.Forms.CheckBox cbLifeSafetyOP;
		private System.Windows.Forms.CheckBox cbAtomReadFile;
		private System.Windows.Forms.CheckBox cbAtomWrtieFile;
		private System.Windows.Forms.CheckBox cbAddListElem;
		private System.Windows.Forms.CheckBox cbRemListElement;
		private System.Windows.Forms.CheckBox cbCreateObject;
		private System.Windows.Forms.CheckBox cbDelObject;
		private System.Windows.Forms.CheckBox cbReadProp;
		private System.Windows.Forms.CheckBox cbReadPropCond;
		private System.Windows.Forms.CheckBox cbReadPropMulti;
		private System.Windows.Forms.CheckBox cbReadRange;
		private System.Windows.Forms.CheckBox cbWriteProp;
		private System.Windows.Forms.CheckBox cbWritePropMulti;
		private System.Windows.Forms.CheckBox cbDevComControl;
		private System.Windows.Forms.CheckBox cbConfPrivateTransfer;
		private System.Windows.Forms.CheckBox cbConfTextMess;
		private System.Windows.Forms.CheckBox cbReinitDev;
		private System.Windows.Forms.CheckBox cbVtOpen;
		private System.Windows.Forms.CheckBox cbVtClose;
		private System.Windows.Forms.CheckBox cbVtData;
		private System.Windows.Forms.CheckBox cbAuthenticate;
		private System.Windows.Forms.CheckBox cbRequestKey;
		private System.Windows.Forms.CheckBox cbIAm;
		private System.Windows.Forms.CheckBox cbIHave;
		private System.Windows.Forms.CheckBox cbUnconfCOVNotif;
		private System.Windows.Forms.CheckBox cbUnconfEventNotif;
		private System.Windows.Forms.CheckBox cbUnconfPrivateTransfer;
		private System.Windows.Forms.CheckBox cbUnconfTextMess;
		private System.Windows.Forms.CheckBox cbTimeSynch;
		private System.Windows.Forms.CheckBox cbUTCTimeSynch;
		private System.Windows.Forms.CheckBox cbWhoHas;
		private System.Windows.Forms.CheckBox cbWhoIs;
		/// <summary>
		/// Check boxes indexed by Tag value; index order is the field order in both the parsed and
		/// the built strings.
		/// </summary>
		private System.Windows.Forms.CheckBox[] cbBoxes;
		/// <summary>
		/// Set when a Tag cannot be cast to string; it makes both ScanPropertyString and
		/// BuildPropertyString return false immediately.
		/// </summary>
		private bool isNotValid;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmBACnetServicesSupported()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ToFlatStyle(Controls);
			// create array
			cbBoxes = new System.Windows.Forms.CheckBox[ARRAY_LENGTH];
			isNotValid = false;

			// Only check boxes that are direct children of a top-level group box are collected,
			// and the exact type comparisons skip derived control types.
			foreach (System.Windows.Forms.Control ctrl in Controls)
			{
				if (ctrl.GetType() == typeof(System.Windows.Forms.GroupBox))
				{
					System.Windows.Forms.GroupBox tmp_grpBox = (System.Windows.Forms.GroupBox)ctrl;
					foreach (System.Windows.Forms.Control ctr in tmp_grpBox.Controls)
					{
						if (ctr.GetType() == typeof(System.Windows.Forms.CheckBox))
						{
							System.Windows.Forms.CheckBox tmp_cb = (System.Windows.Forms.CheckBox)ctr;
							try
							{
								if (tmp_cb.Tag != null)
								{
									// For example, Tag "37" puts cbLifeSafetyOP at cbBoxes[37], so
									// it reads and writes the 38th field.
									int cnt = System.Convert.ToInt32((string)tmp_cb.Tag);
									cbBoxes[cnt] = tmp_cb;
								}
							}
							catch (System.InvalidCastException earg)
							{
								// Returning here can leave cbBoxes partly filled; isNotValid keeps
								// the scan and build methods away from the empty slots.
								System.Windows.Forms.MessageBox.Show(earg.Message, "Invalid Cast");
								isNotValid = true;
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.grpAlarmNEvent = new System.Windows.Forms.GroupBox();
			this.cbLifeSafetyOP = new System.Windows.Forms.CheckBox();
			this.cbSubsCOVProp = new System.Windows.Forms.CheckBox();
			this.cbSubscribeCOV = new System.Windows.Forms.CheckBox();
			this.cbGetEventInfo = new System.Windows.Forms.CheckBox();
			this.cbGetEnrollSumm = new System.Windows.Forms.CheckBox();
			this.cbGetAlarmSum = new System.Windows.Forms.CheckBox();
			this.cbConfEventNotif = new System.Windows.Forms.CheckBox();
			this.cbConfCOVNotif = new System.Windows.Forms.CheckBox();
			this.cbAckAlarm = new System.Windows.Forms.CheckBox();
			this.grpFileAccess = new System.Windows.Forms.GroupBox();
			this.cbAtomWrtieFile = new System.Windows.Forms.CheckBox();
			this.cbAtomReadFile = new System.Windows.Forms.CheckBox();
			this.grpObjectAccess = new System.Windows.Forms.GroupBox();
			this.cbWritePropMulti = new System.Windows.Forms.CheckBox();
			this.cbWriteProp = new System.Windows.Forms.CheckBox();
			this.cbReadRange = new System.Windows.Forms.CheckBox();
			this.cbReadPropMulti = new System.Windows.Forms.CheckBox();
			this.cbReadPropCond = new System.Windows.Forms.CheckBox();
			this.cbReadProp = new System.Windows.Forms.CheckBox();
			this.cbDelObject = new System.Windows.Forms.CheckBox();
			this.cbCreateObject = new System.Windows.Forms.CheckBox();
			this.cbRemListElement = new System.Windows.Forms.CheckBox();
			this.cbAddListElem = new System.Windows.Forms.CheckBox();
			this.grpRemDevManagement = new System.Windows.Forms.GroupBox();
			this.cbReinitDev = new System.Windows.Forms.CheckBox();
			this.cbConfTextMess = new System.Windows.Forms.CheckBox();
			this.cbConfPrivateTransfer = new System.Windows.Forms.CheckBox();
			this.cbDevComControl = new System.Windows.Forms.CheckBox();
			this.grpVirtTerminal = new System.Windows.Forms.GroupBox();
			this.cbVtData = new System.Windows.Forms.CheckBox();
			this.cbVtClose = new System.Windows.Forms.CheckBox();
			this.cbVtOpen = new System.Windows.Forms.CheckBox();
			this.grpSecurity = new System.Windows.Forms.GroupBox();
			this.cbRequestKey = new System.Windows.Forms.CheckBox();
			this.cbAuthenticate = new System.Windows.Forms.CheckBox();
			this.grpUnconfirmed = new System.Windows.Forms.GroupBox();
			this.cbWhoIs = new System.Windows.Forms.CheckBox();
			this.cbWhoHas = new System.Windows.Forms.CheckBox();
			this.cbUTCTimeSynch = new System.Windows.Forms.CheckBox();
			this.cbTimeSynch = new System.Windows.Forms.CheckBox();
			this.cbUnconfTextMess = new System.Windows.Forms.CheckBox();
			this.cbUnconfPrivateTransfer = new System.Windows.Forms.CheckBox();
			this.cbUnconfEventNotif = new System.Windows.Forms.CheckBox();
			this.cbUnconfCOVNotif = new System.Windows.Forms.CheckBox();
			this.cbIHave = new System.Windows.Forms.CheckBox();
			this.cbIAm = new System.Windows.Forms.CheckBox();
			this.grpAlarmNEvent.SuspendLayout();
			this.grpFileAccess.SuspendLayout();
			this.grpObjectAccess.SuspendLayout();
			this.grpRemDevManagement.SuspendLayout();
			this.grpVirtTerminal.SuspendLayout();
			this.grpSecurity.SuspendLayout();
			this.grpUnconfirmed.SuspendLayout();
			this.SuspendLayout();
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(16, 504);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(704, 4);
			this.pa_Seperator_001.TabIndex = 19;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(640, 520);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.Size = new System.Drawing.Size(72, 23);
			this.bu_Cancel.TabIndex = 23;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(560, 520);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.Size = new System.Drawing.Size(72, 23);
			this.bu_OK.TabIndex = 22;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// grpAlarmNEvent
			// 
			this.grpAlarmNEvent.Controls.Add(this.cbLifeSafetyOP);
			this.grpAlarmNEvent.Controls.Add(this.cbSubsCOVProp);
			this.grpAlarmNEvent.Controls.Add(this.cbSubscribeCOV);
			this.grpAlarmNEvent.Controls.Add(this.cbGetEventInfo);
			this.grpAlarmNEvent.Controls.Add(this.cbGetEnrollSumm);
			this.grpAlarmNEvent.Controls.Add(this.cbGetAlarmSum);
			this.grpAlarmNEvent.Controls.Add(this.cbConfEventNotif);
			this.grpAlarmNEvent.Controls.Add(this.cbConfCOVNotif);
			this.grpAlarmNEvent.Controls.Add(this.cbAckAlarm);
			this.grpAlarmNEvent.Location = new System.Drawing.Point(16, 16);
			this.grpAlarmNEvent.Name = "grpAlarmNEvent";
			this.grpAlarmNEvent.Size = new System.Drawing.Size(224, 272);
			this.grpAlarmNEvent.TabIndex = 24;
			this.grpAlarmNEvent.TabStop = false;
			this.grpAlarmNEvent.Text = "Alarm and Event Services";
			// 
			// cbLifeSafetyOP
			// 
			this.cbLifeSafetyOP.Location = new System.Drawing.Point(16, 216);
			this.cbLifeSafetyOP.Name = "cbLifeSafetyOP";
			this.cbLifeSafetyOP.Size = new System.Drawing.Size(192, 24);
			this.cbLifeSafetyOP.TabIndex = 8;
			this.cbLifeSafetyOP.Tag = "37";
			this.cbLifeSafetyOP.Text = "Life Safety Operation";
			// 
			// cbSubsCOVProp
			// 
			this.cbSubsCOVProp.Location = new System.Drawing.Point(16, 192);
			this.cbSubsCOVProp.Name = "cbSubsCOVProp";
			this.cbSubsCOVProp.Size = new System.Drawing.Size(192, 24);
			this.cbSubsCOVProp.TabIndex = 7;
			this.cbSubsCOVProp.Tag = "38";
			this.cbSubsCOVProp.Text = "Subscribe COV Property";
			// 
			// cbSubscribeCOV
			// 
			this.cbSubscribeCOV.Location = new System.Drawing.Point(16, 168);
			this.cbSubscribeCOV.Name = "cbSubscribeCOV";
			this.cbSubscribeCOV.Size = new System.Drawing.Size(192, 24);
			this.cbSubscribeCOV.TabIndex = 6;
			this.cbSubscribeCOV.Tag = "5";
			this.cbSubscribeCOV.Text = "Subscribe COV";
			// 
			// cbGetEventInfo
			// 
			this.cbGetEventInfo.Location = new System.Drawing.Point(16, 144);
			this.cbGetEventInfo.Name = "cbGetEventInfo";
			this.cbGetEventInfo.Size = new System.Drawing.Size(192, 24);
			this.cbGetEventInfo.TabIndex = 5;
			this.cbGetEventInfo.Tag = "39";
			this.cbGetEventInfo.Text = "Get Event Information";
			// 
			// cbGetEnrollSumm
			// 
			this.cbGetEnrollSumm.Location = new System.Drawing.Point(16, 120);
			this.cbGetEnrollSumm.Name = "cbGetEnrollSumm";
			this.cbGetEnrollSumm.Size = new System.Drawing.Size(192, 24);
			this.cbGetEnrollSumm.TabIndex = 4;
			this.cbGetEnrollSumm.Tag = "4";
			this.cbGetEnrollSumm.Text = "Get Enrollment Summary";
			// 
			// cbGetAlarmSum
			// 
			this.cbGetAlarmSum.Location = new System.Drawing.Point(16, 96);
			this.cbGetAlarmSum.Name = "cbGetAlarmSum";
			this.cbGetAlarmSum.Size = new System.Drawing.Size(192, 24);
			this.cbGetAlarmSum.TabIndex = 3;
			this.cbGetAlarmSum.Tag = "3";
			this.cbGetAlarmSum.Text = "Get Alarm Summary";
			// 
			// cbConfEventNotif
			// 
			this.cbConfEventNotif.Location = new System.Drawing.Point(16, 72);
			this.cbConfEventNotif.Name = "cbConfEventNotif";
			this.cbConfEventNotif.Size = new System.Drawing.Size(192, 24);
			this.cbConfEventNotif.TabIndex = 2;
			this.cbConfEventNotif.Tag = "2";
			this.cbConfEventNotif.Text = "Confirmed Event Notification";
			// 
			// cbConfCOVNotif
			// 
			this.cbConfCOVNotif.Location = new System.Drawing.Point(16, 48);
			this.cbConfCOVNotif.Name = "cbConfCOVNotif";
			this.cbConfCOVNotif.Size = new System.Drawing.Size(192, 24);
			this.cbConfCOVNotif.TabIndex = 1;
			this.cbConfCOVNotif.Tag = "1";
			this.cbConfCOVNotif.Text = "Confirmed COV Notification";
			// 
			// cbAckAlarm
			// 
			this.cbAckAlarm.Location = new System.Drawing.Point(16, 24);
			this.cbAckAlarm.Name = "cbAckAlarm";
			this.cbAckAlarm.Size = new System.Drawing.Size(192, 24);
			this.cbAckAlarm.TabIndex = 0;
			this.cbAckAlarm.Tag = "0";
			this.cbAckAlarm.Text = "Acknowledge Alarm";
			// 
			// grpFileAccess
			// 
			this.grpFileAccess.Controls.Add(this.cbAtomWrtieFile);
			this.grpFileAccess.Controls.Add(this.cbAtomReadFile);
			this.grpFileAccess.Location = new System.Drawing.Point(488, 296);
			this.grpFileAccess.Name = "grpFileAccess";
			this.grpFileAccess.Size = new System.Drawing.Size(232, 192);
			this.grpFileAccess.TabIndex = 25;
			this.grpFileAccess.TabStop = false;
			this.grpFileAccess.Text = "File Access Services";
			// 
			// cbAtomWrtieFile
			// 
			this.cbAtomWrtieFile.Location = new System.Drawing.Point(16, 48);
			this.cbAtomWrtieFile.Name = "cbAtomWrtieFile";
			this.cbAtomWrtieFile.Size = new System.Drawing.Size(200, 24);
			this.cbAtomWrtieFile.TabIndex = 1;
			this.cbAtomWrtieFile.Tag = "7";
			this.cbAtomWrtieFile.Text = "Atomic Write File";
			// 
			// cbAtomReadFile
			// 
			this.cbAtomReadFile.Location = new System.Drawing.Point(16, 24);
			this.cbAtomReadFile.Name = "cbAtomReadFile";
			this.cbAtomReadFile.Size = new System.Drawing.Size(200, 24);
			this.cbAtomReadFile.TabIndex = 0;
			this.cbAtomReadFile.Tag = "6";
			this.cbAtomReadFile.Text = "Atomic Read File";
			// 
			// grpObjectAccess
			// 
			this.grpObjectAccess.Controls.Add(this.cbWritePropMulti);
			this.grpObjectAccess.Controls.Add(this.cbWriteProp);
			this.grpObjectAccess.Controls.Add(this.cbReadRange);
			this.grpObjectAccess.Controls.Add(this.cbReadPropMulti);
			this.grpObjectAccess.Controls.Add(this.cbReadPropCond);
			this.grpObjectAccess.Controls.Add(this.cbReadProp);
			this.grpObjectAccess.Controls.Add(this.cbDelObject);
			this.grpObjectAccess.Controls.Add(this.cbCreateObject);
			this.grpObjectAccess.Controls.Add(this.cbRemListElement);
			this.grpObjectAccess.Controls.Add(this.cbAddListElem);
			this.grpObjectAccess.Location = new System.Drawing.Point(248, 16);
			this.grpObjectAccess.Name = "grpObjectAccess";
			this.grpObjectAccess.Size = new System.Drawing.Size(232, 272);
			this.grpObjectAccess.TabIndex = 26;
			this.grpObjectAccess.TabStop = false;
			this.grpObjectAccess.Text = "Object Access Services";
			// 
			// cbWritePropMulti
			// 
			this.cbWritePropMulti.Location = new System.Drawing.Point(16, 240);
			this.cbWritePropMulti.Name = "cbWritePropMulti";
			this.cbWritePropMulti.Size = new System.Drawing.Size(184, 24);
			this.cbWritePropMulti.TabIndex = 9;
			this.cbWritePropMulti.Tag = "16";
			this.cbWritePropMulti.Text = "Write Property Multiple";
			// 
			// cbWriteProp
			// 
			this.cbWriteProp.Location = new System.Drawing.Point(16, 216);
			this.cbWriteProp.Name = "cbWriteProp";
			this.cbWriteProp.Size = new System.Drawing.Size(184, 24);
			this.cbWriteProp.TabIndex = 8;
			this.cbWriteProp.Tag = "15";
			this.cbWriteProp.Text = "Write Property";
			// 
			// cbReadRange
			// 
			this.cbReadRange.Location = new System.Drawing.Point(16, 192);
			this.cbReadRange.Name = "cbReadRange";
			this.cbReadRange.Size = new System.Drawing.Size(184, 24);
			this.cbReadRange.TabIndex = 7;
			this.cbReadRange.Tag = "35";
			this.cbReadRange.Text = "Read Range";
			// 
			// cbReadPropMulti
			// 
			this.cbReadPropMulti.Location = new System.Drawing.Point(16, 168);
			this.cbReadPropMulti.Name = "cbReadPropMulti";
			this.cbReadPropMulti.Size = new System.Drawing.Size(184, 24);
			this.cbReadPropMulti.TabIndex = 6;
			this.cbReadPropMulti.Tag = "14";
			this.cbReadPropMulti.Text = "Read Property Multiple";
			// 
			// cbReadPropCond
			// 
			this.cbReadPropCond.Location = new System.Drawing.Point(16, 144);
			this.cbReadPropCond.Name = "cbReadPropCond";
			this.cbReadPropCond.Size = new System.Drawing.Size(184, 24);
			this.cbReadPropCond.TabIndex = 5;
			this.cbReadPropCond.Tag = "13";
			this.cbReadPropCond.Text = "Read Property Conditional";
			// 
			// cbReadProp
			// 
			this.cbReadProp.Location = new System.Drawing.Point(16, 120);
			this.cbReadProp.Name = "cbReadProp";
			this.cbReadProp.Size = new System.Drawing.Size(184, 24);
			this.cbReadProp.TabIndex = 4;
			this.cbReadProp.Tag = "12";
			this.cbReadProp.Text = "Read Property";
			// 
			// cbDelObject
			// 
			this.cbDelObject.Location = new System.Drawing.Point(16, 96);
			this.cbDelObject.Name = "cbDelObject";
			this.cbDelObject.Size = new System.Drawing.Size(184, 24);
			this.cbDelObject.TabIndex = 3;
			this.cbDelObject.Tag = "11";
			this.cbDelObject.Text = "Delete Object";
			// 
			// cbCreateObject
			// 
			this.cbCreateObject.Location = new System.Drawing.Point(16, 72);
			this.cbCreateObject.Name = "cbCreateObject";
			this.cbCreateObject.Size = new System.Drawing.Size(184, 24);
			this.cbCreateObject.TabIndex = 2;
			this.cbCreateObject.Tag = "10";
			this.cbCreateObject.Text = "Create Object";
			// 
			// cbRemListElement
			// 
			this.cbRemListElement.Location = new System.Drawing.Point(16, 48);
			this.cbRemListElement.Name = "cbRemListElement";
			this.cbRemListElement.Size = new System.Drawing.Size(184, 24);
			this.cbRemListElement.TabIndex = 1;
			this.cbRemListElement.Tag = "9";
			this.cbRemListElement.Text = "Remove List-Element";
			// 
			// cbAddListElem
			// 
			this.cbAddListElem.Location = new System.Drawing.Point(16, 24);
			this.cbAddListElem.Name = "cbAddListElem";
			this.cbAddListElem.Size = new System.Drawing.Size(184, 24);
			this.cbAddListElem.TabIndex = 0;
			this.cbAddListElem.Tag = "8";
			this.cbAddListElem.Text = "Add List-Element";
			// 
			// grpRemDevManagement
			// 
			this.grpRemDevManagement.Controls.Add(this.cbReinitDev);
			this.grpRemDevManagement.Controls.Add(this.cbConfTextMess);
			this.grpRemDevManagement.Controls.Add(this.cbConfPrivateTransfer);
			this.grpRemDevManagement.Controls.Add(this.cbDevComControl);
			this.grpRemDevManagement.Location = new System.Drawing.Point(248, 296);
			this.grpRemDevManagement.Name = "grpRemDevManagement";
			this.grpRemDevManagement.Size = new System.Drawing.Size(232, 192);
			this.grpRemDevManagement.TabIndex = 27;
			this.grpRemDevManagement.TabStop = false;
			this.grpRemDevManagement.Text = "Remote Device Management Services";
			// 
			// cbReinitDev
			// 
			this.cbReinitDev.Location = new System.Drawing.Point(16, 96);
			this.cbReinitDev.Name = "cbReinitDev";
			this.cbReinitDev.Size = new System.Drawing.Size(192, 24);
			this.cbReinitDev.TabIndex = 3;
			this.cbReinitDev.Tag = "20";
			this.cbReinitDev.Text = "Reinitialize Device";
			// 
			// cbConfTextMess
			// 
			this.cbConfTextMess.Location = new System.Drawing.Point(16, 72);
			this.cbConfTextMess.Name = "cbConfTextMess";
			this.cbConfTextMess.Size = new System.Drawing.Size(192, 24);
			this.cbConfTextMess.TabIndex = 2;
			this.cbConfTextMess.Tag = "19";
			this.cbConfTextMess.Text = "Confirmed Text Message";
			// 
			// cbConfPrivateTransfer
			// 
			this.cbConfPrivateTransfer.Location = new System.Drawing.Point(16, 48);
			this.cbConfPrivateTransfer.Name = "cbConfPrivateTransfer";
			this.cbConfPrivateTransfer.Size = new System.Drawing.Size(192, 24);
			this.cbConfPrivateTransfer.TabIndex = 1;
			this.cbConfPrivateTransfer.Tag = "18";
			this.cbConfPrivateTransfer.Text = "Confirmed Private Transfer";
			// 
			// cbDevComControl
			// 
			this.cbDevComControl.Location = new System.Drawing.Point(16, 24);
			this.cbDevComControl.Name = "cbDevComControl";
			this.cbDevComControl.Size = new System.Drawing.Size(192, 24);
			this.cbDevComControl.TabIndex = 0;
			this.cbDevComControl.Tag = "17";
			this.cbDevComControl.Text = "Device Management Control";
			// 
			// grpVirtTerminal
			// 
			this.grpVirtTerminal.Controls.Add(this.cbVtData);
			this.grpVirtTerminal.Controls.Add(this.cbVtClose);
			this.grpVirtTerminal.Controls.Add(this.cbVtOpen);
			this.grpVirtTerminal.Location = new System.Drawing.Point(16, 296);
			this.grpVirtTerminal.Name = "grpVirtTerminal";
			this.grpVirtTerminal.Size = new System.Drawing.Size(224, 104);
			this.grpVirtTerminal.TabIndex = 28;
			this.grpVirtTerminal.TabStop = false;
			this.grpVirtTerminal.Text = "Virtual Terminal Services";
			// 
			// cbVtData
			// 
			this.cbVtData.Location = new System.Drawing.Point(16, 72);
			this.cbVtData.Name = "cbVtData";
			this.cbVtData.Size = new System.Drawing.Size(184, 24);
			this.cbVtData.TabIndex = 2;
			this.cbVtData.Tag = "23";
			this.cbVtData.Text = "Data";
			// 
			// cbVtClose
			// 
			this.cbVtClose.Location = new System.Drawing.Point(16, 48);
			this.cbVtClose.Name = "cbVtClose";
			this.cbVtClose.Size = new System.Drawing.Size(184, 24);
			this.cbVtClose.TabIndex = 1;
			this.cbVtClose.Tag = "22";
			this.cbVtClose.Text = "Close";
			// 
			// cbVtOpen
			// 
			this.cbVtOpen.Location = new System.Drawing.Point(16, 24);
			this.cbVtOpen.Name = "cbVtOpen";
			this.cbVtOpen.Size = new System.Drawing.Size(184, 24);
			this.cbVtOpen.TabIndex = 0;
			this.cbVtOpen.Tag = "21";
			this.cbVtOpen.Text = "Open";
			// 
			// grpSecurity
			// 
			this.grpSecurity.Controls.Add(this.cbRequestKey);
			this.grpSecurity.Controls.Add(this.cbAuthenticate);
			this.grpSecurity.Location = new System.Drawing.Point(16, 408);
			this.grpSecurity.Name = "grpSecurity";
			this.grpSecurity.Size = new System.Drawing.Size(224, 80);
			this.grpSecurity.TabIndex = 29;
			this.grpSecurity.TabStop = false;
			this.grpSecurity.Text = "Security Services";
			// 
			// cbRequestKey
			// 
			this.cbRequestKey.Location = new System.Drawing.Point(16, 48);
			this.cbRequestKey.Name = "cbRequestKey";
			this.cbRequestKey.Size = new System.Drawing.Size(192, 24);
			this.cbRequestKey.TabIndex = 1;
			this.cbRequestKey.Tag = "25";
			this.cbRequestKey.Text = "Request Key";
			// 
			// cbAuthenticate
			// 
			this.cbAuthenticate.Location = new System.Drawing.Point(16, 24);
			this.cbAuthenticate.Name = "cbAuthenticate";
			this.cbAuthenticate.Size = new System.Drawing.Size(192, 24);
			this.cbAuthenticate.TabIndex = 0;
			this.cbAuthenticate.Tag = "24";
			this.cbAuthenticate.Text = "Authenticate";
			// 
			// grpUnconfirmed
			// 
			this.grpUnconfirmed.Controls.Add(this.cbWhoIs);
			this.grpUnconfirmed.Controls.Add(this.cbWhoHas);
			this.grpUnconfirmed.Controls.Add(this.cbUTCTimeSynch);
			this.grpUnconfirmed.Controls.Add(this.cbTimeSynch);
			this.grpUnconfirmed.Controls.Add(this.cbUnconfTextMess);
			this.grpUnconfirmed.Controls.Add(this.cbUnconfPrivateTransfer);
			this.grpUnconfirmed.Controls.Add(this.cbUnconfEventNotif);
			this.grpUnconfirmed.Controls.Add(this.cbUnconfCOVNotif);
			this.grpUnconfirmed.Controls.Add(this.cbIHave);
			this.grpUnconfirmed.Controls.Add(this.cbIAm);
			this.grpUnconfirmed.Location = new System.Drawing.Point(488, 16);
			this.grpUnconfirmed.Name = "grpUnconfirmed";
			this.grpUnconfirmed.Size = new System.Drawing.Size(232, 272);
			this.grpUnconfirmed.TabIndex = 30;
			this.grpUnconfirmed.TabStop = false;
			this.grpUnconfirmed.Text = "Unconfirmed Services";
			// 
			// cbWhoIs
			// 
			this.cbWhoIs.Location = new System.Drawing.Point(16, 240);
			this.cbWhoIs.Name = "cbWhoIs";
			this.cbWhoIs.Size = new System.Drawing.Size(192, 24);
			this.cbWhoIs.TabIndex = 9;
			this.cbWhoIs.Tag = "34";
			this.cbWhoIs.Text = "Who Is";
			// 
			// cbWhoHas
			// 
			this.cbWhoHas.Location = new System.Drawing.Point(16, 216);
			this.cbWhoHas.Name = "cbWhoHas";
			this.cbWhoHas.Size = new System.Drawing.Size(192, 24);
			this.cbWhoHas.TabIndex = 8;
			this.cbWhoHas.Tag = "33";
			this.cbWhoHas.Text = "Who Has";
			// 
			// cbUTCTimeSynch
			// 
			this.cbUTCTimeSynch.Location = new System.Drawing.Point(16, 192);
			this.cbUTCTimeSynch.Name = "cbUTCTimeSynch";
			this.cbUTCTimeSynch.Size = new System.Drawing.Size(192, 24);
			this.cbUTCTimeSynch.TabIndex = 7;
			this.cbUTCTimeSynch.Tag = "36";
			this.cbUTCTimeSynch.Text = "UTC Time Synchronization";
			// 
			// cbTimeSynch
			// 
			this.cbTimeSynch.Location = new System.Drawing.Point(16, 168);
			this.cbTimeSynch.Name = "cbTimeSynch";
			this.cbTimeSynch.Size = new System.Drawing.Size(192, 24);
			this.cbTimeSynch.TabIndex = 6;
			this.cbTimeSynch.Tag = "32";
			this.cbTimeSynch.Text = "Time Synchronization";
			// 
			// cbUnconfTextMess
			// 
			this.cbUnconfTextMess.Location = new System.Drawing.Point(16, 144);
			this.cbUnconfTextMess.Name = "cbUnconfTextMess";
			this.cbUnconfTextMess.Size = new System.Drawing.Size(192, 24);
			this.cbUnconfTextMess.TabIndex = 5;
			this.cbUnconfTextMess.Tag = "31";
			this.cbUnconfTextMess.Text = "Unconfirmed Text Message";
			// 
			// cbUnconfPrivateTransfer
			// 
			this.cbUnconfPrivateTransfer.Location = new System.Drawing.Point(16, 120);
			this.cbUnconfPrivateTransfer.Name = "cbUnconfPrivateTransfer";
			this.cbUnconfPrivateTransfer.Size = new System.Drawing.Size(192, 24);
			this.cbUnconfPrivateTransfer.TabIndex = 4;
			this.cbUnconfPrivateTransfer.Tag = "30";
			this.cbUnconfPrivateTransfer.Text = "Unconfirmed Private Transfer";
			// 
			// cbUnconfEventNotif
			// 
			this.cbUnconfEventNotif.Location = new System.Drawing.Point(16, 96);
			this.cbUnconfEventNotif.Name = "cbUnconfEventNotif";
			this.cbUnconfEventNotif.Size = new System.Drawing.Size(192, 24);
			this.cbUnconfEventNotif.TabIndex = 3;
			this.cbUnconfEventNotif.Tag = "29";
			this.cbUnconfEventNotif.Text = "Unconfirmed Event Notification";
			// 
			// cbUnconfCOVNotif
			// 
			this.cbUnconfCOVNotif.Location = new System.Drawing.Point(16, 72);
			this.cbUnconfCOVNotif.Name = "cbUnconfCOVNotif";
			this.cbUnconfCOVNotif.Size = new System.Drawing.Size(192, 24);
			this.cbUnconfCOVNotif.TabIndex = 2;
			this.cbUnconfCOVNotif.Tag = "28";
			this.cbUnconfCOVNotif.Text = "Unconfirmed COV Notification";
			// 
			// cbIHave
			// 
			this.cbIHave.Location = new System.Drawing.Point(16, 48);
			this.cbIHave.Name = "cbIHave";
			this.cbIHave.Size = new System.Drawing.Size(192, 24);
			this.cbIHave.TabIndex = 1;
			this.cbIHave.Tag = "27";
			this.cbIHave.Text = "I Have";
			// 
			// cbIAm
			// 
			this.cbIAm.Location = new System.Drawing.Point(16, 24);
			this.cbIAm.Name = "cbIAm";
			this.cbIAm.Size = new System.Drawing.Size(192, 24);
			this.cbIAm.TabIndex = 0;
			this.cbIAm.Tag = "26";
			this.cbIAm.Text = "I Am";
			// 
			// frmBACnetServicesSupported
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(738, 559);
			this.Controls.Add(this.grpSecurity);
			this.Controls.Add(this.grpVirtTerminal);
			this.Controls.Add(this.grpRemDevManagement);
			this.Controls.Add(this.grpObjectAccess);
			this.Controls.Add(this.grpFileAccess);
			this.Controls.Add(this.grpAlarmNEvent);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.Controls.Add(this.grpUnconfirmed);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetServicesSupported";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetServicesSupported";
			this.Load += new System.EventHandler(this.frmBACnetServicesSupported_Load);
			this.grpAlarmNEvent.ResumeLayout(false);
			this.grpFileAccess.ResumeLayout(false);
			this.grpObjectAccess.ResumeLayout(false);
			this.grpRemDevManagement.ResumeLayout(false);
			this.grpVirtTerminal.ResumeLayout(false);
			this.grpSecurity.ResumeLayout(false);
			this.grpUnconfirmed.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			if (isNotValid)
				return false;

			// Null, empty or "---" counts as no value: sProperty becomes empty and the boxes keep
			// their designer state, which is unchecked.
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			char[] cDelims = {','};
			// Parentheses become spaces, which the per-field Trim removes, so "(1, 0, ...)" and
			// "1,0,..." parse alike.
			sProperty = sProperty.Replace('(', ' ');
			sProperty = sProperty.Replace(')', ' ');

			// The split is capped at 40 parts, so any extra fields stay joined in the last part;
			// fewer than 40 fields fail the length test.
			string[] sParams = sProperty.Split(cDelims, cbBoxes.Length);
			if (sParams == null || sParams.Length != cbBoxes.Length)
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_SERV_SUPPORTED, DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}
			try
			{
				for (int i=0; i < cbBoxes.Length; i++)
				{
					sParams[i] = sParams[i].Trim();
					// Only "t", "T" or "1" checks a box; any other text, including "true" or "0",
					// clears it.
					if (sParams[i] == "t" || sParams[i] == "T" || sParams[i] == "1")
						cbBoxes[i].Checked = true;
					else
						cbBoxes[i].Checked = false;
				}
			}
			catch
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_SERV_SUPPORTED, DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}
			return true;
		}

		protected override bool BuildPropertyString()
		{
			if (isNotValid)
				return false;

			// An empty sProperty left by ScanPropertyString still passes here, so a blank value is
			// rebuilt as a full 40-field list.
			if (sProperty == null)
				return false;

			sProperty = "(";
			foreach (CheckBox cb in cbBoxes)
			{
				if (cb.Checked)
					sProperty += "1";
				else
					sProperty += "0";

				// A comma follows every field except the one with Tag 39, giving 39 commas, as in
				// "(1,0,...,0)".
				if (System.Convert.ToInt32((string)cb.Tag) < cbBoxes.Length - 1)
					sProperty += ",";
			}
			sProperty += ")";
			return true;
		}

		private void bu_OK_Click(object sender, EventArgs e)
		{
			BuildPropertyString();
			// Setting DialogResult closes the modal dialog with OK.
			DialogResult = DialogResult.OK;
		}

		private void frmBACnetServicesSupported_Load(object sender, EventArgs e)
		{
			try
			{
				// ScanPropertyString reports its own parse errors; any other exception is
				// swallowed so the form still opens with the boxes as set so far.
				ScanPropertyString();
			}
			catch
			{
				// do nothing
			}
		}

	}
}

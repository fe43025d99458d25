namespace ElveRo.PG5.LonIP_Configurator
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.IO;
	using System.Xml;

	using ElveRo.PG5;
	using ElveRo.PG5.LanguageManagement;
	using ElveRo.PG5.HelpManagement;
	using ElveRo.PG5.Build;
	using ElveRo.PG5.LonIP_Configurator;
	
	public class nvtDefForm : Form
	{
		public static string STD_PROFILES = "0000000000000000-0";
		// Folder with the Profiles used by Neuron
		public string sInitialDir;
		
		// dir with nv defs file
		public string sSelDir;
		
		public string sSelNVType;
		public LanguageManager languageManager;

		HelpManager helpMan = new HelpManager();
				
		void nvtDefForm_Load(object sender, EventArgs e)
		{
			string sTemp = null;
			// sInitialDir holds the directory where to find the nv Types
			// It is either a file ending w/ "xml" or a directory
			// check sInitialDir is a file and exists, then this is the nv Types filename
			if (File.Exists(sInitialDir))
			{
				FillTypeList(sInitialDir);
				return;
			}
			
			// now check is sInitialDir is a folder
			if (Directory.Exists(Path.Combine(sInitialDir, STD_PROFILES)))
			{
				// add std nv def file 
				sTemp = Path.Combine(sInitialDir, STD_PROFILES) + @"\" + "nvs.xml";
				FillTypeList(sTemp);
			}
		}
		
		// Button to select nv definitions
		void buttonSelTypeFile_Click(object sender, EventArgs e)
		{
			// Ask user for types file
			OpenFileDialog OpenFile = new OpenFileDialog();
			
			OpenFile.Filter = "LonMark Files (*.xml)|*.xml";
			
			OpenFile.Title = "Open LonMark XML file";
			
			// set initial folder for open dialog
			OpenFile.InitialDirectory = sInitialDir;
			
			if (OpenFile.ShowDialog() == DialogResult.Cancel)
			{
				return; // path empty
			}
				
			// fill type list w/ new nv def file
			FillTypeList(OpenFile.FileName);
			
		}

		void FillTypeList(string sFileName)
		{
			int iIndex = 0;
			int i;
			string[] strArr;
			string sPath = null;
			// check if file exists
			if (!File.Exists(sFileName))
			{
				MessageBox.Show("File not exists", "File Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;	// do nothing
			}
			// try to open file, catch errors of parsing xml
			// XML has to contain defined structure
			try
			{
				FileStream FileStr = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
				StreamReader StrRead = new StreamReader(FileStr);
				
				strArr = sFileName.Split(new char[] {'\\'});
				
				for (iIndex = 0; iIndex < strArr.Length - 2; iIndex++)
				{
					sPath += strArr[iIndex];
					sPath += '\\';
				}
				
				sSelDir = strArr[strArr.Length - 2] + '\\' + strArr[strArr.Length - 1];
				
				XmlDocument doc = new XmlDocument();
				
				try
				{
					doc.Load(StrRead);
				}
				finally
				{
					 StrRead.Close();
                    FileStr.Close(); // Fix D0001008356
				}
				// First Node, get all nv types
				XmlNodeList nodeList = doc.GetElementsByTagName("nvt");
				// There should be at least ONE nv type to select, verify
				if (nodeList.Count > 0)
				{
					// fill nv types box with all nv def of file
					for (iIndex = 0; iIndex < nodeList.Count; iIndex++)
					{
						// there is some error during typelist parsing -> get out of here
						if (MainDialogue.bIsInError)
						{
							break;
						}
						XmlAttributeCollection xmlAttrib;
						xmlAttrib = nodeList[iIndex].Attributes;
						string sAttribName = null;
						for (i = 0; i < xmlAttrib.Count; i++)
						{
							// nv name
							if (xmlAttrib[i].Name == "id")
							{
								sAttribName = nodeList.Item(iIndex).Attributes[i].Value;
							}

							// add non null attributes to listbox and select item in list
							// if it matches the current nv name
							if (sAttribName != null)
							{
								int iNewIndex;
								iNewIndex = nvt_listBox.Items.Add(sAttribName);
								if (0 == string.Compare(sAttribName, lblNvName.Text, StringComparison.OrdinalIgnoreCase))
								{
									nvt_listBox.SelectedIndex = iNewIndex;
								}
								sAttribName = null;
							}
						}
					
					}
				}

			}
			catch(Exception x)
			{
				MessageBox.Show("Error opening file", "File Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// there was an error in the nv type file -> make clear this error with next statement
				MainDialogue.bIsInError = true;
			}
		}

		void buttonSelType_Click(object sender, EventArgs e)
		{
			// this should not happen, button should be diabled
			if (sSelNVType == null)
			{
				;  // do nothing
			}
			else
			{
				DialogResult = DialogResult.OK;
			}
		}
		
		private void listBox1_SelectedIndexChanged (object sender, EventArgs e)
		{
			// return sel nv type
			int iSel = nvt_listBox.SelectedIndex;
			sSelNVType = Convert.ToString(nvt_listBox.SelectedItem);
			// enable select button now
			buttonSelType.Enabled = true;
		}
		
		public void SetLanguage()
		{
			if(this.languageManager == null)
			{
				this.languageManager = new LanguageManager(this);
			}
			this.languageManager.SetControlLanguage(this);
			this.helpMan.Language = this.languageManager.CurrentLanguage;
		}
		
		
		void nvtDefForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			this.helpMan.HelpFiles = ElveRo.PG5.LonIP_Configurator.Properties.Settings.Default.HelpFile;
			this.helpMan.Language = this.languageManager.CurrentLanguage;
			this.helpMan.ShowTopic(this, "nvtDefForm");
		}

		#region Windows Forms Designer generated code
		
		public nvtDefForm()
		{
			//
			// Required by the Windows Form Designer
			//
			InitializeComponent();
			SetLanguage();
			this.Load += new EventHandler(nvtDefForm_Load);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
 {
			this.nvt_listBox = new System.Windows.Forms.ListBox();
			this.buttonSelType = new System.Windows.Forms.Button();
			this.buttonSelTypeFile = new System.Windows.Forms.Button();
			this.lblNvName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// nvt_listBox
			// 
			this.nvt_listBox.FormattingEnabled = true;
			this.nvt_listBox.Location = new System.Drawing.Point(3, 12);
			this.nvt_listBox.Name = "nvt_listBox";
			this.nvt_listBox.Size = new System.Drawing.Size(159, 121);
			this.nvt_listBox.TabIndex = 0;
			this.nvt_listBox.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// buttonSelType
			// 
			this.buttonSelType.Enabled = false;
			this.buttonSelType.Location = new System.Drawing.Point(168, 70);
			this.buttonSelType.Name = "buttonSelType";
			this.buttonSelType.Size = new System.Drawing.Size(121, 23);
			this.buttonSelType.TabIndex = 1;
			this.buttonSelType.Text = "Select Type";
			this.buttonSelType.UseVisualStyleBackColor = true;
			this.buttonSelType.Click += new System.EventHandler(this.buttonSelType_Click);
			// 
			// buttonSelTypeFile
			// 
			this.buttonSelTypeFile.Location = new System.Drawing.Point(168, 41);
			this.buttonSelTypeFile.Name = "buttonSelTypeFile";
			this.buttonSelTypeFile.Size = new System.Drawing.Size(121, 23);
			this.buttonSelTypeFile.TabIndex = 2;
			this.buttonSelTypeFile.Text = "Select NV type File";
			this.buttonSelTypeFile.UseVisualStyleBackColor = true;
			this.buttonSelTypeFile.Click += new System.EventHandler(this.buttonSelTypeFile_Click);
			// 
			// lblNvName
			// 
			this.lblNvName.AutoSize = true;
			this.lblNvName.Location = new System.Drawing.Point(168, 12);
			this.lblNvName.Name = "lblNvName";
			this.lblNvName.Size = new System.Drawing.Size(59, 13);
			this.lblNvName.TabIndex = 3;
			this.lblNvName.Text = "lblNvName";
			// 
			// nvtDefForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 147);
			this.Controls.Add(this.lblNvName);
			this.Controls.Add(this.buttonSelTypeFile);
			this.Controls.Add(this.buttonSelType);
			this.Controls.Add(this.nvt_listBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "nvtDefForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Undefined NV: set type";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.nvtDefForm_HelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private System.Windows.Forms.ListBox nvt_listBox;
		private System.Windows.Forms.Button buttonSelType;
		private System.Windows.Forms.Button buttonSelTypeFile;
		private IContainer components;
		public Label lblNvName;
		#endregion
	}
}

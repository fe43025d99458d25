using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using Syncfusion.Windows.Forms;
using Syncfusion.Runtime.Serialization;

using ElveRo.PG5.AddOnTool;

namespace ElveRo.PG5.SRM52
{
	/// <summary>
	/// This class provides the MDI implementation of the application with 
	/// MRU implementation.
	/// </summary>
	public class MDIManager
	{
		#region Member Field declaration.
		/*******************************************************/
		/// <summary>
		/// MDIParent form is the form that hosts all the MDI
		/// child forms
		/// </summary>
		protected MainForm mainFrame;

		/// <summary>
		/// Max. most recently used files
		/// </summary>
		protected int mruCount;

		// Additional fields
		/// <summary>
		/// OpenFileDialog used for open files.
		/// </summary>
		private OpenFileDialog openFileDialog1;

		/// <summary>
		/// SaveFileDialog - used for Save As menu.
		/// </summary>
		private SaveFileDialog saveFileDialog1;

		/// <summary>
		/// Gets the Editor main frame.
		/// </summary>
		/// <value>The editor main frame.</value>
		public IEditorMainFrame		EditorMainFrame
		{
			get
			{
				return mainFrame;
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="MDIManager"/> class.
		/// </summary>
		/// <param name="mainFrame">MDIParent form is the form that hosts all the MDI child forms.</param>
		/// <param name="mruCount">Max. most recently used files.</param>
		/// <param name="openFileDialogFilter">OpenFileDialog Filters.</param>
		/// <param name="saveFileDialogFilter">SaveFileDialog Filters.</param>
		/// <param name="openFileDialogTitle">OpenFileDialog Title.</param>
		public MDIManager(	
			MainForm	mainFrame, 
			int			mruCount,
			string		openFileDialogFilter,  
			string		saveFileDialogFilter, 
			string		openFileDialogTitle) 				
		{
			if(mainFrame == null)
			{
                // A null main form is rejected up front because the dialogs, the MRU list and the
                // closing hook all depend on it.
                throw new ArgumentException("A Form type expected", "mainFrame");
			}

			this.mainFrame				= mainFrame;
			this.mruCount				= mruCount;			

			// Create OpenFileDialog.
			openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter		= openFileDialogFilter;
			// The open dialog starts on the third filter entry, so the filter string passed in
			// needs at least three entries.
			openFileDialog1.FilterIndex = 3;
			openFileDialog1.Title		= openFileDialogTitle;

			// Create SaveFileDialog.
			saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter		= saveFileDialogFilter;			

			// Initialize.			
			Init();

			// Init. MRU info from storage.
			InitMRUInfoFromStorage();
		}

		#endregion

		#region Event handling functions for MDI menu file open seletion.
		
		/// <summary>
		/// Raised when the user clicks the Open Files button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void openBarItem_Click(object sender, System.EventArgs e)
		{
			OpenFile();
		}		

		/// <summary>
		/// Determines whether the file represented by the form is yet saved or not.
		/// </summary>
		/// <param name="childForm">The child form.</param>
		/// <returns>Returns true if the form represents a file that is not yet saved or <br>false</br> if the file 
		/// is saved.</returns>
		public bool IsNewFile(Form childForm)
		{
			// A form is file-less while it has an entry in fileLessForms; GetNewFileNameForForm
			// removes that entry once it is saved under a name.
			if(fileLessForms[childForm] != null)
				return true;
			return false;
		}

		/// <summary>
		/// Gets the name of the new file for the form.
		/// </summary>
		/// <param name="childForm">The child form.</param>
        /// <param name="filterIndex">The index of the filter</param>
		/// <returns>New file name chosen in Save As dialog. Returns empty string 
		/// if new file name is not chosen</returns>
		public string GetNewFileNameForForm(Form childForm, int filterIndex)
		{
            saveFileDialog1.FilterIndex = filterIndex;
			string fileName = string.Empty;
            saveFileDialog1.FileName = fileName;
			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				fileName = saveFileDialog1.FileName;
				// A name that already belongs to an open form is refused, so two windows never
				// share one file; an empty string goes back to the caller.
				if(formsFromFilename[fileName] != null)
				{
					MessageBox.Show("File is currently being used, cannot be overwritten");
					fileName = string.Empty;
				}
				else
				{
					// The form moves from the file-less table to the name table, so IsNewFile
					// returns false from here on.
					fileLessForms.Remove(childForm);
					foreach(string file in formsFromFilename.Keys)
					{
						if(childForm == formsFromFilename[file])
						{
							formsFromFilename.Remove(file);
							break;
						}
					}
					formsFromFilename[fileName] = childForm;
					// Add to MRU.
					AddMRUEntry(fileName, childForm);
				}
			}
			return fileName;
		}


		/// <summary>
		/// Opens the file using OpenFileDialog and create a MDI child form.
		/// </summary>
		public void OpenFile()
		{
			string fileToOpen = String.Empty;
			openFileDialog1.InitialDirectory = mainFrame.InitDir;
            // The filter index is set again on every open, so a filter the user picked last time
            // is not kept.
            openFileDialog1.FilterIndex = 3;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				fileToOpen = openFileDialog1.FileName;				
			}
			if (fileToOpen.Length > 0)
			{
				// A file already open in a window is brought to the front instead of being loaded
				// twice.
				if (mainFrame.IsFileOpened(fileToOpen) == null)
				{
					AddDocumentFromFileName(fileToOpen);
				}
				else
				{
					mainFrame.IsFileOpened(fileToOpen).Activate();				 
				}
			}
		}
		#endregion

		/// <summary>
		/// Event handling function when user clicks on a file listed in the MRU.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
		private void MRUListItem_Click(object sender, System.EventArgs e)
		{
			ListBarItemClickedEventArgs clickArgs = e as ListBarItemClickedEventArgs;		
			
			ListBarItem item = EditorMainFrame.MostRecentlyUsedFilesListItem;
			Form childForm = null;
			string caption;

			// Test if the item presenting the form is known yet.
			if(item.Tags.Count > clickArgs.IndexClicked && item.Tags[clickArgs.IndexClicked] != null)
			{
				// Use existing item from ListBar.
				childForm = item.Tags[clickArgs.IndexClicked] as Form;
				childForm.Activate();

				caption = item.ChildCaptions[clickArgs.IndexClicked];
				item.ChildCaptions.RemoveAt(clickArgs.IndexClicked);
				item.ChildCaptions.Insert(0, caption);

				item.Tags.RemoveAt(clickArgs.IndexClicked);
				item.Tags.Insert(0, childForm);
			}
			else
			{
				// Create new document			
				string file = item.ChildCaptions[clickArgs.IndexClicked];
				// Remove entry for this file and later add with AddDocumentFromFileName which will insert it at index 0.
				item.ChildCaptions.RemoveAt(clickArgs.IndexClicked);
				// Tags can hold fewer entries than captions, for example entries loaded from
				// storage, so the count is checked before removing.
				if(item.Tags.Count > clickArgs.IndexClicked)
				{
					item.Tags.RemoveAt(clickArgs.IndexClicked);
				}
				AddDocumentFromFileName(file);
			}
		}

		/// <summary>
		/// Creates a new child form and adds to MDI client area from a file name.
		/// </summary>
        public virtual void AddDocumentFromFileName(string filename)
        {
            mainFrame.Cursor = Cursors.WaitCursor;
            string msg = mainFrame.languageManager.GetMessage("@LOADING");
            mainFrame.SetPaneText(string.Format(msg, Path.GetFileName(filename)), false);

            // The name table is checked here too, so an MRU click on an open file also only
            // activates its window.
            if (formsFromFilename[filename] != null)
            {
                //Document is already open...
                Form childForm = formsFromFilename[filename] as Form;
                childForm.Activate();
                mainFrame.Cursor = Cursors.Default;
                return;
            }

            Form newForm = EditorMainFrame.CreateDocumentFromFileName(filename);
            // A null form means the file could not be loaded; it is then left out of the name
            // table and the MRU list.
            if (newForm != null)
            {
                formsFromFilename[filename] = newForm;
                AddDocument(newForm);
                // Add to MRU.
                AddMRUEntry(filename, newForm);
            }

            mainFrame.Cursor = Cursors.Default;
            mainFrame.SetPaneText(mainFrame.languageManager.GetMessage("@READY"), false);
		}

		/// <summary>
		/// Adds the childform as MDI child.
		/// </summary>
		/// <param name="newForm">The new form.</param>
		private void AddDocument(Form newForm)
		{
			newForm.MdiParent = mainFrame;
			newForm.Show();
			newForm.FormClosing += new FormClosingEventHandler(newForm_FormClosing);	
			newForm.FormClosed  += new System.Windows.Forms.FormClosedEventHandler(newForm_FormClosed);		
			newForm.Closing		+= new System.ComponentModel.CancelEventHandler(ChildClosing);		
		}

		void newForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// UpdateWindows is queued rather than called, so it runs after the close has finished.
			mainFrame.BeginInvoke(new MethodInvoker(mainFrame.UpdateWindows));
		}

		/// <summary>
		/// Adds a new childform as MDI document.
		/// </summary>
		/// <param name="newForm">The winChildForm.</param>
		public void AddNewDocument(Form newForm)
		{
			fileLessForms[newForm] = 1;						
			AddDocument(newForm);
		}

        
		/// <summary>
		/// Adds to MRU.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="form">Form representing the file name.</param>
		private void AddMRUEntry(string filename, Form form)
        {
			if(EditorMainFrame == null || EditorMainFrame.MostRecentlyUsedFilesListItem == null)
			{
				return;
			}

	        // Get MRU ListBarItem.
	        ListBarItem item = EditorMainFrame.MostRecentlyUsedFilesListItem;
	        int indexOfFile = item.ChildCaptions.IndexOf(filename);

	        // If the file is present in the MRU already, when it should move to the top.
	        if( indexOfFile != - 1)
	        {
		        item.ChildCaptions.RemoveAt(indexOfFile);
		        // Tags may be shorter than captions, so a tag is removed only if one exists at
		        // that index.
		        if(item.Tags.Count > indexOfFile)
		        {
			        item.Tags.RemoveAt(indexOfFile);
		        }
	        }
	        // If the MRU is full, remove its last component.
	        if(item.ChildCaptions.Count >= mruCount)
	        {
		        // Example with mruCount 5: a full list of 5 drops index 4, so inserting the new
		        // file at index 0 keeps 5 entries.
		        item.ChildCaptions.RemoveAt(mruCount - 1);
	        }
	        if(item.Tags.Count >= mruCount)
	        {
		        item.Tags.RemoveAt(mruCount - 1);
	        }
	        // Add at the top.
	        item.ChildCaptions.Insert(0, filename);
	        item.Tags.Insert(0, form);

	        // Listen for the form dispose.
	        form.Disposed += new EventHandler(ChildFormDisposed);
        }

		/// <summary>
		/// Expects user to reply to the question whether to save the file or not.
		/// </summary>
		/// <param name="p_sFile">The file name.</param>
		/// <returns>Dialog result from MessageBox.Show</returns>
		public DialogResult AskSave(string p_sFile)
		{
			String sMessage = "Save changes to " + Path.GetFileName(p_sFile) + "?";			
			return MessageBox.Show(mainFrame, sMessage, "Lanverex Symbol Editor", 
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		}

		/// <summary>
		/// Handles the FormClosing event 
		/// of new document form in order to ask user to close or not.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
		private void newForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (mainFrame.CanClose() == true)
			{
				// A close started by the main form is recorded, so saved names are collected for
				// the suite instead of reported one at a time.
				if (e.CloseReason == System.Windows.Forms.CloseReason.MdiFormClosing)
				{
					mainFrame.CloseState = true;				
				}		

				IEditor editor = sender as IEditor;
				if(editor != null)
				{
					bool closeForm = false;
	
					// Unmodified files, and editors that set SkipSave, close without asking.
					if (editor.IsModified && !editor.SkipSave)
					{					
						DialogResult res = DialogResult.Yes;
						// With SkipSaveQuestion set, the answer is taken as Yes and the file is
						// saved without asking.
						if(!editor.SkipSaveQuestion)
						{
							res = AskSave(editor.FileName);
						}					

						if (res == DialogResult.Yes)
						{					
							//If saving a file/document canceled
							// Don't abort saving other documents...
							if (EditorMainFrame.SaveFile(editor))
							{							
								//Closing mainform or all SymEdit windows, save file name...
								if (mainFrame.CloseState)
								{
									// Names are separated by ';', and every name including the
									// last ends with one.
									mainFrame.sbDocuments.Append(editor.FileName);
									mainFrame.sbDocuments.Append(";");
								}
								else if (mainFrame.DevicePath != null && mainFrame.DevicePath.Length > 0)
								{
									// In a single close, each saved file is reported to the suite
									// at once, but only when a device path was given.
									PG5Messaging.SPGNotifyFileSaved(mainFrame.DevicePath, editor.FileName);
								}
								closeForm = true;
							}
						}
						else if (res == DialogResult.No)
						{
							closeForm = true;
						}
					}
					else
					{
						closeForm = true;
					}
	
					// Abort close if cannot save.
					if(closeForm == false)
					{
						e.Cancel = true;
						return;
					}
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		private void ChildClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
        }

		/// <summary>
		/// Event handler for a form disposing, to deal with closing the file.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
		private void ChildFormDisposed(object sender, EventArgs e)
		{
			Form form = sender as Form;
			
			form.Closing -= new System.ComponentModel.CancelEventHandler(ChildClosing);

			ListBarItem item = EditorMainFrame.MostRecentlyUsedFilesListItem;
			for(int i = 0; i < item.Tags.Count; i++)
			{		
				object obj = item.Tags[i];
				if(obj == form)
				{
					// Clear the entry, but keep the other information so refreshing is not
					// necessary.
					item.Tags[i] = null;
				}
			}
			// The loop stops right after Remove, because changing the Hashtable during foreach
			// would break the enumeration.
			foreach(string file in formsFromFilename.Keys)
			{
				if(form == formsFromFilename[file])
				{
					formsFromFilename.Remove(file);
					break;
				}
			}
		}

		#region Internals

		/// <summary>
		/// Hashtable of form against filename.
		/// </summary>
		/// <value></value>
		/// <remarks>Also used to check duplicate entries.</remarks>
		private Hashtable formsFromFilename = new System.Collections.Hashtable();

		/// <summary>
		/// Hashtable of forms having no filenames.
		/// When the user doesn't save a new document,
		/// no filename is associated with the form.
		/// </summary>
		private Hashtable fileLessForms = new System.Collections.Hashtable();
		
		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <remarks>Hook events.</remarks>
		protected virtual void Init()
		{
			if(EditorMainFrame != null)
			{
				if(EditorMainFrame.MostRecentlyUsedFilesListItem != null)
				{
					EditorMainFrame.MostRecentlyUsedFilesListItem.Click +=new System.EventHandler(MRUListItem_Click);				
				}
				if(EditorMainFrame.OpenFilesBarItem != null)
				{
					EditorMainFrame.OpenFilesBarItem.Click += new System.EventHandler(openBarItem_Click);
				}
			}

			mainFrame.Closing += new System.ComponentModel.CancelEventHandler(EditorMainFrame_Closing);		
		}

		/// <summary>
		/// Handles the Closing event of the EditorMainFrame control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected virtual void EditorMainFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{				
			// Save MRU info.
			SaveMRUInfoIntoStorage();
		}

		/// <summary>
		/// Saves the MRU info into storage.
		/// </summary>
		private void SaveMRUInfoIntoStorage()
		{
			if(EditorMainFrame != null)
			{
				try
				{
					AppStateSerializer serializer = AppStateSerializer.GetSingleton();
					System.Text.StringBuilder strb = new System.Text.StringBuilder();
					foreach(string fileEntry in EditorMainFrame.MostRecentlyUsedFilesListItem.ChildCaptions)
					{
						strb.Append(fileEntry);
						// Entries are joined with '!', which assumes no path contains that
						// character; the load step splits on it and skips the empty last piece.
						strb.Append("!");
					}
					// Errors while saving are swallowed, so closing the main form never fails
					// because the MRU list could not be stored.
					serializer.SerializeObject(MRUFilesInfoTag, strb.ToString());
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Initializes the MRU info from storage.
		/// </summary>
		private void InitMRUInfoFromStorage()
		{
			if(EditorMainFrame != null)
			{
				try
				{
					AppStateSerializer serializer = AppStateSerializer.GetSingleton();
					object serializedObject = serializer.DeserializeObject(MRUFilesInfoTag);

					// Test.
					if(serializedObject != null)
					{
						string serialized = serializedObject as string;
						string[] fileEntries = serialized.Split('!');
						// The list is cleared only after stored data is found, so without saved
						// MRU data the list stays as it was.
						EditorMainFrame.MostRecentlyUsedFilesListItem.ChildCaptions.Clear();
						foreach(string fileEntry in fileEntries)
						{
							if(fileEntry.Length > 0)
							{
								EditorMainFrame.MostRecentlyUsedFilesListItem.ChildCaptions.Add(fileEntry);
							}
						}
					}
				}
				catch
				{
				}			
			}
		}

		/// <summary>
		/// Field tag name to serialize and deserialize tags.
		/// </summary>
		private static string MRUFilesInfoTag = "MRUInfo";
		#endregion Internals		
	}

}

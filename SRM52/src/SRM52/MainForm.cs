using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools.XPMenus;

using ElveRo.PG5.AddOnTool;
using ElveRo.PG5.DBInterface;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.SymUtils;

namespace ElveRo.PG5.SRM52
{
	/// <summary>
	/// The main window of the symbol editor: an MDI frame with one SymbolDocument per open file,
	/// the File, Edit and Window menus, the recent-files list, a status bar and the hidden
	/// PG5Messaging window that answers the project manager.
	/// </summary>
	public class MainForm : Form, IEditorMainFrame
	{
		public LanguageManager languageManager;
		public bool CloseState = false;
		public StringBuilder sbDocuments = new StringBuilder();

		private string m_sDevicePath = null;
		private string m_sInitDir = "";
		private ArrayList m_Plugins;
		private MDIManager mdiManager;
		private PG5Messaging m_Messaging;
		private MenuStrip menuStrip;
		private ToolStripMenuItem mnuFile, mnuRecent, mnuEdit, mnuWindow;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel statusPane;
		private BarManager barManager;
		private BarItem openBarItem;
		private ListBarItem mruListItem;

		public MainForm(string[] args)
		{
			languageManager = new LanguageManager(this);
			foreach (string sArg in args)
			{
				if (string.Compare(sArg, 0, "/device=", 0, 8, StringComparison.OrdinalIgnoreCase) == 0)
				{
					m_sDevicePath = sArg.Substring(8).Trim('"');
				}
			}
			m_Plugins = SymbolPluginHelpers.LoadPluginList(System.Reflection.Assembly.GetExecutingAssembly().Location);

			Text = "Symbol Editor";
			IsMdiContainer = true;
			Size = new System.Drawing.Size(1000, 700);
			menuStrip = new MenuStrip();
			statusStrip = new StatusStrip();
			statusPane = new ToolStripStatusLabel();
			statusStrip.Items.Add(statusPane);
			barManager = new BarManager(this, menuStrip);
			openBarItem = new BarItem();
			openBarItem.Text = "&Open...";
			mruListItem = new ListBarItem();
			mruListItem.Text = "Recent &files";

			mnuFile = new ToolStripMenuItem("&File");
			ToolStripMenuItem mnuOpen = new ToolStripMenuItem(openBarItem.Text, null, delegate { openBarItem.PerformClick(); }) { ShortcutKeys = Keys.Control | Keys.O };
			mnuRecent = new ToolStripMenuItem(mruListItem.Text);
			mnuRecent.DropDownItems.Add(new ToolStripMenuItem());
			mnuRecent.DropDownOpening += delegate { mruListItem.FillMenu(mnuRecent, 0); };
			mnuFile.DropDownItems.AddRange(new ToolStripItem[] {
				mnuOpen,
				new ToolStripMenuItem("&Save", null, delegate { SaveActive(); }) { ShortcutKeys = Keys.Control | Keys.S },
				new ToolStripMenuItem("&Close", null, delegate { if (ActiveMdiChild != null) ActiveMdiChild.Close(); }) { ShortcutKeys = Keys.Control | Keys.F4 },
				new ToolStripSeparator(), mnuRecent, new ToolStripSeparator(),
				new ToolStripMenuItem("E&xit", null, delegate { Close(); }) });

			mnuEdit = new ToolStripMenuItem("&Edit");
			mnuEdit.DropDownItems.AddRange(new ToolStripItem[] {
				new ToolStripMenuItem("&Undo", null, delegate { Editor(e => e.Undo()); }),
				new ToolStripMenuItem("&Redo", null, delegate { Editor(e => e.Redo()); }),
				new ToolStripSeparator(),
				new ToolStripMenuItem("Cu&t", null, delegate { Editor(e => e.Cut()); }),
				new ToolStripMenuItem("&Copy", null, delegate { Editor(e => e.Copy()); }),
				new ToolStripMenuItem("&Paste", null, delegate { Editor(e => e.Paste()); }),
				new ToolStripMenuItem("&Delete", null, delegate { Editor(e => e.Delete()); }),
				new ToolStripMenuItem("Select &all", null, delegate { Editor(e => e.SelectAll()); }),
				new ToolStripSeparator(),
				new ToolStripMenuItem("&Find", null, delegate { Editor(e => e.Find()); }) });

			mnuWindow = new ToolStripMenuItem("&Window");
			mnuWindow.DropDownItems.AddRange(new ToolStripItem[] {
				new ToolStripMenuItem("&Cascade", null, delegate { LayoutMdi(MdiLayout.Cascade); }),
				new ToolStripMenuItem("Tile &horizontally", null, delegate { LayoutMdi(MdiLayout.TileHorizontal); }) });
			menuStrip.MdiWindowListItem = mnuWindow;
			menuStrip.Items.AddRange(new ToolStripItem[] { mnuFile, mnuEdit, mnuWindow });
			Controls.Add(statusStrip);
			Controls.Add(menuStrip);
			MainMenuStrip = menuStrip;

			string sFilter = SymbolPluginHelpers.CreateExtensionList(m_Plugins, false);
			string sOpenFilter = string.Format("All files (*.*)|*.*|{0}", sFilter);
			mdiManager = new MDIManager(this, 8, sOpenFilter, SymbolPluginHelpers.CreateExtensionList(m_Plugins, true), "Open symbol file");
			m_Messaging = new PG5Messaging(this, Program.sPG5MessageWindowName);
			SetPaneText(languageManager.GetMessage("@READY"), false);
		}

		#region IEditorMainFrame
		public ListBarItem MostRecentlyUsedFilesListItem
		{
			get { return mruListItem; }
		}

		public BarItem OpenFilesBarItem
		{
			get { return openBarItem; }
		}

		public BarManager BarManager
		{
			get { return barManager; }
		}

		/// <summary>
		/// Loads a symbol file through the importer plug-in of its extension into a new window;
		/// null (with a message) when no plug-in reads it or it can't be read.
		/// </summary>
		public Form CreateDocumentFromFileName(string filename)
		{
			ISymbolDBHandler importer = SymbolPluginHelpers.GetImporterFromFile(m_Plugins, Path.GetExtension(filename));
			if (importer == null)
			{
				MessageBox.Show(this, string.Format("No importer plugin found for {0}", filename), Text);
				return null;
			}
			SymbolDocument doc = new SymbolDocument(importer, filename);
			if (!doc.Load())
			{
				doc.Dispose();
				return null;
			}
			// The symbols belong to the device of the command line: go to definition, the
			// cross-reference and the watch window name it.
			if (m_sDevicePath != null)
				doc.DataBase.GetDataSet().m_sProject = m_sDevicePath;
			return doc;
		}

		/// <summary>
		/// Saves an editor; a file not yet named is first given a name.
		/// </summary>
		public bool SaveFile(IEditor childEditor)
		{
			Form form = childEditor as Form;
			if (form != null && mdiManager.IsNewFile(form))
			{
				string sName = mdiManager.GetNewFileNameForForm(form, 1);
				if (sName.Length == 0)
					return false;
				childEditor.FileName = sName;
			}
			return childEditor.Save();
		}
		#endregion

		public string InitDir
		{
			get { return m_sInitDir; }
		}

		public string DevicePath
		{
			get { return m_sDevicePath; }
		}

		/// <summary>
		/// Opens the files named on the command line; an option starts with '/' (an absolute path
		/// of a file that exists is a file).
		/// </summary>
		public void OpenFile(string[] args)
		{
			foreach (string sArg in args)
			{
				if (sArg.Length == 0 || sArg.StartsWith("/") && !File.Exists(sArg))
					continue;
				string sFile = Path.GetFullPath(sArg.Trim('"'));
				m_sInitDir = Path.GetDirectoryName(sFile);
				mdiManager.AddDocumentFromFileName(sFile);
			}
		}

		public Form IsFileOpened(string p_sFile)
		{
			foreach (Form form in MdiChildren)
			{
				IEditor editor = form as IEditor;
				if (editor != null && string.Compare(Path.GetFullPath(editor.FileName), Path.GetFullPath(p_sFile), StringComparison.OrdinalIgnoreCase) == 0)
					return form;
			}
			return null;
		}

		public void SetPaneText(string p_sText, bool p_bError)
		{
			statusPane.Text = p_sText;
			statusPane.ForeColor = p_bError ? System.Drawing.Color.Red : System.Drawing.SystemColors.ControlText;
		}

		/// <summary>
		/// A window may close unless a modal dialog of the editor is open.
		/// </summary>
		public bool CanClose()
		{
			return Enabled;
		}

		/// <summary>
		/// After a window closed: the title shows the active file, and the status bar is ready.
		/// </summary>
		public void UpdateWindows()
		{
			if (IsDisposed || Disposing)
				return;
			Text = ActiveMdiChild != null ? string.Format("Symbol Editor - {0}", ActiveMdiChild.Text) : "Symbol Editor";
			SetPaneText(languageManager.GetMessage("@READY"), false);
		}

		protected override void OnMdiChildActivate(EventArgs e)
		{
			base.OnMdiChildActivate(e);
			UpdateWindows();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The files saved while closing go to the project manager in one list.
			if (sbDocuments.Length > 0 && m_sDevicePath != null && m_sDevicePath.Length > 0)
				PG5Messaging.SPGNotifyFileSaved(m_sDevicePath, sbDocuments.ToString());
			base.OnFormClosed(e);
		}

		private void Editor(Action<SymbolManager.SymbolEditor> p_action)
		{
			SymbolDocument doc = ActiveMdiChild as SymbolDocument;
			if (doc != null)
				p_action(doc.Editor);
		}

		private void SaveActive()
		{
			IEditor editor = ActiveMdiChild as IEditor;
			if (editor != null && SaveFile(editor) && m_sDevicePath != null && m_sDevicePath.Length > 0)
				PG5Messaging.SPGNotifyFileSaved(m_sDevicePath, editor.FileName);
		}

		#region PG5Messaging
		/// <summary>
		/// The command line that another start handed on: its files are opened here.
		/// </summary>
		public bool PG5Messaging_ProcessCommandLine(string[] args)
		{
			Activate();
			OpenFile(args);
			return true;
		}

		public int PG5Messaging_IsDeviceWnd(string p_sDevicePath)
		{
			return m_sDevicePath != null && PG5Messaging.PathsCompareWithoutExt(m_sDevicePath, p_sDevicePath) ? 1 : 0;
		}

		public int PG5Messaging_IsFileOpen(string p_sFile)
		{
			return IsFileOpened(p_sFile) != null ? 1 : 0;
		}

		public int PG5Messaging_AnyChangedFiles()
		{
			foreach (Form form in MdiChildren)
			{
				IEditor editor = form as IEditor;
				if (editor != null && editor.IsModified)
					return 1;
			}
			return 0;
		}

		/// <summary>
		/// Saves every modified file without asking; 1 when all could be saved.
		/// </summary>
		public int PG5Messaging_SaveModifiedFiles()
		{
			int iResult = 1;
			foreach (Form form in MdiChildren)
			{
				IEditor editor = form as IEditor;
				if (editor != null && editor.IsModified && !SaveFile(editor))
					iResult = 0;
			}
			return iResult;
		}

		/// <summary>
		/// Shows a symbol of a file: the file is opened (or brought forward) and the symbol selected.
		/// </summary>
		public void PG5Messaging_Xref(string p_sSymbol, string p_sFile)
		{
			Form form = IsFileOpened(p_sFile);
			if (form == null && File.Exists(p_sFile))
			{
				mdiManager.AddDocumentFromFileName(p_sFile);
				form = IsFileOpened(p_sFile);
			}
			SymbolDocument doc = form as SymbolDocument;
			if (doc != null)
			{
				doc.Activate();
				doc.Editor.SelectSymbolFromName(p_sSymbol);
			}
		}

		/// <summary>
		/// A symbol renamed in the project: the open files that define it follow; the number of files changed.
		/// </summary>
		public int PG5Messaging_UpdateSymbol(string p_sOldName, string p_sNewName)
		{
			int iCount = 0;
			foreach (Form form in MdiChildren)
			{
				SymbolDocument doc = form as SymbolDocument;
				if (doc != null && doc.RenameSymbol(p_sOldName, p_sNewName))
					iCount++;
			}
			return iCount;
		}

		/// <summary>
		/// The project manager's shutdown: the window closes as if the user closed it.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m_Messaging != null && (uint)(long)m.Msg == m_Messaging.MsgShutdown)
			{
				Close();
				return;
			}
			base.WndProc(ref m);
		}
		#endregion
	}
}

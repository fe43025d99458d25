using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymbolManager;

namespace ElveRo.PG5.SRM52
{
	/// <summary>
	/// The window of one open symbol file: its symbol database, read and written through the
	/// importer plug-in of the file's extension, shown in a SymbolEditor.
	/// </summary>
	public class SymbolDocument : Form, IEditor, IMessageHandler
	{
		private Remotable.RemoteClass m_Remote;
		private string m_sID = Guid.NewGuid().ToString();
		private ISymbolDBHandler m_Importer;
		private SymbolDataBase m_DB;
		private SymbolEditor m_Editor;
		private string m_sFileName;
		private bool m_bSkipSaveQuestion = false;
		private bool m_bSkipSave = false;

		public SymbolDocument(ISymbolDBHandler p_importer, string p_sFileName)
		{
			m_Importer = p_importer;
			m_sFileName = p_sFileName;
			m_Editor = new SymbolEditor();
			m_Editor.Dock = DockStyle.Fill;
			Controls.Add(m_Editor);
			m_Editor.AddHandler(this);
			Size = new System.Drawing.Size(900, 500);
			Text = Path.GetFileName(p_sFileName);
		}

		public SymbolEditor Editor
		{
			get { return m_Editor; }
		}

		public SymbolDataBase DataBase
		{
			get { return m_DB; }
		}

		/// <summary>
		/// Reads the file into a new database and shows it; the errors of the plug-in are shown,
		/// and a file that can't be opened gives false.
		/// </summary>
		public bool Load()
		{
			m_DB = new SymbolDataBase();
			m_DB.Init(true);
			m_Importer.ClearErrors();
			bool bOK = m_Importer.OpenFile(m_sFileName, m_DB);
			ShowErrors(m_Importer);
			if (!bOK)
			{
				MessageBox.Show(string.Format("Can't open file: {0}", m_sFileName), "Symbol Editor");
				return false;
			}
			m_DB.SetOwner(m_sFileName, false);
			m_DB.SetModified(false);
			m_DB.GetDataSet().ModifiedEvent += new ModifiedDelegate(DataSet_ModifiedEvent);
			m_DB.ShowStatusMsgEvent += new ShowStatusMsgDelegate(DataBase_ShowStatusMsgEvent);
			m_DB.ShowErrorMsgEvent += new ShowErrorMsgDelegate(DataBase_ShowErrorMsgEvent);
			m_Editor.SetDataSet(m_DB);
			return true;
		}

		private void ShowErrors(ISymbolDBHandler p_handler)
		{
			StErrorMessage st = new StErrorMessage();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < p_handler.GetErrorCount() && i < 20; i++)
			{
				if (p_handler.GetErrorMessage(i, ref st))
					sb.AppendLine(string.Format("{0} {1}: {2}", st.Module, st.Source, st.Description));
			}
			if (sb.Length > 0)
				MessageBox.Show(sb.ToString(), Path.GetFileName(m_sFileName));
		}

		/// <summary>The database's messages go to the main window's status bar, errors in red.</summary>
		private void DataBase_ShowStatusMsgEvent(string ids, string sMsg)
		{
			if (MdiParent is MainForm)
				((MainForm)MdiParent).SetPaneText(sMsg, false);
		}

		private void DataBase_ShowErrorMsgEvent(string ids, string sMsg)
		{
			if (MdiParent is MainForm)
				((MainForm)MdiParent).SetPaneText(sMsg, true);
		}

		private void DataSet_ModifiedEvent(bool p_bState, bool p_bOldState)
		{
			Text = Path.GetFileName(m_sFileName) + (p_bState ? " *" : "");
		}

		#region IEditor
		public bool SkipSaveQuestion
		{
			get { return m_bSkipSaveQuestion; }
			set { m_bSkipSaveQuestion = value; }
		}

		public bool SkipSave
		{
			get { return m_bSkipSave; }
			set { m_bSkipSave = value; }
		}

		public bool IsModified
		{
			get
			{
				m_Editor.CloseEditing();
				return m_DB != null && m_DB.GetDataSet() != null && m_DB.GetDataSet().Modified;
			}
		}

		public string FileName
		{
			get { return m_sFileName; }
			set
			{
				m_sFileName = value;
				Text = Path.GetFileName(value);
				if (m_DB != null)
					m_DB.SetOwner(value, IsModified);
			}
		}

		/// <summary>
		/// Writes the database to the file through the plug-in of its extension; the plug-in's
		/// messages are shown when it could not write the file.
		/// </summary>
		public bool Save()
		{
			m_Editor.CloseEditing();
			ISymbolDBHandler exporter = m_Importer;
			if (string.Compare(Path.GetExtension(m_sFileName), Path.GetExtension(m_Importer.Extension.Split(',')[0].Trim('*')), StringComparison.OrdinalIgnoreCase) != 0)
				exporter = SymUtils.SymbolPluginHelpers.GetImporterFromFile(SymUtils.SymbolPluginHelpers.LoadPluginList(System.Reflection.Assembly.GetExecutingAssembly().Location), Path.GetExtension(m_sFileName));
			if (exporter == null || !exporter.IsExportable)
			{
				MessageBox.Show(string.Format("{0} can't be written in this format.", m_sFileName), "Symbol Editor");
				return false;
			}
			exporter.ClearErrors();
			bool bOK = exporter.SaveFile(m_sFileName, m_DB, null);
			if (bOK)
			{
				m_DB.SetModified(false);
				Send(delegate { m_Remote.Update(m_sFileName, m_sID); });
				return true;
			}
			ShowErrors(exporter);
			return false;
		}
		#endregion

		#region IMessageHandler
		public void SetCommObject(object p_obj)
		{
			m_Remote = p_obj as Remotable.RemoteClass;
		}

		private void Send(Action p_call)
		{
			try
			{
				if (m_Remote != null)
					p_call();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.Print(ex.Message);
			}
		}

		private bool IsFile(string p_sFile)
		{
			return string.Compare(Path.GetFullPath(p_sFile), Path.GetFullPath(m_sFileName), StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// "GETDB=file" is answered with the symbols of this window when it holds that file (as the
		/// text of its plug-in). A symbol file that the server hands on (from another start's command
		/// line or the global table) is opened in this program's window.
		/// </summary>
		public object SendMessageHandler(string message)
		{
			if (message.StartsWith("GETDB="))
			{
				string sLines = null;
				if (IsFile(message.Substring(6)) && m_Importer.SaveToString(ref sLines, m_DB, null))
					return sLines;
				return null;
			}
			if (message != "ID=" && File.Exists(message) && MdiParent is MainForm && !IsFile(message))
				((MainForm)MdiParent).OpenFile(new string[] { message });
			return null;
		}

		/// <summary>
		/// Another window saved a file that this one shows: unless it was changed here too, it is
		/// read again.
		/// </summary>
		public void UpdateMessageHandler(string sFile, object obj)
		{
			if (m_sID.Equals(obj) || !IsFile(sFile))
				return;
			BeginInvoke(new MethodInvoker(delegate
			{
				if (m_DB.GetDataSet().Modified)
					return;
				m_Editor.ClearDataSet();
				Load();
			}));
		}
		#endregion

		/// <summary>
		/// Renames a symbol of this file; false when the file has no symbol of that name.
		/// </summary>
		public bool RenameSymbol(string p_sOldName, string p_sNewName)
		{
			DataRow[] rows = m_DB.GetDataSet().SymbolTable.Select(string.Format("FullName = '{0}'", p_sOldName.Replace("'", "''")));
			if (rows.Length == 0)
				return false;
			rows[0]["Name"] = p_sNewName;
			rows[0]["FullName"] = p_sNewName;
			m_DB.SetModified(true);
			return true;
		}

		/// <summary>
		/// When no handler cancels the close, the editor lets go of the database and the server.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (!e.Cancel)
			{
				m_Editor.ClearDataSet();
				m_Editor.CloseCommunication();
			}
		}
	}
}

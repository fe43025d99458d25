using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymUtils;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Moves public symbols of a file into the global symbol file of its folder: the symbols are
	/// added there as public and become external declarations in the file.
	/// </summary>
	public class GlobalSymHandler
	{
		private string m_sGlobalFile;
		private SymbolDataBase m_SourceDB;
		private SymbolDataBase m_GlobalDB;
		private ISymbolDBHandler m_Handler;

		public GlobalSymHandler(string p_sGlobalFile)
		{
			m_sGlobalFile = p_sGlobalFile;
		}

		/// <summary>
		/// The global file belongs to the project by lying in its folder; there is no project
		/// manager to add it to.
		/// </summary>
		public bool CheckGlobalsy5Added(string p_sProject)
		{
			return true;
		}

		public OpenResult OpenGlobalSymbolFile(SymbolDataBase p_db)
		{
			m_SourceDB = p_db;
			m_Handler = SymbolPluginHelpers.GetImporterFromFile(SymbolPluginHelpers.LoadPluginList(System.Reflection.Assembly.GetExecutingAssembly().Location), Path.GetExtension(m_sGlobalFile));
			if (m_Handler == null)
				return OpenResult.Failed;
			if (File.Exists(m_sGlobalFile) && (File.GetAttributes(m_sGlobalFile) & FileAttributes.ReadOnly) != 0)
				return OpenResult.FileReadOnly;
			m_GlobalDB = new SymbolDataBase();
			m_GlobalDB.Init(true);
			if (File.Exists(m_sGlobalFile) && !m_Handler.OpenFile(m_sGlobalFile, m_GlobalDB))
				return OpenResult.Failed;
			m_GlobalDB.SetOwner(m_sGlobalFile, false);
			return OpenResult.OK;
		}

		/// <summary>
		/// Adds the symbols as public to the global file (a name that is there already is kept);
		/// with p_bExternal they become external declarations in their own file.
		/// </summary>
		public bool MoveSelectedSymbols(List<int> p_IDs, bool p_bExternal)
		{
			Symbols source = m_SourceDB.GetDataSet();
			Symbols global = m_GlobalDB.GetDataSet();
			bool bMoved = false;
			foreach (int id in p_IDs)
			{
				DataRow dr = source.SymbolTable.FindByID(id);
				if (dr == null)
					continue;
				if (global.SymbolTable.Select(string.Format("FullName = '{0}' AND Deleted = 0", dr["FullName"].ToString().Replace("'", "''"))).Length == 0)
				{
					m_GlobalDB.AddSymbol(dr["FullName"].ToString(), dr["Type"].ToString(), dr["Expression"].ToString(), dr["InitValue"].ToString(), dr["Comment"].ToString(), (int)Symbols.Scopes.Public, -1, false);
				}
				if (p_bExternal)
				{
					dr["ScopeID"] = (int)Symbols.Scopes.External;
					dr["Expression"] = "";
				}
				bMoved = true;
			}
			return bMoved;
		}

		public void CloseAndUpdateSymbolFile()
		{
			m_Handler.SaveFile(m_sGlobalFile, m_GlobalDB, null);
		}

		public string GetErrorMessage(OpenResult p_result)
		{
			switch (p_result)
			{
				case OpenResult.FileReadOnly:
					return string.Format("{0} is read-only", m_sGlobalFile);
				case OpenResult.NotExists:
					return string.Format("{0} does not exist", m_sGlobalFile);
				default:
					return string.Format("Can't open {0}", m_sGlobalFile);
			}
		}
	}
}

/*
 * Holds the symbol database as a typed DataSet of symbol, group, tag, type, error and undo/redo
 * tables, and keeps derived data consistent as rows change. Init loads the type list and hash
 * tables and puts every table into load mode. SetInited(true) then ends load mode and attaches the
 * change handlers, and SetInited(false) detaches them again for bulk work. While they are
 * attached, group renames rebuild FullName down the group tree, tag and tag-list changes rebuild
 * each affected symbol's tag string, and user edits to group columns are stored as undo rows keyed
 * by the current session ID. Checking methods validate groups and symbols and write or clear rows
 * in SymbolErrorTable, with group rows offset by GROUP_OFFSET, while static helpers split address
 * text and expand '#' and '{...}' fields.
 */
using System;
using ElveRo.PG5;
using System.Xml;
using System.Data;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Xml.Serialization;
using ElveRo.PG5.SymbolManager;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.Build;


namespace ElveRo.PG5.SymbolDB  {
	/// <summary>
	///Represents a strongly typed in-memory cache of data.
	///</summary>
	[global::System.Serializable()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.ComponentModel.ToolboxItem(true)]
	[global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
	[global::System.Xml.Serialization.XmlRootAttribute("Symbols")]
	[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public partial class Symbols : DataSet {								//Symbols
#region [>>> internal definitions <<<]
		/// <summary>
		/// File name of the type list that Init looks for in the application directory; if the file
		/// is absent, FillDefaultTypes fills TypeTable instead.
		/// </summary>
		const string sTypeCfg="SRM52TypeList.xml";
		const string sTagCfg="SRM52TagList.xml";
		/// <summary>
		/// Defines the current session i.e. user operation added to the undo stack.
		/// </summary>
		int m_SessionID=0;
		/// <summary>
		/// Prevent messages when the group table column changes
		/// </summary>
		public bool GroupTableColumnChgangingTest=false;
		/// <summary>
		/// Identify first insertion column on a new row;
		/// </summary>
		private bool rowunderInsertion=false;
		public bool FRemote=false;              //If this symbol database is in remote use. Remote or editing (TURBO-Task expressions)
		/// <summary>
		/// Define last selected module
		/// </summary>
		public string m_sModule;		// Module-properties of symbol/group

		bool m_Modified;
		int m_RowID;
		int m_TagID;
		bool m_bLockSystemGroups=false;
		bool m_bEnableSyntaxCheck=false;
		/// <summary>
		/// While set, GroupTable_ColumnChanging still marks the database modified but writes no
		/// undo row and clears no redo entries.
		/// </summary>
		bool m_bUndoRedo;						//true: Undo or Redo active, UNDO cannot be used (Record says false) and when undo/redoing, do not write to table
		bool m_bDisableUndo=false;			//To prevent undo from changing the text when fix text
		bool FReadOnly;
		bool m_bOnline;
		bool FInited;
		
		public bool m_bImportDB=false;
		public bool m_bTemplateDB=false;
		DisplayUndoRow undoevent;
		StoreCurrentState stateevent;
		public XmlDocument Settings;
		private UpdateRequiredDelegate updateRequired;
		private ModifiedDelegate modified;
		/// <summary>
		/// Language Management for the Variable Manager
		/// </summary>
		public LanguageManager m_languageManager=null;
		internal bool m_bFastNameCheck=true;
		/// <summary>
		/// Both carry the deleted row's ID from the RowDeleting handler to the matching RowDeleted
		/// handler, because a row's current values can no longer be read once it is deleted.
		/// </summary>
		Hashtable m_sGroupReplace;
		
		public stOverride m_st=new stOverride();
		public bool m_bUseOverride=false;
		bool m_bDisableUpdateCheck=false;

		private Symbols.SymbolTableDataTable tableSymbolTable;
		private Symbols.TagTableDataTable tableTagTable;
		private Symbols.TypeTableDataTable tableTypeTable;
		private Symbols.OverrideInfoTableDataTable tableOverrideInfoTable;
		private Symbols.TagListTableDataTable tableTagListTable;
		private Symbols.XRefTableDataTable tableXRefTable;
		private Symbols.ParameterTableDataTable tableParameterTable;
		private Symbols.TemplateElementTableDataTable tableTemplateElementTable;
		private Symbols.DBElementTableDataTable tableDBElementTable;
		private Symbols.GroupTableDataTable tableGroupTable;
		private Symbols.UndoSymTableDataTable tableUndoSymTable;
		private Symbols.RedoSymTableDataTable tableRedoSymTable;
		private Symbols.SymbolErrorTableDataTable tableSymbolErrorTable;
		private Symbols.BlockTableDataTable tableBlockTable;
		private DataRelation relationSymbolTable_DBElementTable;
		private DataRelation relationOwnerGroup;
		private DataRelation relationTypeTable_TemplateElementTable;
		private DataRelation relationSymbolTable_BlockTable;

		/// <summary>
		/// High-resolution counter whose raw value is stored as the undo row timestamp, giving
		/// finer ordering than the clock.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint="QueryPerformanceCounter")]
		public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		public void SetNewSession()
		{
			m_SessionID++;
		}
		public void SetIsInsertion(bool p_var)
		{
			rowunderInsertion=p_var;
		}
		public bool LockSystemGroups{
			get{return m_bLockSystemGroups;}
			set{m_bLockSystemGroups=value;}
		}
		public bool SyntaxCheck{
			get{return m_bEnableSyntaxCheck;}
			set{m_bEnableSyntaxCheck=value;}
		}
		public bool DisableUndo{
			get{return m_bDisableUndo;}
			set{m_bDisableUndo=value;}
		}
		/// <summary>
		/// The modified callback receives the new value first and the old value second, and runs
		/// before the field changes. Setting the same value again does nothing, and resetting to
		/// false also empties the change list.
		/// </summary>
		public bool Modified{
			get{return m_Modified;}
			set{
				if (m_Modified!=value){
					if (modified!=null){
						modified(value,m_Modified);
					}
					m_Modified=value;
					if (!m_Modified){
						ClearChangeList();
					}
				}
			}
		}
		public bool ReadOnly{
			// Online forces read-only even when SetReadOnly(false) was called, so both flags must
			// be clear for edits to be allowed.
			get{return FReadOnly || m_bOnline;}
		}
		/// <summary>
		/// The update callback is told false here, and only once the tables are inited, so changes
		/// to read-only state made during loading send no notification.
		/// </summary>
		public void SetReadOnly(bool bState)
		{
			FReadOnly=bState;
			if (updateRequired!=null && Inited){
				updateRequired(false);
			}
		}
		public bool Online{
			get{return m_bOnline;}
			set{m_bOnline=value;}
		}
		public bool AutoUpdated{
			get{return m_AutoUpdated;}
			set{m_AutoUpdated=value;}
		}
		public bool Update{
			get{return FUpdate;}
		}
		/// <summary>
		/// Only a change to true notifies listeners. If that happens before SetInited(true),
		/// SetInited sends the pending notification when it attaches the handlers.
		/// </summary>
		public void SetUpdate(bool bState)
		{
			if (FUpdate!=bState){
				FUpdate=bState;
				if (bState && updateRequired!=null){
					updateRequired(true);
				}
			}
		}
		public bool Inited{
			get{return FInited;}
		}

		/// <summary>
		/// Event triggered on undo/redo operation to display undone/redone variable(Multiple DS opens).
		/// </summary>
		public event DisplayUndoRow DisplayUndoEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add {this.undoevent += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]remove { this.undoevent -= value;}
		}
		/// <summary>
		/// Event triggered when store variable is required. True to save current states. False to store previous states.
		/// </summary>
		public event StoreCurrentState StoreCurrentStateEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add { this.stateevent += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]remove { this.stateevent -= value;}
		}
		public void SaveStates(bool bState)
		{
			if (stateevent!=null){
				stateevent(bState);
			}
		}
		/// <summary>
		/// The session ID is advanced before it is used as the key, so each step gets its own
		/// session and later undo rows fall into the next session.
		/// </summary>
		public void SetUndoStep(UndoStep p_Step)
		{
			m_SessionID++;
			m_UndoSteps.Add(m_SessionID,p_Step);
		}
		/// <summary>
		/// Enable event fireing. Used during Symbol editing operations i.e. disable symbol list updating on value column changes.
		/// </summary>
		/// <param name="bEnable"></param>
		public void ConnectChangingEvents(bool bEnable)
		{
			if (bEnable){			//Changing inhibits the undo storing of current states.
				SymbolTable.ColumnChanging+=new DataColumnChangeEventHandler(SymbolTable_ColumnChanging);
				GroupTable.ColumnChanging+= new DataColumnChangeEventHandler(GroupTable_ColumnChanging);
			}
			else{
				SymbolTable.ColumnChanging-=new DataColumnChangeEventHandler(SymbolTable_ColumnChanging);
				GroupTable.ColumnChanging-= new DataColumnChangeEventHandler(GroupTable_ColumnChanging);
			}
		}
		/// <summary>
		/// Enable event fireing. Used during Symbol editing operations i.e. disable symbol list updating on value column changes.
		/// </summary>
		/// <param name="bInit"></param>
		public void SetInited(bool bInit)
		{
			if (FInited!=bInit){
				if (!FInited){//Define if symbol list must load initially
					// Ends load mode, which BeginLoadData in Init or in a previous
					// SetInited(false) started, so indexes and constraints come back before the
					// handlers go live.
					foreach (DataTable tbl in this.Tables){
						tbl.EndLoadData();
					}
					m_grCache.Clear(); //Clear group FullName cache (if cache building forgets a group delteted always returns true)
					SymbolTable.TableNewRow+=new DataTableNewRowEventHandler(SymbolTable_TableNewRow);
					SymbolTable.RowChanging+=new DataRowChangeEventHandler(SymbolTable_RowChanging);
					SymbolTable.ColumnChanged+=new DataColumnChangeEventHandler(SymbolTable_ColumnChanged);
					SymbolTable.RowChanged+=new DataRowChangeEventHandler(SymbolTable_RowChanged);
					DBElementTable.RowChanged+= new DataRowChangeEventHandler(DBElementTable_RowChanged);
					DBElementTable.RowDeleting+=new DataRowChangeEventHandler(DBElementTable_RowDeleting);
					TagListTable.RowChanged+=new DataRowChangeEventHandler(TagListTable_RowChanged);
					TagListTable.RowDeleted+=new DataRowChangeEventHandler(TagListTable_RowDeleted);
					TagListTable.RowDeleting+=new DataRowChangeEventHandler(TagListTable_RowDeleting);
					TagTable.RowChanged+=new DataRowChangeEventHandler(TagTable_RowChanged);
					TagTable.RowDeleted+=new DataRowChangeEventHandler(TagTable_RowDeleted);
					TagTable.RowDeleting+=new DataRowChangeEventHandler(TagTable_RowDeleting);
					GroupTable.ColumnChanged+= new DataColumnChangeEventHandler(GroupTable_ColumnChanged);
					
					FInited=true;
					// Delivers an update request that SetUpdate raised while the database was not
					// yet inited.
					if (FUpdate && updateRequired!=null){
						updateRequired(true);
					}
					// Symbol FullName becomes the owner group's FullName joined with a dot, or
					// just Name at the root; for example, group "Motor" with symbol "Speed" gives
					// "Motor.Speed".
					SymbolTable.Columns["FullName"].Expression="IIF((LEN(Parent(OwnerGroup).FullName)>0),Parent(OwnerGroup).FullName+'.'+Name,Name)";
				}
				else if (!bInit){
					SymbolTable.TableNewRow-=new DataTableNewRowEventHandler(this.SymbolTable_TableNewRow);
					SymbolTable.RowChanging-=new DataRowChangeEventHandler(SymbolTable_RowChanging);
					SymbolTable.ColumnChanged-=new DataColumnChangeEventHandler(SymbolTable_ColumnChanged);
					SymbolTable.RowChanged-=new DataRowChangeEventHandler(this.SymbolTable_RowChanged);
					DBElementTable.RowChanged-= new DataRowChangeEventHandler(DBElementTable_RowChanged);
					DBElementTable.RowDeleting-=new DataRowChangeEventHandler(DBElementTable_RowDeleting);
					TagListTable.RowChanged-=new DataRowChangeEventHandler(TagListTable_RowChanged);
					TagListTable.RowDeleted-=new DataRowChangeEventHandler(TagListTable_RowDeleted);
					TagListTable.RowDeleting-=new DataRowChangeEventHandler(TagListTable_RowDeleting);
					TagTable.RowChanged-=new DataRowChangeEventHandler(TagTable_RowChanged);
					TagTable.RowDeleting-=new DataRowChangeEventHandler(TagTable_RowDeleting);
					TagTable.RowDeleted-=new DataRowChangeEventHandler(TagTable_RowDeleted);
					GroupTable.ColumnChanged-= new DataColumnChangeEventHandler(GroupTable_ColumnChanged);
					FInited=false;
					// Load mode stays on until the next SetInited(true), so bulk row changes skip
					// index maintenance in the meantime.
					foreach (DataTable tbl in this.Tables){//Disable indexing and autosorting while checking on a row by row basis.
						tbl.BeginLoadData();
					}
				}
			}
			ConnectChangingEvents(bInit);
		}
		/// <summary>
		/// Disable the group user group update i.e. in all group functions (Insert is in symbol update check)
		/// </summary>
		public void DisableGroupTableColumnChanging()
		{
			GroupTable.ColumnChanging-= new DataColumnChangeEventHandler(GroupTable_ColumnChanging);
		}
		public void EnableGroupTableColumnChanging()
		{
			GroupTable.ColumnChanging+= new DataColumnChangeEventHandler(GroupTable_ColumnChanging);
		}
		/// <summary>
		/// The ID is read back after Rows.Add, so it comes from whatever the table assigns to that
		/// column, and the caller can use it to reference the new element.
		/// </summary>
		public int AddDBElementI(int p_iSym, string p_sName, int p_iIndex, string p_sFormat, string p_sValue, string p_sComment)
		{
			DataRow drRow=DBElementTable.NewRow();
			drRow["SymbolID"]=p_iSym;
			drRow["Name"]=p_sName;
			drRow["Index"]=p_iIndex;
			drRow["Format"]=p_sFormat;
			drRow["Comment"]=p_sComment;
			drRow["InitValue"]=p_sValue;
			DBElementTable.Rows.Add(drRow);
			return (int)drRow["ID"];
		}
		public void DeleteDBElements(int p_iSym)
		{
			// Select returns a separate array, so removing those rows from the collection inside
			// the loop is allowed. If no row matches, nothing happens.
			DataRow[] drows=DBElementTable.Select(string.Format("SymbolID = {0}",p_iSym));
			foreach (DataRow dr in drows){
				DBElementTable.Rows.Remove(dr);
			}
		}
#endregion //[>>> internal definitions <<<]
#region GroupTable
		private void GroupTable_ColumnChanging(object sender, DataColumnChangeEventArgs e)
		{
			// Only user edits are recorded. The old FullName is saved before the change lands so
			// that later steps can still refer to the group's previous path.
			if (FUserSymbol){
				m_sOldGroupName=e.Row["FullName"].ToString();			//Save the old Fullname
				this.Modified=true;
				if (!m_bUndoRedo){							//No undo stack changes in Undo and Redo modes
					if (m_bDisableUndo){ //This prevents for example, filltext w=5 undo-row 300 added until you update the SDB with focus leaving the dialog 
						return;
					}
					DataRowState drsState=e.Row.RowState;
					// A detached row is not part of the table yet, so it gets no undo row.
					if (drsState == DataRowState.Detached)	//Detached normally during cancel editing. NEW added rows dont create Undo rows until update.
						return;
					DisplayUNDORow(e.Row,e.Column.ColumnName,m_SessionID);		//Check to refresh UNDO/REDO displays shown for older opens - before storing current state
					rowunderInsertion=false;				//If Insert is active, skip warnings from the changed row in the group update invoke.

					
					System.DateTime dd=System.DateTime.Now;
					string dt="M/d/yyyy hh:mm:ss:ms";
					dd.ToString(dt);
					long lpPerformanceCount;
					QueryPerformanceCounter(out lpPerformanceCount);
					
					// The undo row ID is the current row count plus one, so with 7 undo rows the
					// new one gets ID 8.
					int ii=this.UndoSymTable.Rows.Count;
					DataRow dr =this.UndoSymTable.NewRow();
					dr["ID"]=ii+1;
					dr["timestamp"]=lpPerformanceCount.ToString();
					dr["ClientID"]=e.Row["ID"];
					dr["ColName"]=e.Column.ColumnName;
					dr["OldValue"]=e.Row[e.Column];
					dr["NewValue"]=e.ProposedValue;
					dr["Action"]="UPDATE";
					dr["User"]=true;
					dr["SourceTable"]="GroupTable";
					dr["SessionID"]=m_SessionID;
					this.UndoSymTable.Rows.Add(dr);
					ii++;
					
					// A new user edit on this group drops its pending redo entries, keyed by the
					// group's ID text.
					ClearRedo(e.Row["ID"].ToString());
				}

			}
		}
		private void GroupTable_ColumnChanged(System.Object sender, DataColumnChangeEventArgs e)
		{
			// Only Name and GroupID affect a group's path; changes to other columns, including the
			// FullName writes below, return here.
			if (e.Column.ColumnName!="Name" && e.Column.ColumnName!="GroupID")
				return;
			// Both handlers are detached while FullName is rewritten on this row and its
			// descendants, so those writes neither recurse nor create undo rows. They are attached
			// again at the end.
			GroupTable.ColumnChanged-= new DataColumnChangeEventHandler(GroupTable_ColumnChanged);
			GroupTable.ColumnChanging-= new DataColumnChangeEventHandler(GroupTable_ColumnChanging);
			int iGroupID=-1;
			// An empty GroupID marks a root group, so its FullName is just its Name. Otherwise the
			// parent's FullName is looked up by ID and prefixed.
			if (e.Row["GroupID"].ToString().Length>0)
				iGroupID=(int)e.Row["GroupID"];
			if (iGroupID==-1)
				e.Row["FullName"]=e.Row["Name"];
			else{
				string sGroup=string.Format("ID = {0}",e.Row["GroupID"]);
				DataRow[] drGroupNames =GroupTable.Select(sGroup);
				string sFullName=drGroupNames[0]["FullName"]+"."+e.Row["Name"];
				e.Row["FullName"]=sFullName;
			}
			string fullname=e.Row["FullName"].ToString();
			int parentid=(int)e.Row["ID"];
			UpdateGroupChildrenFullName(parentid,fullname); //Update all group elements under this to match the sub branch
			GroupTable.ColumnChanged+= new DataColumnChangeEventHandler(GroupTable_ColumnChanged);
			GroupTable.ColumnChanging+= new DataColumnChangeEventHandler(GroupTable_ColumnChanging);
		}
		/// <summary>
		/// Depth first, each child's FullName is built from the new parent path and then passed
		/// down. For example, after renaming "A" to "B", child "C" becomes "B.C" and its child "D"
		/// becomes "B.C.D".
		/// </summary>
		private void UpdateGroupChildrenFullName(int ID,string fullname)
		{
			string filter=string.Format("GroupID = {0}",ID);
			DataRow[] drChildrenGroups =GroupTable.Select(filter);
			foreach (DataRow drChildrenGroup in drChildrenGroups){
				string sFullName=fullname+"."+drChildrenGroup["Name"];
				drChildrenGroup["FullName"]=sFullName;
				int drID=(int)drChildrenGroup["ID"];
				UpdateGroupChildrenFullName(drID,sFullName);
			}
		}

#endregion

#region TagList Processing

		private void TagListTable_RowDeleting(object sender, DataRowChangeEventArgs e)
		{
			// The SymbolID is saved now because the deleted row's values are unreadable in
			// RowDeleted, which rebuilds that symbol's tag string.
			m_RowID=(int)e.Row["SymbolID"];
		}

		private void TagListTable_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			BuildTagString(m_RowID);
		}

		/// <summary>
		/// Any added or changed tag assignment triggers a rebuild of the owning symbol's tag
		/// string.
		/// </summary>
		private void TagListTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			int ID=(int)e.Row["SymbolID"];
			BuildTagString(ID);
		}
#endregion

#region TagTable
		private void TagTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			int iTAGID=(int)e.Row["ID"];	//Changed taglist item
			int iSymbolID;
			// The handlers are detached for the rebuild so that table edits made during it do not
			// reach these handlers. The previous inited state is put back afterwards.
			bool bInit=this.FInited;
			if(bInit)
				SetInited(false);
			// Every symbol that uses the changed tag has its tag string rebuilt, once per tag-list
			// row.
			DataRow[] daRows=TagListTable.Select(string.Format("TagID = {0}",iTAGID));
			foreach (DataRow dr in daRows){
				iSymbolID=(int)dr["SymbolID"];
				BuildTagString(iSymbolID);
			}
			if(bInit)
				SetInited(true);
		}

		private void TagTable_RowDeleting(object sender, DataRowChangeEventArgs e)
		{
			m_TagID=(int)e.Row["ID"];
		}
		private void TagTable_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			// The tag-list rows pointing at the removed tag are deleted first, so the rebuilt tag
			// string for each symbol no longer includes that tag.
			int iTagID=m_TagID;
			int iSymbolID;
			DataRow[] daRows=TagListTable.Select(string.Format("TagID = {0}",iTagID));
			foreach (DataRow dr in daRows){
				iSymbolID=(int)dr["SymbolID"];
				TagListTable.Rows.Remove(dr);					//Remove taglist to check changed taglist on symbol
				BuildTagString(iSymbolID);
			}
		}
#endregion
		

		
#region [>>> external definitions <<<]
		public event UpdateRequiredDelegate UpdateRequiredEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add { this.updateRequired += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]remove { this.updateRequired -= value;}
		}
		
		public event ModifiedDelegate ModifiedEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add { this.modified += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]remove { this.modified -= value;}
		}
		
		// Sets the language
		public void SetLanguage()
		{
			if(m_languageManager == null)
				m_languageManager = new LanguageManager(this);
		}
		/// <summary>
		/// Init Symbol for use
		/// </summary>
		public void Init()
		{
			// Order matters here: TypeTable must be filled before FillHashTables reads it, and
			// every table is left in load mode until SetInited(true) ends it.
			string sTypes=Path.Combine(LanverexLib.GetLanverexPG5ApplicationDirectory(),sTypeCfg);
			if (File.Exists(sTypes))
				this.TypeTable.ReadXml(sTypes);
			else
				FillDefaultTypes();
			AddTags();
			FillHashTables();
			Settings=new XmlDocument();
			LanguageManager.Language=LanverexLib.GetAppLanguage();
			SetLanguage();
			foreach (DataTable tbl in this.Tables){
				tbl.BeginLoadData();
			}
		}
		/// <summary>
		/// m_Edited maps an ID to the view filter it is being edited under. Adding an ID that is
		/// already present or removing one that is absent changes nothing.
		/// </summary>
		public void SetEdited(int p_id, string p_filter, bool p_value)
		{
			if (p_value){
				if (!IsEdited(p_id)){
					m_Edited.Add(p_id,p_filter);
				}
			}
			else{
				if (IsEdited(p_id)){
					m_Edited.Remove(p_id);
				}
			}
		}
		public bool EnClearMarked{
			get{return m_bEnableClearMarked;}
			set{m_bEnableClearMarked=value;}
		}
		public void ClearMarkedItems()
		{
			m_Marked.Clear();
			m_MarkedGr.Clear();
		}
		/// <summary>
		/// Does nothing unless EnClearMarked is set. Marked symbols are deleted first, then marked
		/// groups, and both sets are emptied afterwards.
		/// </summary>
		public void DeleteMarkedItems()
		{
			if (m_bEnableClearMarked){
				foreach (int i in m_Marked){
					DeleteSymbol(i);
				}
				foreach (int i in m_MarkedGr){
					DeleteGroup(i);
				}
				ClearMarkedItems();
			}
		}
		/// <summary>
		/// Returns true only when the marked set actually changed, so marking an ID twice returns
		/// false the second time.
		/// </summary>
		public bool SetMarked(int p_id, bool p_value)
		{
			if (p_value){
				if (!IsMarked(p_id)){
					m_Marked.Add(p_id);
					return true;
				}
			}
			else{
				if (IsMarked(p_id)){
					m_Marked.Remove(p_id);
					return true;
				}
			}
			return false;
		}
		public void SetGroupMarked(int p_id, bool p_value)
		{
			if (p_value){
				if (!IsGroupMarked(p_id)){
					m_MarkedGr.Add(p_id);
				}
			}
			else{
				if (IsGroupMarked(p_id)){
					m_MarkedGr.Remove(p_id);
				}
			}
		}
		/// <summary>
		/// A view counts as locked when any ID in the edit list was registered with exactly this
		/// filter string.
		/// </summary>
		public bool IsViewLocked(string p_filter)
		{
			foreach (object k in m_Edited.Keys){
				if ((string)m_Edited[k]==p_filter)
					return true;
			}
			return false;
		}
		public bool IsEdited(int p_id)
		{
			return m_Edited.ContainsKey(p_id);
		}
		public bool IsMarked(int p_id)
		{
			return m_Marked.Contains(p_id);
		}
		public bool IsGroupMarked(int p_id)
		{
			return m_MarkedGr.Contains(p_id);
		}
		private void ClearChangeList()
		{
			m_Changes.Clear();
		}
		public void ClearTables()
		{
			ClearChangeList();
			m_Edited.Clear();
			// TypeTable is kept because it holds the type definitions that Init loaded. Every
			// other table is emptied with indexing suspended during the clear.
			foreach (DataTable tbl in this.Tables){
				if (tbl.TableName!="TypeTable"){						//Dont clear the type table!
					tbl.BeginLoadData();//Turn off indexing
					tbl.Clear();
					tbl.EndLoadData();//Turn on indexing
				}
			}
			// The read-only toggle and the two update requests make listeners refresh once with
			// the database locked and once unlocked, ending writable.
			this.SetReadOnly(true);
			if (updateRequired!=null){
				this.updateRequired(true);
			}
			this.SetReadOnly(false);		//Allow update of readonly on clear
			if (updateRequired!=null){
				this.updateRequired(true);
			}

		}
		/// <summary>
		/// Fill Hash Tables for type decoding
		/// </summary>
		public void FillHashTables()
		{
			// Each comma-separated entry in TypeString, upper-cased, maps to the type Name; block
			// types also map the entry to the type ID. For example, a type named T with TypeString
			// "a,b" adds keys "A" and "B".
			DataRow[] drRows=TypeTable.Select();
			foreach (DataRow dr in drRows){
				string s=dr["TypeString"].ToString();
				string[] n=s.Split(',');
				foreach (string sMedia in n){
					FMediaTypes.Add(sMedia.ToUpper(),dr["Name"].ToString());
					if ((bool)dr["BlockType"]){
						FBlockTypes.Add(sMedia.ToUpper(),(int)dr["ID"]);
					}
				}
			}
		}
		/// <summary>
		/// Null or empty input counts as valid. Tokens inside parentheses and separator,
		/// assignment, string, minus and exor tokens are skipped. Any other identifier must pass
		/// PcdIsSymbolValid with 0, and any other token must be a constant not written with a 0x
		/// prefix.
		/// </summary>
		public static bool EvaluateDBItem(string sItem)
		{
			if (string.IsNullOrEmpty(sItem)){
				return true;
			}
            // The scanner is static and created on first use, so every call shares a single
            // instance.
            if (m_scanner==null){
                m_scanner=new Scanner();
            }
            m_scanner.StartStringScan(sItem);
            ScannerToken cst;
            string sVal=null;
            bool bParen=false;
            while ((cst=m_scanner.NextToken())!=ScannerToken.EOF){
                m_scanner.GetTokenString(ref sVal);
                if (cst==ScannerToken.L_PAREN){
                    bParen=true;
                }
                else if (cst==ScannerToken.R_PAREN){
                    bParen=false;
                }
                else{
                    if (!bParen && cst!=ScannerToken.COMMA && cst!=ScannerToken.ASSIGN_ASSOC && cst!=ScannerToken.ASSIGN &&
                        cst!=ScannerToken.STRING && cst!=ScannerToken.MINUS && cst!=ScannerToken.T_EXOR && cst!=ScannerToken.T_ASEXOR){

                        if (cst==ScannerToken.IDENTIFIER){
                            if (Sasm52.PcdIsSymbolValid(sVal,true)!=0)
                                return false;
                        }else if (cst!=ScannerToken.CONSTANT || sVal.StartsWith("0x")){
                            return false;
                        }
                    }
                }
            }
			return true;
		}
		/// <summary>
		/// Characters outside brackets form the address, characters one level inside [] form the
		/// size, and characters one level inside () form the expression. Scanning stops at ":=",
		/// which with the rest of the text becomes the init part. For example, "100[2]:=7" gives
		/// address 100, size "2", expression "" and init ":=7", and returns true.
		/// </summary>
		public static bool GetAddressSizeValue(string p_sValue,out int p_iAddress,out string p_sSize,out string p_sExpression,out string p_sInit)
		{
			p_iAddress=0;
			bool bAddress=false;
			int iParenOpen=0;
			int iBoxOpen=0;
			StringBuilder sAddress=new StringBuilder();
			StringBuilder sSize=new StringBuilder();
			string sInit="";
			StringBuilder sExpr=new StringBuilder();
			for (int iPos=0;iPos<p_sValue.Length;iPos++){
				if (p_sValue[iPos]=='('){
					iParenOpen++;
				}
				else if (p_sValue[iPos]=='['){
					iBoxOpen++;
				}
				else if (p_sValue[iPos]==')' && iParenOpen>0){
					iParenOpen--;
				}
				else if (p_sValue[iPos]==']'){
					iBoxOpen--;
				}
				else if (p_sValue[iPos]==':' && iPos+1 < p_sValue.Length && p_sValue[iPos+1]=='='){
					sInit=p_sValue.Substring(iPos);
					break;
				}
				else{
					if (iParenOpen==0 && iBoxOpen==0){
						sAddress.Append(p_sValue[iPos]);
					}
					else if (iBoxOpen==1){
						sSize.Append(p_sValue[iPos]);
					}
					else if (iParenOpen==1){
						sExpr.Append(p_sValue[iPos]);
					}
				}
			}
			// If the outside text is not an integer, it is treated as an identifier and appended
			// after any parenthesised text, the address stays 0 and the method returns false.
			if (sAddress.ToString().Length>0){
				bAddress=int.TryParse(sAddress.ToString().Trim(),out p_iAddress);
				if (!bAddress){
					sExpr.Append(sAddress.ToString());//Could be idendifier
				}
			}
			
			p_sSize=sSize.ToString().Trim();
			p_sExpression=sExpr.ToString().Trim();
			p_sInit=sInit.Trim();
			return bAddress;
		}
		/// <summary>
		/// Recheck symbols that had checking warnings i.e. recheck the error list
		/// </summary>
		public void RecheckSymbols()
		{
			// A symbol with several errors appears in several error rows, so IDs are collected
			// once each before rechecking, in non-address mode.
			ArrayList sN=new ArrayList();
			foreach (DataRow dr in this.SymbolErrorTable.Rows){
				if (!sN.Contains((int)dr["SymbolID"]))//Avoid duplicate groups due to many different errors on same symbol
					sN.Add((int)dr["SymbolID"]);
			}
			foreach (object o in sN){
				CheckSymbol((int)o,false);
			}
		}
		/// <summary>
		/// Recheck groups that had checking warnings i.e. recheck the error list
		/// Groups are located in the error table starting at GROUP_OFFSET
		/// </summary>
		public void RecheckGroups()
		{
			ArrayList sN=new ArrayList();
			int iID;
			foreach (DataRow dr in SymbolErrorTable.Rows){
				iID=(int)dr["SymbolID"];
				// Only IDs at or above GROUP_OFFSET are group entries. The offset is subtracted to
				// recover the GroupTable ID.
				if (iID>=GROUP_OFFSET && !sN.Contains(iID))//Avoid duplicate groups due to many different errors on same symbol
					sN.Add(iID);
			}
			foreach (object o in sN){
				CheckGroup((int)o-GROUP_OFFSET);
			}
		}
		/// <summary>
		/// The checks run in order and the first failure records its error code against
		/// GROUP_OFFSET plus the group ID and returns false. A deleted group, or one that passes
		/// every check, has its Name error cleared and returns true.
		/// </summary>
		internal bool CheckGroup(int p_ID)
		{
			DataRow dr=GroupTable.FindByID(p_ID);
			if (dr!=null){
				if ((int)dr["Deleted"]==0){
					if (dr["FullName"].ToString().Length>80){
						FillSymErrorTable(Symbols.GROUP_OFFSET+(int)dr["ID"],"Name",dr["FullName"].ToString(),6024,true);
						return false;
					}
					if (dr["Name"].ToString().Length==0){
						FillSymErrorTable(Symbols.GROUP_OFFSET+(int)dr["ID"],"Name",dr["FullName"].ToString(),6025,true);
						return false;
					}
					// A single-character name on a writable group must be a letter A to Z. Paths
					// whose second character is a dot skip the validity check below.
					if (dr["Name"].ToString().Length==1 && (!((bool)dr["ReadOnly"]))){
						char ch=dr["Name"].ToString().ToUpper()[0];
						if (ch<'A' || ch>'Z'){
							FillSymErrorTable(Symbols.GROUP_OFFSET+(int)dr["ID"],"Name",dr["FullName"].ToString(),6000,true);
							return false;
						}
					}
					else if (((string)dr["FullName"]).Length>2 && ((string)dr["FullName"]).IndexOf('.')==1){
						//Root group names dont pass pcdgrammar Build library check.
					}
					else{
						// In import mode the group's own Name is checked with '#' expanded as 0;
						// otherwise the full path is checked. ".AA" is appended so the text is
						// validated as if a symbol sat under it, and the name "_ArraySize_" is
						// exempt.
						string sStr=dr["Name"].ToString();//Must evaluate fields preparing for export #
					if (m_bImportDB){
							sStr=EvaluateField(sStr,0);
						}else{
							sStr=dr["FullName"].ToString();
						}
						int iCheckC=Sasm52.PcdIsSymbolValid(sStr+".AA",true);
						if (iCheckC!=0 && string.Compare(sStr,"_ArraySize_",StringComparison.OrdinalIgnoreCase)!=0){
							FillSymErrorTable(Symbols.GROUP_OFFSET+(int)dr["ID"],"Name",dr["FullName"].ToString(),6000,true);
							return false;
						}
						if (dr["FullName"].ToString().Length!=0){
							// Every visible, undeleted group that matches this FullName is flagged
							// when more than one is found, so each duplicate gets its own error
							// row.
							string sFilter=string.Format("FullName LIKE '{0}' AND Deleted = 0 AND Hidden = 0",dr["FullName"].ToString());
							DataRow[] drs=GroupTable.Select(sFilter);
							if (drs.Length>1){
								foreach (DataRow drG in drs){
									FillSymErrorTable(GROUP_OFFSET+(int)drG["ID"],"Name",drG["FullName"].ToString(),6023,true);
								}
							return false;
							}
						}
					}
				}
				ClearSymErrorTableforID(Symbols.GROUP_OFFSET+(int)dr["ID"],"Name");
			}
			return true;
		}

		/// <summary>
		/// Check a symbol for errors and fill the symbol error table if found.
		/// </summary>
		/// <param name="p_ID">Symbol Table ID</param>
		public void CheckSymbol(int p_ID, bool bAddressMode)
		{
			DataRow dr=SymbolTable.FindByID(p_ID);
			if (dr!=null){
				// Checks run only when edits are allowed, when override is enabled, or in address
				// mode, which checks only the expression.
				if (!this.ReadOnly || m_bUseOverride || bAddressMode){
					if ((int)dr["Deleted"]==0 && (int)dr["Hidden"]==0){
						if (!bAddressMode){
							CheckSymbolName(dr,true);
							if ((int)dr["ScopeID"]!=2){
								CheckExpression(dr,bAddressMode);
								CheckSymbolTags(dr);
							}
							CheckComment(dr);
						}else{
							CheckExpression(dr,bAddressMode);
						}
					}else{
						// A hidden or deleted symbol loses its existing errors. A deleted one that
						// cross-references still point to gets a new error, labelled by FullName
						// or, for unnamed symbols, by type and expression.
						ClearSymErrorTableforID(p_ID,"");
						if ((int)dr["Deleted"]==1 &&  this.XRefTable.Select(string.Format("SymbolID = {0}",p_ID.ToString())).Length>0){
							if (dr["FullName"].ToString().Length>0){
								FillSymErrorTable((int)dr["ID"],"Name",dr["FullName"].ToString(),6021,true);
							}else{
								FillSymErrorTable((int)dr["ID"],"Name",string.Format("{0} {1}",dr["Type"].ToString(),dr["Expression"].ToString()),6021,true);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Check comment errors
		/// </summary>
		/// <param name="p_dr"></param>
		/// <returns></returns>
		private bool CheckComment(DataRow p_dr)
		{
			// Comments longer than 80 characters are flagged; otherwise the symbol's Comment error
			// is removed.
			if (p_dr["Comment"].ToString().Length>80){
				string sPath="";
				FillSymErrorTable((int)p_dr["ID"],"Comment",sPath,6020,true);
				return false;
			}
			ClearSymErrorTableforID((int)p_dr["ID"],"Comment");
			return true;
		}
		/// <summary>
		/// Each '#' is replaced by p_iValue, and then each '{...}' outside single quotes is
		/// evaluated and replaced by its value, rescanning after every substitution. For example,
		/// "Out#{#+1}" with value 3 becomes "Out3{3+1}" and then "Out34" if the expression
		/// evaluates to 4. Without a '#', the text is returned unchanged.
		/// </summary>
		public static string EvaluateField(string p_sValue, int p_iValue)
		{
			string sRet=p_sValue;
			int iParen=0;
			int iPosPar=0;
			if (sRet.Contains("#")){
                sRet=sRet.Replace("#",p_iValue.ToString());
				if (sRet.Contains("{")){
					bool bInQuote=false;
					bool bDoAgain=true;
					while (bDoAgain){
						for (int iPos=0;iPos<sRet.Length;iPos++){
							bDoAgain=false;
							if (sRet[iPos]=='\''){
								bInQuote=(bInQuote)?false:true;
							}
							if (!bInQuote){
								// iPosPar keeps the last '{' seen, so the first '}' closes the
								// innermost pair and nested braces are evaluated from the inside
								// out.
								if (sRet[iPos]=='{'){
									iParen++;
									iPosPar=iPos;
								}
								else if (sRet[iPos]=='}'  && iParen>0){
									string sExp=sRet.Substring(iPosPar+1,iPos-iPosPar-1);
									int iVal;
									// When the expression cannot be evaluated, the braces stay in
									// place and the scan goes on, so the outer loop ends once a
									// pass makes no substitution.
									if (Sasm52.EvaluateExpression(sExp,out iVal)==0){
										sRet=string.Format("{0}{1}{2}",sRet.Substring(0,iPosPar),iVal.ToString(),sRet.Substring(iPos+1));
										bDoAgain=true;
										break;
									}
								}
							}
						}
					}
				}
			}
			return sRet;
		}
#endregion
	}
}

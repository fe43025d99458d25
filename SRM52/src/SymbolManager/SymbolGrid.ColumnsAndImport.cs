namespace ElveRo.PG5.SymbolManager {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid;
    using Syncfusion.Windows.Forms.Tools;
    using ElveRo.PG5.SymbolDB;
    using ElveRo.PG5.Build;
    using ElveRo.PG5.DBInterface;

    /// <summary>
    /// UserControl for the display of SRMTE
    /// </summary>
    public partial class SymbolGrid : System.Windows.Forms.UserControl {
        /// <summary>
        /// Click on New Grpup menu entry: Should only be adde in groups
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newGroupToolStripMenuItem_Click( object sender, EventArgs e ) {
            // -1 stays when no data row is under the cursor, so the new group is then created at
            // the top level.
            int gid = -1;
            DataRow drgrid;
            
            // Return when a group cannot be created
			if ( CanCreateGroup()==false ) {
				return;
			}    
            
        	// The current row decides the parent: a GROUP row becomes the parent (and is
        	// expanded), ROOT means top level (-1), any other row uses its own GroupID.
        	drgrid = gdbSyms.GetDataRow( gdbSyms.CurrentCell.RowIndex );
            if ( drgrid != null ) {
                gid = (int)drgrid["GroupID"];
                if ( drgrid["Type"].ToString() == "GROUP" ) {
                    gdbSyms.ExpandAtRowIndex( gdbSyms.CurrentCell.RowIndex );
                    // A GROUP row carries its own group id in GrID; GroupID is the group it sits
                    // in, so a new group goes inside the selected group.
                    gid = (int)drgrid["GrID"];
                }
                else if ( drgrid["Type"].ToString() == "ROOT" ) {
                    // -1 marks the top level, so a group created on the ROOT row has no parent
                    // group.
                    gid = -1;
                }
            }
            AddNewGroup( gid );
        }
        
        void mnuselectRows_Click( object sender, EventArgs e ) {
            // Each search option toggle reruns the search at once so the grid reflects the new
            // setting without retyping.
            m_bSelectRows = !m_bSelectRows;
            mnuselectRows.CheckState = ( m_bSelectRows ? CheckState.Checked : CheckState.Unchecked );
            FindItem( tsFind.Text );
        }
        /// <summary>
        /// Find in Selections Menu Click: Whole word only
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void matchWholeWord_Click( object sender, EventArgs e ) {
            m_bWholeWord = !m_bWholeWord;
            mnumatchWholeWord.CheckState = ( m_bWholeWord ? CheckState.Checked : CheckState.Unchecked );
            FindItem( tsFind.Text );
        }
        /// <summary>
        /// Find in Selection menu click: search on comment
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mnuFindInComment_Click( object sender, EventArgs e ) {
            // m_FindInColumn holds the column names searched; each menu item toggles one name in
            // or out, so the same name is never added twice by these handlers.
            if ( m_FindInColumn.IndexOf( "Comment" ) > -1 ) {
                m_FindInColumn.Remove( "Comment" );
            }
            else {
                m_FindInColumn.Add( "Comment" );
            }
            FindItem( tsFind.Text );
        }
		
        /// <summary>
        /// Find in Selections menu click: search on Symbol
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mnuFindInSymbol_Click( object sender, EventArgs e ) {
            if ( m_FindInColumn.IndexOf( "Name" ) > -1 ) {
                m_FindInColumn.Remove( "Name" );
            }
            else {
                m_FindInColumn.Add( "Name" );
            }
            FindItem( tsFind.Text );
        }
        /// <summary>
        /// Find in Selections menu click: search on expression
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void expressionToolStripMenuItem_Click( object sender, EventArgs e ) {
            if ( m_FindInColumn.IndexOf( "Expression" ) > -1 ) {
                m_FindInColumn.Remove( "Expression" );
            }
            else {
                m_FindInColumn.Add( "Expression" );
            }
            FindItem( tsFind.Text );
        }
        /// <summary>
        /// Find in Selections menu click: search on symbol address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mnuFindInAddress_Click( object sender, EventArgs e ) {
            if ( m_FindInColumn.IndexOf( "Address" ) > -1 ) {
                m_FindInColumn.Remove( "Address" );
            }
            else {
                m_FindInColumn.Add( "Address" );
            }
            FindItem( tsFind.Text );
        }
        /// <summary>
        /// Find in Selections menu click: search in tags
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tagToolStripMenuItem_Click( object sender, EventArgs e ) {
            if ( m_FindInColumn.IndexOf( "Tags" ) > -1 ) {
                m_FindInColumn.Remove( "Tags" );
            }
            else {
                m_FindInColumn.Add( "Tags" );
            }
            FindItem( tsFind.Text );
        }
        /// <summary>
        /// Drop Down opening of Find in Selection menu: update check states
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbAdvanced_DropDownOpened( object sender, EventArgs e ) {
            // Check marks are rebuilt from m_FindInColumn each time the menu opens, because the
            // list can change outside these menu items.
            mnuFindInAddress.CheckState = ( m_FindInColumn.IndexOf( "Address" ) > -1 ? CheckState.Checked : CheckState.Unchecked );
            mnuFindInComment.CheckState = ( m_FindInColumn.IndexOf( "Comment" ) > -1 ? CheckState.Checked : CheckState.Unchecked );
            mnuFindInExpression.CheckState = ( m_FindInColumn.IndexOf( "Expression" ) > -1 ? CheckState.Checked : CheckState.Unchecked );
            mnuFindInSymbol.CheckState = ( m_FindInColumn.IndexOf( "Name" ) > -1 ? CheckState.Checked : CheckState.Unchecked );
            mnuFindInTag.CheckState = ( m_FindInColumn.IndexOf( "Tags" ) > -1 ? CheckState.Checked : CheckState.Unchecked );
        }
        /// <summary>
        /// Searches for substring after parsing input string
        /// </summary>
        /// <param name="sStr">string to search in</param>
        /// <param name="sSub">string to search for</param>
        /// <returns>true when found</returns>
        private bool FindInStr( string sStr, string sSub ) {
            string[] strParts;

            // The whole string is tried first so a pattern can match a full expression such as "R
            // 100 + 2" before it is split.
            if ( LanverexLib.WildcardCompare( sSub, sStr ) ) {
                return true;
            }
            // An empty string cannot match any part after the split, so stop here once the
            // whole-string test has failed.
            if ( sStr.Length == 0 ) {
                return false;
            }
            //SPC5134 Also check if 'base' name contains the substring
            strParts = sStr.Split( new char[] { ' ', '+', '-', ',', ':', '[', ']', '.' } );
                foreach ( string str in strParts ) {
                // Splitting leaves empty entries where separators are adjacent, e.g. "a[1]" gives
                // a trailing empty part; these are skipped.
                if  ( str.Length > 0 ) { 
	                if ( LanverexLib.WildcardCompare( sSub, str  ) ) {
		                    return true;
		                }
                }
            }
            return false;
        }
         /// <summary>
        /// Called from the Columns Menu dropdown opening. Refreshes the state of the check
        /// indicators for the menu items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void columnsToolStripMenuItem_DropDownOpened( object sender, EventArgs e ) {
            // Menu texts are fetched by the item name prefixed with "@" each time the menu opens,
            // so a language change shows without restarting.
            commentToolStripMenuItem.Text = languageManager.GetMessage( "@"+commentToolStripMenuItem.Name );
            addressToolStripMenuItem.Text = languageManager.GetMessage( "@"+addressToolStripMenuItem.Name );
            tagsToolStripMenuItem.Text = languageManager.GetMessage( "@"+tagsToolStripMenuItem.Name );
            scopeToolStripMenuItem.Text = languageManager.GetMessage( "@"+scopeToolStripMenuItem.Name );
            sourceToolStripMenuItem.Text = languageManager.GetMessage( "@"+sourceToolStripMenuItem.Name );
            lockSymbolNameToolStripMenuItem.Text = languageManager.GetMessage( "@"+lockSymbolNameToolStripMenuItem.Name );

            // A column shows as checked when it is not hidden, so the check mark means visible.
            commentToolStripMenuItem.CheckState = ( this.gdbSyms.Model.Cols.Hidden["Comment"] == true ? CheckState.Unchecked : CheckState.Checked );
            addressToolStripMenuItem.CheckState = ( this.gdbSyms.Model.Cols.Hidden["Address"] == true ? CheckState.Unchecked : CheckState.Checked );
            tagsToolStripMenuItem.CheckState = ( this.gdbSyms.Model.Cols.Hidden["Tags"] == true ? CheckState.Unchecked : CheckState.Checked );
            scopeToolStripMenuItem.CheckState = ( this.gdbSyms.Model.Cols.Hidden["ScopeID"] == true ? CheckState.Unchecked : CheckState.Checked );
            sourceToolStripMenuItem.CheckState = ( this.gdbSyms.Model.Cols.Hidden["Source"] == true ? CheckState.Unchecked : CheckState.Checked );
            lockSymbolNameToolStripMenuItem.CheckState = ( m_bLockSymbolName ? CheckState.Checked : CheckState.Unchecked );
            
        }
        #region ShowColumnMenu

		
		/// <summary>
		/// Check if named column is visible
		/// </summary>
		/// <param name="sColumn"></param>
		/// <returns></returns>
		public bool IsColumnVisible(string sColumn) {
			try {
				// An unknown column name makes the indexer throw; it is reported as not visible
				// instead of passing the exception on.
				return !this.gdbSyms.Model.Cols.Hidden[sColumn];
			}
			catch {
				return false;
			}
		}
        /// <summary>
        /// Menu Item for Setting of visibility state of Address column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void addressToolStripMenuItem_Click( object sender, EventArgs e ) {
			ShowAddress();
		}
		
		/// <summary>
		/// API For Setting of visibility state of Address column
		/// </summary>
		public void ShowAddress() {
			// Toggles visibility; a column that was shrunk to zero width would still look hidden
			// once shown, so it gets a width of MaxSymbolNumber.
			this.gdbSyms.Model.Cols.Hidden["Address"] = !this.gdbSyms.Model.Cols.Hidden["Address"];
			if ( this.gdbSyms.Model.Cols.Hidden["Address"] == false && this.gdbSyms.Model.ColWidths["Address"] == 0 ) {
					this.gdbSyms.Model.ColWidths["Address"] = MaxSymbolNumber;
			}
        }
         /// <summary>
        /// Menu Item for Setting of visibility state of Tags column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void tagsToolStripMenuItem_Click( object sender, EventArgs e ) {
			ShowTags();
		}
        /// <summary>
        /// API For Setting of visibility state of Tags column
        /// </summary>
		public void ShowTags() {
			this.gdbSyms.Model.Cols.Hidden["Tags"] = !this.gdbSyms.Model.Cols.Hidden["Tags"];
			if ( this.gdbSyms.Model.Cols.Hidden["Tags"] == false && this.gdbSyms.Model.ColWidths["Tags"] == 0 ) {
					this.gdbSyms.Model.ColWidths["Tags"] = MaxSymbolNumber;
			}
        }
        /// <summary>
        /// Menu Item for Setting of visibility state of Scope column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void scopeToolStripMenuItem_Click( object sender, EventArgs e ) {
			ShowScope();
		}
        /// <summary>
        /// API For Setting of visibility state of Scope column
        /// </summary>
		public void ShowScope() {
			this.gdbSyms.Model.Cols.Hidden["ScopeID"] = !this.gdbSyms.Model.Cols.Hidden["ScopeID"];
			if ( this.gdbSyms.Model.Cols.Hidden["ScopeID"] == false && this.gdbSyms.Model.ColWidths["ScopeID"] == 0 ) {
					this.gdbSyms.Model.ColWidths["ScopeID"] = MaxSymbolNumber;
			}
        }
        /// <summary>
        /// Menu Item for Setting of visibility state of Source column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void sourceToolStripMenuItem_Click( object sender, EventArgs e ) {
			ShowSource();
		}
        /// <summary>
        /// API For Setting of visibility state of Source column
        /// </summary>
		public void ShowSource() {
			this.gdbSyms.Model.Cols.Hidden["Source"] = !this.gdbSyms.Model.Cols.Hidden["Source"];
			if ( this.gdbSyms.Model.Cols.Hidden["Source"] == false && this.gdbSyms.Model.ColWidths["Source"] == 0 ) {
					this.gdbSyms.Model.ColWidths["Source"] = MaxSymbolNumber;
			}
        }

        /// <summary>
        /// Menu Item for Setting of visibility state of BlockID column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void blockIDToolStripMenuItem_Click( object sender, EventArgs e ) {
			this.gdbSyms.Model.Cols.Hidden["BlockID"] = !this.gdbSyms.Model.Cols.Hidden["BlockID"];
			if ( this.gdbSyms.Model.Cols.Hidden["BlockID"] == false && this.gdbSyms.Model.ColWidths["BlockID"] == 0 ) {
					this.gdbSyms.Model.ColWidths["BlockID"] = MaxSymbolNumber;
			}
        }
        /// <summary>
        /// Menu Item for Setting of visibility state of Comment column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void commentToolStripMenuItem_Click( object sender, EventArgs e ) {
			ShowComment();
		}
        /// <summary>
        /// API For Setting of visibility state of Comment column
        /// </summary>
		public void ShowComment() {
			this.gdbSyms.Model.Cols.Hidden["Comment"] = !this.gdbSyms.Model.Cols.Hidden["Comment"];
			if ( this.gdbSyms.Model.Cols.Hidden["Comment"] == false && this.gdbSyms.Model.ColWidths["Comment"] == 0 ) {
					this.gdbSyms.Model.ColWidths["Comment"] = MaxSymbolNumber;
			}
        }
        /// <summary>
        /// Menu Item for Setting of visibility of the Global Column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GlobalMenuItemHandler( object sender, EventArgs e ) {
            // The menu item text is used as the column name, so the item text must match the grid
            // column name exactly.
            this.gdbSyms.Model.Cols.Hidden[( sender as ToolStripMenuItem ).Text] = !this.gdbSyms.Model.Cols.Hidden[( sender as ToolStripMenuItem ).Text];
        }
        #endregion

        void tbUndo_Click( object sender, EventArgs e ) {
            this.Undo();
        }
        void tbRedo_Click( object sender, EventArgs e ) {
            this.Redo();
        }
        /// <summary>
        /// Remove the block assignment of the selected symbols
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void moduleToolStripMenuItem_Click( object sender, EventArgs e ) {
            ArrayList arr = new ArrayList();
			GridRangeInfoList range;
			int j;
			DataRow dr;
			if ( !this.gdbSyms.Selections.Ranges.ActiveRange.IsEmpty ) {
			    range = this.gdbSyms.Selections.Ranges;
			    foreach ( GridRangeInfo ri in range ) {
                    if ( ri.IsRows ) {
                        for( j = ri.Top; j<=ri.Bottom; j++ ) {
                            dr = gdbSyms.GetDataRow( j );
                            // Rows marked New (1) and GROUP rows have no block assignment to
                            // remove, so only existing symbol rows are collected.
                            if ( dr != null && (int)dr["New"]!=1 && dr["Type"].ToString() != "GROUP" ) {
					            arr.Add( dr );
                            }
                        }
                    }
			    }
			}   
            // Rows are collected first and changed afterwards, so setting BlockID cannot disturb
            // the selection ranges being walked.
            foreach( Object rdr in arr ) {
                DataRow drt = ( rdr as DataRow );
                DataRow ds = m_Symbols.SymbolTable.FindByID( (int)drt["ID"] );
                if ( ds!=null ) {
                    // -1 stands for no block; the change is written to the symbol table row found
                    // by ID, not to the grid row.
                    ds["BlockID"] = -1;
                }
            }
        }
        void moveToolStripMenuItem_DropDownOpened( object sender, EventArgs e ) {
        }
        #region Symbols 2 Sww Window
        /// <summary>
        /// Check if at least one instance of the Sww program is running.
        /// </summary>
        /// <returns></returns>
        public static bool IsSWWRunning() {
            try {
                string sExe = "Sww52";
                // The process is looked up by name without extension, so any running copy counts,
                // whichever project it has open.
                if ( System.Diagnostics.Process.GetProcessesByName( sExe ).Length > 0 ) {
                    return true;
                }
                return false;
            }
            catch {
                return false;
            }
        }
        /// <summary>
        /// Start the Sww process when it is not yet running
        /// </summary>
        /// <param name="p_sProj">Project or device path</param>
        /// <returns></returns>
        private bool StartSWW( string p_sProj ) {
            if ( IsSWWRunning() ) {
                return true;
            }
            bool bStarted = false;
            try {
                string sAssyLoc = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
                string sArg = Path.ChangeExtension( p_sProj, ".5ww" );
                // The watch window is started with a .5ww file beside the project, so an empty one
                // is created when none exists yet.
                if ( !File.Exists( sArg ) ) {
                    // create an empty watch window file
                    FileStream f52ww = File.Create( sArg );
                    f52ww.Close();
				}
                // Both paths are quoted so folders with spaces survive as single arguments; the
                // device file is the project path with the .lanverex5pc extension.
                string sCmdArg = String.Format( "\"{0}\" /device=\"{1}\"" , sArg, System.IO.Path.ChangeExtension( p_sProj, ".lanverex5pc" ) );
                Process process = Process.Start(Path.Combine( sAssyLoc, "SWW52.EXE" ), sCmdArg );
                IntPtr h = process.Handle;
                bStarted = true;
                if ( bStarted ) {
                    uint iWait;
                    // Polls in 33 ms steps until the new process is idle for input, so its window
                    // exists before FindWindow and SendMessage are used.
                    do {
                        iWait = WaitForInputIdle( process.Handle, 33 );
                    } while ( iWait == WAIT_TIMEOUT );
                    // A failed wait counts as not started, and the caller then sends nothing.
                    if ( iWait == WAIT_FAILED ) {
                        bStarted = false;
                    }
                }
            }
            catch{
            }
            m_Trace.WriteLine( String.Format( "SRM: Start Sww return value: {0}", bStarted.ToString() ) );
            return bStarted;
        }
        /// <summary>
        /// Add symbols to the watch window
        /// </summary>
		void addToWatchWindowToolStripMenuItem_Click(object sender, System.EventArgs e) {
            // The device name falls back from project to device, and to FOwner when both are empty
            // or the symbols are not local.
            string sDevice = m_Symbols.m_sProject;
            if ( sDevice == null || sDevice.Length == 0 ) {
                sDevice = m_Symbols.m_sDevice;
            }
            if ( sDevice == null || sDevice.Length == 0 || !m_Symbols.FLocal ) {
                sDevice = m_Symbols.FOwner;
            }
            if ( !StartSWW( sDevice ) ) {
                return;
            }
            IntPtr wnd = FindWindow( sSWWWINDOW, null );
            if ( wnd != IntPtr.Zero ) {
                List<DataRow> drl = GetSelectedDataRows( false, true );
                if ( drl != null ) {
                    string sFileName = m_Symbols.FOwner;
                    // In .pcd and .pcx projects each symbol carries its own source file, which is
                    // sent instead of the owner file.
                    bool bIsCompoundProject = ( String.Compare( Path.GetExtension( m_Symbols.FOwner ), ".pcd", StringComparison.OrdinalIgnoreCase ) == 0 || String.Compare( Path.GetExtension( m_Symbols.FOwner ), ".pcx", StringComparison.OrdinalIgnoreCase ) == 0 );
                    StringBuilder sb = new StringBuilder();
                    foreach ( DataRow dr in drl ) {
                        // Only stored symbols (New is 0) are sent; rows not yet saved are skipped.
                        if ( dr != null && (int)dr["New"] == 0 ) {
                            // The builder is reused for each row, so it is emptied before each
                            // message text.
                            sb.Length = 0;
                            if ( dr["Type"].ToString() != "GROUP" ) {
                                sb.AppendFormat( "{0}\t{1}\t{2}", dr["FullName"].ToString(), dr["Type"].ToString(), dr["Address"] );
                                if ( bIsCompoundProject ) {
                                    sFileName = dr["Source"].ToString();
                                }
                            }
                            else {
                                // A group is sent as its full name with a trailing dot and empty
                                // type and address, and always with the owner file.
                                sb.AppendFormat( "{0}.\t{1}\t{2}", dr["FullName"].ToString(), "", "" );
                                sFileName = m_Symbols.FOwner;
                            }
                            m_Trace.WriteLine( "SRM: WM_ADDSYMBOL message to WW" );
                            // Each symbol is sent as two global atoms, the file name and a tab
                            // separated line of name, type and address.
                            SendMessage( wnd, WM_ADDSYMBOL, GlobalAddAtom( Marshal.StringToHGlobalAnsi( sFileName ) ), GlobalAddAtom( Marshal.StringToHGlobalAnsi( sb.ToString() ) ) );
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Import symbols menu click: search for plugins thet support symbol import
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void importToolStripMenuItem_Click( object sender, EventArgs e ) {
            this.ImportSymbols();
        }
        /// <summary>
        /// Import symbols from a file chosen by the user with one of the symbol plugins.
        /// </summary>
        public void ImportSymbols() {
            if ( FPlugins == null ) {
                // Plugins are loaded once on first use and kept in FPlugins for later imports.
                FPlugins = ElveRo.PG5.SymUtils.SymbolPluginHelpers.LoadPluginList( Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
            }
            // Without any plugin there is no file filter to offer, so the import does nothing.
            if ( FPlugins.Count > 0 ) {
                OpenFileDialog dlgImport = new OpenFileDialog();
                dlgImport.Title = languageManager.GetMessage( "@IMPORTSYMS" );
                dlgImport.Filter = ElveRo.PG5.SymUtils.SymbolPluginHelpers.CreateExtensionList( FPlugins, false );
                dlgImport.FilterIndex = m_iFilterIndex;
                if ( dlgImport.ShowDialog() == DialogResult.OK ) {
                    // The control is repainted before the long import so the closed dialog does
                    // not leave a blank area.
                    Update();
                    Refresh();
                    m_iFilterIndex = dlgImport.FilterIndex;
					m_DB.SendToStatusBar( "IMPORTSYM", false );
                    ImportSymbolFile( dlgImport.FileName );
                }
            }
        }

		/// <summary>
		/// Called by StartForm 'File' 'Open' as this is not working for 4.2/52 mixed symbols
		/// </summary>
		/// <param name="sFile"></param>
		/// <returns>true is successfully imported symbol file </returns>
        
        public bool ImportSymbolFile( string sFile ) {
            bool bres = true;
            // when not yet loaded then initialise the symbol plugins. The start form will load the plugins.
            if ( FPlugins == null ) {
                FPlugins = ElveRo.PG5.SymUtils.SymbolPluginHelpers.LoadPluginList( Path.GetFullPath( Assembly.GetExecutingAssembly().Location ) );
            }
            // Get the importer
            ISymbolDBHandler lImport = ElveRo.PG5.SymUtils.SymbolPluginHelpers.GetImporterFromFile( FPlugins, sFile );
            if ( lImport != null ) {
                // disable the closing of the symbol manager. This to prevent locking of file.
                m_DB.EnableCloseSymbolChanged = false;
                m_lSelectSymbols.Clear();
                // array of column names in DBItemSymbol that when updated may not change.
                // when all fields are unchanged the DB items are removed, Symbol index, Vol size, symbol size, 
                // vol type, block number, Non/Start Program Unit are controlled by block selection (auto or manual).
                string[] sImportCol = { 
                                      "FullName",
                                      "Type",
                                      "Expression",
                                      "Comment",
                                      "Tags",
                                      "InitValue",
                                      "Size",
                                      "Tags",
                                      "ScopeID",
                                      "TextFormat" };
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                m_DB.SendToStatusBar( "WORKING", false );
                // Painting and tree updates are held off for the whole import and released
                // together at the end.
                GetGrid().FreezePaint = true;
                GetGrid().BeginUpdate();
                SetUpdateTree( false );
                // Create symbol database adn load the file
                SymbolDataBase sdbSymbols = new SymbolDataBase();
                sdbSymbols.Init( true );
                // Updates are off while the plugin fills the temporary database and on again once
                // the file is read.
                sdbSymbols.EnableUpdate( false );
                lImport.OpenFile( sFile, sdbSymbols );
                sdbSymbols.EnableUpdate( true );
                StErrorMessage ste = new StErrorMessage();
                // Error messages are read one by one into the same structure; only the last one
                // remains in ste.
                for ( int i = 0; i < lImport.GetErrorCount(); i++ ) {
                    lImport.GetErrorMessage( i, ref ste );
                }
                Symbols dscom = ( Symbols )sdbSymbols.GetDataSet();
                StringBuilder sbPrevName = new StringBuilder();
                List<DataRowPair> drRemove = new List<DataRowPair>();
                ImportForm dlgChanged = new ImportForm();
				dlgChanged.ShowInTaskbar = false;
                ImportAction eExisting = ImportAction.NOCHANGE;
                ImportAction eExact = ImportAction.INV;
                ImportAction eIndirect = ImportAction.INV;
                List<int> lImportSymbIdx = new List<int>();
                // check for all symbols in the supplied file.
                foreach ( DataRow drFile in dscom.SymbolTable.Rows ) {
                    // main loop: check if symbol exists
                    frmUpdateSymbols.Update();
                    // are there already symbols in the database.
                    if ( m_Symbols.SymbolTable.Rows.Count > 0 && drFile["FullName"].ToString().Length > 0 ) {
                        // search if there is a symbol with same name as the new symbol
                        DataRow[] drExistingFullName = m_Symbols.SymbolTable.Select( String.Format( "FullName LIKE '{0}'", drFile["FullName"].ToString().Replace( "'", "''" ) ) );
                        // an existing symbol has been found with same name as supplied symbol.
                        if ( drExistingFullName.Length > 0 ) {
                            // check if symbol is deleted, import the new symbol automaticaly.
                            if ( (int)drExistingFullName[0]["Deleted"] == 1 ) {
                                eExisting = ImportAction.UPDATE;
                            }
                            else {
                                bool bIsIdentical = true;
                                // Case-insensitive compare over the import columns; the first
                                // difference makes the symbol not identical.
                                foreach ( string sFC in sImportCol ) {
                                    if ( String.Compare( drFile[sFC].ToString(), drExistingFullName[0][sFC].ToString(), StringComparison.OrdinalIgnoreCase ) != 0 ) {
                                        bIsIdentical = false;
                                        break;
                                    }
                                }
                                if ( bIsIdentical ) {
                                    string sBaseType = drFile["Type"].ToString();
                                    // For DB types the columns alone can agree while the contents
                                    // differ, so the DB item text of both symbols is compared too.
                                    if ( ( sBaseType == "DB" ) || ( sBaseType == "RAM DB" ) || ( sBaseType == "DB RAM" ) ) {
                                        // compare DB size as DB does not takes propert symbol types.
                                        string sFilter = String.Format( "SymbolID={0}", (int)drFile["ID"] );
                                        string sDBItemFile = sdbSymbols.GetDBItems( sFilter, "Index ASC" );
                                        sFilter = String.Format( "SymbolID={0}", (int)drExistingFullName[0]["ID"] );
                                        string sDBItemExisiting = m_DB.GetDBItems( sFilter, "Index ASC" );
                                        // if size is identical ignore.
                                        bIsIdentical = String.Compare( sDBItemFile, sDBItemExisiting, false ) == 0;
                                        if ( bIsIdentical ) {
                                            eExisting = ImportAction.NOCHANGE;
                                        }
                                    }
                                    else {
                                        eExisting = ImportAction.NOCHANGE;
                                    }
                                }
                                // exact match not identical, ask what to do
                                if ( !bIsIdentical ) {
                                    // INV means no answer for all yet, so the user is asked;
                                    // otherwise the remembered answer is used.
                                    if ( eIndirect == ImportAction.INV ) {     // ask action when confirmation is Required (INV)
                                        dlgChanged.SetSymbols( String.Format( "{0} {1} {2}", drExistingFullName[0]["FullName"], drExistingFullName[0]["Type"], drExistingFullName[0]["Expression"] ),
                                                               String.Format( "{0} {1} {2}", drFile["FullName"], drFile["Type"], drFile["Expression"] ),
                                                               true,
                                                               false );
                                        this.Cursor = System.Windows.Forms.Cursors.Default;
                                        // Any answer but Yes cancels the whole import: the pending
                                        // list is cleared and the loop left, so nothing is
                                        // written.
                                        if ( dlgChanged.ShowDialog() == DialogResult.Yes ) {
                                            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                                            eExisting = dlgChanged.DoAction;
                                            if ( dlgChanged.DoItForAll ) { // when apply for all instances
                                                eIndirect = eExisting;
                                            }
                                            // The for-all flag is reset so the next dialog starts
                                            // unchecked.
                                            dlgChanged.DoItForAll = false;
                                        }
                                        else {
                                            drRemove.Clear();
                                            eExisting = ImportAction.NOCHANGE;
                                            break;
                                        }
                                    }
                                    else {
                                        eExisting = eIndirect;
                                    }
                                }
                            }
                            // delete the old DB items, new ones are inserted later on in the routine.
                            if ( eExisting == ImportAction.UPDATE ) {
                                drRemove.Add( new DataRowPair( drFile, drExistingFullName[0] ) );
                                continue;
                            }
                            else if ( eExisting == ImportAction.NOCHANGE ) { // ignore 
                                continue;
                            }
                        }
                    }
                    // check if we need to sre the symbol
                    if ( m_Symbols.SymbolTable.Rows.Count > 0 && drFile["Expression"].ToString().Length > 0 &&
                         String.Compare( drFile["Type"].ToString(), "K", StringComparison.OrdinalIgnoreCase ) != 0 &&
                         String.Compare( drFile["Type"].ToString(), "CONST", StringComparison.OrdinalIgnoreCase ) != 0 &&
                         !m_Symbols.FBlockTypes.Contains( drFile["Type"].ToString() ) ) {
                        // check for indirect symbol address (when smybol address register is changed, all symbols from that point may change.
                        try {
                            if ( m_scanner == null ) {
                                m_scanner = new Scanner();
                            }
                            string sFindIndirect = string.Empty;
                            m_scanner.StartStringScan( drFile["Expression"].ToString() );
                            ScannerToken firstToken = m_scanner.NextToken();     // get first token
                            // The first token of the expression is taken as the address base, e.g.
                            // "R 100" gives "R"; floating values are skipped.
                            if ( firstToken != ScannerToken.EOF &&
                                 firstToken != ScannerToken.LiteralReal ) { // skip floating values.
                                sFindIndirect = m_scanner.sLine.Substring( m_scanner.StartIndex, m_scanner.TokenLength );
                            }
                            if ( sFindIndirect.Length > 0 ) { // found candidate.
                                // Finds a symbol of the same type whose expression is the base
                                // alone or the base followed by a space and more.
                                DataRow[] drIndirectFound = m_Symbols.SymbolTable.Select( String.Format( "Type LIKE '{0}' AND (Expression LIKE '{1} *' OR Expression LIKE '{1}')", drFile["Type"].ToString().Replace( "'", "''" ), sFindIndirect.Replace( "'", "''" ) ) );
                                // address of symbol has been changed --> update all symbols that are after the
                                // changed symbol.
                                if ( drIndirectFound.Length > 0 ) {
                                    if ( eExact == ImportAction.INV ) { // ask action when confirmation is Required (INV)
                                        // if there are previous actions to be done, show repesentative symbol
                                        dlgChanged.SetSymbols( String.Format( "{0} {1} {2}", drIndirectFound[0]["FullName"], drIndirectFound[0]["Type"], drIndirectFound[0]["Expression"] ),
                                                               String.Format( "{0} {1} {2}", drFile["FullName"], drFile["Type"], drFile["Expression"] ),
                                                               false,
                                                               true );
                                        this.Cursor = System.Windows.Forms.Cursors.Default;
                                        if ( dlgChanged.ShowDialog() == DialogResult.Yes ) {
                                            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                                            eExisting = dlgChanged.DoAction;
                                            if ( dlgChanged.DoItForAll ) { // when apply for all instances
                                                eExact = eExisting;
                                            }
                                            dlgChanged.DoItForAll = false;
                                        }
                                        else {
                                            // Cancel here clears the pending list and returns
                                            // false, so the caller sees the import as not done.
                                            drRemove.Clear();
                                            eExisting = ImportAction.NOCHANGE;
                                            bres = false;
                                            break;
                                        }
                                    }
                                    else {
                                        eExisting = eExact;
                                    }
                                    // symbol is indirect so exact match need to be updated.
                                    if ( eExisting == ImportAction.UPDATE ) {
                                        drRemove.Add( new DataRowPair( drFile, drIndirectFound[0] ) );
                                    }
                                    else if ( eExisting == ImportAction.PASTE ) { // do indirect paste.
                                        drRemove.Add( new DataRowPair( drFile, null ) );
                                    }
                                }
                                else {
                                    drRemove.Add( new DataRowPair( drFile, null ) );
                                }
                            }
                            else {
                                drRemove.Add( new DataRowPair( drFile, null ) );
                            }
                            continue;
                        }
                        catch ( System.Exception e ) {
                            // A failure reading the expression skips this symbol and the import
                            // goes on.
                            Trace.WriteLine( e.Message );
                            continue;
                        }
                    }
                    // Direct paste: no checks required, add symbol. 
                    // Point this out as this will cause duplicate symbols in symbol manager
                    // window
                    drRemove.Add( new DataRowPair( drFile, null ) );
                }
                // Get all database item values of the imported symbols, they are stored in "PreviousName".
                foreach ( DataRowPair drp in drRemove ) {
                    // The DB item text of each imported symbol is parked in its PreviousName field
                    // until the symbol gets its new ID.
                    string sFilter = String.Format( "SymbolID={0}", (int)drp.dr["ID"] );
                    string sPrev = sdbSymbols.GetDBItems( sFilter, "Index ASC" );
                    drp.dr["PreviousName"] = sPrev;
                }
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                DataRow drexist = null;
                // New sort indexes follow the current last one, offset by the file row ID, e.g.
                // last 500 and file ID 3 give 503.
                int iSortIdx = m_Symbols.GetLastSortIndex( -2 );
                foreach ( DataRowPair drp in drRemove ) {
                    int iID;
                    drexist = drp.drExisting;
                    if ( drexist == null ) {
                        DataRow drnew = m_Symbols.SymbolTable.NewRow();
                        foreach ( string sfield in sImportCol ) {
                            m_DB.SetRowField( m_Symbols, m_Symbols.SymbolTable, ref drnew, drp.dr[sfield].ToString(), sfield );
                        }
                        // we need to add some symbols: > 16 bit
                        m_DB.SetRowField( m_Symbols, m_Symbols.SymbolTable, ref drnew, ( iSortIdx + (int)drp.dr["ID"] ).ToString(), "SortIndex" );
                        m_Symbols.SymbolTable.Rows.Add( drnew );
                        // sort part
                        drnew["SortID"] = (int)drnew["SortIndex"];
                        // get ID for the column
                        iID = (int)drnew["ID"];
                        // New IDs are kept for selection and for the CheckSymbol pass once all
                        // rows exist.
                        m_lSelectSymbols.Add( iID );
                        lImportSymbIdx.Add( iID );
                    }
                    else {
                        foreach ( string sfield in sImportCol ) {
                            // check if field has been updated
                            if ( String.Compare( drp.dr[sfield].ToString(), drexist[sfield].ToString(), StringComparison.OrdinalIgnoreCase ) != 0 ) {
                                m_DB.SetRowField( m_Symbols, m_Symbols.SymbolTable, ref drexist, drp.dr[sfield].ToString(), sfield );
                            }
                        }
                        // if needed undelete his symbol as paste has been done.
                        if ( (int)drexist["Deleted"] == 1 ) {
                            drexist["Deleted"] = 0;
                            // An undeleted symbol also clears the deleted state of its group so it
                            // shows again.
                            m_Symbols.ResetGroupDeleted( (int)drexist["GroupID"] );
                        }
                        // add id of updated symbols to the selection.
                        iID = (int)drexist["ID"];
                        m_lSelectSymbols.Add( iID );
                    }
                    // The database items of the imported symbol are specified by "PreviousName".
                    if ( drp.dr["PreviousName"] != DBNull.Value ) {
                        if ( ( ( string )drp.dr["PreviousName"] ).Length > 0 ) {
                            string sFilter = String.Format( "SymbolID={0}", iID );
                            // The old DB items of the target symbol are dropped before the
                            // imported ones are added.
                            m_DB.DeleteDBItem( sFilter );
                            string sDBItems = ( string )drp.dr["PreviousName"];
                            StringBuilder sb = new StringBuilder();
                            string[] sLines = sDBItems.Split( '\n' );
                            foreach ( string sLine in sLines ) {
                                string[] sSep = sLine.Split( '\t' );
                                // Only lines with exactly 7 tab separated fields are used; field 1
                                // is replaced by the new symbol ID.
                                if ( sSep.Length == 7 ) {
                                    sSep[1] = iID.ToString();
                                    for ( int iField = 0; iField < 7; iField++ ) {
                                        sb.Append( sSep[iField] );
                                        if ( iField < 6 ) {
                                            sb.Append( '\t' );
                                        }
                                        else {
                                            string sAdd = String.Empty;
                                            sb.Append( '\n' );
                                            try {                     //handle exception
                                                // A formatting failure is passed to DelegateDB with
                                                // the symbol ID, and the line is not added.
                                                sAdd = SymbolDataBase.SCreateFormattedString( SymbolDataBase.GetDBItemsFormatString(), sb.ToString() );   
                                            }
                                            catch( Exception ex ) {
                                                if ( DelegateDB != null ) {
                                                    DelegateDB( iID.ToString(), ex.Message );
                                                }
                                            }                                               
                                            if ( sAdd.Length > 0 ) {
                                                m_DB.AddDBItem( sAdd );
                                            }
                                            sb.Length = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // PreviousName is cleared after use so the parked DB item text does not
                        // stay in the row.
                        drp.dr["PreviousName"] = DBNull.Value;
                    }
                }
                foreach( int iSymID in lImportSymbIdx ) {
                    m_Symbols.CheckSymbol( iSymID, false );
                }
                this.Cursor = System.Windows.Forms.Cursors.Default;
                m_DB.SendToStatusBar( "IMPORTDONE", false );
                // More than 10 imported symbols are not selected afterwards.
                if ( m_lSelectSymbols.Count > 10 ) {
                    m_lSelectSymbols.Clear();
                }
				GetGrid().FreezePaint = false;
				GetGrid().EndUpdate();
                SetUpdateTree( true );
                GetGrid().Invalidate();
                m_DB.EnableCloseSymbolChanged = true;
            }
            return bres;
        }
        /// <summary>
        /// Called from Symbol Tree for exporting symbols
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void exportToolStripMenuItem_Click( object sender, EventArgs e ) {
            this.ExportSymbols();
        }

    }
}

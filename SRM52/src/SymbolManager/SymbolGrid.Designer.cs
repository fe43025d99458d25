#region Using Directives
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ElveRo.PG5;
using Syncfusion.Windows.Forms.Grid;
using ElveRo.PG5.DBInterface;
using System.Threading;
using Syncfusion.Windows.Forms.Tools;
#endregion


namespace ElveRo.PG5.SymbolManager
{
    #region public class SymbolGrid : UserControl
    public partial class SymbolGrid : UserControl
    {

        internal System.Windows.Forms.ContextMenuStrip mnuSymbols;
        /// <summary>
        /// Together with mnuLast, this sits under the invisible Hide item and has no Click handler,
        /// so it does nothing as shown.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem mnuFirst;
        internal System.Windows.Forms.ToolStripMenuItem mnuLast;
        /// <summary>
        /// Lives under the invisible Hide item, so it never shows in the menu. Its only way in is
        /// the Ctrl+Alt+F9 shortcut.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem renumberToolStripMenuItem;
        /// <summary>
        /// Uses the same handler as copyToolStripMenuItem under a second shortcut.
        /// LButton|MButton|Back|Space is 1|4|8|0x20 = 0x2D, which is Keys.Insert, so this is
        /// Ctrl+Insert.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem copy1ToolStripMenuItem;
        /// <summary>
        /// Uses the same handler as pasteToolStripMenuItem. The key value is Insert (0x2D) with
        /// Shift, so this is Shift+Insert.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem paste1ToolStripMenuItem;
        /// <summary>
        /// Added to the control after panelGrid, so it is docked first along the top and
        /// panelGrid's Fill takes the space below it. Reversing the two Add calls would let the
        /// grid run under the bar.
        /// </summary>
        internal System.Windows.Forms.ToolStrip symBar;
        internal System.Windows.Forms.Panel panelGrid;
        internal System.Windows.Forms.ToolStripMenuItem newGroupToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepNew;
        /// <summary>
        /// Shares tbUndo_Click with the toolbar button, so Ctrl+Z and the button take the same
        /// path.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator tUndoSeparator;
        internal System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem1;
        internal System.Windows.Forms.ToolStripSeparator sepEdit;
        internal System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepSelectAll;
        /// <summary>
        /// Invisible, but it shares tbFindNext_Click with the toolbar button, so F3 and the button
        /// must stay in step. Find Previous does the same with Shift+F3.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem findNextToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem findPreviousToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator toolSepImport;
        internal System.Windows.Forms.ToolStripMenuItem filterToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepFilter;
        internal System.Windows.Forms.ToolStripMenuItem indexingToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem replacePrefixToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem alignResourceToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem mnuListView;
        internal System.Windows.Forms.ToolStripMenuItem insertPregroupToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepReplace;
        /// <summary>
        /// The key bits sum to 0xBB (Keys.Oemplus) with Control. ShortcutKeyDisplayString shows it
        /// as "Ctrl +" because the raw enum name would read poorly.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
        /// <summary>
        /// The key bits sum to 0xBD (Keys.OemMinus) with Control, shown as "Ctrl -".
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepCollapse;
        internal System.Windows.Forms.ToolStripMenuItem goToDefinitionToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem showReferencesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem mnusymbolReferences;
        internal System.Windows.Forms.ToolStripMenuItem columnstsmi;
        /// <summary>
        /// All five column items start Checked. Any code that reads Checked before the first toggle
        /// sees every column as shown.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem commentToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem addressToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem tagsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem scopeToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem sourceToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        internal System.Windows.Forms.ToolStripMenuItem lockSymbolNameToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepCoolumns;
        internal System.Windows.Forms.ToolStripMenuItem editDataToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem addToWatchWindowToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator sepOnline;
        internal System.Windows.Forms.ToolStripMenuItem advancedToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem1;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        internal System.Windows.Forms.ToolStripMenuItem SymbolsToGlobalsy5mnu;
        internal System.Windows.Forms.ToolStripSeparator toolSepAdv;
        internal System.Windows.Forms.ToolStripMenuItem useLocalDeclarationmnu;
        internal System.Windows.Forms.ToolStripMenuItem createReferenceToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem deleteUnusedSymbolsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem showInternalsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        internal System.Windows.Forms.ToolStripMenuItem mnusortSymbols;
        internal System.Windows.Forms.ToolStripMenuItem mnustatistic;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        internal System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        internal System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        internal System.Windows.Forms.ToolStripButton tbTree;
        internal System.Windows.Forms.ToolStripButton tbSymbolView;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ToolStripButton tbCmdMoveUp;
        internal System.Windows.Forms.ToolStripButton tbCmdMoveDown;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        internal System.Windows.Forms.ToolStripButton tsExpand;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Shares addressToolStripMenuItem_Click with the Columns menu entry. Each toolbar toggle
        /// and its menu twin must therefore change the same column state.
        /// </summary>
        internal System.Windows.Forms.ToolStripButton tsShowAddress;
        internal System.Windows.Forms.ToolStripButton tsShowComment;
        internal System.Windows.Forms.ToolStripButton tsShowScope;
        internal System.Windows.Forms.ToolStripButton tsShowTags;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Starts disabled along with redo, the move buttons and find prev/next. Something outside
        /// InitializeComponent has to enable them.
        /// </summary>
        internal System.Windows.Forms.ToolStripButton tbUndo;
        internal System.Windows.Forms.ToolStripButton tbRedo;
        internal System.Windows.Forms.ToolStripLabel toolStripLabel1;
        internal System.Windows.Forms.ToolStripComboBox tsFind;
        internal System.Windows.Forms.ToolStripButton tsFindPrev;
        internal System.Windows.Forms.ToolStripButton tsFindNext;
        internal System.Windows.Forms.ToolStripDropDownButton tbAdvanced;
        internal System.Windows.Forms.ToolStripMenuItem findInToolStripMenuItem;
        /// <summary>
        /// Checked by default and the only search field on at start. A search with none of the
        /// fields checked is not guarded here.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem mnuFindInSymbol;
        internal System.Windows.Forms.ToolStripMenuItem mnuFindInComment;
        internal System.Windows.Forms.ToolStripMenuItem mnuFindInExpression;
        internal System.Windows.Forms.ToolStripMenuItem mnuFindInAddress;
        internal System.Windows.Forms.ToolStripMenuItem mnuFindInTag;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        internal System.Windows.Forms.ToolStripMenuItem mnumatchWholeWord;
        internal System.Windows.Forms.ToolStripMenuItem mnuselectRows;
        /// <summary>
        /// Invisible and has no Click handler wired.
        /// </summary>
        internal System.Windows.Forms.ToolStripButton tsFindAll;
        internal System.Windows.Forms.ToolStripMenuItem mnuAddressEdit;
        internal System.Windows.Forms.ToolStripMenuItem mnuAddressRange;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        internal System.Windows.Forms.ToolStripMenuItem mnuclearAddress;
        internal System.Windows.Forms.ToolStripMenuItem mnuchangeScope;
        internal System.Windows.Forms.ToolStripMenuItem mnumakePublic;
        internal System.Windows.Forms.ToolStripMenuItem mnumakeLocal;
        internal System.Windows.Forms.ToolStripMenuItem mnumakeExternal;
        internal System.Windows.Forms.ToolStripMenuItem mnuassignAddress;
        internal System.Windows.Forms.ToolStripMenuItem hideToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem macrosToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        /// <summary>
        /// The key value RButton|MButton|Space is 2|4|0x20 = 0x26, which is Keys.Up, so the
        /// shortcut is Ctrl+Up. The item is invisible; its shortcut moves the selected symbols up.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
        /// <summary>
        /// Back|Space is 8|0x20 = 0x28, which is Keys.Down, so the shortcut is Ctrl+Down. Like Move
        /// Up, it is invisible and its shortcut moves the selected symbols down.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
        /// <summary>
        /// The Copy, Paste, Cut and Delete items in this menu have no Click handler here. Only the
        /// Opening event is wired.
        /// </summary>
        internal System.Windows.Forms.ContextMenuStrip cmnuEdit;
        internal System.Windows.Forms.ToolStripMenuItem cmnuCopy;
        internal System.Windows.Forms.ToolStripMenuItem cmnuPaste;
        internal System.Windows.Forms.ToolStripMenuItem cmnuCut;
        internal System.Windows.Forms.ToolStripMenuItem cmnuDelete;
        /// <summary>
        /// Hidden, with no handler. It repeats the Ctrl+Insert key of copy1ToolStripMenuItem.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem copy1ToolStripMenuItem1;
        internal System.Windows.Forms.ToolStripMenuItem paste1ToolStripMenuItem1;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolGrid));
            this.iconList = new System.Windows.Forms.ImageList(this.components);
            this.mnuSymbols = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirst = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLast = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copy1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.paste1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.macrosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sepNew = new System.Windows.Forms.ToolStripSeparator();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tUndoSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.sepEdit = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sepSelectAll = new System.Windows.Forms.ToolStripSeparator();
            this.findNextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findPreviousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolSepImport = new System.Windows.Forms.ToolStripSeparator();
            this.filterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sepFilter = new System.Windows.Forms.ToolStripSeparator();
            this.indexingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replacePrefixToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignResourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuListView = new System.Windows.Forms.ToolStripMenuItem();
            this.insertPregroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAddressEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAddressRange = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuclearAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuassignAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.sepReplace = new System.Windows.Forms.ToolStripSeparator();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sepCollapse = new System.Windows.Forms.ToolStripSeparator();
            this.mnuchangeScope = new System.Windows.Forms.ToolStripMenuItem();
            this.mnumakePublic = new System.Windows.Forms.ToolStripMenuItem();
            this.mnumakeLocal = new System.Windows.Forms.ToolStripMenuItem();
            this.mnumakeExternal = new System.Windows.Forms.ToolStripMenuItem();
            this.goToDefinitionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showReferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnusymbolReferences = new System.Windows.Forms.ToolStripMenuItem();
            this.columnstsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.commentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tagsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scopeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.lockSymbolNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sepCoolumns = new System.Windows.Forms.ToolStripSeparator();
            this.editDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToWatchWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sepOnline = new System.Windows.Forms.ToolStripSeparator();
            this.advancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.SymbolsToGlobalsy5mnu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolSepAdv = new System.Windows.Forms.ToolStripSeparator();
            this.useLocalDeclarationmnu = new System.Windows.Forms.ToolStripMenuItem();
            this.createReferenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteUnusedSymbolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showInternalsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnusortSymbols = new System.Windows.Forms.ToolStripMenuItem();
            this.mnustatistic = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.symBar = new System.Windows.Forms.ToolStrip();
            this.tbTree = new System.Windows.Forms.ToolStripButton();
            this.tbSymbolView = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbCmdMoveUp = new System.Windows.Forms.ToolStripButton();
            this.tbCmdMoveDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsExpand = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsShowAddress = new System.Windows.Forms.ToolStripButton();
            this.tsShowComment = new System.Windows.Forms.ToolStripButton();
            this.tsShowScope = new System.Windows.Forms.ToolStripButton();
            this.tsShowTags = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbUndo = new System.Windows.Forms.ToolStripButton();
            this.tbRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tsFind = new System.Windows.Forms.ToolStripComboBox();
            this.tsFindPrev = new System.Windows.Forms.ToolStripButton();
            this.tsFindNext = new System.Windows.Forms.ToolStripButton();
            this.tbAdvanced = new System.Windows.Forms.ToolStripDropDownButton();
            this.findInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFindInSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFindInComment = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFindInExpression = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFindInAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFindInTag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnumatchWholeWord = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuselectRows = new System.Windows.Forms.ToolStripMenuItem();
            this.tsFindAll = new System.Windows.Forms.ToolStripButton();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.cmnuEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.copy1ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.paste1ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSymbols.SuspendLayout();
            this.symBar.SuspendLayout();
            this.cmnuEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // iconList
            // 
            this.iconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconList.ImageStream")));
            this.iconList.TransparentColor = System.Drawing.Color.Transparent;
            this.iconList.Images.SetKeyName(0, "");
            this.iconList.Images.SetKeyName(1, "");
            this.iconList.Images.SetKeyName(2, "");
            this.iconList.Images.SetKeyName(3, "");
            this.iconList.Images.SetKeyName(4, "");
            this.iconList.Images.SetKeyName(5, "");
            this.iconList.Images.SetKeyName(6, "");
            this.iconList.Images.SetKeyName(7, "");
            this.iconList.Images.SetKeyName(8, "");
            this.iconList.Images.SetKeyName(9, "");
            this.iconList.Images.SetKeyName(10, "error.png");
            this.iconList.Images.SetKeyName(11, "warn.png");
            this.iconList.Images.SetKeyName(12, "img12.png");
            this.iconList.Images.SetKeyName(13, "Error");
            this.iconList.Images.SetKeyName(14, "Warning");
            this.iconList.Images.SetKeyName(15, "pblock.png");
            this.iconList.Images.SetKeyName(16, "tblock.png");
            this.iconList.Images.SetKeyName(17, "lblock.png");
            this.iconList.Images.SetKeyName(18, "pbool.png");
            this.iconList.Images.SetKeyName(19, "bool.png");
            this.iconList.Images.SetKeyName(20, "lbool.png");
            this.iconList.Images.SetKeyName(21, "pconst.png");
            this.iconList.Images.SetKeyName(22, "tconst.png");
            this.iconList.Images.SetKeyName(23, "lconst.png");
            this.iconList.Images.SetKeyName(24, "pdata.png");
            this.iconList.Images.SetKeyName(25, "ldata.png");
            this.iconList.Images.SetKeyName(26, "tdata.png");
            this.iconList.Images.SetKeyName(27, "pfloat.png");
            this.iconList.Images.SetKeyName(28, "img3o.png");
            this.iconList.Images.SetKeyName(29, "lfloat1.png");
            this.iconList.Images.SetKeyName(30, "loblock.png");
            this.iconList.Images.SetKeyName(31, "lobool.png");
            this.iconList.Images.SetKeyName(32, "loconst.png");
            this.iconList.Images.SetKeyName(33, "lodata.png");
            this.iconList.Images.SetKeyName(34, "lofloat.png");
            // 
            // mnuSymbols
            // 
            this.mnuSymbols.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideToolStripMenuItem,
            this.newGroupToolStripMenuItem,
            this.newToolStripMenuItem,
            this.sepNew,
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.tUndoSeparator,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.deleteToolStripMenuItem1,
            this.sepEdit,
            this.selectAllToolStripMenuItem,
            this.sepSelectAll,
            this.findNextToolStripMenuItem,
            this.findPreviousToolStripMenuItem,
            this.toolSepImport,
            this.filterToolStripMenuItem,
            this.sepFilter,
            this.indexingToolStripMenuItem,
            this.replacePrefixToolStripMenuItem,
            this.alignResourceToolStripMenuItem,
            this.mnuListView,
            this.insertPregroupToolStripMenuItem,
            this.mnuAddressEdit,
            this.sepReplace,
            this.expandAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem,
            this.sepCollapse,
            this.mnuchangeScope,
            this.goToDefinitionToolStripMenuItem,
            this.showReferencesToolStripMenuItem,
            this.mnusymbolReferences,
            this.columnstsmi,
            this.sepCoolumns,
            this.editDataToolStripMenuItem,
            this.addToWatchWindowToolStripMenuItem,
            this.sepOnline,
            this.advancedToolStripMenuItem,
            this.toolStripMenuItem2,
            this.helpToolStripMenuItem});
            this.mnuSymbols.Name = "contextMenuStrip1";
            this.mnuSymbols.Size = new System.Drawing.Size(243, 730);
            this.mnuSymbols.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.mnuSymbols_Closed);
            this.mnuSymbols.Opening += new System.ComponentModel.CancelEventHandler(this.mnuSymbols_Opening);
            // 
            // hideToolStripMenuItem
            // 
            this.hideToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFirst,
            this.mnuLast,
            this.toolStripMenuItem8,
            this.moveUpToolStripMenuItem,
            this.moveDownToolStripMenuItem,
            this.renumberToolStripMenuItem,
            this.copy1ToolStripMenuItem,
            this.paste1ToolStripMenuItem,
            this.findToolStripMenuItem,
            this.macrosToolStripMenuItem});
            this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
            this.hideToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.hideToolStripMenuItem.Text = "Hide";
            this.hideToolStripMenuItem.Visible = false;
            // 
            // mnuFirst
            // 
            this.mnuFirst.Name = "mnuFirst";
            this.mnuFirst.Size = new System.Drawing.Size(203, 22);
            this.mnuFirst.Text = "First";
            // 
            // mnuLast
            // 
            this.mnuLast.Name = "mnuLast";
            this.mnuLast.Size = new System.Drawing.Size(203, 22);
            this.mnuLast.Text = "Last";
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(200, 6);
            this.toolStripMenuItem8.Visible = false;
            // 
            // moveUpToolStripMenuItem
            // 
            this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            this.moveUpToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Control)));
            this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.moveUpToolStripMenuItem.Text = "Move Up";
            this.moveUpToolStripMenuItem.Visible = false;
            this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Control)));
            this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.moveDownToolStripMenuItem.Text = "Move Down";
            this.moveDownToolStripMenuItem.Visible = false;
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
            // 
            // renumberToolStripMenuItem
            // 
            this.renumberToolStripMenuItem.Name = "renumberToolStripMenuItem";
            this.renumberToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.F9 | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.Alt)));
            this.renumberToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.renumberToolStripMenuItem.Text = "Renumber";
            this.renumberToolStripMenuItem.Click += new System.EventHandler(this.renumberToolStripMenuItem_Click);
            // 
            // copy1ToolStripMenuItem
            // 
            this.copy1ToolStripMenuItem.Name = "copy1ToolStripMenuItem";
            this.copy1ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Back)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Control)));
            this.copy1ToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.copy1ToolStripMenuItem.Text = "Copy1";
            this.copy1ToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // paste1ToolStripMenuItem
            // 
            this.paste1ToolStripMenuItem.Name = "paste1ToolStripMenuItem";
            this.paste1ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Back)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Shift)));
            this.paste1ToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.paste1ToolStripMenuItem.Text = "Paste1";
            this.paste1ToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
            this.findToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.findToolStripMenuItem.Text = "Find";
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // macrosToolStripMenuItem
            // 
            this.macrosToolStripMenuItem.Name = "macrosToolStripMenuItem";
            this.macrosToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.Alt)));
            this.macrosToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.macrosToolStripMenuItem.Text = "Macros";
            this.macrosToolStripMenuItem.Click += new System.EventHandler(this.macrosToolStripMenuItem_Click);
            // 
            // newGroupToolStripMenuItem
            // 
            this.newGroupToolStripMenuItem.Name = "newGroupToolStripMenuItem";
            this.newGroupToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
            this.newGroupToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.newGroupToolStripMenuItem.Text = "&New Group";
            this.newGroupToolStripMenuItem.Click += new System.EventHandler(this.newGroupToolStripMenuItem_Click);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.newToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.newToolStripMenuItem.Text = "&Insert";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // sepNew
            // 
            this.sepNew.Name = "sepNew";
            this.sepNew.Size = new System.Drawing.Size(239, 6);
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control)));
            this.undoToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.undoToolStripMenuItem.Text = "&Undo";
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.tbUndo_Click);
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Y | System.Windows.Forms.Keys.Control)));
            this.redoToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.redoToolStripMenuItem.Text = "&Redo";
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.tbRedo_Click);
            // 
            // tUndoSeparator
            // 
            this.tUndoSeparator.Name = "tUndoSeparator";
            this.tUndoSeparator.Size = new System.Drawing.Size(239, 6);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.cutToolStripMenuItem.Text = "Cu&t";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem1
            // 
            this.deleteToolStripMenuItem1.Name = "deleteToolStripMenuItem1";
            this.deleteToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem1.Size = new System.Drawing.Size(242, 22);
            this.deleteToolStripMenuItem1.Text = "&Delete";
            this.deleteToolStripMenuItem1.Click += new System.EventHandler(this.deleteClick);
            // 
            // sepEdit
            // 
            this.sepEdit.Name = "sepEdit";
            this.sepEdit.Size = new System.Drawing.Size(239, 6);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.selectAllToolStripMenuItem.Text = "Select &All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // sepSelectAll
            // 
            this.sepSelectAll.Name = "sepSelectAll";
            this.sepSelectAll.Size = new System.Drawing.Size(239, 6);
            this.sepSelectAll.Visible = false;
            // 
            // findNextToolStripMenuItem
            // 
            this.findNextToolStripMenuItem.Name = "findNextToolStripMenuItem";
            this.findNextToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.findNextToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.findNextToolStripMenuItem.Text = "Find Next";
            this.findNextToolStripMenuItem.Visible = false;
            this.findNextToolStripMenuItem.Click += new System.EventHandler(this.tbFindNext_Click);
            // 
            // findPreviousToolStripMenuItem
            // 
            this.findPreviousToolStripMenuItem.Name = "findPreviousToolStripMenuItem";
            this.findPreviousToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F3 | System.Windows.Forms.Keys.Shift)));
            this.findPreviousToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.findPreviousToolStripMenuItem.Text = "Find Previous";
            this.findPreviousToolStripMenuItem.Visible = false;
            this.findPreviousToolStripMenuItem.Click += new System.EventHandler(this.tbFindPrev_Click);
            // 
            // toolSepImport
            // 
            this.toolSepImport.Name = "toolSepImport";
            this.toolSepImport.Size = new System.Drawing.Size(239, 6);
            // 
            // filterToolStripMenuItem
            // 
            this.filterToolStripMenuItem.Name = "filterToolStripMenuItem";
            this.filterToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.filterToolStripMenuItem.Text = "Filter";
            this.filterToolStripMenuItem.Click += new System.EventHandler(this.filterToolStripMenuItem_Click);
            // 
            // sepFilter
            // 
            this.sepFilter.Name = "sepFilter";
            this.sepFilter.Size = new System.Drawing.Size(239, 6);
            // 
            // indexingToolStripMenuItem
            // 
            this.indexingToolStripMenuItem.Name = "indexingToolStripMenuItem";
            this.indexingToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.indexingToolStripMenuItem.Text = "Indexing";
            this.indexingToolStripMenuItem.Click += new System.EventHandler(this.indexingToolStripMenuItem_Click);
            // 
            // replacePrefixToolStripMenuItem
            // 
            this.replacePrefixToolStripMenuItem.Name = "replacePrefixToolStripMenuItem";
            this.replacePrefixToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control)));
            this.replacePrefixToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.replacePrefixToolStripMenuItem.Text = "Replace...";
            this.replacePrefixToolStripMenuItem.Click += new System.EventHandler(this.replacePrefixToolStripMenuItem_Click);
            // 
            // alignResourceToolStripMenuItem
            // 
            this.alignResourceToolStripMenuItem.Name = "alignResourceToolStripMenuItem";
            this.alignResourceToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.U | System.Windows.Forms.Keys.Control)));
            this.alignResourceToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.alignResourceToolStripMenuItem.Text = "Align Adresses...";
            this.alignResourceToolStripMenuItem.Click += new System.EventHandler(this.alignResourceToolStripMenuItem_Click);
            // 
            // mnuListView
            // 
            this.mnuListView.Name = "mnuListView";
            this.mnuListView.Size = new System.Drawing.Size(242, 22);
            this.mnuListView.Text = "&Group View";
            this.mnuListView.Click += new System.EventHandler(this.mnuListView_Click);
            // 
            // insertPregroupToolStripMenuItem
            // 
            this.insertPregroupToolStripMenuItem.Name = "insertPregroupToolStripMenuItem";
            this.insertPregroupToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.insertPregroupToolStripMenuItem.Text = "Insert Pregroup";
            this.insertPregroupToolStripMenuItem.Click += new System.EventHandler(this.insertPregroupToolStripMenuItem_Click);
            // 
            // mnuAddressEdit
            // 
            this.mnuAddressEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAddressRange,
            this.toolStripMenuItem4,
            this.mnuclearAddress,
            this.mnuassignAddress});
            this.mnuAddressEdit.Name = "mnuAddressEdit";
            this.mnuAddressEdit.Size = new System.Drawing.Size(242, 22);
            this.mnuAddressEdit.Text = "Address Definition";
            // 
            // mnuAddressRange
            // 
            this.mnuAddressRange.Name = "mnuAddressRange";
            this.mnuAddressRange.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control)));
            this.mnuAddressRange.Size = new System.Drawing.Size(253, 22);
            this.mnuAddressRange.Text = "Address Range Definition...";
            this.mnuAddressRange.Click += new System.EventHandler(this.addressRangeDefinitionToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(250, 6);
            // 
            // mnuclearAddress
            // 
            this.mnuclearAddress.Name = "mnuclearAddress";
            this.mnuclearAddress.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.Alt)));
            this.mnuclearAddress.Size = new System.Drawing.Size(253, 22);
            this.mnuclearAddress.Text = "Clear Address";
            this.mnuclearAddress.Click += new System.EventHandler(this.mnuclearAddresses_Click);
            // 
            // mnuassignAddress
            // 
            this.mnuassignAddress.Name = "mnuassignAddress";
            this.mnuassignAddress.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.Alt)));
            this.mnuassignAddress.Size = new System.Drawing.Size(253, 22);
            this.mnuassignAddress.Text = "Assign Address";
            this.mnuassignAddress.Click += new System.EventHandler(this.mnuassignAddress_Click);
            // 
            // sepReplace
            // 
            this.sepReplace.Name = "sepReplace";
            this.sepReplace.Size = new System.Drawing.Size(239, 6);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            this.expandAllToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl +";
            this.expandAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton)
                        | System.Windows.Forms.Keys.Back)
                        | System.Windows.Forms.Keys.ShiftKey)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.F17)
                        | System.Windows.Forms.Keys.Control)));
            this.expandAllToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.expandAllToolStripMenuItem.Text = "Expand &All";
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            this.collapseAllToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl -";
            this.collapseAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Back)
                        | System.Windows.Forms.Keys.ShiftKey)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.F17)
                        | System.Windows.Forms.Keys.Control)));
            this.collapseAllToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.collapseAllToolStripMenuItem.Text = "Collap&se All";
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // sepCollapse
            // 
            this.sepCollapse.Name = "sepCollapse";
            this.sepCollapse.Size = new System.Drawing.Size(239, 6);
            // 
            // mnuchangeScope
            // 
            this.mnuchangeScope.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnumakePublic,
            this.mnumakeLocal,
            this.mnumakeExternal});
            this.mnuchangeScope.Name = "mnuchangeScope";
            this.mnuchangeScope.Size = new System.Drawing.Size(242, 22);
            this.mnuchangeScope.Text = "Change Scope";
            // 
            // mnumakePublic
            // 
            this.mnumakePublic.Name = "mnumakePublic";
            this.mnumakePublic.Size = new System.Drawing.Size(147, 22);
            this.mnumakePublic.Text = "Make Public";
            this.mnumakePublic.Click += new System.EventHandler(this.mnumakePublic_Click);
            // 
            // mnumakeLocal
            // 
            this.mnumakeLocal.Name = "mnumakeLocal";
            this.mnumakeLocal.Size = new System.Drawing.Size(147, 22);
            this.mnumakeLocal.Text = "Make Local";
            this.mnumakeLocal.Click += new System.EventHandler(this.mnumakeLocal_Click);
            // 
            // mnumakeExternal
            // 
            this.mnumakeExternal.Name = "mnumakeExternal";
            this.mnumakeExternal.Size = new System.Drawing.Size(147, 22);
            this.mnumakeExternal.Text = "Make External";
            this.mnumakeExternal.Click += new System.EventHandler(this.mnumakeExternal_Click);
            // 
            // goToDefinitionToolStripMenuItem
            // 
            this.goToDefinitionToolStripMenuItem.Name = "goToDefinitionToolStripMenuItem";
            this.goToDefinitionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control)));
            this.goToDefinitionToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.goToDefinitionToolStripMenuItem.Text = "Go To Definition";
            this.goToDefinitionToolStripMenuItem.Click += new System.EventHandler(this.goToDefinitionToolStripMenuItem_Click);
            // 
            // showReferencesToolStripMenuItem
            // 
            this.showReferencesToolStripMenuItem.Name = "showReferencesToolStripMenuItem";
            this.showReferencesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)));
            this.showReferencesToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.showReferencesToolStripMenuItem.Text = "C&ross-Reference";
            this.showReferencesToolStripMenuItem.Click += new System.EventHandler(this.showReferencesToolStripMenuItem_Click);
            // 
            // mnusymbolReferences
            // 
            this.mnusymbolReferences.Name = "mnusymbolReferences";
            this.mnusymbolReferences.Size = new System.Drawing.Size(242, 22);
            this.mnusymbolReferences.Text = "S&ymbol References";
            this.mnusymbolReferences.Click += new System.EventHandler(this.mnusymbolReferences_Click);
            // 
            // columnstsmi
            // 
            this.columnstsmi.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commentToolStripMenuItem,
            this.addressToolStripMenuItem,
            this.tagsToolStripMenuItem,
            this.scopeToolStripMenuItem,
            this.sourceToolStripMenuItem,
            this.toolStripMenuItem3,
            this.lockSymbolNameToolStripMenuItem});
            this.columnstsmi.Name = "columnstsmi";
            this.columnstsmi.Size = new System.Drawing.Size(242, 22);
            this.columnstsmi.Text = "Co&lumns";
            this.columnstsmi.DropDownOpened += new System.EventHandler(this.columnsToolStripMenuItem_DropDownOpened);
            // 
            // commentToolStripMenuItem
            // 
            this.commentToolStripMenuItem.Checked = true;
            this.commentToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.commentToolStripMenuItem.Name = "commentToolStripMenuItem";
            this.commentToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.commentToolStripMenuItem.Text = "&Comment";
            this.commentToolStripMenuItem.Click += new System.EventHandler(this.commentToolStripMenuItem_Click);
            // 
            // addressToolStripMenuItem
            // 
            this.addressToolStripMenuItem.Checked = true;
            this.addressToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.addressToolStripMenuItem.Name = "addressToolStripMenuItem";
            this.addressToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.addressToolStripMenuItem.Text = "&Actual Value";
            this.addressToolStripMenuItem.Click += new System.EventHandler(this.addressToolStripMenuItem_Click);
            // 
            // tagsToolStripMenuItem
            // 
            this.tagsToolStripMenuItem.Checked = true;
            this.tagsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tagsToolStripMenuItem.Name = "tagsToolStripMenuItem";
            this.tagsToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.tagsToolStripMenuItem.Text = "&Tags";
            this.tagsToolStripMenuItem.Click += new System.EventHandler(this.tagsToolStripMenuItem_Click);
            // 
            // scopeToolStripMenuItem
            // 
            this.scopeToolStripMenuItem.Checked = true;
            this.scopeToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.scopeToolStripMenuItem.Name = "scopeToolStripMenuItem";
            this.scopeToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.scopeToolStripMenuItem.Text = "&Scope";
            this.scopeToolStripMenuItem.Click += new System.EventHandler(this.scopeToolStripMenuItem_Click);
            // 
            // sourceToolStripMenuItem
            // 
            this.sourceToolStripMenuItem.Checked = true;
            this.sourceToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.sourceToolStripMenuItem.Name = "sourceToolStripMenuItem";
            this.sourceToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.sourceToolStripMenuItem.Text = "&Module Name";
            this.sourceToolStripMenuItem.Click += new System.EventHandler(this.sourceToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(174, 6);
            // 
            // lockSymbolNameToolStripMenuItem
            // 
            this.lockSymbolNameToolStripMenuItem.Name = "lockSymbolNameToolStripMenuItem";
            this.lockSymbolNameToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.lockSymbolNameToolStripMenuItem.Text = "Lock Symbol Name";
            this.lockSymbolNameToolStripMenuItem.Click += new System.EventHandler(this.lockSymbolNameToolStripMenuItem_Click);
            // 
            // sepCoolumns
            // 
            this.sepCoolumns.Name = "sepCoolumns";
            this.sepCoolumns.Size = new System.Drawing.Size(239, 6);
            // 
            // editDataToolStripMenuItem
            // 
            this.editDataToolStripMenuItem.Name = "editDataToolStripMenuItem";
            this.editDataToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.editDataToolStripMenuItem.Text = "Edit Data";
            this.editDataToolStripMenuItem.Click += new System.EventHandler(this.editDataToolStripMenuItem_Click);
            // 
            // addToWatchWindowToolStripMenuItem
            // 
            this.addToWatchWindowToolStripMenuItem.Name = "addToWatchWindowToolStripMenuItem";
            this.addToWatchWindowToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.W | System.Windows.Forms.Keys.Control)));
            this.addToWatchWindowToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.addToWatchWindowToolStripMenuItem.Text = "Add To &Watch Window";
            this.addToWatchWindowToolStripMenuItem.Click += new System.EventHandler(this.addToWatchWindowToolStripMenuItem_Click);
            // 
            // sepOnline
            // 
            this.sepOnline.Name = "sepOnline";
            this.sepOnline.Size = new System.Drawing.Size(239, 6);
            // 
            // advancedToolStripMenuItem
            // 
            this.advancedToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importToolStripMenuItem,
            this.exportToolStripMenuItem1,
            this.toolStripMenuItem1,
            this.SymbolsToGlobalsy5mnu,
            this.toolSepAdv,
            this.useLocalDeclarationmnu,
            this.createReferenceToolStripMenuItem,
            this.deleteUnusedSymbolsToolStripMenuItem,
            this.showInternalsToolStripMenuItem,
            this.toolStripMenuItem6,
            this.mnusortSymbols,
            this.mnustatistic,
            this.toolStripMenuItem5,
            this.optionsToolStripMenuItem});
            this.advancedToolStripMenuItem.Name = "advancedToolStripMenuItem";
            this.advancedToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.advancedToolStripMenuItem.Text = "Ad&vanced";
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.importToolStripMenuItem.Text = "&Import...";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem1
            // 
            this.exportToolStripMenuItem1.Name = "exportToolStripMenuItem1";
            this.exportToolStripMenuItem1.Size = new System.Drawing.Size(256, 22);
            this.exportToolStripMenuItem1.Text = "Export";
            this.exportToolStripMenuItem1.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(253, 6);
            // 
            // SymbolsToGlobalsy5mnu
            // 
            this.SymbolsToGlobalsy5mnu.Name = "SymbolsToGlobalsy5mnu";
            this.SymbolsToGlobalsy5mnu.Size = new System.Drawing.Size(256, 22);
            this.SymbolsToGlobalsy5mnu.Text = "Add Public Symbols to _Global.sy5";
            this.SymbolsToGlobalsy5mnu.Click += new System.EventHandler(this.SymbolsToGlobalsy5mnu_Click);
            // 
            // toolSepAdv
            // 
            this.toolSepAdv.Name = "toolSepAdv";
            this.toolSepAdv.Size = new System.Drawing.Size(253, 6);
            // 
            // useLocalDeclarationmnu
            // 
            this.useLocalDeclarationmnu.Name = "useLocalDeclarationmnu";
            this.useLocalDeclarationmnu.Size = new System.Drawing.Size(256, 22);
            this.useLocalDeclarationmnu.Text = "Use Local Declaration";
            this.useLocalDeclarationmnu.Click += new System.EventHandler(this.useLocalDeclarationmnu_Click);
            // 
            // createReferenceToolStripMenuItem
            // 
            this.createReferenceToolStripMenuItem.Name = "createReferenceToolStripMenuItem";
            this.createReferenceToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Control)));
            this.createReferenceToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.createReferenceToolStripMenuItem.Text = "Create Reference";
            this.createReferenceToolStripMenuItem.Click += new System.EventHandler(this.createReferenceToolStripMenuItem_Click);
            // 
            // deleteUnusedSymbolsToolStripMenuItem
            // 
            this.deleteUnusedSymbolsToolStripMenuItem.Name = "deleteUnusedSymbolsToolStripMenuItem";
            this.deleteUnusedSymbolsToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.deleteUnusedSymbolsToolStripMenuItem.Text = "Delete Unused Symbols";
            this.deleteUnusedSymbolsToolStripMenuItem.Click += new System.EventHandler(this.deleteUnusedSymbolsToolStripMenuItem_Click);
            // 
            // showInternalsToolStripMenuItem
            // 
            this.showInternalsToolStripMenuItem.Name = "showInternalsToolStripMenuItem";
            this.showInternalsToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.showInternalsToolStripMenuItem.Text = "Show Internals";
            this.showInternalsToolStripMenuItem.Click += new System.EventHandler(this.showInternalsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(253, 6);
            // 
            // mnusortSymbols
            // 
            this.mnusortSymbols.Name = "mnusortSymbols";
            this.mnusortSymbols.Size = new System.Drawing.Size(256, 22);
            this.mnusortSymbols.Text = "Sort Symbols...";
            this.mnusortSymbols.Click += new System.EventHandler(this.mnusortSymbols_Click);
            // 
            // mnustatistic
            // 
            this.mnustatistic.Name = "mnustatistic";
            this.mnustatistic.Size = new System.Drawing.Size(256, 22);
            this.mnustatistic.Text = "Statistic";
            this.mnustatistic.Click += new System.EventHandler(this.mnustatistic_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(253, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.optionsToolStripMenuItem.Text = "Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(239, 6);
            this.toolStripMenuItem2.Visible = false;
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.Visible = false;
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // symBar
            // 
            this.symBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbTree,
            this.tbSymbolView,
            this.toolStripSeparator1,
            this.tbCmdMoveUp,
            this.tbCmdMoveDown,
            this.toolStripSeparator2,
            this.tsExpand,
            this.toolStripSeparator4,
            this.tsShowAddress,
            this.tsShowComment,
            this.tsShowScope,
            this.tsShowTags,
            this.toolStripSeparator3,
            this.tbUndo,
            this.tbRedo,
            this.toolStripLabel1,
            this.tsFind,
            this.tsFindPrev,
            this.tsFindNext,
            this.tbAdvanced,
            this.tsFindAll});
            this.symBar.Location = new System.Drawing.Point(0, 0);
            this.symBar.Name = "symBar";
            this.symBar.Size = new System.Drawing.Size(751, 25);
            this.symBar.TabIndex = 1;
            // 
            // tbTree
            // 
            this.tbTree.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbTree.Image = ((System.Drawing.Image)(resources.GetObject("tbTree.Image")));
            this.tbTree.ImageTransparentColor = System.Drawing.Color.Lime;
            this.tbTree.Name = "tbTree";
            this.tbTree.Size = new System.Drawing.Size(23, 22);
            this.tbTree.Text = "Symbol Navigator";
            this.tbTree.ToolTipText = "Show/Hide Symbol Navigator";
            this.tbTree.Visible = false;
            this.tbTree.Click += new System.EventHandler(this.tbTree_Click);
            // 
            // tbSymbolView
            // 
            this.tbSymbolView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbSymbolView.Enabled = false;
            this.tbSymbolView.Image = ((System.Drawing.Image)(resources.GetObject("tbSymbolView.Image")));
            this.tbSymbolView.ImageTransparentColor = System.Drawing.Color.Lime;
            this.tbSymbolView.Name = "tbSymbolView";
            this.tbSymbolView.Size = new System.Drawing.Size(23, 22);
            this.tbSymbolView.Text = "Group View/List View";
            this.tbSymbolView.ToolTipText = "Group View/List View";
            this.tbSymbolView.Click += new System.EventHandler(this.tbSymbolView_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tbCmdMoveUp
            // 
            this.tbCmdMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbCmdMoveUp.Enabled = false;
            this.tbCmdMoveUp.Image = ((System.Drawing.Image)(resources.GetObject("tbCmdMoveUp.Image")));
            this.tbCmdMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbCmdMoveUp.Name = "tbCmdMoveUp";
            this.tbCmdMoveUp.Size = new System.Drawing.Size(23, 22);
            this.tbCmdMoveUp.Text = "Move &Up";
            this.tbCmdMoveUp.ToolTipText = "Move Up";
            this.tbCmdMoveUp.Click += new System.EventHandler(this.tbCmdMoveUp_Click);
            // 
            // tbCmdMoveDown
            // 
            this.tbCmdMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbCmdMoveDown.Enabled = false;
            this.tbCmdMoveDown.Image = ((System.Drawing.Image)(resources.GetObject("tbCmdMoveDown.Image")));
            this.tbCmdMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbCmdMoveDown.Name = "tbCmdMoveDown";
            this.tbCmdMoveDown.Size = new System.Drawing.Size(23, 22);
            this.tbCmdMoveDown.Text = "Move &Down";
            this.tbCmdMoveDown.ToolTipText = "Move Down";
            this.tbCmdMoveDown.Click += new System.EventHandler(this.tbCmdMoveDown_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsExpand
            // 
            this.tsExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsExpand.Image = ((System.Drawing.Image)(resources.GetObject("tsExpand.Image")));
            this.tsExpand.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsExpand.ImageTransparentColor = System.Drawing.Color.White;
            this.tsExpand.Name = "tsExpand";
            this.tsExpand.Size = new System.Drawing.Size(23, 22);
            this.tsExpand.Text = "Expand";
            this.tsExpand.ToolTipText = "Expand All / Collapse All";
            this.tsExpand.Click += new System.EventHandler(this.tsExpand_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsShowAddress
            // 
            this.tsShowAddress.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsShowAddress.Image = ((System.Drawing.Image)(resources.GetObject("tsShowAddress.Image")));
            this.tsShowAddress.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsShowAddress.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsShowAddress.ImageTransparentColor = System.Drawing.Color.White;
            this.tsShowAddress.Name = "tsShowAddress";
            this.tsShowAddress.Size = new System.Drawing.Size(23, 22);
            this.tsShowAddress.Text = "A";
            this.tsShowAddress.ToolTipText = "Show/Hide Actual Value";
            this.tsShowAddress.Click += new System.EventHandler(this.addressToolStripMenuItem_Click);
            // 
            // tsShowComment
            // 
            this.tsShowComment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsShowComment.Image = ((System.Drawing.Image)(resources.GetObject("tsShowComment.Image")));
            this.tsShowComment.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsShowComment.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsShowComment.ImageTransparentColor = System.Drawing.Color.White;
            this.tsShowComment.Name = "tsShowComment";
            this.tsShowComment.Size = new System.Drawing.Size(23, 22);
            this.tsShowComment.Text = "C";
            this.tsShowComment.ToolTipText = "Show/Hide Comment";
            this.tsShowComment.Click += new System.EventHandler(this.commentToolStripMenuItem_Click);
            // 
            // tsShowScope
            // 
            this.tsShowScope.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsShowScope.Image = ((System.Drawing.Image)(resources.GetObject("tsShowScope.Image")));
            this.tsShowScope.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsShowScope.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsShowScope.ImageTransparentColor = System.Drawing.Color.White;
            this.tsShowScope.Name = "tsShowScope";
            this.tsShowScope.Size = new System.Drawing.Size(23, 22);
            this.tsShowScope.Text = "S";
            this.tsShowScope.ToolTipText = "Show/Hide Scope";
            this.tsShowScope.Click += new System.EventHandler(this.scopeToolStripMenuItem_Click);
            // 
            // tsShowTags
            // 
            this.tsShowTags.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsShowTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsShowTags.Image = ((System.Drawing.Image)(resources.GetObject("tsShowTags.Image")));
            this.tsShowTags.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsShowTags.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsShowTags.ImageTransparentColor = System.Drawing.Color.White;
            this.tsShowTags.Name = "tsShowTags";
            this.tsShowTags.Size = new System.Drawing.Size(23, 22);
            this.tsShowTags.Text = "T";
            this.tsShowTags.ToolTipText = "Show/Hide Tags";
            this.tsShowTags.Click += new System.EventHandler(this.tagsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tbUndo
            // 
            this.tbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbUndo.Enabled = false;
            this.tbUndo.Image = ((System.Drawing.Image)(resources.GetObject("tbUndo.Image")));
            this.tbUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbUndo.Name = "tbUndo";
            this.tbUndo.Size = new System.Drawing.Size(23, 22);
            this.tbUndo.Text = "Undo";
            this.tbUndo.ToolTipText = "Undo";
            this.tbUndo.Click += new System.EventHandler(this.tbUndo_Click);
            // 
            // tbRedo
            // 
            this.tbRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRedo.Enabled = false;
            this.tbRedo.Image = ((System.Drawing.Image)(resources.GetObject("tbRedo.Image")));
            this.tbRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRedo.Name = "tbRedo";
            this.tbRedo.Size = new System.Drawing.Size(23, 22);
            this.tbRedo.Text = "Redo";
            this.tbRedo.ToolTipText = "Redo";
            this.tbRedo.Click += new System.EventHandler(this.tbRedo_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AutoToolTip = true;
            this.toolStripLabel1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLabel1.Image")));
            this.toolStripLabel1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(49, 22);
            this.toolStripLabel1.Text = "Find:";
            this.toolStripLabel1.ToolTipText = "Text to find";
            // 
            // tsFind
            // 
            this.tsFind.AutoToolTip = true;
            this.tsFind.Name = "tsFind";
            this.tsFind.Size = new System.Drawing.Size(160, 25);
            this.tsFind.ToolTipText = "Substring to find";
            this.tsFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tsFind_KeyDown);
            this.tsFind.Leave += new System.EventHandler(this.tsFind_Leave);
            this.tsFind.Enter += new System.EventHandler(this.tsFind_Enter);
            this.tsFind.TextChanged += new System.EventHandler(this.tsFind_TextChanged);
            this.tsFind.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tsFind_KeyPress);
            // 
            // tsFindPrev
            // 
            this.tsFindPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsFindPrev.Enabled = false;
            this.tsFindPrev.Image = ((System.Drawing.Image)(resources.GetObject("tsFindPrev.Image")));
            this.tsFindPrev.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFindPrev.Name = "tsFindPrev";
            this.tsFindPrev.Size = new System.Drawing.Size(23, 22);
            this.tsFindPrev.Text = "Find &Previous";
            this.tsFindPrev.ToolTipText = "Find Previous";
            this.tsFindPrev.Click += new System.EventHandler(this.tbFindPrev_Click);
            // 
            // tsFindNext
            // 
            this.tsFindNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsFindNext.Enabled = false;
            this.tsFindNext.Image = ((System.Drawing.Image)(resources.GetObject("tsFindNext.Image")));
            this.tsFindNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFindNext.Name = "tsFindNext";
            this.tsFindNext.Size = new System.Drawing.Size(23, 22);
            this.tsFindNext.Text = "Find &Next";
            this.tsFindNext.ToolTipText = "Find Next";
            this.tsFindNext.Click += new System.EventHandler(this.tbFindNext_Click);
            // 
            // tbAdvanced
            // 
            this.tbAdvanced.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbAdvanced.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findInToolStripMenuItem,
            this.mnuFindInSymbol,
            this.mnuFindInComment,
            this.mnuFindInExpression,
            this.mnuFindInAddress,
            this.mnuFindInTag,
            this.toolStripSeparator6,
            this.mnumatchWholeWord,
            this.mnuselectRows});
            this.tbAdvanced.Image = ((System.Drawing.Image)(resources.GetObject("tbAdvanced.Image")));
            this.tbAdvanced.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbAdvanced.Name = "tbAdvanced";
            this.tbAdvanced.Size = new System.Drawing.Size(29, 22);
            this.tbAdvanced.Text = "Advanced";
            this.tbAdvanced.ToolTipText = "Advanced";
            this.tbAdvanced.DropDownOpening += new System.EventHandler(this.tbAdvanced_DropDownOpening);
            // 
            // findInToolStripMenuItem
            // 
            this.findInToolStripMenuItem.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.findInToolStripMenuItem.Enabled = false;
            this.findInToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.findInToolStripMenuItem.Name = "findInToolStripMenuItem";
            this.findInToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.findInToolStripMenuItem.Text = "Fields to search";
            // 
            // mnuFindInSymbol
            // 
            this.mnuFindInSymbol.Checked = true;
            this.mnuFindInSymbol.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuFindInSymbol.Name = "mnuFindInSymbol";
            this.mnuFindInSymbol.Size = new System.Drawing.Size(173, 22);
            this.mnuFindInSymbol.Text = "&Symbol Name";
            this.mnuFindInSymbol.ToolTipText = "Search in name field";
            this.mnuFindInSymbol.Click += new System.EventHandler(this.mnuFindInSymbol_Click);
            // 
            // mnuFindInComment
            // 
            this.mnuFindInComment.Name = "mnuFindInComment";
            this.mnuFindInComment.Size = new System.Drawing.Size(173, 22);
            this.mnuFindInComment.Text = "&Comment";
            this.mnuFindInComment.ToolTipText = "Search in comment field";
            this.mnuFindInComment.Click += new System.EventHandler(this.mnuFindInComment_Click);
            // 
            // mnuFindInExpression
            // 
            this.mnuFindInExpression.Name = "mnuFindInExpression";
            this.mnuFindInExpression.Size = new System.Drawing.Size(173, 22);
            this.mnuFindInExpression.Text = "&Expression";
            this.mnuFindInExpression.ToolTipText = "Search in expression field";
            this.mnuFindInExpression.Click += new System.EventHandler(this.expressionToolStripMenuItem_Click);
            // 
            // mnuFindInAddress
            // 
            this.mnuFindInAddress.Name = "mnuFindInAddress";
            this.mnuFindInAddress.Size = new System.Drawing.Size(173, 22);
            this.mnuFindInAddress.Text = "&Actual Value";
            this.mnuFindInAddress.ToolTipText = "Search in Actual Value field";
            this.mnuFindInAddress.Click += new System.EventHandler(this.mnuFindInAddress_Click);
            // 
            // mnuFindInTag
            // 
            this.mnuFindInTag.Name = "mnuFindInTag";
            this.mnuFindInTag.Size = new System.Drawing.Size(173, 22);
            this.mnuFindInTag.Text = "&Tag";
            this.mnuFindInTag.ToolTipText = "Search in Tag field";
            this.mnuFindInTag.Click += new System.EventHandler(this.tagToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(170, 6);
            // 
            // mnumatchWholeWord
            // 
            this.mnumatchWholeWord.Name = "mnumatchWholeWord";
            this.mnumatchWholeWord.Size = new System.Drawing.Size(173, 22);
            this.mnumatchWholeWord.Text = "Match whole word";
            this.mnumatchWholeWord.Visible = false;
            this.mnumatchWholeWord.Click += new System.EventHandler(this.matchWholeWord_Click);
            // 
            // mnuselectRows
            // 
            this.mnuselectRows.Name = "mnuselectRows";
            this.mnuselectRows.Size = new System.Drawing.Size(173, 22);
            this.mnuselectRows.Text = "Full row select";
            this.mnuselectRows.ToolTipText = "Select the full row";
            this.mnuselectRows.Click += new System.EventHandler(this.mnuselectRows_Click);
            // 
            // tsFindAll
            // 
            this.tsFindAll.Image = ((System.Drawing.Image)(resources.GetObject("tsFindAll.Image")));
            this.tsFindAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFindAll.Name = "tsFindAll";
            this.tsFindAll.Size = new System.Drawing.Size(67, 22);
            this.tsFindAll.Text = "Find &All";
            this.tsFindAll.Visible = false;
            // 
            // panelGrid
            // 
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGrid.Location = new System.Drawing.Point(0, 25);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(751, 212);
            this.panelGrid.TabIndex = 2;
            // 
            // cmnuEdit
            // 
            this.cmnuEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmnuCopy,
            this.cmnuPaste,
            this.cmnuCut,
            this.cmnuDelete,
            this.copy1ToolStripMenuItem1,
            this.paste1ToolStripMenuItem1});
            this.cmnuEdit.Name = "cmnuEdit";
            this.cmnuEdit.Size = new System.Drawing.Size(163, 136);
            this.cmnuEdit.Opening += new System.ComponentModel.CancelEventHandler(this.cmnuEdit_Opening);
            // 
            // cmnuCopy
            // 
            this.cmnuCopy.Name = "cmnuCopy";
            this.cmnuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.cmnuCopy.Size = new System.Drawing.Size(162, 22);
            this.cmnuCopy.Text = "Copy";
            // 
            // cmnuPaste
            // 
            this.cmnuPaste.Name = "cmnuPaste";
            this.cmnuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.cmnuPaste.Size = new System.Drawing.Size(162, 22);
            this.cmnuPaste.Text = "Paste";
            // 
            // cmnuCut
            // 
            this.cmnuCut.Name = "cmnuCut";
            this.cmnuCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
            this.cmnuCut.Size = new System.Drawing.Size(162, 22);
            this.cmnuCut.Text = "Cut";
            // 
            // cmnuDelete
            // 
            this.cmnuDelete.Name = "cmnuDelete";
            this.cmnuDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.cmnuDelete.Size = new System.Drawing.Size(162, 22);
            this.cmnuDelete.Text = "Delete";
            // 
            // copy1ToolStripMenuItem1
            // 
            this.copy1ToolStripMenuItem1.Name = "copy1ToolStripMenuItem1";
            this.copy1ToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Back)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Control)));
            this.copy1ToolStripMenuItem1.Size = new System.Drawing.Size(162, 22);
            this.copy1ToolStripMenuItem1.Text = "Copy1";
            this.copy1ToolStripMenuItem1.Visible = false;
            // 
            // paste1ToolStripMenuItem1
            // 
            this.paste1ToolStripMenuItem1.Name = "paste1ToolStripMenuItem1";
            this.paste1ToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton)
                        | System.Windows.Forms.Keys.Back)
                        | System.Windows.Forms.Keys.Space)
                        | System.Windows.Forms.Keys.Shift)));
            this.paste1ToolStripMenuItem1.Size = new System.Drawing.Size(162, 22);
            this.paste1ToolStripMenuItem1.Text = "Paste1";
            this.paste1ToolStripMenuItem1.Visible = false;
            // 
            // SymbolGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelGrid);
            this.Controls.Add(this.symBar);
            this.Name = "SymbolGrid";
            this.Size = new System.Drawing.Size(751, 237);
            this.mnuSymbols.ResumeLayout(false);
            this.symBar.ResumeLayout(false);
            this.symBar.PerformLayout();
            this.cmnuEdit.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
    #endregion
}

/*
 * Declares the contracts between the editor host and its child editors: delegates for reporting
 * error, find and status messages and for deleting an error by ID, the main frame that exposes its
 * Syncfusion menu items, opens a document from a file name and saves a given editor, and the
 * editor itself with its file name, modified state, Save method and flags to skip the save or the
 * save question.
 */
using System.Windows.Forms;
using ElveRo.PG5.SRM52;

namespace ElveRo.PG5.SRM52	// PG5ST_Main
{
    public delegate void ShowErrorMessage(int p_eID, string p_Msg, string p_Module, string p_Source, int p_ID, string p_cb);
    public delegate void ShowFindMessage(string p_Msg, string p_Module, string p_Source, int p_ID);
    public delegate void ShowStatusMessage(string p_ids, string p_Msg);
    public delegate void DeleteErrorMessage(int p_eID);
}

namespace ElveRo.PG5.SRM52	// IEditorDefinition
{
    public interface IEditorMainFrame
    {
        Syncfusion.Windows.Forms.Tools.XPMenus.ListBarItem MostRecentlyUsedFilesListItem
        {
            get;
        }


        Syncfusion.Windows.Forms.Tools.XPMenus.BarItem OpenFilesBarItem
        {
            get;
        }


        Syncfusion.Windows.Forms.Tools.XPMenus.BarManager BarManager
        {
            get;
        }

        Form CreateDocumentFromFileName(string filename);
        bool SaveFile(IEditor childEditor);
    }
}

namespace ElveRo.PG5.SRM52	// IEditor
{
    public enum EditorType
    {
        TEXT,
        XLS,
        GLOBAL
    };

    public interface IEditor
    {
        bool SkipSaveQuestion
        {
            get;
            set;
        }

        bool SkipSave
        {
            get;
            set;
        }

        bool IsModified
        {
            get;
        }

        string FileName
        {
            get;
            set;
        }

        bool Save();
    }
}

namespace ElveRo.PG5.SymbolDB
{
    /// <summary>
    /// provides callback for absolute addresing if symbols change.
    /// </summary>
    public delegate void SymbolChangedDelegate(int symID, string sChange);
    /// <summary>
    /// Carries no data; receivers must read the new module name themselves.
    /// </summary>
    public delegate void ModuleNameChangedDelegate();
}
namespace ElveRo.PG5.SymbolManager
{
    /// <summary>
    /// used for error text
    /// </summary>
    /// <param name="iError"></param>
    /// <param name="sParam"></param>
    /// <returns></returns>
    public delegate string CallbackGetString(int iError, string sParam);

    /// <summary>
    /// The first argument is an id string for the message, the second the text.
    /// </summary>
    public delegate void ShowStatusMsgDelegate(string ids, string sMsg);
    public delegate void DeleteErrorMsgDelegate(string ids, string sMsg);
    public delegate void ShowErrorMsgDelegate(string ids, string sMsg);
    public delegate void ShowFindResultsDelegate(string ids, string sMsg);
}
namespace Flobbster.Windows.Forms
{
    /// <summary>
    /// handler for property get and set events of a PropertyBag
    /// </summary>
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}

/*
 * Declares the message handler interface, the delegates that report grid state, modification,
 * shared updates and required refreshes, and the message severity enum used across the symbol
 * database.
 */
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolDB
{
    /// <summary>
    /// grid state changed delegate.
    /// </summary>
    public delegate void GridStateChangedDelegate(string p_sState);

    public interface IMessageHandler
    {
        object SendMessageHandler(string message);
        void UpdateMessageHandler(string sFile, object obj);
        void SetCommObject(object p_obj);
    }

    public delegate void ModifiedDelegate(bool p_bState, bool p_bOldState);

    public delegate void SharedUpdate(string p_sUpdate);
    public delegate void UpdateRequiredDelegate(bool p_ItemsChanged);

    /// <summary>
    /// messages 
    /// </summary>
    /// 
    public enum eMsgType 
    {
        /// <summary>
        /// Error is pinned to 0, and the other kinds count up from it in order.
        /// </summary>
        Error = 0,
        Warning,
        Message, 
        Fatal
    }


}

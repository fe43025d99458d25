using System.Diagnostics;

namespace ElveRo.PG5.Diagnostics
{
    /// <summary>
    /// Sends trace messages to the trace window through the debug output, where a debug viewer
    /// shows them.
    /// </summary>
    public class SExTraceWinListener : TraceListener
    {
        public override void Write(string message)
        {
            Debugger.Log(0, "SEx", message);
        }

        public override void WriteLine(string message)
        {
            Write(message + "\n");
        }
    }
}

/*
 * Sends all trace output straight to an attached debugger through Debugger.Log at level 1,
 * overriding the base listener's behaviour. Write and WriteLine without a category pass an empty
 * category, and WriteLine appends CRLF before handing off to Write.
 */
using System.Diagnostics;

namespace TalleRex.Base.Log
{
    public class DebuggerTraceListener : DefaultTraceListener
    {
        public override void Fail(string message)
        {
            Debugger.Log(1, "", message);
        }

        public override void Fail(string message, string detailMessage)
        {
            Debugger.Log(1, "", message + "\r\n" + detailMessage);
        }

        public override void Write(string message)
        {
            Write(message, "");
        }

        public override void Write(string message, string category)
        {
            Debugger.Log(1, category, message);
        }

        public override void WriteLine(string message)
        {
            WriteLine(message, "");
        }

        public override void WriteLine(string message, string category)
        {
            Write(message + "\r\n", category);
        }
    }
}

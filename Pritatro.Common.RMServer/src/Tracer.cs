/*
 * Process-wide tracing to System.Diagnostics.Trace through one shared instance. The private
 * constructor adds a file listener when the "ResourceDepository" BooleanSwitch is enabled in the
 * application configuration. Write only emits after Init has been called, and Init with
 * onlyLogError true drops INFORMATION entries. GetMethodName and GetLineNumber read their caller's
 * stack frame so call sites can pass the results straight to Write.
 */
using System.Diagnostics;
using System.Globalization;

namespace Pritatro.Common.RMServer
{
    public class Tracer : System.IDisposable
    {

        bool enabled;
        bool onlyLogError;
        TextWriterTraceListener traceListener;
        ConsoleTraceListener consoleListener;


        public enum Type
        {
            INFORMATION,
            ERROR,
            EXCEPTION
        }

        private BooleanSwitch LoggingSwitch;
        Tracer()
        {
            LoggingSwitch = new BooleanSwitch("ResourceDepository", "Enable/Disable logging of ResourceDepository operation");
            if (LoggingSwitch.Enabled == true)
            {
                // The GUID gives each instance its own trace file name.
                string TraceFileName = "CM" + System.Guid.NewGuid().ToString();
                traceListener = new TextWriterTraceListener(TraceFileName);
                Trace.Listeners.Add(traceListener);
            }
        }

        private static Tracer _instance = new Tracer();

        public static Tracer Instance
        {
            get
            {
                return _instance;
            }
        }


        public void Init(bool onlyLogError=true)
        {
            enabled = true;
            this.onlyLogError = onlyLogError;

            consoleListener = new ConsoleTraceListener();
            Trace.Listeners.Add(consoleListener);
        }

        public void Close()
        {
            // Only the file listener is flushed and closed here; the console listener added by
            // Init stays open.
            if (LoggingSwitch != null && LoggingSwitch.Enabled == true && traceListener != null)
            {
                Trace.Flush();
                traceListener.Flush();
                traceListener.Close();
            }
        }

        public static string GetMethodName()
        {
            // Frame 1 is the method that called this helper.
            StackFrame f = new StackFrame(1, true);
            var t = f.GetMethod();
            if (t != null)
            {
                return t.Name;
            }

            return "Null";
        }

        public static string GetLineNumber()
        {
            // GetFileLineNumber returns 0 when no debug symbols are available.
            return new StackFrame(1, true).GetFileLineNumber().ToString(CultureInfo.InvariantCulture);
        }

        public static void Write(string methodName, string lineNum, Type type, string message)
        {
            if (Instance.enabled)
            {
                // e.g. after Init() with its default, INFORMATION messages are dropped while ERROR
                // and EXCEPTION messages are written.
                if(Instance.onlyLogError && type == Type.INFORMATION)
                {
                    return;
                }
                
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0}][{1}][{2}][{3}] {4}",
                    System.DateTime.Now, methodName, lineNum, type, message));
            }
        }

        #region Clean up

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (traceListener != null)
            {
                traceListener.Dispose();
            }

            if (consoleListener != null)
            {
               consoleListener.Dispose();
            }
        }

        #endregion
    }
}

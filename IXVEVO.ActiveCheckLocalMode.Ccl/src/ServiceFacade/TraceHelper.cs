/*
 * Writes method entry, parameter and exit lines to Trace. The listeners configured for Trace
 * decide where they appear.
 */
using System.Diagnostics;
using System.Reflection;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    /// <summary>
    /// Traces method entry, parameters and exit through System.Diagnostics.Trace.
    /// </summary>
    public static class TraceHelper
    {
        public static void TraceMethodEnter(MethodBase method)
        {
            // The bracketed markers are padded to equal width and match those in CabHelper's log
            // lines.
            Trace.WriteLine(string.Format("[ Starting] {0}.{1}", method.DeclaringType.Name, method.Name));
        }

        public static void TraceMethodParameters(MethodBase method, params object[] parameters)
        {
            // Each parameter is written through its ToString, joined with commas.
            Trace.WriteLine(string.Format("[ Watching] {0}.{1} with parameters: {2}", method.DeclaringType.Name, method.Name, string.Join(", ", parameters)));
        }

        public static void TraceMethodExit(MethodBase method)
        {
            Trace.WriteLine(string.Format("[Completed] {0}.{1}", method.DeclaringType.Name, method.Name));
        }
    }
}

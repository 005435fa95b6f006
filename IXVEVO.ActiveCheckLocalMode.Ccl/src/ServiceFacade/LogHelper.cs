/*
 * Writes INFO and ERROR lines to ACLM.log in the CPSS home folder, one append per message.
 */
using System;
using System.IO;

using IXVEVO.ActiveCheckLocalMode.Ccl;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    /// <summary>
    /// Appends time-stamped lines to the ACLM log file in CPSS home. Logging never throws.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// The log sits in CPSS home, not in the ActiveCheck folder. If that folder is missing, the
        /// append fails and the message is lost.
        /// </summary>
        private static readonly string logFile = ACLMConstants.CPSSHomeConstant + "/ACLM.log";
        private static readonly object logLock = new object();

        public static void LogMsg(string message)
        {
            // "INFO " is padded to five characters to line up with "ERROR".
            Log("INFO ", message);
        }

        public static void LogErr(string message)
        {
            Log("ERROR", message);
        }

        private static void Log(string level, string message)
        {
            try
            {
                // Serializes appends from the update threads within this process.
                lock (logLock)
                {
                    // Each line has a millisecond timestamp, then the bracketed level, then the
                    // message.
                    File.AppendAllText(logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine));
                }
            }
            catch (Exception)
            {
                //Logging never throws.
            }
        }
    }
}

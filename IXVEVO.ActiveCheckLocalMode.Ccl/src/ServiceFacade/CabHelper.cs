/*
 * Extracts a cabinet into a folder by letting setupapi walk it and answering its per-file
 * notifications from a managed callback. For each file it offers, the callback rewrites the target
 * name to sit under the folder, then allows the file or aborts the whole walk. An abort or any
 * other failure makes SetupIterateCabinet return false, which becomes an IOException. Progress
 * goes to LogHelper.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using IXVEVO.ActiveCheckLocalMode.Ccl;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    /// <summary>
    /// Extracts cabinet files through setupapi's SetupIterateCabinet.
    /// </summary>
    public static class CabHelper
    {
        /// <summary>
        /// Notification sent before each file; the callback chooses where it goes and whether to
        /// extract it.
        /// </summary>
        private const uint SPFILENOTIFY_FILEINCABINET = 0x00000011;
        /// <summary>
        /// Notification sent after a file is written; it is used only for logging.
        /// </summary>
        private const uint SPFILENOTIFY_FILEEXTRACTED = 0x00000013;
        private const uint NO_ERROR = 0;
        private const int MAX_PATH = 260;

        /// <summary>
        /// Mirrors the native record that param1 points to, so the target name can be read, edited
        /// and written back in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct FILE_IN_CABINET_INFO
        {
            public IntPtr NameInCabinet;
            public uint FileSize;
            public uint Win32Error;
            public ushort DosDate;
            public ushort DosTime;
            public ushort DosAttribs;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string FullTargetName;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupIterateCabinet(string cabinetFile, uint reserved, PSP_FILE_CALLBACK msgHandler, uint context);

        /// <summary>
        /// Extracts every file of cabFile into dir; a file that would land outside dir fails it with an IOException.
        /// </summary>
        public static void Extract(string cabFile, string dir)
        {
            LogHelper.LogMsg(string.Format("[ Starting] Extract - extracting {0} to {1}", cabFile, dir));
            // The trailing separator stops a sibling folder from passing the prefix test: with dir
            // "C:\out", a target "C:\out2\x" fails because it does not start with "C:\out\".
            string dirPrefix = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            PSP_FILE_CALLBACK callback = delegate(uint context, uint notification, IntPtr param1, IntPtr param2)
            {
                uint result = NO_ERROR;
                if (notification == SPFILENOTIFY_FILEINCABINET)
                {
                    // Skip is the default, so a file is left out unless the context says to
                    // extract.
                    result = (uint)FILEOP.FILEOP_SKIP;
                    if (context == (uint)SetupIterateCabinetAction.Extract)
                    {
                        FILE_IN_CABINET_INFO info = (FILE_IN_CABINET_INFO)Marshal.PtrToStructure(param1, typeof(FILE_IN_CABINET_INFO));
                        // Example: the name "..\a.dll" with dir "C:\out" resolves to "C:\a.dll",
                        // which fails the prefix test below.
                        info.FullTargetName = Path.GetFullPath(Path.Combine(dir, Marshal.PtrToStringAuto(info.NameInCabinet)));
                        // Writing the edited record back is how setupapi learns the target;
                        // without it, files go wherever setupapi would place them by default.
                        Marshal.StructureToPtr(info, param1, false);
                        //A file whose name is rooted or climbs out of dir aborts the extraction.
                        result = info.FullTargetName.StartsWith(dirPrefix, StringComparison.Ordinal)
                            ? (uint)FILEOP.FILEOP_DOIT : (uint)FILEOP.FILEOP_ABORT;
                    }
                }
                else if (notification == SPFILENOTIFY_FILEEXTRACTED)
                {
                    //param1 is a FILEPATHS whose first member is the target.
                    LogHelper.LogMsg(string.Format("[ Watching] Extract - extracted {0}", Marshal.PtrToStringAuto(Marshal.ReadIntPtr(param1))));
                }
                return result;
            };

            // The action value passed as context reaches the callback unchanged, which is what
            // turns on extraction at step 101.
            if (!SetupIterateCabinet(cabFile, 0, callback, (uint)SetupIterateCabinetAction.Extract))
            {
                // SetLastError on the import is what makes GetLastWin32Error report setupapi's
                // code here.
                throw new IOException(string.Format("Failed to extract {0}, error {1}.", cabFile, Marshal.GetLastWin32Error()));
            }
            LogHelper.LogMsg(string.Format("[Completed] Extract - extracting {0} to {1}", cabFile, dir));
        }
    }
}

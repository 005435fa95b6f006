using System;


namespace IXVEVO.ActiveCheckLocalMode.Ccl
{
    internal delegate uint PSP_FILE_CALLBACK(UInt32 context, UInt32 notification, IntPtr param1, IntPtr param2);

    /// <summary>
    /// These values are returned to native SetupAPI code, so they must keep these exact numbers.
    /// </summary>
    internal enum FILEOP : uint
    {
        FILEOP_ABORT = 0,   // abort the copy operation
        FILEOP_DOIT = 1,   // proceed with copy
        FILEOP_SKIP = 2,   // skip this file (for SPFILENOTIFY_FILEOP_COPY)
    }

    internal enum SetupIterateCabinetAction : uint
    {
        Iterate = 0,
        Extract = 1,
    }
}

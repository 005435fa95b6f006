using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, TEMP and the CPSS home: none runs in parallel with another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.ActiveCheckLocalMode.Tests
{
    /// <summary>
    /// Points ProgramFiles (CPSS home) and TEMP at a folder of the tests' own, and empties it and the registry.
    /// Paths are not taken from ACLMConstants: Mono may read its fields when it compiles a method, before ProgramFiles is set.
    /// </summary>
    static class TestEnvironment
    {
        /// <summary>
        /// Everything the tests write lives below Root, which Reset deletes as a whole.
        /// </summary>
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "aclm-tests");
        internal static readonly string Temp = Path.Combine(Root, "temp");
        internal static readonly string CpssHome = Path.Combine(Root, "ProgramFiles/MellaDor/CPSS");
        internal static readonly string AclmHome = Path.Combine(CpssHome, "ActiveCheck");
        internal const string ActiveCheckKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\MellaDor\CPSS\ActiveCheck";

        /// <summary>
        /// The static constructor runs before any member of this class is first used, so
        /// ProgramFiles and TEMP are redirected before a test reads them.
        /// </summary>
        static TestEnvironment()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", Path.Combine(Root, "ProgramFiles"));
            Environment.SetEnvironmentVariable("TEMP", Temp);
        }

        internal static void Reset()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
            Directory.CreateDirectory(AclmHome);
            Directory.CreateDirectory(Temp);
            // With false, a key that is already absent, as on a first run, does not throw.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\MellaDor", false);
        }
    }
}

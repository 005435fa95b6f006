using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class ZipHelper
    {
        /// <summary>
        /// Zips sourceDirectory into zipFileName, with FastZip's file and directory filters.
        /// </summary>
        public static void CreateZip(string zipFileName, string sourceDirectory, bool recurse, string fileFilter, string directoryFilter)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zipFileName));
            new FastZip().CreateZip(zipFileName, sourceDirectory, recurse, fileFilter, directoryFilter);
        }

        /// <summary>
        /// Extracts every entry of zipFileName into targetDirectory, overwriting what is there.
        /// </summary>
        public static void ExtractZip(string zipFileName, string targetDirectory)
        {
            new FastZip().ExtractZip(zipFileName, targetDirectory, null);
        }
    }
}

using System.IO;

using ICSharpCode.SharpZipLib;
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
            // Creates the folder that will hold the zip before it is written. GetFullPath resolves
            // a relative name against the current directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(zipFileName)));
            new FastZip().CreateZip(zipFileName, sourceDirectory, recurse, fileFilter, directoryFilter);
        }

        /// <summary>
        /// Extracts every entry of zipFileName into targetDirectory, overwriting what is there.
        /// A file that is not a valid zip, or an entry that would land outside targetDirectory, gives an IOException,
        /// as a failed extraction does in CabHelper.
        /// </summary>
        public static void ExtractZip(string zipFileName, string targetDirectory)
        {
            try
            {
                // A null file filter extracts every entry.
                new FastZip().ExtractZip(zipFileName, targetDirectory, null);
            }
            catch (SharpZipBaseException ex)
            {
                throw new IOException(string.Format("Failed to extract {0}: {1}", zipFileName, ex.Message), ex);
            }
        }
    }
}

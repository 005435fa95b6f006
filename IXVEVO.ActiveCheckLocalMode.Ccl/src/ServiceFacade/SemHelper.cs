using System.IO;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class SemHelper
    {
        /// <summary>
        /// Releases the running semaphore: the file goes.
        /// </summary>
        public static void UnLock(string semFile)
        {
            // Releasing a semaphore that is already gone does nothing.
            if (File.Exists(semFile))
            {
                File.Delete(semFile);
            }
        }
    }
}

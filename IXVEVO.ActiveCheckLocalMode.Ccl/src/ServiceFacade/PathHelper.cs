using System.IO;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class PathHelper
    {
        /// <summary>
        /// Path.Combine of the parts; a part that is an absolute address (scheme://) starts the path anew, as a rooted part does.
        /// </summary>
        public static string Combine(params string[] paths)
        {
            string path = string.Empty;
            foreach (string part in paths)
            {
                path = part.IndexOf("://") >= 0 ? part : Path.Combine(path, part);
            }
            return path;
        }
    }
}

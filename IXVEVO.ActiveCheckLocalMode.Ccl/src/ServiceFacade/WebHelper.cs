/*
 * Downloads a file from a URL, or asks the server for its size alone.
 */
using System.Net;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class WebHelper
    {
        public static void DownloadFile(string address, string fileName)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(address, fileName);
            }
        }

        /// <summary>
        /// The size the server gives for the file, without downloading it; 0 when it does not have it.
        /// </summary>
        public static long GetRemoteFileSize(string address)
        {
            try
            {
                WebRequest request = WebRequest.Create(address);
                // FTP uses its file-size command; every other request type sends an HTTP HEAD, so
                // no body is transferred.
                request.Method = request is FtpWebRequest ? WebRequestMethods.Ftp.GetFileSize : WebRequestMethods.Http.Head;
                using (WebResponse response = request.GetResponse())
                {
                    return response.ContentLength;
                }
            }
            catch (WebException)
            {
                // Errors such as an unreachable server or a missing file count as size 0. Errors
                // from creating the request, such as an unknown scheme, are not caught.
                return 0;
            }
        }
    }
}

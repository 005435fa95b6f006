/*
 * Checks reachability by opening and closing a TCP connection to the address's host and port.
 */
using System;
using System.Net.Sockets;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    public static class InternetHelper
    {
        /// <summary>
        /// Whether the server at that address answers at all.
        /// </summary>
        public static bool IsConnected(Uri address)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // For a URI without an explicit port, Uri.Port gives the scheme's default,
                    // such as 80 for http.
                    client.Connect(address.Host, address.Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                // Only socket failures mean "not connected"; other exceptions reach the caller.
                return false;
            }
        }
    }
}

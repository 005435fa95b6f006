/*
 * Runs a small HTTP server on a free loopback port that answers from the Replaced entries first
 * and otherwise from files under Folder. The constructor picks the port, starts the listener and
 * starts a background thread running Serve, which handles one request at a time until Dispose
 * closes the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace IXVEVO.ActiveCheckLocalMode.Tests
{
    /// <summary>
    /// Serves the update server stand-in (stubs/update-server) on 127.0.0.1, GET and HEAD, 404 for what it does not have.
    /// A path in Replaced is served with the content given there instead.
    /// </summary>
    sealed class UpdateServer : IDisposable
    {
        internal static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs/update-server");
        /// <summary>
        /// Keys are request paths with the leading slash removed, so "/a/b.txt" matches key
        /// "a/b.txt"; an entry here wins over a file with the same path.
        /// </summary>
        internal readonly Dictionary<string, byte[]> Replaced = new Dictionary<string, byte[]>();
        readonly HttpListener listener = new HttpListener();
        internal readonly string Address;

        internal UpdateServer()
        {
            Address = "http://127.0.0.1:" + FreePort();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Binding port 0 lets the OS choose a free port; the probe is stopped so HttpListener can
        /// bind that port afterwards.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve()
        {
            // Closing the listener in Dispose makes the blocked GetContext throw, which the
            // catches below turn into a quiet end of the thread.
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath.TrimStart('/');
                    string file = Path.Combine(Folder, path);
                    byte[] content;
                    // On a miss TryGetValue leaves content null, so the file is read only when
                    // there is no replacement.
                    if (Replaced.TryGetValue(path, out content) || File.Exists(file))
                    {
                        content = content ?? File.ReadAllBytes(file);
                        // HEAD gets the same Content-Length as GET but no body.
                        context.Response.ContentLength64 = content.Length;
                        if (context.Request.HttpMethod == "GET")
                        {
                            context.Response.OutputStream.Write(content, 0, content.Length);
                        }
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
                // stopped
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

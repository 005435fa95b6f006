/*
 * Picks an update kind from the single command-line argument, attaches console handlers to that
 * kind's progress and completion events on an UpdateManager, starts the update, and then blocks
 * the main thread until the completion handler signals. Returns 2 for bad usage and otherwise 0.
 */
using System;
using System.Threading;

using IXVEVO.ActiveCheckLocalMode.Ccl;
using IXVEVO.ActiveCheckLocalMode.UpdateEngine;

namespace IXVEVO.ActiveCheckLocalMode.Example
{
    /// <summary>
    /// Runs an application update ("app") or an object update ("objects") and prints its progress and its result.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            UpdateManager manager = new UpdateManager();
            // Starts unset, so the wait at the end blocks until the completion handler calls Set.
            ManualResetEvent done = new ManualResetEvent(false);
            EventHandler<ACLMProgressChangedEventArgs> onProgress = delegate(object sender, ACLMProgressChangedEventArgs e)
            {
                Console.WriteLine(string.Format("{0,3}% {1}", e.ProgressPercentage, e.Details));
            };
            EventHandler<ACLMCompletedEventArgs> onCompleted = delegate(object sender, ACLMCompletedEventArgs e)
            {
                Console.WriteLine(string.Format("completed: error = {0}, cancelled = {1}", e.Error == null ? "none" : e.Error.Message, e.Cancelled));
                done.Set();
            };

            // Any argument count other than one gives an empty category, which falls through to
            // the usage branch.
            string category = args.Length == 1 ? args[0] : "";
            if (category == "app")
            {
                // Handlers are attached before the update is started, so events raised once it
                // runs reach them.
                manager.UpdateAppProgressChanged += onProgress;
                manager.UpdateAppCompleted += onCompleted;
                manager.UpdateApp();
            }
            else if (category == "objects")
            {
                manager.UpdateObjProgressChanged += onProgress;
                manager.UpdateObjCompleted += onCompleted;
                manager.UpdateObject();
            }
            else
            {
                Console.Error.WriteLine("usage: UpdateExample.exe app|objects");
                return 2;
            }
            // Waits with no timeout, and the exit code is 0 whether the completion reported an
            // error or a cancellation.
            done.WaitOne();
            return 0;
        }
    }
}

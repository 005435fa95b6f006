/*
 * Starts an update on a new thread per call and forwards that update's progress and completion as
 * events. Handlers run on the update thread, not the caller's, so UI code must marshal back
 * itself.
 */
using System;
using System.Threading;

using IXVEVO.ActiveCheckLocalMode.Ccl;

namespace IXVEVO.ActiveCheckLocalMode.UpdateEngine
{
    /// <summary>
    /// Starts an application or an object update, each on its own thread, and raises its progress and completed events.
    /// </summary>
    public class UpdateManager
    {
        #region Events
        public event EventHandler<ACLMProgressChangedEventArgs> UpdateAppProgressChanged;
        public event EventHandler<ACLMProgressChangedEventArgs> UpdateObjProgressChanged;
        public event EventHandler<ACLMCompletedEventArgs> UpdateAppCompleted;
        public event EventHandler<ACLMCompletedEventArgs> UpdateObjCompleted;
        #endregion

        #region API
        /* API */
        public void UpdateApp()
        {
            Start(UpdateCategory.App);
        }

        public void UpdateObject()
        {
            Start(UpdateCategory.Object);
        }
        #endregion

        #region Helper Functions
        /* Helper Functions: */
        void Start(UpdateCategory category)
        {
            UpdateThread updateThread = new UpdateThread(this, category);
            // The thread is a foreground thread, so the process stays alive until the update ends.
            new Thread(updateThread.ThreadProc).Start();
        }

        /// <summary>
        /// Internal so the engine can report from the update thread; each of these methods raises
        /// one event.
        /// </summary>
        internal void OnUpdateAppProgressChanged(ACLMProgressChangedEventArgs e)
        {
            Raise(UpdateAppProgressChanged, e);
        }

        internal void OnUpdateObjProgressChanged(ACLMProgressChangedEventArgs e)
        {
            Raise(UpdateObjProgressChanged, e);
        }

        internal void OnUpdateAppCompleted(ACLMCompletedEventArgs e)
        {
            Raise(UpdateAppCompleted, e);
        }

        internal void OnUpdateObjCompleted(ACLMCompletedEventArgs e)
        {
            Raise(UpdateObjCompleted, e);
        }

        /// <summary>
        /// The event's current delegate is passed in as a value, so an unsubscribe between the null
        /// check and the call cannot leave it null.
        /// </summary>
        void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
    }
}

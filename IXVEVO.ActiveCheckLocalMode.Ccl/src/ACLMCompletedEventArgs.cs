using System;
using System.ComponentModel;

namespace IXVEVO.ActiveCheckLocalMode.Ccl
{
    /// <summary>
    /// The end of an update: its error, if any, and whether it was cancelled.
    /// </summary>
    public class ACLMCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// error, cancelled and userState go unchanged to AsyncCompletedEventArgs.
        /// </summary>
        public ACLMCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }
}

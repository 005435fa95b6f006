using System.ComponentModel;

namespace IXVEVO.ActiveCheckLocalMode.Ccl
{
    /// <summary>
    /// Progress of an update, with the text of the step it has reached.
    /// </summary>
    public class ACLMProgressChangedEventArgs : ProgressChangedEventArgs
    {
        private string details;

        /// <summary>
        /// details is the text of the step that was reached. It is stored exactly as given, and
        /// null is allowed.
        /// </summary>
        public ACLMProgressChangedEventArgs(string details, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            this.details = details;
        }

        public string Details
        {
            get { return details; }
        }
    }
}

using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments object for IMarchEnterpriseHelper.AsyncExecutionError event.
    /// </summary>
    public class AsyncExecutionErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored as passed without checks, so handlers should allow for a null
        /// command or exception.
        /// </summary>
        public AsyncExecutionErrorEventArgs(string command, Exception exception)
        {
            this.Command = command;
            this.Exception = exception;
        }

        /// <summary>Command string that resulted in an error.</summary>
        public string Command { get; }

        /// <summary>Thrown exception.</summary>
        public Exception Exception { get; }
    }
}

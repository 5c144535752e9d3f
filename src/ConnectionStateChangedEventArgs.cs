using MarchNetworks.Command.Data.Host;
using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for the MarchEnterpriseHelper.ConnectionStateChanged event.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The error is stored as passed and may be null when the state change had no failure;
        /// handlers should check it before reading it.
        /// </summary>
        public ConnectionStateChangedEventArgs(HostManager.HostState state, MarchNetworks.Command.CommandAPIException error)
        {
            this.State = state;
            this.Error = error;
        }

        /// <summary>Command API connection state.</summary>
        public HostManager.HostState State { get; private set; }

        /// <summary>Command API error (if any).</summary>
        public MarchNetworks.Command.CommandAPIException Error { get; private set; }
    }
}

using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for the MarchEnterpriseHelper.RecorderConnectionStateChanged event.
    /// </summary>
    public class RecorderConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Online reports the recorder's own connection state, separate from the host-level state
        /// in ConnectionStateChangedEventArgs.
        /// </summary>
        public RecorderConnectionStateChangedEventArgs(string recorderName, bool online)
        {
            this.RecorderName = recorderName;
            this.Online = online;
        }

        /// <summary>Name of the recorder whose state changed.</summary>
        public string RecorderName { get; private set; }

        /// <summary>The new connection state.</summary>
        public bool Online { get; private set; }
    }
}

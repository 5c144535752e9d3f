using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for MarchEnterpriseHelper.RecorderEnabledChanged event.
    /// </summary>
    public class RecorderEnabledChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Recorders are identified by name only, so handlers must match on the same name used when
        /// monitoring started.
        /// </summary>
        public RecorderEnabledChangedEventArgs(string recorderName, bool enabled)
        {
            this.RecorderName = recorderName;
            this.Enabled = enabled;
        }

        /// <summary>Name of the recorder whose state changed.</summary>
        public string RecorderName { get; private set; }

        /// <summary>Enabled state.</summary>
        public bool Enabled { get; private set; }
    }
}

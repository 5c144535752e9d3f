using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for the MarchEnterpriseHelper.RecorderRemoved event.
    /// </summary>
    public class RecorderRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// After removal, the name is the only remaining key a handler has for dropping its own
        /// per-recorder state.
        /// </summary>
        public RecorderRemovedEventArgs(string recorderName)
        {
            this.RecorderName = recorderName;
        }

        /// <summary>Name of the recorder that was removed.</summary>
        public string RecorderName { get; private set; }
    }
}

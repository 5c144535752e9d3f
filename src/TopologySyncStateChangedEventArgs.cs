using System;
using MarchNetworks.Command.Data.Topology;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for Topology sync state change event.
    /// </summary>
    public class TopologySyncStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the topology sync state unchanged so handlers can react to each sync transition
        /// without querying the model again.
        /// </summary>
        public TopologySyncStateChangedEventArgs(TopologyModel.SynchState state)
        {
            this.State = state;
        }

        /// <summary>Topology sync state.</summary>
        public TopologyModel.SynchState State { get; private set; }
    }
}

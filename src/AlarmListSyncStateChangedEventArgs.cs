using MarchNetworks.Command.Data.Alarms;
using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for AlarmList sync status change event.
    /// </summary>
    public class AlarmListSyncStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the alarm list sync state unchanged; the value is set once here and cannot be
        /// changed afterwards by handlers.
        /// </summary>
        public AlarmListSyncStateChangedEventArgs(AlarmEntryList.SynchState state)
        {
            this.State = state;
        }

        /// <summary>Alarm list sync state.</summary>
        public AlarmEntryList.SynchState State { get; private set; }
    }
}

using MarchNetworks.Command.Data.Alarms;
using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments object for AlarmListFullStateChanged event.
    /// </summary>
    public class AlarmListFullStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The flag is set once at construction; per the interface, this event stops being raised
        /// once alarms start rolling.
        /// </summary>
        public AlarmListFullStateChangedEventArgs(bool isFull)
        {
            this.IsFull = isFull;
        }

        /// <summary>Returns true if alarm list volume is full.</summary>
        public bool IsFull { get; private set; }
    }
}

using MarchNetworks.Command.Data.Alarms;
using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Event arguments for alarm-received event.
    /// </summary>
    public class AlarmReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// All values are stored exactly as passed and never checked, so any string may be null or
        /// empty.
        /// </summary>
        public AlarmReceivedEventArgs(string recorderName, AlarmType alarmType, string alarmName, string channelName, string videoReference, string extraInfo)
        {
            RecorderName = recorderName;
            AlarmType = alarmType;
            AlarmName = alarmName;
            ChannelName = channelName;
            // VideoReference is kept as an opaque string for handlers to pass back to the platform
            // when locating video.
            VideoReference = videoReference;
            // ExtraInfo is populated only for some alarm types, so handlers should expect it to be
            // empty.
            ExtraInfo = extraInfo;

        }

        /// <summary>The recorder name.</summary>
        public string RecorderName { get; }

        /// <summary>The alarm type.</summary>
        public AlarmType AlarmType { get; }

        /// <summary>The alarm name.</summary>
        public string AlarmName { get; }

        /// <summary>The alarm's channel name.</summary>
        public string ChannelName { get; }

        /// <summary>The video reference.</summary>
        public string VideoReference { get; }

        /// <summary>Extra alarm information (e.g. for alarms of type COMMON_EVENT and POS_TRANSACTION).</summary>
        public string ExtraInfo { get; }
    }
}

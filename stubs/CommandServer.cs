// Plain stand-in for the management server, in this process: HostManager.Connect finds it by address.
using MarchNetworks.Command.Data.Alarms;
using MarchNetworks.Command.Data.Host;
using MarchNetworks.Command.Data.Topology;
using System;
using System.Collections.Generic;

namespace Stubs
{
    public class CommandServer
    {
        internal static readonly Dictionary<string, CommandServer> Servers = new Dictionary<string, CommandServer>();

        public CommandServer(Uri address, HostManager.HostProductInfo productInfo, bool running = true)
        {
            this.ProductInfo = productInfo;
            this.Running = running;
            Servers[address.Authority] = this;
        }

        public HostManager.HostProductInfo ProductInfo { get; }
        public Dictionary<string, string> Users { get; } = new Dictionary<string, string>();
        public List<Recorder> Recorders { get; } = new List<Recorder>();
        public bool Running { get; internal set; }
        public List<HostManager> LoggedIn { get; } = new List<HostManager>();

        public void SetEnabled(string recorderName, bool enabled)
        {
            Recorder recorder = this.Find(recorderName);
            recorder.Enabled = enabled;
            this.LoggedIn.ForEach(host => host.Topology.OnEnabledChanged(recorder));
        }

        public void SetOnline(string recorderName, bool online)
        {
            Recorder recorder = this.Find(recorderName);
            recorder.Online = online;
            this.LoggedIn.ForEach(host => host.Topology.OnOnlineChanged(recorder));
        }

        public void Remove(string recorderName)
        {
            Recorder recorder = this.Find(recorderName);
            this.Recorders.Remove(recorder);
            this.LoggedIn.ForEach(host => host.Topology.OnRemoved(recorder));
        }

        public void RaiseAlarm(string recorderName, AlarmType type, string name, string channelName, string extraInfo)
        {
            AlarmEntry entry = new AlarmEntry { RecorderName = recorderName, Type = type, Name = name, ChannelName = channelName, VideoReference = string.Join("/", recorderName, channelName, DateTime.UtcNow.ToString("o")), ExtraInfo = extraInfo };
            this.LoggedIn.ForEach(host => host.Alarms.Add(entry));
        }

        private Recorder Find(string recorderName) => this.Recorders.Find(recorder => recorder.Name == recorderName);
    }
}

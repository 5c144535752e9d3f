// Stand-in for the SDK, joined to a Stubs.CommandServer in this process. The video control renders
// nothing, and a camera's snapshot is a blank frame of its size.
using MarchNetworks.Command.Data.Alarms;
using MarchNetworks.Command.Data.Host;
using MarchNetworks.Command.Data.Topology;
using Stubs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MarchNetworks.Command
{
    public class CommandAPIException : Exception
    {
        public CommandAPIException(string message) : base(message)
        {
        }
    }
}

namespace MarchNetworks.Command.Protocol.Connection
{
    public static class UriExtensions
    {
        public static void SetPort(this Uri uri, int port)
        {
            Uri changed = new UriBuilder(uri) { Port = port }.Uri;
            foreach (FieldInfo field in typeof(Uri).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(uri, field.GetValue(changed));
            }
        }
    }
}

namespace MarchNetworks.Command.Media.UI
{
    public class MediaControl
    {
        public MediaControl(HostManager host)
        {
            this.Host = host;
        }

        public HostManager Host { get; }
    }
}

namespace MarchNetworks.Command.Data.Host
{
    public class HostManager
    {
        private CommandServer server;

        public enum HostState { Disconnected, Connecting, Connected, LoggedIn }

        public class HostProductInfo
        {
            public string ProductName { get; set; }
            public string Version { get; set; }
        }

        public static Uri LocalHost { get; } = new Uri("http://localhost:8071");
        public event EventHandler StateChanged;
        public HostState State { get; private set; }
        public CommandAPIException Error { get; private set; }
        public string UserName { get; private set; }
        public HostProductInfo ProductInfo => this.server?.ProductInfo;
        public TopologyModel Topology { get; } = new TopologyModel();
        public AlarmEntryList Alarms { get; } = new AlarmEntryList();

        public void Connect(Uri uri)
        {
            CommandServer found;
            CommandServer.Servers.TryGetValue(uri.Authority, out found);
            if (found == this.server && this.State == HostState.LoggedIn)
            {
                return;
            }
            this.server?.LoggedIn.Remove(this);
            this.server = found;
            this.Error = null;
            this.SetState(HostState.Connecting);
            this.Error = found == null ? new CommandAPIException("No server at " + uri) : null;
            this.SetState(found == null ? HostState.Disconnected : HostState.Connected);
        }

        public void StartLocal() => this.server.Running = true;

        public void Login(string userName, string password)
        {
            string expected;
            if (this.server == null || !this.server.Running || !this.server.Users.TryGetValue(userName, out expected) || expected != password)
            {
                throw new CommandAPIException("Login refused for " + userName);
            }
            this.UserName = userName;
            this.server.LoggedIn.Add(this);
            this.SetState(HostState.LoggedIn);
            this.Topology.Synch(this.server.Recorders);
        }

        public void Disconnect()
        {
            this.server?.LoggedIn.Remove(this);
            this.server = null;
            this.SetState(HostState.Disconnected);
        }

        private void SetState(HostState state)
        {
            this.State = state;
            this.StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace MarchNetworks.Command.Data.Topology
{
    public class TopologyModel
    {
        public enum SynchState { NotSynched, Synching, Synched }

        public SynchState State { get; private set; }
        public List<Recorder> Recorders { get; private set; } = new List<Recorder>();
        public event EventHandler SynchStateChanged;
        public event EventHandler<Recorder> RecorderEnabledChanged;
        public event EventHandler<Recorder> RecorderOnlineChanged;
        public event EventHandler<Recorder> RecorderRemoved;

        public Recorder FindRecorder(string name) => this.Recorders.Find(recorder => recorder.Name == name);

        internal void Synch(List<Recorder> recorders)
        {
            this.SetState(SynchState.Synching);
            this.Recorders = recorders;
            this.SetState(SynchState.Synched);
        }

        internal void OnEnabledChanged(Recorder recorder) => this.RecorderEnabledChanged?.Invoke(this, recorder);

        internal void OnOnlineChanged(Recorder recorder) => this.RecorderOnlineChanged?.Invoke(this, recorder);

        internal void OnRemoved(Recorder recorder) => this.RecorderRemoved?.Invoke(this, recorder);

        private void SetState(SynchState state)
        {
            this.State = state;
            this.SynchStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Recorder
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Online { get; set; } = true;
        public List<DeviceChannel> VideoChannels { get; } = new List<DeviceChannel>();
        public List<TalkChannel> TalkChannels { get; } = new List<TalkChannel>();
    }

    public class DeviceChannel
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public Task<Bitmap> GetSnapshotAsync(CancellationToken token) => Task.Run(() => new Bitmap(this.Width, this.Height), token);
    }

    public class TalkChannel
    {
        public string Name { get; set; }
        public bool Talking { get; private set; }

        public void StartTalk() => this.Talking = true;

        public void StopTalk() => this.Talking = false;
    }
}

namespace MarchNetworks.Command.Data.Alarms
{
    public enum AlarmType { COMMON_EVENT, POS_TRANSACTION, MOTION }

    public class AlarmEntry
    {
        public string RecorderName { get; set; }
        public AlarmType Type { get; set; }
        public string Name { get; set; }
        public string ChannelName { get; set; }
        public string VideoReference { get; set; }
        public string ExtraInfo { get; set; }
    }

    public class AlarmEntryList
    {
        private int count;

        public enum SynchState { NotSynched, Synching, Synched }

        public SynchState State { get; private set; }
        public int Capacity { get; } = 100;
        public event EventHandler SynchStateChanged;
        public event EventHandler<AlarmEntry> AlarmAdded;
        public event EventHandler<bool> FullStateChanged;

        public void Synch()
        {
            this.SetState(SynchState.Synching);
            this.SetState(SynchState.Synched);
        }

        internal void Add(AlarmEntry entry)
        {
            if (this.count < this.Capacity && ++this.count == this.Capacity)
            {
                this.FullStateChanged?.Invoke(this, true);
            }
            this.AlarmAdded?.Invoke(this, entry);
        }

        private void SetState(SynchState state)
        {
            this.State = state;
            this.SynchStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

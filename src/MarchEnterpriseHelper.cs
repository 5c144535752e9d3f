/*
 * Wraps a single HostManager behind IMarchEnterpriseHelper. Connect or InitializeStandalone must
 * come first, because they create the manager through Open. Open subscribes handlers that turn
 * each host, topology and alarm-list event into this class's own event arguments. Login signs on
 * with the stored connection details or, in standalone mode, the system user name, and alarms
 * reach AlarmReceived only for names added by StartMonitoringRecorder. Cleanup disconnects and
 * drops the manager, so the next Connect builds a fresh one.
 */
using MarchNetworks.Command;
using MarchNetworks.Command.Data.Alarms;
using MarchNetworks.Command.Data.Host;
using MarchNetworks.Command.Data.Topology;
using MarchNetworks.Command.Media.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elrador.Media.March
{
    /// <summary>
    /// Implements IMarchEnterpriseHelper on one Command API host manager.
    /// </summary>
    public class MarchEnterpriseHelper : IMarchEnterpriseHelper
    {
        /// <summary>
        /// Recorder names whose alarms are raised as AlarmReceived, compared exactly and
        /// case-sensitively; cleared only by Cleanup, not by Connect.
        /// </summary>
        private readonly HashSet<string> monitoredRecorders = new HashSet<string>();
        /// <summary>
        /// Created by the first Open and reused by later Connect calls, so its handlers are
        /// attached once; null again after Cleanup.
        /// </summary>
        private HostManager host;
        private ConnectionDetails connection;

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        public event EventHandler<TopologySyncStateChangedEventArgs> TopologySyncStateChanged;
        public event EventHandler<AlarmReceivedEventArgs> AlarmReceived;
        public event EventHandler<AlarmListFullStateChangedEventArgs> AlarmListFullStateChanged;
        public event EventHandler<AlarmListSyncStateChangedEventArgs> AlarmListSyncStateChanged;
        public event EventHandler<AsyncExecutionErrorEventArgs> AsyncExecutionError;
        public event EventHandler<RecorderEnabledChangedEventArgs> RecorderEnabledChanged;
        public event EventHandler<RecorderRemovedEventArgs> RecorderRemoved;
        public event EventHandler<RecorderConnectionStateChangedEventArgs> RecorderConnectionStateChanged;

        public void Connect(ConnectionDetails conn)
        {
            // Stored first so Login picks up these credentials; Open reuses any existing manager
            // and only points it at the new address.
            this.connection = conn;
            this.Open(conn.HostUri);
        }

        public void InitializeStandalone()
        {
            // Null details make Login sign on as Environment.UserName with a null password, and
            // let RunStandalone act.
            this.connection = null;
            this.Open(HostManager.LocalHost);
        }

        public void RunStandalone()
        {
            if (this.host != null && this.connection == null)
            {
                this.host.StartLocal();
            }
        }

        public void Login()
        {
            string userName = this.connection == null ? Environment.UserName : this.connection.Username;
            // Logging in again as the same user does nothing, so repeated calls are harmless; a
            // different user while logged in throws. Needs Connect or InitializeStandalone first,
            // since host is dereferenced here.
            if (this.host.State != HostManager.HostState.LoggedIn)
            {
                this.host.Login(userName, this.connection?.Password);
            }
            else if (this.host.UserName != userName)
            {
                throw new CommandAPIException("Already logged in as " + this.host.UserName);
            }
        }

        public RecorderStatus StartMonitoringRecorder(string recorderName)
        {
            Recorder recorder = this.host.Topology.FindRecorder(recorderName);
            // Unknown and disabled recorders are reported without being added; an offline one is
            // still added, so its alarms pass once they come.
            if (recorder == null)
            {
                return RecorderStatus.NotFound;
            }
            if (!recorder.Enabled)
            {
                return RecorderStatus.Disabled;
            }
            this.monitoredRecorders.Add(recorderName);
            // Only the first monitored recorder triggers a sync; later calls find the list Synched
            // and raise no sync events.
            if (this.host.Alarms.State != AlarmEntryList.SynchState.Synched)
            {
                this.host.Alarms.Synch();
            }
            return recorder.Online ? RecorderStatus.Online : RecorderStatus.Offline;
        }

        public void StopMonitoringRecorder(string recorderName)
        {
            this.monitoredRecorders.Remove(recorderName);
        }

        public HostManager.HostProductInfo GetHostInfo()
        {
            return this.host?.ProductInfo;
        }

        public MediaControl GetMediaControl()
        {
            return new MediaControl(this.host);
        }

        public List<DeviceChannel> GetVideoChannels(string groupName)
        {
            // Recorders in topology order, each giving its channels in order: a group with R1 (C1)
            // and R2 (C2) gives [C1, C2]. An unknown group gives an empty list.
            return this.host.Topology.Recorders.Where(recorder => recorder.Group == groupName).SelectMany(recorder => recorder.VideoChannels).ToList();
        }

        public List<string> GetVideoChannelNames(string recorderName)
        {
            // recorderName must name an existing recorder, since FindRecorder's result is
            // dereferenced directly; GetTalkChannels has the same precondition.
            return this.host.Topology.FindRecorder(recorderName).VideoChannels.Select(channel => channel.Name).ToList();
        }

        public List<TalkChannel> GetTalkChannels(string recorderName)
        {
            return this.host.Topology.FindRecorder(recorderName).TalkChannels.ToList();
        }

        public List<string> GetAllNVRNames()
        {
            return this.host.Topology.Recorders.Select(recorder => recorder.Name).ToList();
        }

        public string SwitchTalkChannel(string recorderName, string channelName, bool turnOn)
        {
            Recorder recorder = this.host.Topology.FindRecorder(recorderName);
            if (recorder == null)
            {
                return "Unknown recorder: " + recorderName;
            }
            TalkChannel channel = recorder.TalkChannels.Find(talk => talk.Name == channelName);
            if (channelName != null && channel == null)
            {
                return "Unknown talk channel: " + channelName;
            }
            // All channels stop when channelName is null or turnOn is true, otherwise only the
            // named one. With T1 talking, switching T2 on stops T1 and T2, then starts T2.
            foreach (TalkChannel talk in recorder.TalkChannels.Where(talk => channel == null || turnOn || talk == channel))
            {
                talk.StopTalk();
            }
            if (turnOn)
            {
                // With turnOn and a null channelName every channel has just been stopped and none
                // is started.
                channel?.StartTalk();
            }
            return null;
        }

        public async Task TakeSnapshotAsync(string recorderName, string channelName, string outputFileName, CancellationToken token)
        {
            // Any exception from the lookup, the capture, a cancelled token or the save is caught
            // and raised as AsyncExecutionError, so the returned task does not fault; with no
            // handler the error is lost.
            try
            {
                // First throws InvalidOperationException when no video channel has that name.
                DeviceChannel channel = this.host.Topology.FindRecorder(recorderName).VideoChannels.First(video => video.Name == channelName);
                using (Bitmap frame = await channel.GetSnapshotAsync(token))
                using (Bitmap snapshot = new Bitmap(frame, 640, 480))
                {
                    snapshot.Save(outputFileName, ImageFormat.Jpeg);
                }
            }
            catch (Exception ex)
            {
                this.AsyncExecutionError?.Invoke(this, new AsyncExecutionErrorEventArgs(nameof(this.TakeSnapshotAsync), ex));
            }
        }

        public void Cleanup()
        {
            // Disconnect raises ConnectionStateChanged before the manager is dropped. Monitoring
            // is forgotten, so StartMonitoringRecorder must be called again after reconnecting.
            this.host?.Disconnect();
            this.host = null;
            this.monitoredRecorders.Clear();
        }

        private void Open(Uri address)
        {
            if (this.host == null)
            {
                HostManager manager = new HostManager();
                // Handlers read the captured manager, not this.host. They are attached before the
                // first Connect below, so its Connecting and Connected states already reach
                // ConnectionStateChanged.
                manager.StateChanged += (sender, e) => this.ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(manager.State, manager.Error));
                manager.Topology.SynchStateChanged += (sender, e) => this.TopologySyncStateChanged?.Invoke(this, new TopologySyncStateChangedEventArgs(manager.Topology.State));
                manager.Topology.RecorderEnabledChanged += (sender, recorder) => this.RecorderEnabledChanged?.Invoke(this, new RecorderEnabledChangedEventArgs(recorder.Name, recorder.Enabled));
                manager.Topology.RecorderOnlineChanged += (sender, recorder) => this.RecorderConnectionStateChanged?.Invoke(this, new RecorderConnectionStateChangedEventArgs(recorder.Name, recorder.Online));
                manager.Topology.RecorderRemoved += (sender, recorder) => this.RecorderRemoved?.Invoke(this, new RecorderRemovedEventArgs(recorder.Name));
                manager.Alarms.SynchStateChanged += (sender, e) => this.AlarmListSyncStateChanged?.Invoke(this, new AlarmListSyncStateChangedEventArgs(manager.Alarms.State));
                manager.Alarms.FullStateChanged += (sender, full) => this.AlarmListFullStateChanged?.Invoke(this, new AlarmListFullStateChangedEventArgs(full));
                manager.Alarms.AlarmAdded += (sender, alarm) =>
                {
                    // Alarms of unmonitored recorders stop here, though AlarmListFullStateChanged
                    // is still passed on for all of them.
                    if (this.monitoredRecorders.Contains(alarm.RecorderName))
                    {
                        this.AlarmReceived?.Invoke(this, new AlarmReceivedEventArgs(alarm.RecorderName, alarm.Type, alarm.Name, alarm.ChannelName, alarm.VideoReference, alarm.ExtraInfo));
                    }
                };
                this.host = manager;
            }
            // Runs on every Open, so a reused manager is pointed at the new address.
            this.host.Connect(address);
        }
    }
}

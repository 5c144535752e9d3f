/*
 * xUnit tests that drive MarchEnterpriseHelper against an in-process CommandServer built anew for
 * each test on a port of its own. The server has user op/pw and three recorders: R1 in group G
 * with one 32x24 video and two talk channels, R2 in G but offline, and R3 disabled and ungrouped.
 * Each helper event is recorded as a short string, and tests assert on that list. LogIn connects,
 * logs in and clears it, so later asserts see only the test's own events.
 */
using MarchNetworks.Command;
using MarchNetworks.Command.Data.Alarms;
using MarchNetworks.Command.Data.Host;
using MarchNetworks.Command.Data.Topology;
using Stubs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Elrador.Media.March.Tests
{
    public class MarchEnterpriseHelperTests
    {
        private static int lastPort = 9100;
        /// <summary>
        /// Each test instance takes the next port, the first being 9101, so no two share a server
        /// registered under one authority.
        /// </summary>
        private readonly int port = Interlocked.Increment(ref lastPort);
        private readonly MarchEnterpriseHelper helper = new MarchEnterpriseHelper();
        private readonly List<string> events = new List<string>();
        private readonly CommandServer server;

        public MarchEnterpriseHelperTests()
        {
            this.server = new CommandServer(new Uri("http://localhost:" + this.port), new HostManager.HostProductInfo { ProductName = "Command" });
            this.server.Users["op"] = "pw";
            this.server.Recorders.Add(new Recorder { Name = "R1", Group = "G", VideoChannels = { new DeviceChannel { Name = "C1", Width = 32, Height = 24 } }, TalkChannels = { new TalkChannel { Name = "T1" }, new TalkChannel { Name = "T2" } } });
            this.server.Recorders.Add(new Recorder { Name = "R2", Group = "G", Online = false, VideoChannels = { new DeviceChannel { Name = "C2" } } });
            this.server.Recorders.Add(new Recorder { Name = "R3", Enabled = false });
            // The state name, plus " error" when an error is attached, e.g. "Disconnected error".
            this.helper.ConnectionStateChanged += (sender, e) => this.events.Add(e.State + (e.Error == null ? string.Empty : " error"));
            this.helper.TopologySyncStateChanged += (sender, e) => this.events.Add("Topology " + e.State);
            this.helper.AlarmListSyncStateChanged += (sender, e) => this.events.Add("Alarms " + e.State);
            this.helper.AlarmListFullStateChanged += (sender, e) => this.events.Add("Full " + e.IsFull);
            // Remove(5) keeps the first five characters, dropping the time the server appends:
            // "R1/C1/..." becomes "R1/C1".
            this.helper.AlarmReceived += (sender, e) => this.events.Add(string.Join(" ", e.RecorderName, e.AlarmType, e.AlarmName, e.ChannelName, e.VideoReference.Remove(5), e.ExtraInfo));
            this.helper.RecorderEnabledChanged += (sender, e) => this.events.Add(e.RecorderName + " enabled " + e.Enabled);
            this.helper.RecorderConnectionStateChanged += (sender, e) => this.events.Add(e.RecorderName + " online " + e.Online);
            this.helper.RecorderRemoved += (sender, e) => this.events.Add(e.RecorderName + " removed");
            this.helper.AsyncExecutionError += (sender, e) => this.events.Add(e.Command + " " + e.Exception.GetType().Name);
        }

        [Fact]
        public void ConnectReportsEachStateAndTheErrorWhereNoServerIs()
        {
            // The test's port gives Connecting then Connected; port 1 has no server, so the second
            // attempt ends Disconnected with an error.
            this.Connect("op", "pw");
            this.helper.Connect(new ConnectionDetails("http://localhost", 1, "op", "pw"));
            Assert.Equal(new[] { "Connecting", "Connected", "Connecting", "Disconnected error" }, this.events);
        }

        [Fact]
        public void StandaloneSignsOnAsTheSystemUserOnceStarted()
        {
            // A stopped server at the standalone address, with the system user and a null password
            // to match what Login sends in standalone mode.
            new CommandServer(HostManager.LocalHost, null, false).Users[Environment.UserName] = null;
            this.helper.InitializeStandalone();
            // Refused while the server is not running; RunStandalone starts it.
            Assert.Throws<CommandAPIException>(() => this.helper.Login());
            this.helper.RunStandalone();
            this.helper.Login();
            Assert.Equal(Environment.UserName, this.helper.GetMediaControl().Host.UserName);
        }

        [Fact]
        public void LoginSyncsTheTopologyAndChecksTheUser()
        {
            this.Connect("op", "wrong");
            Assert.Throws<CommandAPIException>(() => this.helper.Login());
            this.Connect("op", "pw");
            this.helper.Login();
            this.helper.Login();
            // Same server while logged in: the manager's Connect returns early, so the state stays
            // LoggedIn as op and Login throws for guard.
            this.Connect("guard", "pw");
            Assert.Throws<CommandAPIException>(() => this.helper.Login());
            // Skip(4) passes the Connecting/Connected pairs of the first two Connects; the third
            // Connect, the repeated Login and both refusals add nothing.
            Assert.Equal(new[] { "LoggedIn", "Topology Synching", "Topology Synched" }, this.events.Skip(4));
        }

        [Fact]
        public void ListsTheRecordersAndTheirChannelsAndFollowsTheirChanges()
        {
            this.LogIn();
            Assert.Equal(new[] { "R1", "R2", "R3" }, this.helper.GetAllNVRNames());
            Assert.Equal(new[] { "C1", "C2" }, this.helper.GetVideoChannels("G").Select(channel => channel.Name));
            Assert.Equal(new[] { "C1" }, this.helper.GetVideoChannelNames("R1"));
            Assert.Equal(new[] { "T1", "T2" }, this.helper.GetTalkChannels("R1").Select(channel => channel.Name));
            // Server-side changes reach the logged-in manager's topology and come out as helper
            // events in this order.
            this.server.SetEnabled("R1", false);
            this.server.SetOnline("R2", true);
            this.server.Remove("R3");
            Assert.Equal(new[] { "R1 enabled False", "R2 online True", "R3 removed" }, this.events);
            // R3 is gone because the synced topology holds the server's own recorder list.
            Assert.Equal(new[] { "R1", "R2" }, this.helper.GetAllNVRNames());
        }

        [Fact]
        public void MonitoringPassesOnMonitoredRecordersAlarmsAndAFullList()
        {
            this.LogIn();
            // R2 is monitored though offline; the alarm list syncs once, at R2, since R1 finds it
            // already synched.
            Assert.Equal("NotFound Disabled Offline Online", string.Join(" ", new[] { "R9", "R3", "R2", "R1" }.Select(this.helper.StartMonitoringRecorder)));
            this.server.RaiseAlarm("R1", AlarmType.POS_TRANSACTION, "Sale", "C1", "Till 4");
            this.helper.StopMonitoringRecorder("R1");
            // None of these is passed on, but the list counts them: the Sale alarm was number 1,
            // so the 99th here reaches capacity 100 and raises Full True once.
            for (int i = 0; i < 150; i++)
            {
                this.server.RaiseAlarm("R1", AlarmType.COMMON_EVENT, "Event", "C1", null);
            }
            Assert.Equal(new[] { "Alarms Synching", "Alarms Synched", "R1 POS_TRANSACTION Sale C1 R1/C1 Till 4", "Full True" }, this.events);
        }

        [Fact]
        public void SwitchTalkChannelTalksOnOneChannelAtATime()
        {
            this.LogIn();
            List<TalkChannel> talk = this.helper.GetTalkChannels("R1");
            this.helper.SwitchTalkChannel("R1", "T1", true);
            Assert.Null(this.helper.SwitchTalkChannel("R1", "T2", true));
            Assert.Equal("False True", talk[0].Talking + " " + talk[1].Talking);
            // A null channel with turnOn false stops every channel.
            Assert.Null(this.helper.SwitchTalkChannel("R1", null, false));
            Assert.False(talk[1].Talking);
            Assert.NotNull(this.helper.SwitchTalkChannel("R9", "T1", true));
            Assert.NotNull(this.helper.SwitchTalkChannel("R1", "T9", true));
        }

        [Fact]
        public void TakeSnapshotSavesAJpegOrReportsTheError()
        {
            this.LogIn();
            string file = Path.Combine(Path.GetTempPath(), this.port + ".jpg");
            // The 32x24 frame is scaled to 640x480 and saved as JPEG.
            this.helper.TakeSnapshotAsync("R1", "C1", file, CancellationToken.None).Wait();
            using (Image image = Image.FromFile(file))
            {
                Assert.Equal("640x480 Jpeg", image.Width + "x" + image.Height + " " + new ImageFormatConverter().ConvertToString(image.RawFormat));
            }
            File.Delete(file);
            // C9 is not on R1, so First throws; the error arrives as an event, Wait doesn't throw,
            // and no file is written.
            this.helper.TakeSnapshotAsync("R1", "C9", file, CancellationToken.None).Wait();
            Assert.Equal(new[] { "TakeSnapshotAsync InvalidOperationException" }, this.events);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void HostInfoIsTheServersUntilCleanupDisconnects()
        {
            Assert.Null(this.helper.GetHostInfo());
            this.LogIn();
            Assert.Equal("Command", this.helper.GetHostInfo().ProductName);
            this.helper.Cleanup();
            Assert.Null(this.helper.GetHostInfo());
            // No event follows, since Disconnect took the manager off the server's logged-in list.
            this.server.SetEnabled("R1", false);
            Assert.Equal(new[] { "Disconnected" }, this.events);
        }

        private void Connect(string userName, string password)
        {
            this.helper.Connect(new ConnectionDetails("localhost", this.port, userName, password));
        }

        private void LogIn()
        {
            this.Connect("op", "pw");
            this.helper.Login();
            this.events.Clear();
        }
    }
}

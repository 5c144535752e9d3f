/*
 * Builds an in-process CommandServer with one user and two recorders. It then takes
 * MarchEnterpriseHelper once through connecting, logging in, listing recorders and channels,
 * monitoring, an alarm, a snapshot and cleanup, and prints every event it subscribes to.
 */
using MarchNetworks.Command.Data.Alarms;
using MarchNetworks.Command.Data.Host;
using MarchNetworks.Command.Data.Topology;
using Stubs;
using System;
using System.Linq;
using System.Threading;

namespace Elrador.Media.March.Example
{
    /// <summary>The library's example: MarchEnterpriseHelper against a stand-in server.</summary>
    public static class Program
    {
        /// <summary>Runs each job once and prints its results and events.</summary>
        public static void Main()
        {
            // The server registers itself under its authority, localhost:8080, which is the key
            // HostManager.Connect looks servers up by.
            CommandServer server = new CommandServer(new Uri("http://localhost:8080"), new HostManager.HostProductInfo { ProductName = "Command", Version = "2.1" });
            server.Users["operator"] = "secret";
            server.Recorders.Add(new Recorder { Name = "Lobby", Group = "Main", VideoChannels = { new DeviceChannel { Name = "Door", Width = 1280, Height = 720 } }, TalkChannels = { new TalkChannel { Name = "Speaker" } } });
            server.Recorders.Add(new Recorder { Name = "Yard", Group = "Main", VideoChannels = { new DeviceChannel { Name = "Gate" } } });

            MarchEnterpriseHelper helper = new MarchEnterpriseHelper();
            helper.ConnectionStateChanged += (sender, e) => Console.WriteLine("Connection: " + e.State);
            helper.AlarmReceived += (sender, e) => Console.WriteLine("Alarm: " + string.Join(", ", e.RecorderName, e.AlarmType, e.AlarmName, e.ChannelName, e.VideoReference, e.ExtraInfo));
            helper.AsyncExecutionError += (sender, e) => Console.WriteLine(e.Command + " failed: " + e.Exception.Message);
            helper.Connect(new ConnectionDetails("http://localhost", 8080, "operator", "secret"));
            helper.Login();
            Console.WriteLine("Host: " + helper.GetHostInfo().ProductName + " " + helper.GetHostInfo().Version);
            Console.WriteLine("Recorders: " + string.Join(", ", helper.GetAllNVRNames()));
            Console.WriteLine("Main's video: " + string.Join(", ", helper.GetVideoChannels("Main").Select(channel => channel.Name)));
            // Single throws unless Lobby has exactly one video and one talk channel, as set up
            // above.
            Console.WriteLine("Lobby's video and talk: " + helper.GetVideoChannelNames("Lobby").Single() + ", " + helper.GetTalkChannels("Lobby").Single().Name);
            // Monitoring has to start before the alarm is raised, because the helper passes on
            // alarms only for monitored recorders; this prints Online.
            Console.WriteLine("Monitoring Lobby: " + helper.StartMonitoringRecorder("Lobby"));
            server.RaiseAlarm("Lobby", AlarmType.MOTION, "Motion", "Door", "zone 2");
            // Door's 1280x720 frame is saved as a 640x480 JPEG; a failure is printed by the
            // AsyncExecutionError handler instead of being thrown from Wait.
            helper.TakeSnapshotAsync("Lobby", "Door", "snapshot.jpg", CancellationToken.None).Wait();
            helper.Cleanup();
        }
    }
}

using MarchNetworks.Command.Data.Topology;
using MarchNetworks.Command.Media.UI;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elrador.Media.March
{
	/// <summary>
	/// Recorder status.
	/// </summary>
	public enum RecorderStatus
    {
        /// <summary>Recorder not found.</summary>
        NotFound = 0,
        /// <summary>Recorder disabled.</summary>
        Disabled = 1,
        /// <summary>Recorder offline</summary>
        Offline = 2,
        /// <summary>Recorded online</summary>
        Online = 3,
    }

	/// <summary>
	/// Interface for the March Enterprise Command API interaction.
	/// </summary>
	public interface IMarchEnterpriseHelper
	{
		/// <summary>Event is raised in response to a Host-Level Connection State change.</summary>
		event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

		/// <summary>Event is raised in response to a Topology Syncing State change.</summary>
		event EventHandler<TopologySyncStateChangedEventArgs> TopologySyncStateChanged;

		/// <summary>Event is raised in response to an Alarm activity.</summary>
		event EventHandler<AlarmReceivedEventArgs> AlarmReceived;

		/// <summary>Event is raised when alarm list volume is close to being full all alarms could no longer be stored.
		/// Once alarms start rolling, event will no longer be raised.</summary>
		event EventHandler<AlarmListFullStateChangedEventArgs> AlarmListFullStateChanged;

		/// <summary>Event is raised when alarm list salarms synching state changes.</summary>
		event EventHandler<AlarmListSyncStateChangedEventArgs> AlarmListSyncStateChanged;

		/// <summary>Event is raised when async based execution of commands failed to execute.</summary>
		event EventHandler<AsyncExecutionErrorEventArgs> AsyncExecutionError;

		/// <summary>Event is raised when a recorder's state changes.</summary>
		event EventHandler<RecorderEnabledChangedEventArgs> RecorderEnabledChanged;

		/// <summary>Event is raised when a recorder is removed from the topology.</summary>
		event EventHandler<RecorderRemovedEventArgs> RecorderRemoved;

		/// <summary>Event is raised in response to a recorder's connection state change.</summary>
		event EventHandler<RecorderConnectionStateChangedEventArgs> RecorderConnectionStateChanged;



		/// <summary>Connects to remote Spectrum.</summary>
		/// <param name="conn">Connection details.</param>
		void Connect(ConnectionDetails conn);

		/// <summary>Connect to locally installed instance on Spectrum.</summary>
		void InitializeStandalone();

		/// <summary>If connected to locally installed Spectrum, starts it.</summary>
		void RunStandalone();

		/// <summary>Signs on user into current server. Session credentials will be used for all API commands.
		/// If current session already established, this call will check that the proper user is logged in and throw exception if not.</summary>
		void Login();

		/// <summary>Establishes alarm synching as well as enables alarm monitoring.</summary>
		/// <returns>Recorder status.</returns>
		RecorderStatus StartMonitoringRecorder(string recorderName);


		/// <summary>Disables alarm notification for Spectrum.</summary>
		void StopMonitoringRecorder(string recorderName);

		/// <summary>Returns host info object or null if not connected.</summary>
		MarchNetworks.Command.Data.Host.HostManager.HostProductInfo GetHostInfo();

		/// <summary>Returns a media control extension that is able to host video.
		/// March MediaControlExtension object cannot be cast beyond the UIElement type. Hense this wrapper. </summary>
		MediaControl GetMediaControl();

		/// <summary>Gets video channel names.</summary>
		List<DeviceChannel> GetVideoChannels(string groupName);

		/// <summary>Gets talk channel names associsated with given recorder.</summary>
		List<TalkChannel> GetTalkChannels(string recorderName);

		/// <summary>Toggles talk status for a given channel and recorder. Passing null for channelName toggles talk off.</summary>
		/// <returns>Error message in case of some error.</returns>
		string SwitchTalkChannel(string recorderName, string channelName, bool turnOn);

		/// <summary>Dispose of resources.</summary>
		void Cleanup();

		/// <summary>
		/// Returns back a snapshot bitmap for recording in a predefined size and format.
		/// </summary>
		/// <param name="recorderName">Recorder name.</param>
		/// <param name="channelName">Channel name.</param>
		/// <param name="outputFileName">define output file name (jpg)</param>
		Task TakeSnapshotAsync(string recorderName, string channelName, string outputFileName, CancellationToken token);

		/// <summary>
		/// Returns the names of all recorders known to the platform. These names are the keys
		/// expected by StartMonitoringRecorder, StopMonitoringRecorder, GetTalkChannels,
		/// SwitchTalkChannel and TakeSnapshotAsync, and they match RecorderName in the recorder and
		/// alarm event arguments. Callers should use the returned strings exactly as given rather
		/// than building names themselves. The list is taken at the time of the call, so recorders
		/// can be added or removed afterwards; RecorderRemoved and RecorderEnabledChanged report
		/// such changes. Connect and Login are expected to have completed before this is called.
		/// </summary>
		List<string> GetAllNVRNames();

		/// <summary>
		/// Returns the video channel names for one recorder, for use as channelName in
		/// TakeSnapshotAsync and SwitchTalkChannel together with the same recorder name.
		/// GetVideoChannels is keyed by group name instead, so its argument is not interchangeable
		/// with this one. The recorder name should come from GetAllNVRNames.
		/// </summary>
		List<string> GetVideoChannelNames(string recorderName);
	}
}

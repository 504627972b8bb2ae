/*
 * Declares the contract for an EtherCAT master service: starting, stopping and linking it, picking
 * the network adapter, and reading or setting master and slave states, loading an XML
 * configuration and downloading files to devices.
 */
using System;
using System.Collections.Generic;
using BelbeZa.MotionBench.Connections.Gateways.Standalone.Models;
using NetworkAdapter = BelbeZa.MotionBench.Connections.Gateways.Standalone.Models.NetworkAdapter;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Services {
	public interface IMasterService : IDisposable {
		// Basic operations:
		bool IsRunning { get; }
		bool Run ();
		void Shutdown ();
		bool SetLinkState (bool active);

		// Communication:
		IEnumerable<NetworkAdapter> ListAdapters ();
		NetworkAdapter GetAdapter ();
		bool SetAdapter (NetworkAdapter networkAdapter);

		// Configuration and checks:
		IEnumerable<DeviceInformation> ListDevices ();
		EthercatState GetMasterState ();
		bool SetMasterState (EthercatState state);
		bool SetMasterState (EthercatState state, int maxAttempts);
		EthercatState GetSlaveState (DeviceInformation device);
		bool SetXmlConfiguration (string fileName);
		/// <summary>
		/// progressHandler is an Action&lt;int&gt; callback, so the caller gets integer progress
		/// values during the download.
		/// </summary>
		bool FileDownload (DeviceInformation device, string path, Action<int> progressHandler);
	}
}

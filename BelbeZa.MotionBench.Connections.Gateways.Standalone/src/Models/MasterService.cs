/*
 * Starts an external master process and talks to it through the injected message relay, giving
 * typed commands over a text protocol. Each command goes out through Send, which empties the
 * shared queue, sends the command and waits for an "ACK\r" reply. Replies arrive on the relay's
 * MessageReceived event; Receive strips NUL characters from both ends and adds them to the queue.
 * Methods that expect data then take more packets from the queue and parse them with the TryParse
 * overload for that packet's leading letter. Run must come first, because it subscribes Receive
 * and sets IsRunning. The command methods lock the instance so one command's replies cannot mix
 * with another's.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using BelbeZa.MotionBench.Foundation;
using Slf;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models {
    [Export(typeof(IMasterService))]
    internal class MasterService : IMasterService, IDisposable {
        /// <summary>
        /// Milliseconds to wait for each queued packet, both the ACK in Send and every data packet
        /// after it.
        /// </summary>
        private const int DefaultTimeout = 5000;

        /// <summary>
        /// Filled by Receive on the relay's thread and drained by Send and the command methods
        /// while they hold the instance lock.
        /// </summary>
        private readonly BlockingCollection<string> queue = new BlockingCollection<string>();
        private string masterServiceName;
        private string masterServicePath;
        private IMessageRelayService messageService;
        private bool disposed;

        [ImportingConstructor]
        public MasterService(IMessageRelayService messageService) {
            this.messageService = messageService;

            masterServicePath = Properties.Settings.Default.MasterServicePath;
            masterServiceName = Properties.Settings.Default.MasterServiceName;

            // If the configured file is missing, a file of the same name beside this assembly is
            // used instead, so "C:\x\master.exe" becomes "<assembly folder>\master.exe".
            if (!File.Exists(masterServicePath)) {
                masterServicePath = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), Path.GetFileName(masterServicePath));
            }
        }

        public bool IsRunning {
            get;
            private set;
        }

        public bool Run() {
            // Closes any window already carrying the service title and unsubscribes Receive, so a
            // restart neither runs two masters nor adds the handler twice.
            Shutdown();

            lock (this) {
                Process process;
                if (!File.Exists(masterServicePath)) {
                    return IsRunning = false;
                }

                try {
                    // Passes the "/q" argument, then waits up to 3 s for the new process to reach
                    // an idle message loop before any command is sent.
                    process = Process.Start(masterServicePath, "/q");
                    process.WaitForInputIdle(3000);
                } catch (Win32Exception) {
                    return IsRunning = false;
                }

                if (process == null) {
                    return IsRunning = false;
                }

                // Replies reach the queue only from this point on, which is why the command
                // methods return early while IsRunning is false.
                messageService.MessageReceived += Receive;
                return IsRunning = true;
            }
        }

        public void Shutdown() {
            lock (this) {
                messageService.MessageReceived -= Receive;

                uint pid;
                // Repeats while a window with the service title exists. Each pass sends SC_CLOSE
                // and kills the process if it has not exited within 1 s. Any logged error ends the
                // loop, but IsRunning is still cleared.
                while (true) {
                    var hWnd = NativeMethods.FindWindow(null, masterServiceName);
                    if (hWnd == IntPtr.Zero) {
                        break;
                    }

                    try {
                        NativeMethods.GetWindowThreadProcessId(hWnd, out pid);
                        var process = Process.GetProcessById((int)pid);

                        NativeMethods.SendMessage(hWnd, NativeMethods.WM_SYSCOMMAND, new IntPtr(NativeMethods.SC_CLOSE), IntPtr.Zero);
                        if (!process.WaitForExit(1000)) {
                            process.Kill();
                        }
                    } catch (Win32Exception ex) {
                        LoggerService.GetLogger().Error(ex);
                        break;
                    } catch (NotSupportedException ex) {
                        LoggerService.GetLogger().Error(ex);
                        break;
                    } catch (InvalidOperationException ex) {
                        LoggerService.GetLogger().Error(ex);
                        break;
                    }
                }

                IsRunning = false;
            }
        }

        public bool SetLinkState(bool active) {
            if (IsRunning) {
                lock (this) {
                    // Sends 1 for active and 0 for inactive; true means only that the master
                    // acknowledged the command.
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandSetLinkState, active ? 1 : 0))) {
                        return true;
                    }
                }
            }

            return false;
        }

        public IEnumerable<NetworkAdapter> ListAdapters() {
            var list = new List<NetworkAdapter>();

            if (IsRunning) {
                lock (this) {
                    if (Send(Properties.Resources.MasterCommandListAdapters)) {
                        string packet;
                        NetworkAdapter adapter;
                        // After the ACK, reads adapter packets until an empty "A\r" packet ends
                        // the list. A timeout or an unparsable packet stops the loop early and
                        // returns whatever was collected.
                        while (queue.TryTake(out packet, DefaultTimeout) && TryParse(packet, out adapter)) {
                            if (adapter == NetworkAdapter.Empty) {
                                return list;
                            }
                            list.Add(adapter);
                        }
                    }
                }
            }

            return list;
        }

        public NetworkAdapter GetAdapter() {
            NetworkAdapter networkAdapter = null;

            if (IsRunning) {
                lock (this) {
                    string packet;
                    // Expects exactly one adapter packet. An empty "A\r" reply means no adapter is
                    // selected and gives null.
                    if (Send(Properties.Resources.MasterCommandGetAdapter) && queue.TryTake(out packet, DefaultTimeout) && TryParse(packet, out networkAdapter) && networkAdapter != NetworkAdapter.Empty) {
                        return networkAdapter;
                    }
                }
            }

            return null;
        }

        public bool SetAdapter(NetworkAdapter networkAdapter) {
            if (networkAdapter == null) {
                throw new ArgumentNullException("networkAdapter");
            }

            // Produces uppercase hex pairs joined by hyphens, e.g. bytes 00 1A 2B 3C 4D 5E become
            // "00-1A-2B-3C-4D-5E".
            var address = BitConverter.ToString(networkAdapter.PhysicalAddress.GetAddressBytes());

            if (IsRunning) {
                lock (this) {
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandSetAdapter, address))) {
                        return true;
                    }
                }
            }

            return false;
        }

        public IEnumerable<DeviceInformation> ListDevices() {
            var list = new List<DeviceInformation>();

            if (IsRunning) {
                lock (this) {
                    if (Send(Properties.Resources.MasterCommandListDevices)) {
                        string packet;
                        DeviceInformation device;
                        // Same reading scheme as ListAdapters, using "D" packets and an empty
                        // "D\r" as the end marker.
                        while (queue.TryTake(out packet, DefaultTimeout) && TryParse(packet, out device)) {
                            if (device == DeviceInformation.Empty) {
                                return list;
                            }
                            list.Add(device);
                        }
                    }
                }
            }

            return list;
        }

        public EthercatState GetMasterState() {
            EthercatState state = EthercatState.None;

            if (IsRunning) {
                lock (this) {
                    string packet;
                    // Returns None when there is no ACK, the reply times out, the reply fails to
                    // parse, or the reply is an empty "S\r". The id in the reply is parsed but not
                    // compared.
                    if (Send(Properties.Resources.MasterCommandGetMasterState) && queue.TryTake(out packet, DefaultTimeout) && TryParse(packet, out state)) {
                        return state;
                    }
                }
            }

            return state;
        }

        public bool SetMasterState(EthercatState state) {
            // None and Error can be reported by the master but are rejected as target states.
            if (state == EthercatState.None || state == EthercatState.Error) {
                throw new ArgumentException("Invalid state");
            }

            if (IsRunning) {
                lock (this) {
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandSetMasterState, (int)state))) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Polls up to maxAttempts times: read the state, return true if it already matches,
        /// otherwise request it and sleep 200 ms. The do-while makes at least one attempt even when
        /// maxAttempts is 0 or less. The set call's result is ignored; only a later read decides.
        /// With 3 attempts that is at most 3 reads, 3 requests and 600 ms of sleep, and the state
        /// after the last request is never read.
        /// </summary>
        public bool SetMasterState(EthercatState state, int maxAttempts) {
            if (state == EthercatState.None || state == EthercatState.Error) {
                throw new ArgumentException("Invalid state");
            }

            do {
                EthercatState actualState = GetMasterState();
                if (actualState != EthercatState.None && actualState == state) {
                    return true;
                }

                SetMasterState(state);
                Thread.Sleep(200);
            } while (--maxAttempts > 0);

            return false;
        }

        public EthercatState GetSlaveState(DeviceInformation device) {
            if (device == null) {
                throw new ArgumentNullException("device");
            }

            EthercatState state = EthercatState.None;

            if (IsRunning) {
                lock (this) {
                    string packet;
                    // The slave is addressed by device.Id. A reply for another id is still
                    // accepted.
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandGetSlaveState, device.Id)) && queue.TryTake(out packet, DefaultTimeout) && TryParse(packet, out state)) {
                        return state;
                    }
                }
            }

            return state;
        }

        public bool SetSlaveState(DeviceInformation device, EthercatState state) {
            if (state == EthercatState.None || state == EthercatState.Error) {
                throw new ArgumentException("Invalid state");
            }

            if (IsRunning) {
                lock (this) {
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandSetSlaveState, device.Id, (int)state))) {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool SetXmlConfiguration(string filename) {
            // A missing file is looked up by its name under
            // CommonApplicationData\BelbeZa\MotionBench. If neither file exists, the master is not
            // contacted and false is returned.
            if (!File.Exists(filename)) {
                var delegateFilename = Path.GetFileName(filename);
                delegateFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BelbeZa", "MotionBench", delegateFilename);
                if (!File.Exists(delegateFilename)) {
                    return false;
                }

                filename = delegateFilename;
            }

            if (IsRunning) {
                lock (this) {
                    // The resolved path is sent, not necessarily the one passed in.
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandSetXmlConfiguration, filename))) {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool FileDownload(DeviceInformation device, string fileName, Action<int> progressHandler) {
            if (device == null) {
                throw new ArgumentNullException("device");
            }

            if (IsRunning) {
                lock (this) {
                    if (Send(string.Format(CultureInfo.InvariantCulture, Properties.Resources.MasterCommandFileDownload, device.Id, fileName))) {
                        string packet;
                        int progress;
                        // Each non-negative "P<n>\r" packet is passed to progressHandler. An empty
                        // "P\r" maps to Int32.MaxValue and ends the download with true. A timeout
                        // or a bad packet returns false.
                        while (queue.TryTake(out packet, DefaultTimeout) && TryParse(packet, out progress)) {

                            if (progress == Int32.MaxValue) {
                                return true;
                            }
                            if (progressHandler != null) {
                                progressHandler(progress);
                            }
                        }
                    }
                }
            }

            return false;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shutdown and disposing the queue happen only on an explicit Dispose; the disposed flag
        /// makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing) {
                    Shutdown();

                    queue.Dispose();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Hex digits are upper-cased first so lowercase addresses from the master parse too. A
        /// FormatException becomes a false result.
        /// </summary>
        private static bool TryParse(string address, out PhysicalAddress physicalAddress) {
            try {
                physicalAddress = PhysicalAddress.Parse(address.ToUpper(CultureInfo.InvariantCulture));
            } catch (FormatException) {
                physicalAddress = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects "A&lt;index&gt;|&lt;name&gt;|&lt;address&gt;\r", e.g.
        /// "A2|Ethernet|00-1A-2B-3C-4D-5E\r" gives index 2, name "Ethernet" and that address. "A\r"
        /// alone gives NetworkAdapter.Empty, the list end marker.
        /// </summary>
        private static bool TryParse(string packet, out NetworkAdapter networkAdapter) {
            networkAdapter = null;

            if (!packet.StartsWith("A", StringComparison.Ordinal) || !packet.EndsWith("\r", StringComparison.Ordinal)) {
                return false;
            }

            // Trim also drops the trailing "\r" already checked for, so an end marker becomes an
            // empty string.
            packet = packet.TrimStart('A').Trim();

            if (packet.Length == 0) {
                networkAdapter = NetworkAdapter.Empty;
                return true;
            }

            var fields = packet.Split('|');

            int interfaceIdx;
            if (!int.TryParse(fields[0], out interfaceIdx)) {
                return false;
            }

            // Needs exactly three fields and a non-negative index; a "|" inside the name breaks
            // the field count.
            if (interfaceIdx < 0 || fields.Length != 3) {
                return false;
            }

            var friendlyName = fields[1];

            PhysicalAddress physicalAddress;
            if (!TryParse(fields[2], out physicalAddress)) {
                return false;
            }

            networkAdapter = new NetworkAdapter(interfaceIdx, friendlyName, physicalAddress);
            return true;
        }

        private static bool TryParse(string packet, out DeviceInformation device) {
            device = null;

            if (!packet.StartsWith("D", StringComparison.Ordinal) || !packet.EndsWith("\r", StringComparison.Ordinal)) {
                return false;
            }

            packet = packet.TrimStart('D').Trim();

            if (packet.Length == 0) {
                device = DeviceInformation.Empty;
                return true;
            }

            var fields = packet.Split('|');

            int deviceId;
            if (!int.TryParse(fields[0], out deviceId)) {
                return false;
            }

            if (deviceId < 0 || fields.Length < 4) {
                return false;
            }

            PhysicalAddress physicalAddress;
            if (!TryParse(fields[1], out physicalAddress)) {
                return false;
            }

            IPAddress ipV4Address;
            if (!IPAddress.TryParse(fields[2], out ipV4Address)) {
                return false;
            }

            string name = fields[3];

            device = new DeviceInformation(deviceId, 0, 0, Version.Parse("0.0.0.0"), ipV4Address, name, string.Empty);
            return true;
        }

        /// <summary>
        /// Expects "S&lt;id&gt;|&lt;value&gt;\r" with exactly two fields and a non-negative id. The
        /// value is converted to EthercatState. An empty "S\r" succeeds with None.
        /// </summary>
        private static bool TryParse(string packet, out EthercatState state) {
            state = EthercatState.None;

            if (!packet.StartsWith("S", StringComparison.Ordinal) || !packet.EndsWith("\r", StringComparison.Ordinal)) {
                return false;
            }

            packet = packet.TrimStart('S').Trim();

            if (packet.Length == 0) {
                state = EthercatState.None;
                return true;
            }

            var fields = packet.Split('|');

            int deviceId;
            if (!int.TryParse(fields[0], out deviceId)) {
                return false;
            }

            if (deviceId < 0 || fields.Length != 2) {
                return false;
            }

            int value;
            if (!int.TryParse(fields[1], out value)) {
                return false;
            }

            try {
                state = (EthercatState)Enum.ToObject(typeof(EthercatState), value);
            } catch (ArgumentException) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects "P&lt;n&gt;\r" with a non-negative n. An empty "P\r" yields Int32.MaxValue, the
        /// completion marker FileDownload tests for. Any failure leaves progress at -1.
        /// </summary>
        private static bool TryParse(string packet, out int progress) {
            progress = -1;

            if (!packet.StartsWith("P", StringComparison.Ordinal) || !packet.EndsWith("\r", StringComparison.Ordinal)) {
                return false;
            }

            packet = packet.TrimStart('P').Trim();

            if (packet.Length == 0) {
                progress = Int32.MaxValue;
                return true;
            }

            if (!int.TryParse(packet, out progress)) {
                return false;
            }

            if (progress < 0) {
                return false;
            }

            return true;
        }

        private void Receive(object sender, MessageReceivedEventArgs e) {
            // NUL characters are trimmed so the StartsWith and EndsWith checks, and the exact
            // "ACK\r" match in Send, see the real text.
            queue.Add(e.Message.Trim('\0'));
        }

        /// <summary>
        /// Empties the queue first so a leftover packet from an earlier command cannot be taken as
        /// this command's ACK. The message goes to the window named masterServiceName through the
        /// relay's Send delegate. Success needs a true result and a reply equal to "ACK\r" within
        /// DefaultTimeout.
        /// </summary>
        private bool Send(string message) {

            string removeP;
            while (queue.Count > 0) {
                queue.TryTake(out removeP);
            }

            string packet;
            if (messageService.Send != null && messageService.Send(masterServiceName, message) && queue.TryTake(out packet, DefaultTimeout) && string.Equals("ACK\r", packet)) {
                return true;
            }

            return false;
        }
    }
}

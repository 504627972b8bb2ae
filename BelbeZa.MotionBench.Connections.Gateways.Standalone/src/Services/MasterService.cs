/*
 * Starts, controls and stops an external master process and talks to it in text through
 * IMessageRelayService. Each command goes through Send, which empties the reply queue, sends the
 * text to the window named by MasterServiceName and waits for an "ACK\r" reply. Receive is
 * subscribed in Run and removed in Shutdown, and adds every incoming message to the blocking
 * queue. Query methods then take further replies from that same queue, each starting with a letter
 * (A, D, S or P) and ending in a carriage return, and read them with the TryParse overloads; list
 * and progress replies end with an empty packet. Run must succeed first, since every public
 * command checks IsRunning and otherwise returns false, null, an empty list or None, and commands
 * lock on the instance so that one command does not take another's replies.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Services
{
    #region Using Directives

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Models;
    using BelbeZa.MotionBench.Foundation;
    using Properties;
    using Slf;
    
    #endregion
    
    //// ReSharper disable once ClassNeverInstantiated.Global
    [Export(typeof(IMasterService))]
    internal class MasterService : IMasterService, IDisposable
    {
        #region Constants
    
        /// <summary>
        /// Milliseconds to wait for each reply, used both for the acknowledgement and for each data
        /// packet that follows it.
        /// </summary>
        private const int DefaultTimeout = 8000;
        
        #endregion

        #region Class Member Declarations

        /// <summary>
        /// Replies in arrival order; filled by Receive on the relay's thread and read by Send and
        /// the query methods under the lock.
        /// </summary>
        private readonly BlockingCollection<string> queue = new BlockingCollection<string>();
        /// <summary>
        /// Window title, used both as the target of Send and to find running instances in Shutdown.
        /// </summary>
        private string masterServiceName;
        private string masterServicePath;
        private IMessageRelayService messageService;
        private bool disposed;

        #endregion

        #region Constructors and Destructor

        [ImportingConstructor]
        public MasterService(IMessageRelayService messageService)
        {
            this.messageService = messageService;
            this.masterServicePath = Settings.Default.MasterServicePath;
            this.masterServiceName = Settings.Default.MasterServiceName;
            // A relative path that does not exist from the current directory is replaced by its
            // bare file name next to this assembly, e.g. "AmECATMaster.exe" becomes that name
            // inside the assembly's folder; the new path is not checked here, Run checks it.
            if (!File.Exists(this.masterServicePath))
            {
                this.masterServicePath = Path.Combine(
                    Path.GetDirectoryName(this.GetType().Assembly.Location),
                    Path.GetFileName(this.masterServicePath));
            }
        }
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Set to true only by a successful Run, and to false by Shutdown or a failed Run; each
        /// command reads it before taking the lock.
        /// </summary>
        public bool IsRunning { get; private set; }
        
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Shutdown runs first, so any instance already open under the same window title is closed
        /// and Receive is not subscribed twice; the method returns false if the executable is
        /// missing, cannot be started, or Process.Start returns null.
        /// </summary>
        public bool Run()
        {
            this.Shutdown();
            lock (this)
            {
                Process process = null;
                if (!File.Exists(this.masterServicePath))
                {
                    this.IsRunning = false;
                    return false;
                }

                try
                {
                    process = Process.Start(this.masterServicePath, "/q");
                    // Waits up to 3 seconds for the new process to become idle; the return value
                    // is not used, so a slow start still counts as running.
                    process.WaitForInputIdle(3000);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    this.IsRunning = false;
                    return false;
                }

                if (process == null)
                {
                    this.IsRunning = false;
                    return false;
                }

                // Subscribed only after a successful start, so replies from the process reach the
                // queue.
                this.messageService.MessageReceived += this.Receive;
                this.IsRunning = true;
                return true;
            }
        }

        /// <summary>
        /// Loops until no top-level window with the master's title remains, so several running
        /// instances are all closed; for each it posts a message to the window, gives the owning
        /// process one second to exit and otherwise kills it.
        /// </summary>
        public void Shutdown()
        {
            lock (this)
            {
                // Removed first, so messages from a closing process no longer enter the queue.
                this.messageService.MessageReceived -= this.Receive;
                while (true)
                {
                    var hwnd = NativeMethods.FindWindow(
                        null, this.masterServiceName);
                    if (hwnd == IntPtr.Zero)
                    {
                        break;
                    }

                    try
                    {
                        uint processId;
                        NativeMethods.GetWindowThreadProcessId(
                            hwnd, out processId);
                        Process ecatMasterProcess = Process.GetProcessById(
                            (int)processId);
                        NativeMethods.PostMessage(hwnd, 0x112, new IntPtr(0xF060), IntPtr.Zero);
                        if (!ecatMasterProcess.WaitForExit(1000))
                        {
                            ecatMasterProcess.Kill();
                        }
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        // Any of these errors while finding, waiting for or killing the process is
                        // logged and ends the loop, so a process that cannot be closed does not
                        // keep the loop running.
                        LoggerService.GetLogger().Error(ex);
                        break;
                    }
                    catch (NotSupportedException ex)
                    {
                        LoggerService.GetLogger().Error(ex);
                        break;
                    }
                    catch (InvalidOperationException ex)
                    {
                        LoggerService.GetLogger().Error(ex);
                        break;
                    }
                }

                // False even when the loop ended on an error.
                this.IsRunning = false;
            }
        }

        public bool SetLinkState(bool active)
        {
            if (this.IsRunning)
            {
                lock (this)
                {
                    // The command carries 1 for active and 0 for inactive; true means only that
                    // the master acknowledged it.
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandSetLinkState,
                        active ? 1 : 0)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// After the acknowledgement, reads one "A" packet per adapter until the empty packet that
        /// TryParse maps to NetworkAdapter.Empty; a timeout or a packet that does not parse ends
        /// the loop and returns the adapters read so far.
        /// </summary>
        public IEnumerable<NetworkAdapter> ListAdapters()
        {
            var list = new List<NetworkAdapter>();
            if (this.IsRunning)
            {
                lock (this)
                {
                    if (this.Send(Resources.MasterCommandListAdapters))
                    {
                        while (true)
                        {
                            string result;
                            if (!this.queue.TryTake(out result, DefaultTimeout))
                            {
                                break;
                            }

                            NetworkAdapter adapter;
                            if (!TryParse(result, out adapter))
                            {
                                break;
                            }

                            // Works because TryParse hands back the Empty instance itself for the
                            // terminating packet.
                            if (ReferenceEquals(adapter, NetworkAdapter.Empty))
                            {
                                return list;
                            }

                            list.Add(adapter);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Expects a single "A" packet after the acknowledgement; the empty packet and every
        /// failure both give null.
        /// </summary>
        public NetworkAdapter GetAdapter()
        {
            NetworkAdapter networkAdapter = null;
            if (this.IsRunning)
            {
                lock (this)
                {
                    string result;
                    if (this.Send(Resources.MasterCommandGetAdapter) &&
                        this.queue.TryTake(out result, DefaultTimeout) &&
                        TryParse(result, out networkAdapter) &&
                        !ReferenceEquals(networkAdapter, NetworkAdapter.Empty))
                    {
                        return networkAdapter;
                    }
                }
            }

            return null;
        }
        
        public bool SetAdapter(NetworkAdapter networkAdapter)
        {
            if (networkAdapter == null)
            {
                throw new ArgumentNullException("networkAdapter");
            }
            // BitConverter writes each byte as two hex digits joined by hyphens, e.g.
            // 00-1A-2B-3C-4D-5E; the null check above throws even when the master is not running.
            string address = BitConverter.ToString(
                networkAdapter.PhysicalAddress.GetAddressBytes());
            if (this.IsRunning)
            {
                lock (this)
                {
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandSetAdapter,
                        address)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same loop as ListAdapters, reading "D" packets until the empty packet that gives
        /// DeviceInformation.Empty.
        /// </summary>
        public IEnumerable<DeviceInformation> ListDevices()
        {
            var list = new List<DeviceInformation>();
            if (this.IsRunning)
            {
                lock (this)
                {
                    if (this.Send(Resources.MasterCommandListDevices))
                    {
                        while (true)
                        {
                            string result;
                            if (!this.queue.TryTake(out result, DefaultTimeout))
                            {
                                break;
                            }

                            DeviceInformation device;
                            if (!TryParse(result, out device))
                            {
                                break;
                            }

                            if (ReferenceEquals(
                                device,
                                DeviceInformation.Empty))
                            {
                                return list;
                            }

                            list.Add(device);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns None when not running, on every failure, and also when the master sends an empty
        /// "S" packet, so None does not tell these cases apart.
        /// </summary>
        public EthercatState GetMasterState()
        {
            EthercatState state = EthercatState.None;
            if (this.IsRunning)
            {
                lock (this)
                {
                    string result;
                    if (this.Send(Resources.MasterCommandGetMasterState) &&
                        this.queue.TryTake(out result, DefaultTimeout) &&
                        TryParse(result, out state))
                    {
                        return state;
                    }
                }
            }
            
            return state;
        }

        public bool SetMasterState(EthercatState state)
        {
            // None and Error are rejected before anything is sent; the command carries the state's
            // integer value.
            if ((state == EthercatState.None) || (state == EthercatState.Error))
            {
                throw new ArgumentException("Invalid state");
            }

            if (this.IsRunning)
            {
                lock (this)
                {
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandSetMasterState,
                        (int)state))) 
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the state and, while it differs from the target, requests it again and sleeps 200
        /// ms; as a do-while it always runs at least one round, even for maxAttempts of zero. With
        /// maxAttempts 3 it reads, sets and sleeps three times and then returns false without
        /// reading after the third set.
        /// </summary>
        public bool SetMasterState(EthercatState state, int maxAttempts)
        {
            if ((state == EthercatState.None) || (state == EthercatState.Error))
            {
                throw new ArgumentException("Invalid state");
            }

            do
            {
                // Each call takes and releases the lock on its own, so other commands can run
                // between rounds.
                EthercatState current = this.GetMasterState();
                if (current != EthercatState.None && current == state)
                {
                    return true;
                }

                // The result is ignored; success is judged only by the next read.
                this.SetMasterState(state);
                Thread.Sleep(200);
                maxAttempts -= 1;
            }
            while (maxAttempts > 0);

            return false;
        }

        public EthercatState GetSlaveState(DeviceInformation device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            EthercatState state = EthercatState.None;
            if (this.IsRunning)
            {
                lock (this)
                {
                    string result;
                    // The device Id goes into the command; the id field of the reply is checked by
                    // TryParse but not compared with it.
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandGetSlaveState,
                        device.Id)) &&
                        this.queue.TryTake(out result, DefaultTimeout) &&
                        TryParse(result, out state))
                    {
                        return state;
                    }
                }
            }

            return state;
        }
        
        public bool SetSlaveState(DeviceInformation device, EthercatState state)
        {
            // None and Error throw before anything is sent; the command carries the device Id and
            // the state's integer value.
            if ((state == EthercatState.None) || (state == EthercatState.Error))
            {
                throw new ArgumentException("Invalid state");
            }

            if (this.IsRunning)
            {
                lock (this)
                {
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandSetSlaveState,
                        device.Id,
                        (int)state)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool SetXmlConfiguration(string filename)
        {
            // If the file is missing, the same file name is tried under
            // CommonApplicationData\BelbeZa\MotionBench. The method returns false before any check
            // of IsRunning if neither file exists.
            if (!File.Exists(filename))
            {
                var exe = Path.GetFileName(filename);
                exe = Path.Combine(
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData),
                    "BelbeZa",
                    "MotionBench",
                    exe);
                if (!File.Exists(exe))
                {
                    return false;
                }

                filename = exe;
            }

            if (this.IsRunning)
            {
                lock (this)
                {
                    // The path sent is the fallback path when the given file was missing.
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandSetXmlConfiguration,
                        filename)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// After the acknowledgement, reads "P" packets with a non-negative progress number and
        /// passes each to progressHandler when it is set. The empty "P\r" packet, which TryParse
        /// turns into int.MaxValue, ends the download with true. A gap longer than DefaultTimeout
        /// between packets, or a bad packet, gives false. The lock is held for the whole transfer.
        /// </summary>
        public bool FileDownload(
            DeviceInformation device, string fileName, Action<int> progressHandler)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (this.IsRunning)
            {
                lock (this)
                {
                    if (this.Send(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.MasterCommandFileDownload,
                        device.Id,
                        fileName)))
                    {
                        while (true)
                        {
                            string result;
                            if (!this.queue.TryTake(out result, DefaultTimeout))
                            {
                                break;
                            }

                            int progress;
                            if (!TryParse(result, out progress))
                            {
                                break;
                            }

                            // Any packet that parses to int.MaxValue counts as completion and is
                            // not passed to the handler.
                            if (progress == int.MaxValue)
                            {
                                return true;
                            }

                            if (progressHandler != null)
                            {
                                progressHandler(progress);
                            }
                        }
                    }
                }
            }
            
            return false;
        }
        

        #endregion

        #region Implementation

        #region IDisposable
        
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shutdown stops the process before the queue is disposed, and the disposed flag makes
        /// further calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.Shutdown();
                    this.queue.Dispose();
                }

                this.disposed = true;
            }
        }
        #endregion
        
        private static bool TryParse(
            string address, out PhysicalAddress physicalAddress)
        {
            try
            {
                // The text is upper-cased before parsing; only FormatException is caught.
                physicalAddress = PhysicalAddress.Parse(
                    address.ToUpper(CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                physicalAddress = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts "A&lt;id&gt;|&lt;name&gt;|&lt;mac&gt;\r" with exactly three fields and a
        /// non-negative id, e.g. "A2|Ethernet|00-1A-2B-3C-4D-5E\r" gives adapter 2; "A\r" gives
        /// NetworkAdapter.Empty.
        /// </summary>
        private static bool TryParse(
            string packet, out NetworkAdapter networkAdapter)
        {
            networkAdapter = null;
            if (!packet.StartsWith("A", StringComparison.Ordinal) ||
                !packet.EndsWith("\r", StringComparison.Ordinal))
            {
                return false;
            }

            // TrimStart removes every leading 'A' and Trim removes the trailing carriage return
            // and spaces.
            packet = packet.TrimStart('A').Trim();
            if (packet.Length == 0)
            {
                networkAdapter = NetworkAdapter.Empty;
                return true;
            }

            // A '|' inside the name adds a field and fails the count check below.
            var bits = packet.Split('|');
            int id;
            if (!int.TryParse(bits[0], out id))
            {
                return false;
            }

            if (id < 0 || bits.Length != 3)
            {
                return false;
            }

            var friendlyName = bits[1];

            PhysicalAddress mac;
            if (!TryParse(bits[2], out mac))
            {
                return false;
            }
            
            networkAdapter = new NetworkAdapter(
                id, friendlyName, mac);
            return true;
        }

        /// <summary>
        /// Accepts "D&lt;id&gt;|&lt;mac&gt;|&lt;ip&gt;|&lt;product&gt;|&lt;hw&gt;|&lt;sw&gt;\r"
        /// with at least six fields, ignoring any extra ones; "D\r" gives DeviceInformation.Empty.
        /// </summary>
        private static bool TryParse(
            string packet, out DeviceInformation device)
        {
            device = null;
            if (!packet.StartsWith("D", StringComparison.Ordinal) ||
                !packet.EndsWith("\r", StringComparison.Ordinal))
            {
                return false;
            }

            packet = packet.TrimStart('D').Trim();
            if (packet.Length == 0)
            {
                device = DeviceInformation.Empty;
                return true;
            }
            
            var bits = packet.Split('|');
            int id;
            if (!int.TryParse(bits[0], out id))
            {
                return false;
            }

            if (id < 0 || bits.Length < 6)
            {
                return false;
            }

            PhysicalAddress mac;
            if (!TryParse(bits[1], out mac))
            {
                return false;
            }

            IPAddress address;
            if (!IPAddress.TryParse(bits[2], out address))
            {
                return false;
            }

            string productCode = bits[3];
            Version hardwareVersion;
            // Version.TryParse needs at least two parts, so "1.2" parses but "1" rejects the whole
            // packet.
            if (!Version.TryParse(bits[4], out hardwareVersion))
            {
                return false;
            }

            Version softwareVersion;
            if (!Version.TryParse(bits[5], out softwareVersion))
            {
                return false;
            }

            // The two integer arguments are passed as 0 and the last string as empty; none of them
            // comes from the packet.
            device = new DeviceInformation(
                id,
                0,
                0,
                hardwareVersion,
                softwareVersion,
                address,
                productCode,
                string.Empty);
            return true;
        }
        
        /// <summary>
        /// Accepts "S&lt;id&gt;|&lt;state&gt;\r" with exactly two fields; the id must be
        /// non-negative but is not returned, and an empty packet gives None with true.
        /// </summary>
        private static bool TryParse(
            string packet, out EthercatState state)
        {
            state = EthercatState.None;
            if (!packet.StartsWith("S", StringComparison.Ordinal) ||
                !packet.EndsWith("\r", StringComparison.Ordinal))
            {
                return false;
            }

            packet = packet.TrimStart('S').Trim();
            if (packet.Length == 0)
            {
                state = EthercatState.None;
                return true;
            }

            var bits = packet.Split('|');
            int id;
            if (!int.TryParse(bits[0], out id))
            {
                return false;
            }

            if (id < 0 || bits.Length != 2)
            {
                return false;
            }

            int stateValue;
            if (!int.TryParse(bits[1], out stateValue))
            {
                return false;
            }

            try
            {
                // Enum.ToObject also accepts numbers that match no named member, so such a number
                // still parses.
                state = (EthercatState)Enum.ToObject(
                    typeof(EthercatState), stateValue);
            }
            catch (ArgumentException)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Accepts "P&lt;n&gt;\r" with n of zero or more; an empty packet gives int.MaxValue with
        /// true, the value FileDownload treats as completion.
        /// </summary>
        private static bool TryParse(string packet, out int progress)
        {
            progress = -1;
            if (!packet.StartsWith("P", StringComparison.Ordinal) ||
                !packet.EndsWith("\r", StringComparison.Ordinal))
            {
                return false;
            }

            packet = packet.TrimStart('P').Trim();
            
            if (packet.Length == 0)
            {
                progress = Int32.MaxValue;
                return true;
            }

            if (!int.TryParse(packet, out progress))
            {
                return false;
            }

            if (progress < 0)
            {
                return false;
            }

            return true;
        }
        
        private void Receive(object sender, MessageReceivedEventArgs e)
        {
            // Leading and trailing NUL characters are removed, so a zero-padded reply still
            // matches "ACK\r" and the empty-packet checks.
            this.queue.Add(e.Message.Trim('\0'));
        }

        /// <summary>
        /// Empties the queue first, so a late reply from an earlier command that timed out is not
        /// read as this command's acknowledgement. It then requires the next reply within
        /// DefaultTimeout to be exactly "ACK\r"; any other first reply is taken from the queue and
        /// false is returned.
        /// </summary>
        private bool Send(string message)
        {
            string result;
            while (this.queue.Count > 0)
            {
                this.queue.TryTake(out result);
            }

            Func<string, string, bool> send = this.messageService.Send;
            if (send != null &&
                send(this.masterServiceName, message) &&
                this.queue.TryTake(out result, DefaultTimeout) &&
                string.Equals("ACK\r", result))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}

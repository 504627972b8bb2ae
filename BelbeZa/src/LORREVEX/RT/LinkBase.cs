namespace LORREVEX.RT
{
    /// <summary>
    /// State and events of a device link that the user interface follows: connection, DAQ run
    /// state and the heartbeat raised on the link's own thread while a measurement runs.
    /// </summary>
    public class LinkBase : LORREVEX_RTObject
    {
        public enum DAQRunState
        {
            DAQ_RUNSTATE_STOPPED,
            DAQ_RUNSTATE_RUNNING
        }

        public delegate void RTLinkHeartBeat();
        public delegate void RTDAQStateChangedHandler(LinkBase rtLink, DAQRunState runState);
        public delegate void DeviceStateChangedHandler(LinkBase rtLink, bool isConnected);

        /// <summary>Raised on a timer thread while DAQ runs; handlers call PollUpdateMeasurements.</summary>
        public event RTLinkHeartBeat EventRTLinkHeartBeatProcessorThread;
        public event RTDAQStateChangedHandler EventRTDAQStateChanged;
        public event DeviceStateChangedHandler EventDeviceStateChanged;

        private bool isConnected;
        private DAQRunState runState = DAQRunState.DAQ_RUNSTATE_STOPPED;

        public LinkBase(LORREVEX_RTDevice device)
        {
            Device = device;
        }

        public LORREVEX_RTDevice Device { get; private set; }

        public bool IsConnected
        {
            get { return isConnected; }
            protected set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                    if (EventDeviceStateChanged != null)
                        EventDeviceStateChanged(this, value);
                }
            }
        }

        public DAQRunState RunState
        {
            get { return runState; }
            protected set
            {
                if (runState != value)
                {
                    runState = value;
                    if (EventRTDAQStateChanged != null)
                        EventRTDAQStateChanged(this, value);
                }
            }
        }

        protected void OnHeartBeat()
        {
            if (EventRTLinkHeartBeatProcessorThread != null)
                EventRTLinkHeartBeatProcessorThread();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LORREVEX.DB;
using LORREVEX.RT.DAQClock;

namespace LORREVEX.RT
{
    /// <summary>
    /// The link of one device over XcpProtocol: memory reads and writes, and DAQ measurements. A
    /// DAQ download makes one DAQ list per event of the enabled measurement items of this device;
    /// items on an internal event (Polling) are read on each PollUpdateMeasurements instead. Each
    /// list unwraps its timestamps with its own ClockDevice, as lists of different events arrive
    /// interleaved.
    /// </summary>
    public class LORREVEX_RTLink : LinkBase
    {
        private class DaqList
        {
            public LORREVEX_DBEvent DbEvent;
            public DaqListClock Clock;
            public List<DaqOdt> Odts = new List<DaqOdt>();
            public long Timestamp;
        }

        private class DaqOdt
        {
            public DaqList List;
            public int Number;
            public int Bytes;
            public List<LORREVEX_RTMeasurementItem> Entries = new List<LORREVEX_RTMeasurementItem>();
        }

        private readonly XcpProtocol protocol;
        private readonly object daqLock = new object();
        private List<DaqList> daqLists = new List<DaqList>();
        private Dictionary<byte, DaqOdt> odtsByPid = new Dictionary<byte, DaqOdt>();
        private List<LORREVEX_RTMeasurementItem> daqItems = new List<LORREVEX_RTMeasurementItem>();
        private List<LORREVEX_RTMeasurementItem> polledItems = new List<LORREVEX_RTMeasurementItem>();
        private Timer heartBeat;
        private long pollStartTicks;

        public LORREVEX_RTLink(LORREVEX_RTDevice device)
            : base(device)
        {
            protocol = new XcpProtocol(this);
            protocol.EventDAQDataReceive += DaqDataReceived;
            HeartBeatPeriod = 100;
        }

        /// <summary>What the device reported on CONNECT.</summary>
        public TDevice_info DeviceInfo { get; private set; }

        /// <summary>Bytes per device address, from CONNECT.</summary>
        public int AddressGranularity
        {
            get { return protocol.AddressGranuality; }
        }

        /// <summary>Milliseconds between heartbeats while DAQ runs.</summary>
        public int HeartBeatPeriod { get; set; }

        /// <summary>
        /// Opens the transport to the address of the device description and sends CONNECT.
        /// </summary>
        public void Connect()
        {
            TDevice_info deviceInfo;
            if (!protocol.Connect(out deviceInfo))
            {
                throw new LORREVEX_RTCommsNoResponseException(Device, "No response to CONNECT");
            }

            DeviceInfo = deviceInfo;
            protocol.AddressGranuality = (byte)deviceInfo.address_granuality;
            IsConnected = true;
        }

        public void Disconnect()
        {
            StopHeartBeat();
            RunState = DAQRunState.DAQ_RUNSTATE_STOPPED;
            protocol.Disconnect();
            IsConnected = false;
        }

        public byte[] ReadRaw(int address, byte addressExtension, int length)
        {
            return protocol.Read(address, addressExtension, length);
        }

        public byte[][] ReadRaw(int[] addresses, byte[] addressExtensions, int[] lengths)
        {
            return protocol.Read(addresses, addressExtensions, lengths);
        }

        public void WriteRaw(byte[] data, int address, byte addressExtension)
        {
            protocol.Write(data, address, addressExtension);
        }

        public void WriteRaw(byte[][] data, int[] addresses, byte[] addressExtensions)
        {
            protocol.Write(data, addresses, addressExtensions);
        }

        /// <summary>
        /// Reads length bytes from address in as many SHORT_UPLOADs as the device's MAX_CTO needs,
        /// each a whole number of elements.
        /// </summary>
        public byte[] ReadBlock(int address, byte addressExtension, int length, int elementSize)
        {
            int chunk = Math.Max(elementSize, (DeviceInfo.MAX_CTO - AddressGranularity) / elementSize * elementSize);
            byte[] result = new byte[length];
            for (int offset = 0; offset < length; offset += chunk)
            {
                int count = Math.Min(chunk, length - offset);
                Array.Copy(ReadRaw(address + offset / AddressGranularity, addressExtension, count), 0, result, offset, count);
            }
            return result;
        }

        /// <summary>
        /// Writes data to address in as many DOWNLOADs as the device's MAX_CTO needs, each a whole
        /// number of elements.
        /// </summary>
        public void WriteBlock(byte[] data, int address, byte addressExtension, int elementSize)
        {
            int chunk = Math.Max(elementSize, (DeviceInfo.MAX_CTO - 2) / elementSize * elementSize);
            for (int offset = 0; offset < data.Length; offset += chunk)
            {
                byte[] part = new byte[Math.Min(chunk, data.Length - offset)];
                Array.Copy(data, offset, part, 0, part.Length);
                WriteRaw(part, address + offset / AddressGranularity, addressExtension);
            }
        }

        #region DAQ

        private int TimestampSize
        {
            get { return (int)Device.dbDevice.dbDAQTimestamp.size; }
        }

        /// <summary>
        /// Sets up the DAQ lists for the enabled items of this device and selects them for a
        /// synchronous start. Their buffers are cleared.
        /// </summary>
        public void DaqDownload(RTMeasurementItemList measurementItems)
        {
            lock (daqLock)
            {
                daqLists = new List<DaqList>();
                odtsByPid = new Dictionary<byte, DaqOdt>();
                daqItems = measurementItems.Where(x => x.rtCharacteristic != null && x.rtCharacteristic.rtDevice == Device &&
                                                       x.IsEnabled && x.DbEvent != null).ToList();
                polledItems = daqItems.Where(x => x.DbEvent.isInternalEvent && x.DbEvent.hasSampleRate).ToList();

                foreach (LORREVEX_RTMeasurementItem item in daqItems)
                {
                    item.rtMeasurementItemBuffer.ClearBuffer();
                }

                // Fill ODTs up to MAX_DTO: PID (with fill bytes to a whole address unit), the timestamp
                // in the first ODT of a list, the data.
                foreach (var group in daqItems.Where(x => !x.DbEvent.isInternalEvent).GroupBy(x => x.DbEvent))
                {
                    DaqList list = new DaqList { DbEvent = group.Key, Clock = new DaqListClock { dbEvent = group.Key, rtDeviceClock = new ClockDevice(Device) } };
                    DaqOdt odt = null;
                    foreach (LORREVEX_RTMeasurementItem item in group)
                    {
                        int size = EntrySize(item);
                        if (odt == null || odt.Bytes + size > DeviceInfo.MAX_DTO - AddressGranularity - (odt.Number == 0 ? TimestampSize : 0))
                        {
                            odt = new DaqOdt { List = list, Number = list.Odts.Count };
                            list.Odts.Add(odt);
                        }
                        odt.Entries.Add(item);
                        odt.Bytes += size;
                    }
                    daqLists.Add(list);
                }

                protocol.FreeDaq();
                if (daqLists.Count == 0)
                {
                    return;
                }

                protocol.AllocateDAQ((short)daqLists.Count);
                for (short l = 0; l < daqLists.Count; l++)
                {
                    protocol.AllocateODT(l, (short)daqLists[l].Odts.Count);
                }
                for (short l = 0; l < daqLists.Count; l++)
                {
                    foreach (DaqOdt odt in daqLists[l].Odts)
                    {
                        protocol.Allocate_ODT_Entry(l, (short)odt.Number, (short)odt.Entries.Count);
                    }
                }
                for (short l = 0; l < daqLists.Count; l++)
                {
                    foreach (DaqOdt odt in daqLists[l].Odts)
                    {
                        protocol.Set_Daq_Pointer(l, (short)odt.Number, 0);
                        foreach (LORREVEX_RTMeasurementItem item in odt.Entries)
                        {
                            protocol.Write_DAQ(0xFF, (byte)(EntrySize(item) / AddressGranularity),
                                item.rtCharacteristic.ElementAddress(item.IndexX), item.rtCharacteristic.dbCharacteristic.AddressExtension);
                        }
                    }
                }
                for (short l = 0; l < daqLists.Count; l++)
                {
                    protocol.Set_DAQ_List_Mode(l, false, TimestampSize > 0, false, daqLists[l].DbEvent.eventNumber, 1, 0);
                    byte firstPid = protocol.Start_Stop_DAQ_List(DAQ_Start_Stop_Mode.Select, l);
                    foreach (DaqOdt odt in daqLists[l].Odts)
                    {
                        odtsByPid[(byte)(firstPid + odt.Number)] = odt;
                    }
                }
            }
        }

        /// <summary>Starts the selected DAQ lists and the heartbeat.</summary>
        public void DaqStart()
        {
            foreach (DaqList list in daqLists)
            {
                list.Clock.rtDeviceClock.Reset();
            }
            if (daqLists.Count > 0)
            {
                protocol.Start_Stop_Sync(DAQ_Start_Stop_Sync.Start_Selected);
            }
            pollStartTicks = DateTime.Now.Ticks;
            RunState = DAQRunState.DAQ_RUNSTATE_RUNNING;
            StopHeartBeat();
            heartBeat = new Timer(x => OnHeartBeat(), null, HeartBeatPeriod, HeartBeatPeriod);
        }

        /// <summary>Stops all DAQ lists of the device and the heartbeat.</summary>
        public void DaqStop()
        {
            StopHeartBeat();
            if (IsConnected)
            {
                protocol.Start_Stop_Sync(DAQ_Start_Stop_Sync.Stop_All);
            }
            RunState = DAQRunState.DAQ_RUNSTATE_STOPPED;
        }

        /// <summary>
        /// Reads the polled items, then tells each measured item whether data came since the last
        /// call (value changed) or not (data dropped). Called from the heartbeat's handlers.
        /// </summary>
        public void PollUpdateMeasurements()
        {
            foreach (LORREVEX_RTMeasurementItem item in polledItems)
            {
                LORREVEX_RTCharacteristic characteristic = item.rtCharacteristic;
                byte[] data = ReadRaw(characteristic.ElementAddress(item.IndexX), characteristic.dbCharacteristic.AddressExtension, characteristic.ElementSize);
                item.AddSample(data, DateTime.Now.Ticks - pollStartTicks);
            }
            foreach (LORREVEX_RTMeasurementItem item in daqItems)
            {
                item.PollUpdate();
            }
        }

        private void StopHeartBeat()
        {
            if (heartBeat != null)
            {
                heartBeat.Dispose();
                heartBeat = null;
            }
        }

        /// <summary>Bytes an item takes in an ODT: its element size in whole address units.</summary>
        private int EntrySize(LORREVEX_RTMeasurementItem item)
        {
            int ag = AddressGranularity;
            return (item.rtCharacteristic.ElementSize + ag - 1) / ag * ag;
        }

        private void DaqDataReceived(byte[] packet)
        {
            DaqOdt odt;
            lock (daqLock)
            {
                if (!odtsByPid.TryGetValue(packet[0], out odt))
                {
                    return;
                }
            }

            int offset = AddressGranularity;
            DaqList list = odt.List;
            if (odt.Number == 0)
            {
                int timestampSize = TimestampSize;
                if (timestampSize > 0 && packet.Length >= offset + timestampSize)
                {
                    long raw = 0;
                    for (int i = timestampSize - 1; i >= 0; i--)
                    {
                        raw = (raw << 8) | packet[offset + i];
                    }
                    offset += timestampSize;
                    list.Timestamp = list.Clock.Process_timestamp(raw);
                }
                else
                {
                    list.Timestamp = list.Clock.Next_timestamp();
                }
            }

            foreach (LORREVEX_RTMeasurementItem item in odt.Entries)
            {
                int size = item.rtCharacteristic.ElementSize;
                if (offset + size > packet.Length)
                {
                    break;
                }
                byte[] data = new byte[size];
                Array.Copy(packet, offset, data, 0, size);
                offset += EntrySize(item);
                item.AddSample(data, list.Timestamp);
            }
        }

        #endregion
    }
}

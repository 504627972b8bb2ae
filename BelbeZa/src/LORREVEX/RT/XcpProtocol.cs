/*
 * Implements an XCP master over a UDP transport. Each command method builds a request whose first
 * byte is a ProtocolCommands code, sends it through StandardSendAndReceive, and reads fields from
 * a reply that must be non-empty and start with PID_RES. Connect is the only method here that
 * opens the transport; Disconnect and Close shut it down. Multi-byte values are written low byte
 * first, while BytesToWord reads them in the order set by EndiannessMsbFist. The addressGranuality
 * setting turns byte counts into element counts for uploads and downloads, and sets where the
 * payload starts in replies.
 */
using System;
using LORREVEX.DB;

namespace LORREVEX.RT
{
    public class XcpProtocol : LORREVEX_RTObject
    {
        public delegate void DAQDataReceiveHandler(byte[] packet);
        /// <summary>
        /// Raised with each DAQ packet the transport reports; EventDAQDataReceiveHandler passes the
        /// byte array on as received.
        /// </summary>
        public event DAQDataReceiveHandler EventDAQDataReceive;
        /// <summary>
        /// Used only by Write to choose SHORT_DOWNLOAD: a payload shorter than MaxCto - 2, so at
        /// most 13 bytes, qualifies.
        /// </summary>
        private const short MaxCto = 16;
        private LinkBase realtimeLink;
        /// <summary>
        /// While false, both Write overloads take the SET_MTA and DOWNLOAD path.
        /// </summary>
        private bool supportsShortDownload = false;
        private UdpTransport transport = new UdpTransport();
        /// <summary>
        /// Read only by BytesToWord; outgoing words and dwords are built low byte first whatever
        /// this flag holds.
        /// </summary>
        bool endiannessMsbFist = true;
        /// <summary>
        /// Size in bytes of one addressable element. A value of 2 makes upload and download
        /// requests count 16-bit elements instead of bytes. Any other value is sized as byte
        /// addressing, but it still multiplies expected reply lengths and payload offsets.
        /// </summary>
        byte addressGranuality = 1;
        /// <summary>
        /// Taken by both Read and both Write overloads, so a multi-step transfer such as SET_MTA
        /// then DOWNLOAD is not interleaved with another read or write on this instance from a
        /// different thread.
        /// </summary>
        private object readWriteLock = new object();

        /// <summary>
        /// Both counters come straight from the transport.
        /// </summary>
        public int BytesReceived { get { return transport.BytesReceived; } }
        public int BytesSent { get { return transport.BytesSent; } }

        /// <summary>
        /// Set by the caller, for example from the granularity Connect reports; Connect fills only
        /// deviceInfo and leaves this field alone.
        /// </summary>
        public byte AddressGranuality
        {
            get { return addressGranuality; }
            set { addressGranuality = value; }
        }

        public bool EndiannessMsbFist
        {
            get { return endiannessMsbFist; }
            set { endiannessMsbFist = value; }
        }
        /// <summary>
        /// The parent link supplies the device whose database entry configures the transport and
        /// whose MultiFrameXCPMaxBytesNumber caps multi-item requests. Subscribing here forwards
        /// DAQ packets from the moment the transport delivers them.
        /// </summary>
        public XcpProtocol(LinkBase newParent)
        {
            realtimeLink = newParent;

            transport.EventDAQDataReceive += new UdpTransport.DAQDataReceiveHandler(EventDAQDataReceiveHandler);
            transport.DbTransport = newParent.Device.dbDevice.dbProtocol.dbTransport;
        }
        /// <summary>
        /// Closes the transport and drops the reference, so Connect cannot reopen it afterwards;
        /// Disconnect closes the transport but keeps it for a later Connect.
        /// </summary>
        public void Close()
        {
            transport.Close();
            transport = null;
        }
        #region Initialisation

        /// <summary>
        /// Opens the transport and sends CONNECT with mode byte 0, expecting an 8-byte reply. On a
        /// caught comms exception from the send it closes the transport again and returns false,
        /// leaving deviceInfo as a fresh TDevice_info.
        /// </summary>
        public bool Connect(out TDevice_info deviceInfo)
        {
            deviceInfo = new TDevice_info();
            transport.Open();

            try
            {
                byte[] message = new byte[] { (byte)ProtocolCommands.CONNECT, 0x00 };

                // Response fields
                // RESPONSE_PID: == PID_RES
                // RESOURCE: Bit0 (CAL/PAG); Bit2 (DAQ), Bit3 (STIM), Bit4 (PGM), 
                // COMMON_MODE_INFO: Bit0 (MSB First), Bit1-2 (Address_Gran Code), Bit6 (Slave Block Mode), bit7 (Com Mode Opt)
                // MAX_CTO
                // MAX_DTO
                // XCP_VERSION
                // TRANSPORT_VERSION.
                byte[] response = StandardSendAndReceive("CONNECT", message, 8);

                // RESOURCE byte: bits 0, 2, 3 and 4 are decoded; bit 1 is not read.
                deviceInfo.support_CalibrationPaging = ((response[1] & 0x01) != 0);
                deviceInfo.support_DAQ = ((response[1] & 0x04) != 0);
                deviceInfo.support_STIM = ((response[1] & 0x08) != 0);
                deviceInfo.support_PGM = ((response[1] & 0x10) != 0);

                byte CommCapabilities = response[2];

                // Bits 1-2 of COMMON_MODE_INFO hold a code from 0 to 3, stored plus one. Example:
                // 0x02 gives (0x02 >> 1) & 3 = 1, so Address_Size value 2.
                deviceInfo.address_granuality = (Address_Size)((CommCapabilities >> 1) & 0x03) + 1;

                // Bit 0 clear gives byte order 0, set gives 1.
                deviceInfo.byte_order = (Byte_Order)(((CommCapabilities & 0x01) == 0) ? 0 : 1);
                deviceInfo.slave_block_mode = ((CommCapabilities & 0x40) != 0);
                deviceInfo.optional_comm_mode_info = ((CommCapabilities & 0x80) != 0);
                deviceInfo.MAX_CTO = response[3];
                // MAX_DTO goes through BytesToWord, so it is decoded with the EndiannessMsbFist
                // value at call time, not with the byte order this reply just reported.
                deviceInfo.MAX_DTO = BytesToWord(response[4], response[5]);
                deviceInfo.XCP_Protocol_version = response[6];
                deviceInfo.XCP_Transport_version = response[7];
                logger.Debug("res=0x{0:X},AG={1:D},MAX_CTO={2:D},MAX_DTO={3:D},Protocol_Ver={4:D},Transport_Ver={5:D}", response[1],
                    deviceInfo.address_granuality,
                    deviceInfo.MAX_CTO,
                    deviceInfo.MAX_DTO,
                    deviceInfo.XCP_Protocol_version,
                    deviceInfo.XCP_Transport_version);

            }
            catch (LORREVEX_RTCommsException)
            {
                // Only LORREVEX_RTCommsException is caught. Other exceptions, such as a length mismatch
                // that does not derive from it, propagate with the transport still open.
                transport.Close();
                return false;
            }

            return true;
        }
        #endregion

        #region DAQ_Processor_Info
        /// <summary>
        /// Sends the one-byte GET_DAQ_PROCESSOR_INFO and decodes the 8-byte reply into TDaq_info; a
        /// reply of any other length, or one without PID_RES, throws instead of returning partial
        /// data.
        /// </summary>
        public TDaq_info GetDAQProcessorInfo()
        {
            byte[] response;
            byte[] message = new byte[] { (byte)ProtocolCommands.GET_DAQ_PROCESSOR_INFO };

            TDaq_info daq_info = new TDaq_info();

            // Response fields
            // RESPONSE_PID: == PID_RES
            // DAQ_PROPERTIES: Bit0 (DAQ_CONFIG_TYPE), Bit1 (PRESCALER_SUPPORTED), Bit2 (RESUME_SUPPORTED), Bit3 (BIT_STIM_SUPPORTED), Bit4 (TIMESTAMP_SUPPORTED), Bit5 (PID_OFF_SUPPORTED)
            //                Bit6 (OVERLOAD_INDICATION: 1 => PID, 0 => EVENT), Bit7 (OVERLOAD_INDICATION: 0 => NONE, 1 => EVENT)
            // MAX_DAQ
            // MAX_EVENT_CHANNEL
            // MIN_DAQ
            // DAQ_KEY_BYTE

            // Send data
            response = StandardSendAndReceive("Send Get_DAQ_Processor_Info()", message, 8);
            // The property byte is widened to short only for masking; each of its eight bits maps
            // to one flag below.
            short DAQ_properties = response[1];
            daq_info.daq_config_type = ((DAQ_properties & 0x01) != 0);
            daq_info.prescaler_supported = ((DAQ_properties & 0x02) != 0);
            daq_info.resume_supported = ((DAQ_properties & 0x04) != 0);
            daq_info.bit_stim_supported = ((DAQ_properties & 0x08) != 0);
            daq_info.timestamp_supported = ((DAQ_properties & 0x10) != 0);
            daq_info.pid_off_supported = ((DAQ_properties & 0x20) != 0);
            daq_info.overload_in_msb_of_pid = ((DAQ_properties & 0x40) != 0);
            daq_info.overload_by_event_packet = ((DAQ_properties & 0x80) != 0);
            // MAX_DAQ and MAX_EVENT_CHANNEL are two-byte fields decoded with the configured
            // endianness; MIN_DAQ and DAQ_KEY_BYTE are single bytes.
            daq_info.max_daq = BytesToWord(response[2], response[3]);
            daq_info.max_event_channel = BytesToWord(response[4], response[5]);
            daq_info.min_daq = response[6];
            daq_info.daq_key_byte = response[7];
            logger.Debug("Recv Ok() " + BitConverter.ToString(response));
            logger.Debug("prop=0x{0:X},max_daq={1:D},max_ev={2:D},min_daq={3:D},daq_key_byte={4:D}", DAQ_properties, daq_info.max_daq, daq_info.max_event_channel, daq_info.min_daq, daq_info.daq_key_byte);

            return daq_info;
        }
        #endregion

        #region Read/Write

        /// <summary>
        /// Single-item read done by one SHORT_UPLOAD; the lock keeps it apart from concurrent Read
        /// and Write calls.
        /// </summary>
        public byte[] Read(int address, byte addressExtension, int lengthBytes)
        {
            lock (readWriteLock)
            {
                return ShortUpload(address, addressExtension, lengthBytes);
            }
        }

        /// <summary>
        /// Reads several items in one combined request; the three arrays are matched by index, and
        /// the result holds one array per requested length.
        /// </summary>
        public byte[][] Read(int[] address_array, byte[] address_extension_array, int[] length_bytes_array)
        {
            lock (readWriteLock)
            {
                return ShortUpload(address_array, address_extension_array, length_bytes_array);
            }
        }

        /// <summary>
        /// Chooses between one SHORT_DOWNLOAD and SET_MTA followed by DOWNLOAD. The pair must run
        /// in that order, because DOWNLOAD writes at the address SET_MTA set, and both stay inside
        /// the lock. Example with short download enabled: 10 bytes take the first branch, 14 bytes
        /// the second.
        /// </summary>
        public void Write(byte[] data, int address, byte addressExtension)
        {
            lock (readWriteLock)
            {
                if (supportsShortDownload && (data.Length < XcpProtocol.MaxCto - 2))
                {
                    ShortDownload(data, address, addressExtension, data.Length);
                }
                else
                {
                    SetMTA(address, addressExtension);
                    Download(data);
                }
            }
        }
        /// <summary>
        /// Multi-item form: the arrays are matched by index, and in the second branch all SET_MTA
        /// frames go out in one request, then all DOWNLOAD frames in another.
        /// </summary>
        public void Write(byte[][] data, int[] address_array, byte[] address_extension_array)
        {
            lock (readWriteLock)
            {
                if (supportsShortDownload && (data.Length < XcpProtocol.MaxCto - 2))
                {
                    ShortDownload(data, address_array, address_extension_array);
                }
                else
                {
                    SetMTA(address_array, address_extension_array);
                    Download(data);
                }
            }
        }
        #endregion


        /// <summary>
        /// Sends DISCONNECT, then closes the transport even when the slave gives no answer or a
        /// comms error, since those exceptions are swallowed; the reply content is not checked.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                byte[] message = new byte[] { (byte)ProtocolCommands.DISCONNECT, 0x00 };
                logger.Debug("DISCONNECT");
                transport.SendAndReceive(message);
            }
            catch (LORREVEX_RTCommsException) { }
            transport.Close();
        }

        #region DAQ
        /// <summary>
        /// The FREE_DAQ reply only has to be non-empty and start with PID_RES.
        /// </summary>
        public void FreeDaq()
        {
            byte[] message = new byte[1];

            message[0] = (byte)ProtocolCommands.FREE_DAQ;

            StandardSendAndReceive("FREE_DAQ", message);
        }

        /// <summary>
        /// Request layout is the command, a reserved zero, then DAQ_COUNT as two bytes, low byte
        /// first. Example: daqCount 0x0102 puts 02 01 at positions 2 and 3.
        /// </summary>
        public void AllocateDAQ(short daqCount)
        {
            byte[] message = new byte[4];

            message[0] = (byte)ProtocolCommands.ALLOC_DAQ;
            message[1] = 0x00;
            // WordToBytes returns four bytes, of which only the first two are copied.
            Array.Copy(WordToBytes(daqCount), 0, message, 2, 2);

            StandardSendAndReceive(String.Format("ALLOC_DAQ (DAQ_COUNT={0:0})", daqCount), message);
        }

        /// <summary>
        /// The DAQ list number fills bytes 2-3; odtCount is cast to byte, so values above 255 wrap,
        /// for example 300 becomes 44.
        /// </summary>
        public void AllocateODT(short daqListNumber, short odtCount)
        {
            byte[] message = new byte[5];

            message[0] = (byte)ProtocolCommands.ALLOC_ODT;
            message[1] = 0x00;
            Array.Copy(WordToBytes(daqListNumber), 0, message, 2, 2);
            message[4] = (byte)odtCount;

            StandardSendAndReceive(String.Format("Send ALLOC_ODT /n DAQ_LIST_NUMBER={0:0}, ODT_COUNT={1:0}", daqListNumber, odtCount), message);
        }

        /// <summary>
        /// Same layout as AllocateODT, with the ODT number and entry count each truncated to one
        /// byte at positions 4 and 5.
        /// </summary>
        public void Allocate_ODT_Entry(short daqListNumber, short odtNumber, short odtEntriesCount)
        {
            byte[] message = new byte[6];

            message[0] = (byte)ProtocolCommands.ALLOC_ODT_ENTRY;
            message[1] = 0x00;
            Array.Copy(WordToBytes(daqListNumber), 0, message, 2, 2);
            message[4] = (byte)odtNumber;
            message[5] = (byte)odtEntriesCount;

            StandardSendAndReceive(String.Format("ALLOC_ODT (DAQ_LIST_NUMBER={0:0}, ODT_NUMBER={1:0}, ODT_ENTRIES_COUNT={2:0})", daqListNumber, odtNumber, odtEntriesCount), message);
        }

        /// <summary>
        /// Points the slave's DAQ pointer at an ODT entry; Write_DAQ then writes the entry it
        /// points to.
        /// </summary>
        public void Set_Daq_Pointer(short daqListNumber, short odtNumber, short odtEntryNumber)
        {
            byte[] message = new byte[6];

            message[0] = (byte)ProtocolCommands.SET_DAQ_PTR;
            message[1] = 0x00;
            Array.Copy(WordToBytes(daqListNumber), 0, message, 2, 2);
            message[4] = (byte)odtNumber;
            message[5] = (byte)odtEntryNumber;

            StandardSendAndReceive(String.Format("SET_DAQ_PTR (DAQ_LIST_NUMBER={0:0}, ODT_NUMBER={1:0}, ODT_ENTRY_NUMBER={2:0})", daqListNumber, odtNumber, odtEntryNumber), message);
        }

        /// <summary>
        /// Fixed 8-byte frame: command, bit offset, element size, address extension, then the
        /// 32-bit address low byte first. Example: 0x12345678 is sent as 78 56 34 12.
        /// </summary>
        public void Write_DAQ(byte bitOffset, byte elementSize, int address, byte addressExtension)
        {
            byte[] message = new byte[8];

            message[0] = (byte)ProtocolCommands.WRITE_DAQ;
            message[1] = bitOffset;
            message[2] = elementSize;
            message[3] = addressExtension;
            Array.Copy(DWordToBytes(address), 0, message, 4, 4);

            StandardSendAndReceive(String.Format("WRITE_DAQ (BIT_OFS={0:0}, SIZE={1:0}, ADDR_EXT={2:X}, ADDR={3:X})", bitOffset, elementSize, addressExtension, address), message);
        }
        /// <summary>
        /// Bit values of the DAQ list mode byte. Set_DAQ_List_Mode uses them to build the byte and
        /// Get_DAQ_List_Mode uses them to decode it.
        /// </summary>
        [Flags]
        public enum DAQ_List_Mode { Selected = 0x01, Direction_STIM = 0x02, Timestamp = 0x10, PID_Off = 0x20, Running = 0x40, Resume = 0x80 };

        /// <summary>
        /// Only PID_Off, Timestamp and Direction_STIM come from the arguments; the Selected,
        /// Running and Resume bits stay 0 in the request. Example: pidOff and timestamp true give
        /// mode 0x30.
        /// </summary>
        public void Set_DAQ_List_Mode(short daqListNumber, bool pidOff, bool timestamp, bool direction, short eventChannelNumber, byte prescaler, byte priority)
        {
            byte[] message = new byte[8];
            message[0] = (byte)ProtocolCommands.SET_DAQ_LIST_MODE;
            message[1] = 0x00;
            if (pidOff) message[1] |= (byte)DAQ_List_Mode.PID_Off;
            if (timestamp) message[1] |= (byte)DAQ_List_Mode.Timestamp;
            if (direction) message[1] |= (byte)DAQ_List_Mode.Direction_STIM;

            Array.Copy(WordToBytes(daqListNumber), 0, message, 2, 2);
            Array.Copy(WordToBytes(eventChannelNumber), 0, message, 4, 2);
            message[6] = prescaler;
            message[7] = priority;

            StandardSendAndReceive(String.Format("GET_DAQ_LIST_MODE (MODE={0:0}, DAQ_LIST_NO={1:0}, EV_CH_NO={2:0}, PRESCALER={3:0}, PRIORITY={4:0})", message[1], daqListNumber, eventChannelNumber, prescaler, priority), message);
        }

        /// <summary>
        /// Reads the mode flags, event channel, prescaler and priority of one list; the event
        /// channel is decoded from bytes 4-5 with the configured endianness.
        /// </summary>
        public void Get_DAQ_List_Mode(short daqListNumber, out bool pidOff, out bool timestamp, out bool direction, out ushort eventChannelNumber, out byte prescaler, out byte priority, out bool running, out bool resume, out bool selected)
        {
            byte[] response;
            byte[] message = new byte[4];
            message[0] = (byte)ProtocolCommands.GET_DAQ_LIST_MODE;
            message[1] = 0x00;
            Array.Copy(WordToBytes(daqListNumber), 0, message, 2, 2);

            response = StandardSendAndReceive(String.Format("GET_DAQ_LIST_MODE (DAQ_LIST_NO={0:0})", daqListNumber), message);
            pidOff = ((response[1] & (byte)DAQ_List_Mode.PID_Off) != 0);
            timestamp = ((response[1] & (byte)DAQ_List_Mode.Timestamp) != 0);
            direction = ((response[1] & (byte)DAQ_List_Mode.Direction_STIM) != 0);
            resume = ((response[1] & (byte)DAQ_List_Mode.Resume) != 0);
            running = ((response[1] & (byte)DAQ_List_Mode.Running) != 0);
            selected = ((response[1] & (byte)DAQ_List_Mode.Selected) != 0);
            eventChannelNumber = BytesToWord(response[4], response[5]);
            prescaler = response[6];
            priority = response[7];
            logger.Debug("MODE={0:0}, DAQ_LIST_NO={1:0}, EV_CH_NO={2:0}, PRESCALER={3:0}, PRIORITY={4:0}", response[1], daqListNumber, eventChannelNumber, prescaler, priority);
        }

        /// <summary>
        /// The START_STOP_DAQ_LIST reply must be exactly two bytes; byte 1 is returned as the first
        /// PID the list uses.
        /// </summary>
        public byte Start_Stop_DAQ_List(DAQ_Start_Stop_Mode mode, short daqListNumber)
        {
            byte[] response;
            byte[] message = new byte[4];
            message[0] = (byte)ProtocolCommands.START_STOP_DAQ_LIST;
            message[1] = (byte)mode;
            Array.Copy(WordToBytes(daqListNumber), 0, message, 2, 2);

            response = StandardSendAndReceive(String.Format("START_STOP_DAQ_LIST (MODE={0:0}, DAQ_LIST_NO={1:0}", (byte)mode, daqListNumber), message);
            if (response.Length != 2)
            {
                throw new LORREVEX_RTCommsMessageLengthException(String.Format("Invalid response length to Start_Stop_DAQ_List"));
            }

            byte firstPID = response[1];
            logger.Debug(String.Format("FIRST_PID={0:0}", firstPID));
            return firstPID;
        }

        /// <summary>
        /// Sends the two-byte START_STOP_SYNCH with the mode value as byte 1; nothing from the
        /// reply is used.
        /// </summary>
        public void Start_Stop_Sync(DAQ_Start_Stop_Sync mode)
        {
            byte[] message = new byte[2];
            message[0] = (byte)ProtocolCommands.START_STOP_SYNCH;
            message[1] = (byte)mode;

            StandardSendAndReceive(String.Format("START_STOP_SYNCH (MODE={0:0})", (byte)mode), message);
        }

        /// <summary>
        /// Delegates entirely to the transport, which decides the return value.
        /// </summary>
        public bool Synchronise()
        {
            return (this.transport.Synchronise());            
        }
        #endregion

        #region Protected

        /// <summary>
        /// Builds an 8-byte SHORT_UPLOAD and strips the granularity-sized header from the reply.
        /// Example at granularity 2 with 5 bytes: size (5 + 1) &gt;&gt; 1 = 3 elements, expected
        /// reply 3 * 2 + 2 = 8 bytes, and bytes 2-6 are returned.
        /// </summary>
        protected byte[] ShortUpload(int address, byte addrExt, int lengthBytes)
        {
            byte[] response;
            byte message_size;
            byte[] message = new byte[8];

            // At granularity 2 the byte count becomes an element count rounded up; lengths 0 and 1
            // map to 0 and 1 elements.
            if (addressGranuality == 2)
            {
                if (lengthBytes == 1)
                    message_size = 0x01;
                else if (lengthBytes == 0)
                    message_size = 0x00;
                else
                    message_size = (byte)((lengthBytes + 1) >> 1);
            }
            else
            {
                // Convert.ToByte throws OverflowException above 255. Example at granularity 1 with
                // 4 bytes: size 4, expected reply 5 bytes.
                message_size = Convert.ToByte(lengthBytes);
            }

            message[0] = (byte)ProtocolCommands.SHORT_UPLOAD;
            message[1] = message_size;
            message[2] = 0x00;
            message[3] = addrExt;
            Array.Copy(DWordToBytes(address), 0, message, 4, 4);

            short responseLength = (short)(message_size * addressGranuality + addressGranuality);
            response = StandardSendAndReceive(String.Format("SHORT_UPLOAD (len=0x{0:X},add=0x{1:X},addX=0x{2:X})", message_size, address, addrExt), message, responseLength);

            // Only lengthBytes bytes are kept, so at granularity 2 the padding byte of an odd
            // length is dropped.
            byte[] returnless_response = new byte[lengthBytes];
            Array.Copy(response, addressGranuality, returnless_response, 0, returnless_response.Length);

            return returnless_response;
        }

        /// <summary>
        /// Puts one 8-byte SHORT_UPLOAD frame per item into a single request and splits the one
        /// reply back into per-item arrays. Element counts are computed twice: first to check the
        /// size limit before anything is built, then to fill the frames.
        /// </summary>
        protected byte[][] ShortUpload(int[] addressArray, byte[] addrExtArray, int[] length_bytes_array)
        {
            byte[] response;
            byte[][] messages = new byte[addressArray.Length][];
            short responseLength = addressGranuality;
            byte message_size;
            byte[][] responseArray = new byte[length_bytes_array.Length][];

            int total_message_size = 0;

            for (int i = 0; i < addressArray.Length; i++)
            {
                if (addressGranuality == 2)
                {
                    if (length_bytes_array[i] == 1)
                        message_size = 0x01;
                    else if (length_bytes_array[i] == 0)
                        message_size = 0x00;
                    else
                        message_size = (byte)((length_bytes_array[i] + 1) >> 1);
                }
                else
                {
                    message_size = Convert.ToByte(length_bytes_array[i]);
                }
                // The summed element counts feed the limit check below. Example with lengths {4,
                // 3} at granularity 1: the sum is 7 and the checked request size is (7 + 1) * 2 =
                // 16.
                total_message_size += message_size;
            }

            // The number of bytes in a total command request
            total_message_size = (total_message_size + 1) * 2;

            // Check that the number of request bytes is less that Multiframe XCP max bytes
            if (total_message_size >
                realtimeLink.Device.MultiFrameXCPMaxBytesNumber)
                throw new LORREVEX_RTCommsShortUploadMaxLengthExceededException(
                    realtimeLink.Device,
                    String.Format(
                        "SHORT_UPLOAD Error (max bytes exceeded, expected: {0}, actual: {1}",
                        realtimeLink.Device.MultiFrameXCPMaxBytesNumber,
                        total_message_size));

            // Every frame is 8 bytes, which lets the flattening below use messages[0].Length as
            // the stride.
            for (int i = 0; i < messages.Length; i++)
                messages[i] = new byte[8];

            for (int i = 0; i < addressArray.Length; i++)
            {
                if (addressGranuality == 2)
                {
                    if (length_bytes_array[i] == 1)
                        message_size = 0x01;
                    else if (length_bytes_array[i] == 0)
                        message_size = 0x00;
                    else
                        message_size = (byte)((length_bytes_array[i] + 1) >> 1);
                }
                else
                {
                    message_size = Convert.ToByte(length_bytes_array[i]);
                }

                messages[i][0] = (byte)ProtocolCommands.SHORT_UPLOAD;
                messages[i][1] = message_size;
                messages[i][2] = 0x00;
                messages[i][3] = addrExtArray[i];
                Array.Copy(DWordToBytes(addressArray[i]), 0, messages[i], 4, 4);

                // The expected reply is one granularity-sized header plus each item's elements.
                // Example at granularity 1 with lengths {4, 3}: 1 + 4 + 3 = 8 bytes.
                responseLength += (short)(message_size * addressGranuality);
                responseArray[i] = new byte[length_bytes_array[i]];
            }

            // messages[0] exists only when at least one address is given; empty arrays throw
            // IndexOutOfRangeException here.
            byte[] command = new byte[messages.Length * messages[0].Length];
            int pos2 = 0;
            for (int i = 0; i < messages.Length; i++)
                for (int j = 0; j < messages[0].Length; j++)
                    command[pos2++] = messages[i][j];

            // Throws unless the reply is exactly responseLength bytes with PID_RES first.
            response = StandardSendAndReceive("SHORT_UPLOAD (multiple packets)", command, responseLength);

            pos2 = 0;
            for (int i = 0; i < addressArray.Length; i++)
            {
                // Bytes are placed at granularity + j + running offset; at granularity 2 an odd-length
                // item adds one extra position, so with lengths {1, 2} the first value is read at
                // index 2 and the second at index 4.
                for (int j = 0; j < length_bytes_array[i]; j++)
                    responseArray[i][j] = response[addressGranuality + j + pos2];
                // At granularity 1 the offset simply advances by each item's length.
                pos2 += length_bytes_array[i];
                if (addressGranuality == 2 && (length_bytes_array[i] % 2) == 1)
                    pos2++;
            }
            return responseArray;
        }

        /// <summary>
        /// Sets the slave's memory transfer address for the next DOWNLOAD; the reply must be the
        /// single PID_RES byte.
        /// </summary>
        protected void SetMTA(int address, byte addressExtension)
        {
            byte[] message = new byte[8];

            message[0] = (byte)ProtocolCommands.SET_MTA;
            message[1] = 0x00;
            message[2] = 0x00;
            message[3] = addressExtension;
            Array.Copy(DWordToBytes(address), 0, message, 4, 4);

            StandardSendAndReceive(String.Format("SET_MTA (add=0x{0:X},addX=0x{1:X})", address, addressExtension), message, 1);
        }
        /// <summary>
        /// Sends all SET_MTA frames back to back in one request; only the reply's first byte is
        /// checked, not its length.
        /// </summary>
        protected void SetMTA(int[] address_array, byte[] address_extension_array)
        {
            byte[][] messages = new byte[address_array.Length][];

            for (int i = 0; i < messages.Length; i++)
                messages[i] = new byte[8];

            for (int i = 0; i < address_array.Length; i++)
            {
                messages[i][0] = (byte)ProtocolCommands.SET_MTA;
                messages[i][1] = 0x00;
                messages[i][2] = 0x00;
                messages[i][3] = address_extension_array[i];
                Array.Copy(DWordToBytes(address_array[i]), 0, messages[i], 4, 4);
            }
            // As in the multi-item ShortUpload, messages[0] requires at least one address.
            byte[] command = new byte[messages.Length * messages[0].Length];
            int pos2 = 0;
            for (int i = 0; i < messages.Length; i++)
                for (int j = 0; j < messages[0].Length; j++)
                    command[pos2++] = messages[i][j];

            StandardSendAndReceive("SET_MTA (multiple)", command);
        }

        /// <summary>
        /// The frame is 2 + 2 * element count bytes at any granularity, so at granularity 1 zero
        /// bytes follow the data. Example: 3 bytes at granularity 1 give size 3 and an 8-byte
        /// frame, with data at 2-4 and zeros at 5-7. At granularity 2, 3 bytes give size 2 and a
        /// 6-byte frame.
        /// </summary>
        protected void Download(byte[] data)
        {
            byte message_size;

            if (addressGranuality == 2)
            {
                if (data.Length == 1)
                    message_size = 0x01;
                else if (data.Length == 0)
                    message_size = 0x00;
                else
                    message_size = (byte)((data.Length + 1) >> 1);
            }
            else
            {
                message_size = Convert.ToByte(data.Length);
            }
            byte[] message = new byte[2 + (message_size * 2)];

            message[0] = (byte)ProtocolCommands.DOWNLOAD;
            message[1] = message_size;
            Array.Copy(data, 0, message, 2, data.Length);

            StandardSendAndReceive(String.Format("DOWNLOAD (data_len={0:0})", data.Length), message);
        }
        /// <summary>
        /// Concatenates one DOWNLOAD frame per item: command, size, then the data, padded to even
        /// length at granularity 2. totalBytes starts at addressGranuality, so the request ends
        /// with that many zero bytes. Example at granularity 1 with items of 3 and 2 bytes: frames
        /// of 5 and 4 bytes, total 1 + 5 + 4 = 10.
        /// </summary>
        protected void Download(byte[][]data)
        {
            byte[][] messages = new byte[data.Length][];
            byte message_size;
            int totalBytes = addressGranuality;

            for (int i = 0; i < messages.Length; i++)
            {
                messages[i] = new byte[2 + data[i].Length + (addressGranuality == 2 ? data[i].Length % 2 : 0)];
                totalBytes += messages[i].Length;
            }

            for (int i = 0; i < data.Length; i++)
            {
                if (addressGranuality == 2)
                {
                    // Rounded up, so at granularity 2 an odd-length item is padded with one zero
                    // byte to a whole element.
                    message_size = (byte)((data[i].Length + 1) / 2);
                }
                else
                {
                    message_size = Convert.ToByte(data[i].Length);
                }

                messages[i][0] = (byte)ProtocolCommands.DOWNLOAD;
                messages[i][1] = message_size;
                Array.Copy(data[i], 0, messages[i], 2, data[i].Length);
            }

            // The limit is checked after the frames are built but before anything is sent.
            if (totalBytes > realtimeLink.Device.MultiFrameXCPMaxBytesNumber)
            {
                throw new LORREVEX_RTCommsDownloadMaxLengthExceededException(
                    realtimeLink.Device,
                    String.Format(
                        "Download maximum number of bytes exeeded, Expected: {0}, Actual: {1}",
                        realtimeLink.Device.MultiFrameXCPMaxBytesNumber,
                        totalBytes));
            }

            byte[] command = new byte[totalBytes];
            int pos = 0;
            for (int i = 0; i < messages.Length; i++)
                for (int j = 0; j < messages[i].Length; j++)
                    command[pos++] = messages[i][j];
            StandardSendAndReceive("DOWNLOAD (multiple)", command);
        }

        /// <summary>
        /// The frame is the 8-byte header followed by the data. At granularity 2 the size field is
        /// 1 for one or two bytes and 2 for any other length. The expected reply is size *
        /// granularity + granularity bytes, so 3 bytes at granularity 1 expect 4.
        /// </summary>
        protected void ShortDownload(byte[] data, int address, byte addrExt, int lengthBytes)
        {
            byte[] message;
            byte message_size;
            if (addressGranuality == 2)
            {
                if (lengthBytes == 1)
                    message_size = 0x01;
                else if (lengthBytes == 2)
                    message_size = 0x01;
                else
                    message_size = 0x02;
            }
            else
            {
                message_size = Convert.ToByte(lengthBytes);
            }
            message = new byte[8 + data.Length];

            message[0] = (byte)ProtocolCommands.SHORT_DOWNLOAD;
            message[1] = message_size;
            message[2] = 0x00;
            message[3] = addrExt;
            Array.Copy(DWordToBytes(address), 0, message, 4, 4);
            Array.Copy(data, 0, message, 8, data.Length);

            short responseLength = (short)(message_size * addressGranuality + addressGranuality);
            string outputString = String.Format("SHORT_DOWNLOAD (len=0x{0:X},add=0x{1:X},addX=0x{2:X},data_len={3:0})", message_size, address, addrExt, data.Length);
            StandardSendAndReceive(outputString, message, responseLength);
        }

        /// <summary>
        /// Sends every item's SHORT_DOWNLOAD frame in one request; the expected reply starts at one
        /// granularity-sized header and grows by size * granularity per item.
        /// </summary>
        protected void ShortDownload(byte[][] data, int [] addressArray, byte [] addrExtArray)
        {
            byte[][] messages = new byte[addressArray.Length][];
            byte message_size;
            short responseLength = addressGranuality;

            for (int i = 0; i < messages.Length; i++)
                messages[i] = new byte[8 + data[i].Length];

            for (int i = 0; i < addressArray.Length; i++)
            {
                if (addressGranuality == 2)
                {
                    if (data[i].Length == 1)
                        message_size = 0x01;
                    else if (data[i].Length == 2)
                        message_size = 0x01;
                    else
                        message_size = 0x02;
                }
                else
                {
                    message_size = Convert.ToByte(data[i].Length);
                }
                messages[i][0] = (byte)ProtocolCommands.SHORT_DOWNLOAD;
                messages[i][1] = message_size;
                messages[i][2] = 0x00;
                messages[i][3] = addrExtArray[i];
                Array.Copy(DWordToBytes(addressArray[i]), 0, messages[i], 4, 4);
                Array.Copy(data[i], 0, messages[i], 8, data[i].Length);

                responseLength += (short)(message_size * addressGranuality);
            }

            byte[] command = new byte[messages.Length * messages[0].Length];
            int pos = 0;
            for (int i = 0; i < messages.Length; i++)
                for (int j = 0; j < messages[0].Length; j++)
                    command[pos++] = messages[i][j];
            StandardSendAndReceive("SHORT_DOWNLOAD (multiple)", command, responseLength);
        }

        #endregion
        #region Private

        /// <summary>
        /// Adds an exact-length check on top of the basic reply checks; a mismatch is logged and
        /// throws LORREVEX_RTCommsMessageLengthException.
        /// </summary>
        private byte[] StandardSendAndReceive(string debugString, byte[] message, int expectedLength)
        {
            byte[] response = StandardSendAndReceive(debugString, message);
            if (response.Length != expectedLength)
            {
                LORREVEX_Object.logger.Error("Unexpected response length");
                throw new LORREVEX_RTCommsMessageLengthException(realtimeLink.Device, "Unexpected response length");
            }
            return response;
        }

        /// <summary>
        /// Every command passes through here. It logs the command text, sends the frame, and
        /// rejects an empty reply or one whose first byte is not PID_RES. The reply is returned
        /// whole, PID included, which is why callers read fields from index 1.
        /// </summary>
        private byte[] StandardSendAndReceive(string debugString, byte[] message)
        {
            logger.Debug(debugString);
            byte[] response = transport.SendAndReceive(message);

            if (response.Length == 0)
            {
                logger.Error("No response received");
                throw new LORREVEX_RTCommsNoResponseException(realtimeLink.Device, "No response received");
            }
            if (response[0] != (byte)ProtocolPacketTypes.PID_RES)
            {
                logger.Error("Error response received");
                throw new LORREVEX_RTCommsException(realtimeLink.Device, "Error response received");
            }
            return response;
        }

        /// <summary>
        /// Combines two reply bytes into a 16-bit value. With EndiannessMsbFist true the first byte
        /// is the low byte, so 0x34, 0x12 give 0x1234; with it false the same bytes give 0x3412.
        /// </summary>
        private ushort BytesToWord(byte first, byte second)
        {
            ushort word;
            if (endiannessMsbFist)
            {
                word = (ushort)first;
                word += (ushort)(second << 8);
            }
            else
            {
                word = (ushort)second;
                word += (ushort)(first << 8);
            }
            return word;
        }

        /// <summary>
        /// Low byte first in a four-byte array whose last two bytes stay zero; callers copy only
        /// the first two. Example: 0x0102 gives 02 01 00 00.
        /// </summary>
        private byte[] WordToBytes(short data)
        {
            byte[] bytes = new byte[4] { 0x00, 
                                         (byte)((data & 0xFF00) >> 8), 
                                         0x00, 
                                         0x00 };

            bytes[0] = (byte)((data & 0x00FF));

            return bytes;
        }
        #endregion

        /// <summary>
        /// Splits a 32-bit value low byte first; negative values keep their bit pattern, so -1
        /// gives FF FF FF FF.
        /// </summary>
        private byte[] DWordToBytes(int data)
        {
            byte[] bytes = new byte[4]  { 0x00, 
                                          0x00, 
                                          0x00, 
                                          (byte)((data & 0xFF000000) >> 24) };

            bytes[2] = (byte)((data & 0x00FF0000) >> 16);
            bytes[1] = (byte)((data & 0x0000FF00) >> 8);
            bytes[0] = (byte)((data & 0x000000FF));
            return bytes;
        }
        /// <summary>
        /// Forwards transport DAQ packets; with no subscriber the packet is discarded.
        /// </summary>
        private void EventDAQDataReceiveHandler(byte[] packet)
        {
            if (EventDAQDataReceive != null)
                EventDAQDataReceive(packet);
        }
        /// <summary>
        /// Unassigned members count up from the last explicit value: ERR_DAQ_ACTIVE is 0x11,
        /// ERR_DAQ_CONFIG is 0x2A and ERR_VERIFY is 0x32.
        /// </summary>
        public enum XCP_ErrResp_Codes
        {
            ERR_CMD_SYNCH=0x00,
            ERR_CMD_BUSY=0x10,
            ERR_DAQ_ACTIVE,
            ERR_PGM_ACTIVE,
            ERR_CMD_UNKNOWN=0x20,
            ERR_CMD_SYNTAX,
            ERR_OUT_OF_RANGE,
            ERR_WRITE_PROTECTED,
            ERR_ACCESS_DENIED,
            ERR_ACCESS_LOCKED,
            ERR_PAGE_NOT_VALID,
            ERR_MODE_NOT_VALID,
            ERR_SEGMENT_NOT_VALID,
            ERR_SEQUENCE,
            ERR_DAQ_CONFIG,
            ERR_MEMORY_OVERFLOW=0x30,
            ERR_GENERIC,
            ERR_VERIFY            
        };
    }
}

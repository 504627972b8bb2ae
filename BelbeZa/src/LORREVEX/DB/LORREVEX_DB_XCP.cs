/*
 * Defines enums and plain structs describing an XCP device and its data acquisition: address
 * sizes, byte order, packet identification, optimisation modes, optional command codes, start/stop
 * modes and time units. TDevice_info and TDaq_info collect these with size limits and support
 * flags. A default instance holds the zero member of each enum and false in every flag, e.g.
 * byte_order reads MSB_LAST and address_granuality reads None.
 */
namespace LORREVEX.DB
{
    /// <summary>
    /// Values equal the size in bytes, so a cast to int gives the byte width, e.g. DWord gives 4.
    /// </summary>
    public enum Address_Size
    {
        None = 0,
        Byte = 1,
        Word = 2,
        DWord = 4,
        DLong = 8
    };

    public enum Byte_Order
    {
        MSB_LAST,
        MSB_FIRST
    };

    public enum Address_Extension
    {
        Free = 0,
        ODT = 1,
        DAQ = 3
    };

    /// <summary>
    /// ODT_TYPE_16, ODT_TYPE_32 and ODT_TYPE_64 share the value 1, so once stored they cannot be
    /// told apart and each compares equal to the other two.
    /// </summary>
    public enum Optimization_Type
    {
        Default = 0,
        ODT_TYPE_16 = 1,
        ODT_TYPE_32 = 1,
        ODT_TYPE_64 = 1,
        ODT_TYPE_ALIGNMENT = 2,
        MAX_ENTRY_SIZE = 3
    };

    public enum Identification_Field_Type
    {
        Absolute,
        Relative_Byte,
        Relative_Word,
        Relative_Word_Aligned
    };

    public interface IMCD_DBHashKey
    {
        string Hashkey { get; }
    }

    /// <summary>
    /// MAX_CTO and MAX_DTO hold the largest command and data transfer object sizes in bytes, as XCP
    /// names them.
    /// </summary>
    public struct TDevice_info
    {
        public ushort MAX_CTO;
        public ushort MAX_DTO;
        public short XCP_Protocol_version;
        public short XCP_Transport_version;
        public bool support_CalibrationPaging;
        public bool support_DAQ;
        public bool support_STIM;
        public bool support_PGM;
        public Address_Size address_granuality;
        public Byte_Order byte_order;
        public bool slave_block_mode;
        public bool optional_comm_mode_info;
    };

    /// <summary>
    /// Limits such as max_daq, min_daq and max_event_channel are unsigned 16-bit, so their counts
    /// run from 0 to 65535.
    /// </summary>
    public struct TDaq_info
    {
        public Optimization_Type optimization_type;
        public Address_Extension address_extension;
        public Identification_Field_Type identification_field_type;
        public ushort max_odt_entry_size;
        public bool daq_config_type;
        public bool prescaler_supported;
        public bool resume_supported;
        public bool bit_stim_supported;
        public bool timestamp_supported;
        public bool pid_off_supported;
        public bool overload_in_msb_of_pid;
        public bool overload_by_event_packet;
        public ushort max_daq;
        public ushort max_event_channel;
        public ushort min_daq;
        public ushort daq_key_byte;
    };

    /// <summary>
    /// Each value is a one-byte XCP command code, running without gaps from 0xC8 to 0xFB, so a cast
    /// to byte gives the code.
    /// </summary>
    public enum Optional_Commands
    {
        PROGRAM_VERIFY = 0xC8,
        PROGRAM_MAX = 0xC9,
        PROGRAM_NEXT = 0xCA,
        PROGRAM_FORMAT = 0xCB,
        PROGRAM_PREPARE = 0xCC,
        GET_SECTOR_INFO = 0xCD,
        GET_PGM_PROCESSOR_INFO = 0xCE,
        PROGRAM_RESET = 0xCF,
        PROGRAM = 0xD0,
        PROGRAM_CLEAR = 0xD1,
        PROGRAM_START = 0xD2,
        ALLOC_ODT_ENTRY = 0xD3,
        ALLOC_ODT = 0xD4,
        ALLOC_DAQ = 0xD5,
        FREE_DAQ = 0xD6,
        GET_DAQ_EVENT_INFO = 0xD7,
        GET_DAQ_LIST_INFO = 0xD8,
        GET_DAQ_RESOLUTION_INFO = 0xD9,
        GET_DAQ_PROCESSOR_INFO = 0xDA,
        READ_DAQ = 0xDB,
        GET_DAQ_CLOCK = 0xDC,
        START_STOP_SYNCH = 0xDD,
        START_STOP_DAQ_LIST = 0xDE,
        GET_DAQ_LIST_MODE = 0xDF,
        SET_DAQ_LIST_MODE = 0xE0,
        WRITE_DAQ = 0xE1,
        SET_DAQ_PTR = 0xE2,
        CLEAR_DAQ_LIST = 0xE3,
        COPY_CAL_PAGE = 0xE4,
        GET_SEGMENT_MODE = 0xE5,
        SET_SEGMENT_MODE = 0xE6,
        GET_PAGE_INFO = 0xE7,
        GET_SEGMENT_INFO = 0xE8,
        GET_PAG_PROCESSOR_INFO = 0xE9,
        GET_CAL_PAGE = 0xEA,
        SET_CAL_PAGE = 0xEB,
        MODIFY_BITS = 0xEC,
        SHORT_DOWNLOAD = 0xED,
        DOWNLOAD_MAX = 0xEE,
        DOWNLOAD_NEXT = 0xEF,
        DOWNLOAD = 0xF0,
        USER_CMD = 0xF1,
        TRANSPORT_LAYER_CMD = 0xF2,
        BUILD_CHECKSUM = 0xF3,
        SHORT_UPLOAD = 0xF4,
        UPLOAD = 0xF5,
        SET_MTA = 0xF6,
        UNLOCK = 0xF7,
        GET_SEED = 0xF8,
        SET_REQUEST = 0xF9,
        GET_ID = 0xFA,
        GET_COMM_MODE_INFO = 0xFB
    };

    /// <summary>
    /// Daq_stim equals Daq | Stim (1 | 2 = 3), so a value can be tested for either direction with a
    /// bitwise AND.
    /// </summary>
    public enum DAQ_direction
    {
        Daq = 1,
        Stim = 2,
        Daq_stim = 3
    };

    public enum DAQ_Start_Stop_Mode
    {
        Stop = 0,
        Start = 1,
        Select = 2
    };

    public enum DAQ_Start_Stop_Sync
    {
        Stop_All = 0,
        Start_Selected = 1,
        Stop_Selected = 2
    };

    /// <summary>
    /// Each step multiplies by ten: value n stands for 10^n nanoseconds, e.g. Unit_1MS = 6 gives
    /// 1,000,000 ns.
    /// </summary>
    public enum Unit_Time
    {
        Unit_1NS = 0,
        Unit_10NS = 1,
        Unit_100NS = 2,
        Unit_1US = 3,
        Unit_10US = 4,
        Unit_100US = 5,
        Unit_1MS = 6,
        Unit_10MS = 7,
        Unit_100MS = 8,
        Unit_1S = 9
    };

    public enum Overload_Indication
    {
        None,
        PID,
        Event,
    }
}

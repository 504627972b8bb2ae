/*
 * Declares two plain value structs that only hold device and data-acquisition settings as public
 * fields, with no methods or checks. Being structs, they are copied on assignment or when passed
 * by value, so a change made to a copy leaves the original unchanged.
 */
namespace LORREVEX.DB
{
    /// <summary>
    /// Every field starts at zero or false until code assigns it, and the enum fields default to
    /// the value zero.
    /// </summary>
    public struct tDaq_info
    {
        public Optimization_Type optimization_type;
        public Address_Extension address_extension;
        public Identification_Field_Type identification_field_type;

        public ushort max_odt_entry_size;
        public bool daq_config_type;       // 1 = dynamic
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

    }
    public struct tDevice_info
    {
        public ushort MAX_CTO;
        public ushort MAX_DTO;
        public short XCP_Protocol_version;
        public short XCP_Transport_version;
        public bool support_CalibrationPaging;
        public bool support_DAQ;            // Data acquisition
        public bool support_STIM;           // Stimulation
        public bool support_PGM;            // Flash programming
        public Address_Size address_granuality;
        public Byte_Order byte_order;

        public bool slave_block_mode;
        public bool optional_comm_mode_info;
    }
}

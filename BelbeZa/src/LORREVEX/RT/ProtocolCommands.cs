using LORREVEX.DB;

namespace LORREVEX.RT
{
    /// <summary>
    /// XCP command codes sent by XcpProtocol: the standard commands, and the optional ones with
    /// the codes listed in Optional_Commands.
    /// </summary>
    public enum ProtocolCommands : byte
    {
        CONNECT = 0xFF,
        DISCONNECT = 0xFE,
        SYNCH = 0xFC,
        SET_MTA = (byte)Optional_Commands.SET_MTA,
        SHORT_UPLOAD = (byte)Optional_Commands.SHORT_UPLOAD,
        DOWNLOAD = (byte)Optional_Commands.DOWNLOAD,
        SHORT_DOWNLOAD = (byte)Optional_Commands.SHORT_DOWNLOAD,
        FREE_DAQ = (byte)Optional_Commands.FREE_DAQ,
        ALLOC_DAQ = (byte)Optional_Commands.ALLOC_DAQ,
        ALLOC_ODT = (byte)Optional_Commands.ALLOC_ODT,
        ALLOC_ODT_ENTRY = (byte)Optional_Commands.ALLOC_ODT_ENTRY,
        SET_DAQ_PTR = (byte)Optional_Commands.SET_DAQ_PTR,
        WRITE_DAQ = (byte)Optional_Commands.WRITE_DAQ,
        SET_DAQ_LIST_MODE = (byte)Optional_Commands.SET_DAQ_LIST_MODE,
        GET_DAQ_LIST_MODE = (byte)Optional_Commands.GET_DAQ_LIST_MODE,
        START_STOP_DAQ_LIST = (byte)Optional_Commands.START_STOP_DAQ_LIST,
        START_STOP_SYNCH = (byte)Optional_Commands.START_STOP_SYNCH,
        GET_DAQ_PROCESSOR_INFO = (byte)Optional_Commands.GET_DAQ_PROCESSOR_INFO
    }

    /// <summary>
    /// First byte (PID) of a packet from the device. Values below PID_SERV are DAQ packets and
    /// carry the ODT's PID.
    /// </summary>
    public enum ProtocolPacketTypes : byte
    {
        PID_RES = 0xFF,
        PID_ERR = 0xFE,
        PID_EV = 0xFD,
        PID_SERV = 0xFC
    }
}

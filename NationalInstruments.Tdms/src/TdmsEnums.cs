namespace NationalInstruments.Tdms
{
    /// <summary>How a TDMS file is opened.</summary>
    public enum TdmsFileAccess
    {
        Read,
        ReadWrite
    }

    /// <summary>The TDMS file format version.</summary>
    public enum TdmsFileFormat
    {
        Version10 = 1,
        Version20 = 2
    }

    /// <summary>Byte order of a new file; 0 means the default, little-endian.</summary>
    public enum TdmsByteOrder
    {
        LittleEndian = 1,
        BigEndian = 2
    }

    /// <summary>Data type of channel values, with the TDMS format's type codes.</summary>
    public enum TdmsDataType
    {
        Int8 = 1,
        Int16 = 2,
        Int32 = 3,
        Int64 = 4,
        UInt8 = 5,
        UInt16 = 6,
        UInt32 = 7,
        UInt64 = 8,
        Float = 9,
        Double = 10,
        String = 0x20,
        Boolean = 0x21,
        DateTime = 0x44
    }

    /// <summary>Data type of property values, with the TDMS format's type codes.</summary>
    public enum TdmsPropertyDataType
    {
        Int8 = 1,
        Int16 = 2,
        Int32 = 3,
        Int64 = 4,
        UInt8 = 5,
        UInt16 = 6,
        UInt32 = 7,
        UInt64 = 8,
        Float = 9,
        Double = 10,
        String = 0x20,
        Boolean = 0x21,
        DateTime = 0x44
    }

    /// <summary>How values for several channels are ordered in one append.</summary>
    public enum TdmsDataLayout
    {
        NonInterleaved,
        Interleaved
    }

    /// <summary>Whether an append saves the file.</summary>
    public enum TdmsSaveFile
    {
        UseGlobalAutoSaveValue,
        SaveFile,
        DoNotSaveFile
    }

    /// <summary>Where the time stamps of waveforms in a channel group are kept.</summary>
    public enum TdmsWaveformLayout
    {
        NoTimeChannel,
        SingleTimeChannel,
        PairedTimeAndSampleChannels
    }

    /// <summary>Whether waveform time stamps are absolute or relative.</summary>
    public enum TdmsWaveformTimingType
    {
        Absolute,
        Relative
    }
}

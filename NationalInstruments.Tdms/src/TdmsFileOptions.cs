namespace NationalInstruments.Tdms
{
    /// <summary>
    /// Format and access for creating or opening a TDMS file. The default is a version 2.0 file
    /// opened for reading and writing, in the default byte order, with buffering on.
    /// </summary>
    public sealed class TdmsFileOptions
    {
        public TdmsFileOptions() : this(TdmsFileFormat.Version20, TdmsFileAccess.ReadWrite)
        {
        }

        public TdmsFileOptions(TdmsFileFormat fileFormat, TdmsFileAccess access)
        {
            FileFormat = fileFormat;
            Access = access;
        }

        public TdmsFileFormat FileFormat { get; set; }

        public TdmsByteOrder ByteOrder { get; set; }

        public bool BufferingDisabled { get; set; }

        public TdmsFileAccess Access { get; set; }
    }
}

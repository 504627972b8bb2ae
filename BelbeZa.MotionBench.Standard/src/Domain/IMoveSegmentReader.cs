namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Reads and writes a move table, on the drive or in a file.
    /// </summary>
    public interface IMoveSegmentReader
    {
        MoveSegment Read(int index);

        void Write(int index, MoveSegment moveSegment);

        int GetMoveSegmentCount();

        int ReadFirstMoveSegmentIndex();

        void WriteFirstMoveSegmentIndex(int index);

        int ReadDcmControlWord();

        void WriteDcmControlWord(int positionType);

        string GetUnitString(MoveSegmentTypes columnType);

        void SetUnitString(MoveSegmentTypes columnType, string unitString);
    }
}

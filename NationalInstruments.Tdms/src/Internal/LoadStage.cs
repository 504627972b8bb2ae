namespace NationalInstruments.Tdms.Internal
{
    /// <summary>
    /// Tells which kind of object a property or property cache belongs to: Unset a file, Pending a
    /// channel group, Ready a channel.
    /// </summary>
    internal enum LoadStage
    {
        Unset,
        Pending,
        Ready
    }
}

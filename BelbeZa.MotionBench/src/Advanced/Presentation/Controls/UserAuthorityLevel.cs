namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    /// <summary>
    /// Authority levels of the user (Settings.Authority). Debug is bit 15, the bit that also
    /// enables the drive profile (SoE) units of the characteristics (AuthorityFlags.SERCOSEnabled).
    /// </summary>
    public enum UserAuthorityLevel
    {
        Debug = 0x8000,
    }

    /// <summary>
    /// The maintenance authority under which the parameter explorer lists the flat runtime
    /// characteristics with their profile ids; the same value as UserAuthorityLevel.Debug.
    /// </summary>
    public static class MaintenanceAuthority
    {
        public const int Record = (int)UserAuthorityLevel.Debug;
    }
}

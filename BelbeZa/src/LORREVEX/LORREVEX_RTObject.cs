namespace LORREVEX
{
    /// <summary>base for all AML-backed objects</summary>
    public class LORREVEX_RTObject : LORREVEX_Object
    {
    }
}

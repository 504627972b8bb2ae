using Slf;

namespace LORREVEX
{
    /// <summary>base for all AML-backed objects</summary>
    public class LORREVEX_Object
    {
        /// <summary>static logger for AML objects</summary>
        public static ILogger logger = LoggerService.GetLogger();
    }
}

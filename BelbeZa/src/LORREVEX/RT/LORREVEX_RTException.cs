using System;

namespace LORREVEX.RT
{
    /// <summary>
    /// Error of the runtime layer. Like LORREVEX_DBException, creating one writes its message to
    /// the error log.
    /// </summary>
    public class LORREVEX_RTException : ApplicationException
    {
        public LORREVEX_RTException(string message) : base(message)
        {
            Slf.LoggerService.GetLogger().Error(Message);
        }

        public LORREVEX_RTException(LORREVEX_RTDevice rtDevice, string message) : this(message)
        {
            RtDevice = rtDevice;
        }

        /// <summary>The device that raised the error, if known.</summary>
        public LORREVEX_RTDevice RtDevice { get; private set; }
    }

    /// <summary>A failed exchange with the device.</summary>
    public class LORREVEX_RTCommsException : LORREVEX_RTException
    {
        public LORREVEX_RTCommsException(string message) : base(message) { }
        public LORREVEX_RTCommsException(LORREVEX_RTDevice rtDevice, string message) : base(rtDevice, message) { }
    }

    /// <summary>The device did not answer within the transport's timeout.</summary>
    public class LORREVEX_RTCommsNoResponseException : LORREVEX_RTCommsException
    {
        public LORREVEX_RTCommsNoResponseException(LORREVEX_RTDevice rtDevice, string message) : base(rtDevice, message) { }
    }

    /// <summary>The device answered with a reply of an unexpected length.</summary>
    public class LORREVEX_RTCommsMessageLengthException : LORREVEX_RTCommsException
    {
        public LORREVEX_RTCommsMessageLengthException(string message) : base(message) { }
        public LORREVEX_RTCommsMessageLengthException(LORREVEX_RTDevice rtDevice, string message) : base(rtDevice, message) { }
    }

    /// <summary>The device answered a command with an error packet.</summary>
    public class LORREVEX_RTCommsRequestIgnoredException : LORREVEX_RTCommsException
    {
        public LORREVEX_RTCommsRequestIgnoredException(LORREVEX_RTDevice rtDevice, string message) : base(rtDevice, message) { }
    }

    /// <summary>A multi-frame SHORT_UPLOAD would exceed the device's frame limit.</summary>
    public class LORREVEX_RTCommsShortUploadMaxLengthExceededException : LORREVEX_RTCommsException
    {
        public LORREVEX_RTCommsShortUploadMaxLengthExceededException(LORREVEX_RTDevice rtDevice, string message) : base(rtDevice, message) { }
    }

    /// <summary>A multi-frame DOWNLOAD would exceed the device's frame limit.</summary>
    public class LORREVEX_RTCommsDownloadMaxLengthExceededException : LORREVEX_RTCommsException
    {
        public LORREVEX_RTCommsDownloadMaxLengthExceededException(LORREVEX_RTDevice rtDevice, string message) : base(rtDevice, message) { }
    }
}

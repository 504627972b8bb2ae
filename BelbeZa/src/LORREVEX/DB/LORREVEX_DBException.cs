/*
 * An application exception that writes its message to the logger at error level as soon as it is
 * constructed, whether or not it is thrown. The device overload chains to the message constructor,
 * so the message is logged before the device is stored.
 */
using System;

namespace LORREVEX.DB
{
	public class LORREVEX_DBException : System.ApplicationException
    {
		#region Fields
		//--------------------------------------------------
		// <fields>

		// Parent
        LORREVEX_DBDevice dbDevice;

		// </fields>
		//--------------------------------------------------
		#endregion 

		#region Constructors
		//--------------------------------------------------
		// <constructors>

		public LORREVEX_DBException(string message) : base(message)
        {
            Slf.LoggerService.GetLogger().Error(Message);
		}
		public LORREVEX_DBException(LORREVEX_DBDevice newDbDevice, string message)
            : this (message )
        {
			dbDevice = newDbDevice;
		}

		// </constructors>
		//--------------------------------------------------
		#endregion

	}

}

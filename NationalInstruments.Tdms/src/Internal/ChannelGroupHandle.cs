namespace NationalInstruments.Tdms.Internal
{
	using System;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;

	/// <summary>
	/// Provides a standardized type for interacting with the SafeHandle framework.
	/// </summary>
	internal class ChannelGroupHandle : SafeHandle
	{
		/// <summary>
		/// Prevents an instance of the ChannelGroupHandle class from being constructed with default values.
		/// </summary>
		private ChannelGroupHandle()
			: base(IntPtr.Zero, true)
		{
			// Nothing to do.
		}

		/// <summary>
		/// Initializes a new instance of the ChannelGroupHandle class using the specified pointer to an unmanaged handle.
		/// </summary>
		/// <param name="handle">The unmanaged handle.</param>
		internal ChannelGroupHandle(IntPtr handle)
			: this()
		{
			SetHandle(handle);
		}

		#region SafeHandle Overrides

		/// <summary>
		/// Gets a value that indicates whether the handle is invalid.
		/// </summary>
		public override bool IsInvalid
		{
			// A zero pointer counts as invalid, so the SafeHandle machinery never calls release on
			// it.
			get { return handle == IntPtr.Zero; }
		}

		/// <summary>
		/// Executes the code required to free the handle.
		/// </summary>
		/// <returns>
		/// true if the handle is released successfully; otherwise, in the event of a catastrophic failure, false. In this case, generates a releaseHandleFailed MDA Managed Debugging Assistant.
		/// </returns>
		protected override bool ReleaseHandle()
		{
			// Only clears the managed copy of the pointer. No native function is called, so
			// freeing the group is left to whatever owns it, such as closing the file.
			handle = IntPtr.Zero;
			return true;
		}
		#endregion // SafeHandle Overrides
	}
}

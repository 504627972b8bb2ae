using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.Tdms.Internal
{
    class NativeFileHandle : SafeHandle
    {
        // This constructor takes no arguments. Only the internal constructor
        // using a specfied handle creates instances of this class.       
        private NativeFileHandle() : base(IntPtr.Zero, true)
        {
        }

        // "handle" is just used to initialize the internal SafeHandle handle value. 
        // The default constructor above sets this handle to zero.
        internal NativeFileHandle(IntPtr handle)
            : this()
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Zero counts as invalid, so TDMS_CloseFile is never called with a zero handle.
        /// </summary>
        public override bool IsInvalid
        {
            get { return (handle == IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            // Close the handle when the SafeHandle is destroyed.
            HandleRef objectRef = new HandleRef(this, handle);
            int result = TdmsNative.TDMS_CloseFile(objectRef);
            // Cleared even when the close fails. A negative result only makes ReleaseHandle report
            // failure.
            handle = IntPtr.Zero;
            if (result >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}

using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.Tdms.Internal
{
    class NativeChannelHandle : SafeHandle
    {
        // This constructor takes no arguments. Only the internal constructor
        // using a specfied handle creates instances of this class.    
        private NativeChannelHandle() : base(IntPtr.Zero, true)
        {
        }

        // "handle" is just used to initialize the internal SafeHandle handle value. 
        // The default constructor above sets this handle to zero.
        internal NativeChannelHandle(IntPtr handle)
            : this()
        {
            SetHandle(handle);
        }

        /// <summary>
        /// A zero handle counts as invalid, so the runtime never calls ReleaseHandle for it.
        /// </summary>
        public override bool IsInvalid
        {
            get { return (handle == IntPtr.Zero); }
        }

        /// <summary>
        /// Needs no native cleanup. Clearing the value makes GetHandle return zero afterwards.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            handle = IntPtr.Zero;
            return true;
        }


        public IntPtr GetHandle()
        {
            return handle;
        }
    }
}

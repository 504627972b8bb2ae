using System.Runtime.InteropServices;

namespace BelbeZa.MotionBench.Foundation
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Reads a structure from the start of the buffer, in the structure's marshalled layout.
        /// </summary>
        public static T ToStructure<T>(this byte[] buffer) where T : struct
        {
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}

/*
 * Declares the managed entry points into the native TDMS library. Through them the rest of the
 * assembly creates and opens files, adds channel groups and channels, appends and reads channel
 * data, and gets or sets properties on files, groups and channels. Each extern maps to one
 * exported C function, and most overload sets of one export differ only in the managed element
 * type being marshalled. Handles flow downward: a file handle from TDMS_CreateFileEx or
 * TDMS_OpenFileEx yields group handles, and a group handle yields channel handles. The three
 * Set...Property helpers at the end pick one of two marshalling shapes for RawValue arrays, based
 * on the bitness cached in Is64Bit.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace NationalInstruments.Tdms.Internal
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity applies to every P/Invoke in the class. On runtimes that
    /// enforce code access security, it replaces the per-call stack walk for unmanaged-code
    /// permission with a single check against the immediate caller at link time. Because the class
    /// is internal, only code in this assembly can call these declarations directly.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class TdmsNative
    {
        #region fields

        /// <summary>
        /// Evaluated once, when the type initializes. IntPtr.Size is 8 in a 64-bit process and 4 in
        /// a 32-bit one, and a process cannot change bitness while running, so caching the result
        /// is sound. SetFileProperty, SetChannelGroupProperty and SetChannelProperty read it to
        /// choose between the by-value and the ref RawValue[] declarations.
        /// </summary>
        internal static readonly bool Is64Bit = (IntPtr.Size == 8);

        #endregion fields

        #region constants

        /// <summary>
        /// Every DllImport below names this library, so the runtime loads it on the first call to
        /// any of these methods rather than when the class loads. A missing library surfaces as
        /// DllNotFoundException at that first call. A misspelled or absent export surfaces as
        /// EntryPointNotFoundException, but only when that particular method is first invoked.
        /// </summary>
        private const string dllName = "cvitdms.dll";

        #endregion constants

        #region methods

        #region P/Invokes

        #region file

        /// <summary>
        /// Creates a new file and returns its handle through the out parameter. Every string
        /// argument is converted to a null-terminated ANSI string. With BestFitMapping off and
        /// ThrowOnUnmappableChar on, a character with no equivalent in the current ANSI code page
        /// throws ArgumentException before native code runs, instead of being silently replaced.
        /// ExactSpelling stops the runtime from probing for A- or W-suffixed export names.
        /// iDataBufferSize is a 32-bit unsigned value.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_CreateFileEx(
            [MarshalAs(UnmanagedType.LPStr)] string filePath,
            TdmsFileFormat format, TdmsByteOrder byteorder,
            uint iDataBufferSize,
            [MarshalAs(UnmanagedType.LPStr)] string codepageString,
            [MarshalAs(UnmanagedType.LPStr)] string encoding,
            [MarshalAs(UnmanagedType.LPStr)] string bitString,
            [MarshalAs(UnmanagedType.LPStr)] string locale,
            out NativeFileHandle filehandle);

        /// <summary>
        /// The group handle is produced from the file handle given here, so it exists only after
        /// TDMS_CreateFileEx or TDMS_OpenFileEx has produced that file handle. Name and description
        /// go through the same throw-on-unmappable ANSI conversion as the file path.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_AddChannelGroup(NativeFileHandle filehandle, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string description, out ChannelGroupHandle groupHandle);

        /// <summary>
        /// Channels are created from a group handle, not from the file handle. dataType crosses the
        /// boundary as the enum's underlying integer. Nothing in the marshalling ties the later
        /// AppendDataValues or GetDataValuesEx overload to this type, so the caller must pick the
        /// array element type that matches dataType.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_AddChannel(ChannelGroupHandle groupHandle, TdmsDataType dataType, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string description, [MarshalAs(UnmanagedType.LPStr)] string unit, out NativeChannelHandle channelHandle);

        /// <summary>
        /// Only the handle crosses the boundary and no strings are involved, so the marshaller has
        /// nothing to convert and cannot throw. The int result is the only report of how the save
        /// went.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_SaveFile(NativeFileHandle handle);

        /// <summary>
        /// This overload takes the typed file handle and is one of two declarations bound to the
        /// same export.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_CloseFile(NativeFileHandle handle);

        /// <summary>
        /// The HandleRef form carries a raw pointer together with an owning object. The runtime
        /// keeps that object reachable until the native call returns, so its wrapper cannot be
        /// collected while the close is in progress. No HandleRef variant exists for closing groups
        /// or channels.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_CloseFile(HandleRef handle);

        /// <summary>
        /// openMode is a plain int, not an enum, so the managed side does no range check before
        /// native code sees it. The buffer size is a 32-bit unsigned value, as in
        /// TDMS_CreateFileEx. The new handle arrives through the out parameter.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_OpenFileEx([MarshalAs(UnmanagedType.LPStr)] string filePath, int openMode, uint iDataBufferSize, out NativeFileHandle handle);

        /// <summary>
        /// Takes a path, not a handle, so none of the file, group or channel handles take part. The
        /// path is converted to ANSI under the same rule that throws on an unmappable character.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_DefragmentFile([MarshalAs(UnmanagedType.LPStr)] string filePath);

        /// <summary>
        /// Also path-based. The detected format comes back through out as the underlying integer of
        /// TdmsFileFormat.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetFileFormat([MarshalAs(UnmanagedType.LPStr)] string filePath, out TdmsFileFormat format);

        /// <summary>
        /// Path-based counterpart of TDMS_GetFileFormat. The target format is passed by value as
        /// the enum's underlying integer.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_ConvertFileFormat([MarshalAs(UnmanagedType.LPStr)] string filePath, TdmsFileFormat format);

        #endregion file

        #region channel group

        /// <summary>
        /// Releases a group handle. Unlike TDMS_CloseFile, only the typed handle form exists.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_CloseChannelGroup(ChannelGroupHandle handle);

        #endregion channel group

        #region channel

        /// <summary>
        /// Releases a channel handle, taken by value like the group close.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_CloseChannel(NativeChannelHandle handle);

        /// <summary>
        /// One AppendDataValues overload exists per element type. Each array is In only, so nothing
        /// is copied back after the call; blittable numeric arrays such as this one are pinned and
        /// passed as a pointer to the first element. SizeParamIndex = 2 names numValues, which is a
        /// UIntPtr and so is 32 bits wide in a 32-bit process and 64 bits in a 64-bit one. Because
        /// native code gets only the pointer and this count, numValues must not exceed
        /// value.Length. append crosses the boundary as a raw int.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2), In] sbyte[] value, UIntPtr numValues, int append);

        /// <summary>
        /// Unsigned 8-bit form. A byte array is pinned just as the sbyte array is, so appending 256
        /// bytes hands native code 256 contiguous bytes with no copy.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 2), In] byte[] value, UIntPtr numValues, int append);

        /// <summary>
        /// 16-bit signed form. Each element occupies 2 bytes, so numValues = 500 covers 1000 bytes
        /// of the pinned array.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeParamIndex = 2), In] short[] value, UIntPtr numValues, int append);

        /// <summary>
        /// 16-bit unsigned form. It has the same layout as the short overload, and the element type
        /// is the only thing that selects it.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 2), In] ushort[] value, UIntPtr numValues, int append);

        /// <summary>
        /// 32-bit signed form, 4 bytes per element. A channel of another declared type would still
        /// accept this call on the managed side.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2), In] int[] value, UIntPtr numValues, int append);

        /// <summary>
        /// 32-bit unsigned form. The array is pinned as is, so values above int.MaxValue reach
        /// native code without any reinterpretation.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2), In] uint[] value, UIntPtr numValues, int append);

        /// <summary>
        /// 64-bit signed form. 1000 longs are 8000 pinned bytes passed by address.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 2), In] long[] value, UIntPtr numValues, int append);

        /// <summary>
        /// 64-bit unsigned form, 8 bytes per element like the long overload.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U8, SizeParamIndex = 2), In] ulong[] value, UIntPtr numValues, int append);

        /// <summary>
        /// Single-precision form. The floats are not widened to double, so the data stays at 4
        /// bytes per element.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 2), In] float[] value, UIntPtr numValues, int append);

        /// <summary>
        /// Double-precision form, 8 bytes per element and pinned like the other numeric arrays.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 2), In] double[] value, UIntPtr numValues, int append);

        /// <summary>
        /// Each string becomes its own null-terminated ANSI buffer, and native code receives an
        /// array of pointers to those buffers; the marshaller frees them after the call. Every
        /// element is converted before the native function runs, so one unmappable character in any
        /// string throws and the native function is never called.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 2), In] string[] value, UIntPtr numValues, int append);

        /// <summary>
        /// Each element is marshalled according to the RawValue type's own layout. Whether the
        /// array is pinned or copied depends on whether that layout is blittable.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValues(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 2), In] RawValue[] value, UIntPtr numValues, int append);

        /// <summary>
        /// Multi-channel form of the append. The handles travel as raw IntPtr values sized by
        /// numHandles (SizeParamIndex = 1), and the data array is sized by numValues
        /// (SizeParamIndex = 3). A raw IntPtr does not keep any handle object alive, so the objects
        /// that own these handles must stay reachable until the call returns. dataLayout is passed
        /// as the enum's underlying integer.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3), In] sbyte[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// Unsigned 8-bit multi-channel form. Only the element type of the data array differs from
        /// the sbyte overload.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 3), In] byte[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// 16-bit signed multi-channel form. numValues counts elements, not bytes.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeParamIndex = 3), In] short[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// 16-bit unsigned multi-channel form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 3), In] ushort[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// 32-bit signed multi-channel form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3), In] int[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// 32-bit unsigned multi-channel form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3), In] uint[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// 64-bit signed multi-channel form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 3), In] long[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// 64-bit unsigned multi-channel form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U8, SizeParamIndex = 3), In] ulong[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// Single-precision multi-channel form, with no widening to double.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 3), In] float[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// Double-precision multi-channel form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 3), In] double[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// String multi-channel form. Like the single-channel string overload, it carries
        /// BestFitMapping = false and ThrowOnUnmappableChar = true, so every string is converted to
        /// ANSI before the call and an unmappable character aborts the whole call.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 3), In] string[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// RawValue multi-channel form. Elements follow the RawValue layout, as in the
        /// single-channel RawValue append.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_AppendDataValuesMultiChannel(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1), In] IntPtr[] handles, UIntPtr numHandles,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 3), In] RawValue[] value, UIntPtr numValues,
            TdmsDataLayout dataLayout, int append);

        /// <summary>
        /// Returns the number of groups through a 32-bit unsigned out value. That count can size
        /// the array passed to TDMS_GetChannelGroups.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetNumChannelGroups(NativeFileHandle filehandle, out uint count);

        /// <summary>
        /// The caller allocates the IntPtr array with numHandles slots, and [Out] copies the
        /// pointers native code wrote back into it. The results are raw IntPtr values rather than
        /// ChannelGroupHandle objects, so no wrapper owns them at this point.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetChannelGroups(NativeFileHandle filehandle, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1)] IntPtr[] groupHandles, UIntPtr numHandles);

        /// <summary>
        /// Per-group channel count, returned as a 32-bit unsigned value.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetNumChannels(ChannelGroupHandle groupHandle, out uint count);

        /// <summary>
        /// Mirrors TDMS_GetChannelGroups one level down: the caller-sized IntPtr array receives raw
        /// channel pointers that no wrapper owns yet.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetChannels(ChannelGroupHandle group, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 1)] IntPtr[] channelHandles, UIntPtr numHandles);

        /// <summary>
        /// The count is a 64-bit ulong even in a 32-bit process. GetDataValuesEx takes its count as
        /// a UIntPtr, so in a 32-bit process a read of more than 4,294,967,295 values has to be
        /// split across several calls; the 64-bit index can address any position.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetNumDataValues(NativeChannelHandle handle, out ulong numDataValues);

        /// <summary>
        /// Reads channel values into a caller-supplied array. index is a 64-bit position and num is
        /// a pointer-sized count (SizeParamIndex = 2). The array is marked [In, Out], and numeric
        /// arrays are blittable, so they are pinned and native writes land directly in them. The
        /// array must hold at least num elements, because native code receives only its address and
        /// num.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2), In, Out] sbyte[] value);

        /// <summary>
        /// Unsigned 8-bit read form. Reading 100 values needs a byte array of length 100 or more.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 2), In, Out] byte[] value);

        /// <summary>
        /// 16-bit signed read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeParamIndex = 2), In, Out] short[] value);

        /// <summary>
        /// 16-bit unsigned read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 2), In, Out] ushort[] value);

        /// <summary>
        /// 32-bit signed read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2), In, Out] int[] value);

        /// <summary>
        /// 32-bit unsigned read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2), In, Out] uint[] value);

        /// <summary>
        /// 64-bit signed read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 2), In, Out] long[] value);

        /// <summary>
        /// 64-bit unsigned read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U8, SizeParamIndex = 2), In, Out] ulong[] value);

        /// <summary>
        /// Single-precision read form.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 2), In, Out] float[] value);

        /// <summary>
        /// Double-precision read form. Reading 10 values fills 80 bytes of the pinned array.
        /// </summary>
        [DllImport(dllName, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 2), In, Out] double[] value);

        /// <summary>
        /// Native code fills pointer-sized slots, and [Out] copies them back into the managed
        /// array. The marshaller does not dereference or free anything those pointers refer to, so
        /// turning them into values is left to the caller.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 2), Out] IntPtr[] values);

        /// <summary>
        /// The IntPtr is passed through with no marshalling, pinning or copying. The caller must
        /// supply memory (unmanaged, or pinned managed) large enough for num values of the
        /// channel's type; for example, 10 doubles need 80 bytes.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetDataValuesEx(
            NativeChannelHandle handle,
            ulong index, UIntPtr num,
            [MarshalAs(UnmanagedType.SysInt)] IntPtr value);

        /// <summary>
        /// The channel's element type comes back as the underlying integer of TdmsDataType. It can
        /// guide which read or append overload matches the channel.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetDataType(NativeChannelHandle handle, out TdmsDataType datatype);

        #endregion channel

        #region file properties

        /// <summary>
        /// Every SetFilePropertyV overload binds to one export through EntryPoint, and only the
        /// marshalling of the value array differs. type is passed next to the array, and nothing on
        /// the managed side checks that it agrees with the element type. Because the array is
        /// params, a call such as SetFilePropertyV(h, "n", t, (sbyte)5) builds a one-element array
        /// automatically.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3), In] params sbyte[] value);

        /// <summary>
        /// Unsigned 8-bit file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 3), In] params byte[] value);

        /// <summary>
        /// 16-bit signed file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeParamIndex = 3), In] params short[] value);

        /// <summary>
        /// 16-bit unsigned file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 3), In] params ushort[] value);

        /// <summary>
        /// 32-bit signed file property form. Passing a bare int literal resolves to this overload
        /// and wraps the value in a one-element array.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3), In] params int[] value);

        /// <summary>
        /// 32-bit unsigned file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3), In] params uint[] value);

        /// <summary>
        /// 64-bit signed file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 3), In] params long[] value);

        /// <summary>
        /// 64-bit unsigned file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U8, SizeParamIndex = 3), In] params ulong[] value);

        /// <summary>
        /// Single-precision file property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 3), In] params float[] value);

        /// <summary>
        /// Double-precision file property form. A bare double literal such as 1.5 resolves here.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 3), In] params double[] value);

        /// <summary>
        /// String file property form. Each string becomes a separate ANSI buffer, and an unmappable
        /// character throws before the native call.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        public static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 3), In] params string[] value);

        /// <summary>
        /// Private, so for file properties a RawValue array reaches native code only through
        /// SetFileProperty, which uses this by-value form in a 32-bit process. The group and
        /// channel RawValue declarations are public.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        private static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 3), In] params RawValue[] value);

        /// <summary>
        /// A ref array parameter is marshalled with one extra level of indirection: native code
        /// receives the address of a pointer to the elements rather than the element pointer
        /// itself. SetFileProperty uses this form when Is64Bit is true.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetFilePropertyV")]
        private static extern int TDMS_SetFilePropertyV(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, ref RawValue[] value);
 
        /// <summary>
        /// Every GetFileProperty overload binds to one export. The out scalar is passed as a
        /// pointer to the caller's variable for native code to fill. valueStringLength, a
        /// size_t-sized value, is part of every overload, including the scalar ones.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out sbyte value, UIntPtr valueStringLength);

        /// <summary>
        /// Unsigned 8-bit file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out byte value, UIntPtr valueStringLength);

        /// <summary>
        /// 16-bit signed file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out short value, UIntPtr valueStringLength);

        /// <summary>
        /// 16-bit unsigned file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out ushort value, UIntPtr valueStringLength);

        /// <summary>
        /// 32-bit signed file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out int value, UIntPtr valueStringLength);

        /// <summary>
        /// 32-bit unsigned file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out uint value, UIntPtr valueStringLength);

        /// <summary>
        /// 64-bit signed file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out long value, UIntPtr valueStringLength);

        /// <summary>
        /// 64-bit unsigned file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out ulong value, UIntPtr valueStringLength);

        /// <summary>
        /// Single-precision file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out float value, UIntPtr valueStringLength);

        /// <summary>
        /// Double-precision file property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out double value, UIntPtr valueStringLength);

        /// <summary>
        /// The marshaller allocates an ANSI buffer sized from the StringBuilder's capacity and lets
        /// native code write into it. It then copies the text, up to the first null, back into the
        /// builder, so the capacity has to be set before the call. TDMS_GetFileStringPropertyLength
        /// is the declaration that reports the string's length.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] StringBuilder value, UIntPtr valueStringLength);

        /// <summary>
        /// The RawValue is filled through a pointer, following the RawValue layout.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetFileProperty")]
        public static extern int TDMS_GetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out RawValue value, UIntPtr valueStringLength);

        /// <summary>
        /// A ref parameter passes the address of the caller's variable, so its current value is
        /// sent to native code and the updated value is read back. The 32-bit unsigned result is
        /// the length used to size the StringBuilder for TDMS_GetFileProperty.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetFileStringPropertyLength(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, ref uint propertyStringLength);

        /// <summary>
        /// exists is an int passed by reference rather than a bool, so the caller reads native
        /// code's raw integer result.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_FilePropertyExists(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, ref int exists);

        /// <summary>
        /// Returns the property count by reference. That count can size the array for
        /// TDMS_GetFilePropertyNames.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetNumFileProperties(NativeFileHandle handle, ref uint numberOfProperties);

        /// <summary>
        /// The caller sizes the IntPtr array with count slots (SizeParamIndex = 2), and [Out]
        /// copies back the pointers native code writes. Turning those pointers into strings is left
        /// to the caller, because the marshaller does not read the text they point to.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetFilePropertyNames(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 2), Out] IntPtr[] propertyNames, UIntPtr count);

        /// <summary>
        /// Reports a property's stored type. A caller can use it to pick the matching
        /// GetFileProperty overload or the StringBuilder path.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetFilePropertyType(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, out TdmsPropertyDataType type);

        #endregion file properties

        #region channel group properties

        /// <summary>
        /// Group-level counterpart of the SetFilePropertyV family. Every overload binds to the
        /// TDMS_SetChannelGroupPropertyV export and takes a ChannelGroupHandle; the params wrapping
        /// and the unchecked type argument work as they do at file level.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3), In] params sbyte[] value);

        /// <summary>
        /// Unsigned 8-bit group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 3), In] params byte[] value);

        /// <summary>
        /// 16-bit signed group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeParamIndex = 3), In] params short[] value);

        /// <summary>
        /// 16-bit unsigned group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 3), In] params ushort[] value);

        /// <summary>
        /// 32-bit signed group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3), In] params int[] value);

        /// <summary>
        /// 32-bit unsigned group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3), In] params uint[] value);

        /// <summary>
        /// 64-bit signed group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 3), In] params long[] value);

        /// <summary>
        /// 64-bit unsigned group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U8, SizeParamIndex = 3), In] params ulong[] value);

        /// <summary>
        /// Single-precision group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 3), In] params float[] value);

        /// <summary>
        /// Double-precision group property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 3), In] params double[] value);

        /// <summary>
        /// String group property form, with ANSI conversion per element.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 3), In] params string[] value);

        /// <summary>
        /// Public by-value RawValue form. SetChannelGroupProperty calls it in a 32-bit process, but
        /// unlike the file-level version other code can also call it directly.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 3), In] params RawValue[] value);

        /// <summary>
        /// Public ref form with the extra level of indirection. SetChannelGroupProperty calls it
        /// when Is64Bit is true.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelGroupPropertyV")]
        public static extern int TDMS_SetChannelGroupPropertyV(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, ref RawValue[] value);

        /// <summary>
        /// Group-level counterpart of TDMS_GetFileProperty. Every overload binds to
        /// TDMS_GetChannelGroupProperty and takes the same trailing pointer-sized length.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out sbyte value, UIntPtr valueStringLength);

        /// <summary>
        /// Unsigned 8-bit group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out byte value, UIntPtr valueStringLength);

        /// <summary>
        /// 16-bit signed group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out short value, UIntPtr valueStringLength);

        /// <summary>
        /// 16-bit unsigned group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out ushort value, UIntPtr valueStringLength);

        /// <summary>
        /// 32-bit signed group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out int value, UIntPtr valueStringLength);

        /// <summary>
        /// 32-bit unsigned group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out uint value, UIntPtr valueStringLength);

        /// <summary>
        /// 64-bit signed group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out long value, UIntPtr valueStringLength);

        /// <summary>
        /// 64-bit unsigned group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out ulong value, UIntPtr valueStringLength);

        /// <summary>
        /// Single-precision group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out float value, UIntPtr valueStringLength);

        /// <summary>
        /// Double-precision group property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out double value, UIntPtr valueStringLength);

        /// <summary>
        /// As at file level, the StringBuilder's capacity sets the size of the native buffer.
        /// TDMS_GetChannelGroupStringPropertyLength supplies the length used to choose it.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] StringBuilder value, UIntPtr valueStringLength);

        /// <summary>
        /// RawValue group property read through a pointer.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelGroupProperty")]
        public static extern int TDMS_GetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out RawValue value, UIntPtr valueStringLength);

        /// <summary>
        /// The length comes back through a ref uint, so the caller's initial value is also sent to
        /// native code.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetChannelGroupStringPropertyLength(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, ref uint propertyStringLength);

        /// <summary>
        /// Existence flag returned as a raw int through a ref.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_ChannelGroupPropertyExists(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, ref int exists);

        /// <summary>
        /// Group property count, which can size the names array below.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetNumChannelGroupProperties(ChannelGroupHandle handle, ref uint numberOfProperties);

        /// <summary>
        /// The caller sizes the array with count slots and gets back raw name pointers that the
        /// marshaller neither converts nor frees.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetChannelGroupPropertyNames(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 2), Out] IntPtr[] propertyNames, UIntPtr count);

        /// <summary>
        /// Stored type of one group property, returned as the underlying integer of
        /// TdmsPropertyDataType.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetChannelGroupPropertyType(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, out TdmsPropertyDataType type);

        #endregion channel group properties

        #region channel properties

        /// <summary>
        /// Channel-level counterpart of the property setters. Every overload binds to
        /// TDMS_SetChannelPropertyV and takes a NativeChannelHandle; the params behaviour and the
        /// unchecked type argument are as at file level.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3), In] params sbyte[] value);

        /// <summary>
        /// Unsigned 8-bit channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 3), In] params byte[] value);

        /// <summary>
        /// 16-bit signed channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I2, SizeParamIndex = 3), In] params short[] value);

        /// <summary>
        /// 16-bit unsigned channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 3), In] params ushort[] value);

        /// <summary>
        /// 32-bit signed channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3), In] params int[] value);

        /// <summary>
        /// 32-bit unsigned channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3), In] params uint[] value);

        /// <summary>
        /// 64-bit signed channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8, SizeParamIndex = 3), In] params long[] value);

        /// <summary>
        /// 64-bit unsigned channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U8, SizeParamIndex = 3), In] params ulong[] value);

        /// <summary>
        /// Single-precision channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 3), In] params float[] value);

        /// <summary>
        /// Double-precision channel property form.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R8, SizeParamIndex = 3), In] params double[] value);

        /// <summary>
        /// String channel property form. An unmappable character throws before the native call.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 3), In] params string[] value);

        /// <summary>
        /// Public by-value RawValue form, used by SetChannelProperty in a 32-bit process.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 3), In] params RawValue[] value);

        /// <summary>
        /// Public ref RawValue form, used by SetChannelProperty when Is64Bit is true. Native code
        /// receives the address of the array pointer.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_SetChannelPropertyV")]
        public static extern int TDMS_SetChannelPropertyV(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, ref RawValue[] value);

        /// <summary>
        /// Channel-level counterpart of the property getters, with every overload bound to
        /// TDMS_GetChannelProperty.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out sbyte value, UIntPtr valueStringLength);

        /// <summary>
        /// Unsigned 8-bit channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out byte value, UIntPtr valueStringLength);

        /// <summary>
        /// 16-bit signed channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out short value, UIntPtr valueStringLength);

        /// <summary>
        /// 16-bit unsigned channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out ushort value, UIntPtr valueStringLength);

        /// <summary>
        /// 32-bit signed channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out int value, UIntPtr valueStringLength);

        /// <summary>
        /// 32-bit unsigned channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out uint value, UIntPtr valueStringLength);

        /// <summary>
        /// 64-bit signed channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out long value, UIntPtr valueStringLength);

        /// <summary>
        /// 64-bit unsigned channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out ulong value, UIntPtr valueStringLength);

        /// <summary>
        /// Single-precision channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out float value, UIntPtr valueStringLength);

        /// <summary>
        /// Double-precision channel property read.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out double value, UIntPtr valueStringLength);

        /// <summary>
        /// The StringBuilder's capacity must be set before the call, for example from
        /// TDMS_GetChannelStringPropertyLength, because it fixes the size of the ANSI buffer native
        /// code writes into.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] StringBuilder value, UIntPtr valueStringLength);

        /// <summary>
        /// RawValue channel property read through a pointer.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true, EntryPoint="TDMS_GetChannelProperty")]
        public static extern int TDMS_GetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, [Out] out RawValue value, UIntPtr valueStringLength);

        /// <summary>
        /// Channel string length, read back through a ref uint.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetChannelStringPropertyLength(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, ref uint propertyStringLength);

        /// <summary>
        /// Channel existence flag, returned as a raw int.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_ChannelPropertyExists(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, ref int exists);

        /// <summary>
        /// Channel property count, which can size the names array below.
        /// </summary>
        [DllImport(dllName)]
        public static extern int TDMS_GetNumChannelProperties(NativeChannelHandle handle, ref uint numberOfProperties);

        /// <summary>
        /// Raw name pointers come back in a caller-sized array, and converting them to strings is
        /// up to the caller.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetChannelPropertyNames(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 2), Out] IntPtr[] propertyNames, UIntPtr count);

        /// <summary>
        /// Stored type of one channel property.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern int TDMS_GetChannelPropertyType(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, out TdmsPropertyDataType type);

        #endregion channel properties

        /// <summary>
        /// Declared with an IntPtr return so the marshaller neither copies the native text nor
        /// tries to free it, which a string return type would do. The caller reads the text, for
        /// example with Marshal.PtrToStringAnsi, and must not free it through the marshaller. It is
        /// the one declaration here that returns something other than an int.
        /// </summary>
        [DllImport(dllName, BestFitMapping = false, CharSet = CharSet.Ansi, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern IntPtr TDMS_GetLibraryErrorDescription(int errorCode);

        #endregion P/Inovkes

        #region Methods

        #region File Properties

        /// <summary>
        /// Sets a file property from RawValue elements, returning the native int unchanged. params
        /// lets a caller pass one or more RawValue values directly, and a single value becomes a
        /// one-element array. The only RawValue-capable SetFilePropertyV declarations are private,
        /// so this helper is the route for file properties.
        /// </summary>
        public static int SetFileProperty(NativeFileHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [In] params RawValue[] value)
        {
            // In a 64-bit process the ref declaration is used, and native code gets the address of
            // the array pointer. In a 32-bit process the by-value declaration passes the address
            // of the first element. For example, when IntPtr.Size is 8 a two-element call takes
            // the ref branch.
            if (Is64Bit)
                return TDMS_SetFilePropertyV(handle, name, type, ref value);
            else
                return TDMS_SetFilePropertyV(handle, name, type, value);
        }

        #endregion File Properties

        #region Channel Group Properties

        /// <summary>
        /// Group-level equivalent of SetFileProperty. It wraps the two public RawValue declarations
        /// and returns their int result as is.
        /// </summary>
        public static int SetChannelGroupProperty(ChannelGroupHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [In, Out] params RawValue[] value)
        {
            // The same bitness switch as SetFileProperty: when Is64Bit is true the array goes
            // through the ref form, otherwise by value.
            if (Is64Bit)
                return TDMS_SetChannelGroupPropertyV(handle, name, type, ref value);
            else
                return TDMS_SetChannelGroupPropertyV(handle, name, type, value);
        }

        #endregion Channel Group Properties

        #region Channel Properties

        /// <summary>
        /// Channel-level equivalent of SetFileProperty. It takes a NativeChannelHandle and returns
        /// the native int unchanged.
        /// </summary>
        public static int SetChannelProperty(NativeChannelHandle handle, [MarshalAs(UnmanagedType.LPStr)] string name, TdmsPropertyDataType type, [In, Out] params RawValue[] value)
        {
            // Picks the ref declaration in a 64-bit process and the by-value declaration in a
            // 32-bit one, matching the other two helpers.
            if (Is64Bit)
                return TDMS_SetChannelPropertyV(handle, name, type, ref value);
            else
                return TDMS_SetChannelPropertyV(handle, name, type, value);
        }

        #endregion Channel Properties
        #endregion Methods

        #endregion methods
    }
}

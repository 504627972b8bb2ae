namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  using System;
  using System.Runtime.InteropServices;
  using System.Text;

  /// <summary>
  /// <para>CNC-Connect main class.</para>
  /// </summary>
  public class CncConnect
  {
    #region Error handling

    /// <summary>
    /// <para>Error codes.</para>
    /// </summary>
    public enum Result
    {
      /// <summary>No error.</summary>
      CNCCRESULT_OK = (0),
      /// <summary>The operation is'nt completed, a timeout is occured.</summary>
      CNCCRESULT_TIMEOUT = (1),
      /// <summary>File not found.</summary>
      CNCCRESULT_FILE_NOT_FOUND = (2),
      /// <summary>The device is busy.</summary>
      CNCCRESULT_BUSY = (3),
      /// <summary>Invalid argument.</summary>
      CNCCRESULT_INVALID_ARG = (4),
      /// <summary>A emergency status has been detected.</summary>
      CNCCRESULT_EMERGENCY_STOP = (5),
      /// <summary>Axes are not homed.</summary>
      CNCCRESULT_NOT_HOMED = (6),
      /// <summary>Unable to activate axis.</summary>
      CNCCRESULT_ACTIVATE_FAILED = (7),
      /// <summary>Unable to deactivate axis.</summary>
      CNCCRESULT_DEACTIVATE_FAILED = (8),
      /// <summary>Unable to enter AUTO mode.</summary>
      CNCCRESULT_ENTER_AUTO_FAILED = (9),
      /// <summary>Unable to start program.</summary>
      CNCCRESULT_CYCLE_START_FAILED = (10),
      /// <summary>Invalid buffer size.</summary>
      CNCCRESULT_INVALID_BUFFER_SIZE = (11),
      /// <summary>Allocation failed.</summary>
      CNCCRESULT_OUT_OF_MEMORY = (12),
      /// <summary>Wrong type.</summary>
      CNCCRESULT_WRONG_TYPE = (13),
      /// <summary>Not found.</summary>
      CNCCRESULT_NOT_FOUND = (14),
      /// <summary>The provided string is to long.</summary>
      CNCCRESULT_STRING_LENGTH_EXCEEDED = (15),
      /// <summary>The CNC is offline.</summary>
      CNCCRESULT_OFFLINE = (16),
      /// <summary>The device parameter is invalid.</summary>
      CNCCRESULT_INVALID_DEVICE = (17),
      /// <summary>The ID parameter is invalid.</summary>
      CNCCRESULT_INVALID_ID = (18),
      /// <summary>A internal error is detected.</summary>
      CNCCRESULT_ERROR = (9999)
    }

    /// <summary>
    /// <para>Indicates if the returned value is invalid.</para>
    /// </summary>
    public static readonly IntPtr InvalidHandle = new IntPtr(-1);

    #endregion

    #region -- CNCC --

    /// <summary>
    /// <para>Write a message in the CNC-Connect log.</para>
    /// </summary>
    /// <param name="message">The message to write.</param>
    /// <returns>Error code.</returns>
    [DllImport("cncc.dll", CharSet = CharSet.Ansi)]
    private static extern Result CnccLog(string message);

    /// <summary>
    /// <para>Log a string in the CNC-Connect log file.</para>
    /// </summary>
    /// <param name="message">The string to log</param>
    /// <returns>Error code.</returns>
    public static Result Log(string message)
    {
      return CnccLog(message);
    }

    /// <summary>
    /// <para>Version of CNC-Connect.</para>
    /// </summary>
    /// <returns>Version number.</returns>
    [DllImport("cncc.dll")]
    private static extern ulong CnccGetVersion();

    /// <summary>
    /// <para>Version of CNC-Connect.</para>
    /// </summary>
    public static Version Version
    {
      get
      {
        var version = CnccGetVersion();
        // The native version packs four 16-bit fields into one 64-bit value, most significant
        // first; for example 0x0001000200030004 becomes 1.2.3.4.
        return new Version((int)((version >> 48) & (ushort)0xFFFF),
                           (int)((version >> 32) & (ushort)0xFFFF),
                           (int)((version >> 16) & (ushort)0xFFFF),
                           (int)((version >> 0) & (ushort)0xFFFF));
      }
    }

    #endregion -- CNCC --

    #region -- Sub classes --

    /// <summary>
    /// <para>CNC system related methods</para>
    /// </summary>
    public static class System
    {
      #region Running

      /// <summary>
      /// <para>Check if the CNC is running or not.</para>
      /// </summary>
      /// <returns>Running state.</returns>
      [DllImport("cncc.dll")]
      [return: MarshalAs(UnmanagedType.I1)]
      private static extern bool CnccSystemIsRunning();

      /// <summary>
      /// <para>Check if the CNC is running or not.</para>
      /// </summary>
      public static bool IsRunning
      {
        get
        {
          return CnccSystemIsRunning();
        }
      }

      /// <summary>
      /// <para>Get the version of the CNC.</para>
      /// </summary>
      /// <returns>Version number.</returns>
      [DllImport("cncc.dll")]
      private static extern ulong CnccSystemGetVersion();

      /// <summary>
      /// <para>Get the version of the CNC.</para>
      /// </summary>
      public static Version Version
      {
        get
        {
          var version = CnccSystemGetVersion();
          // Same packing as the library version: four 16-bit fields from the top of the 64-bit
          // value down, so 0x0002000000010000 reads as 2.0.1.0.
          return new Version((int)((version >> 48) & (ushort)0xFFFF),
                             (int)((version >> 32) & (ushort)0xFFFF),
                             (int)((version >> 16) & (ushort)0xFFFF),
                             (int)((version >> 0) & (ushort)0xFFFF));
        }
      }

      #endregion Running

      #region Position

      /// <summary>
      /// Values are passed to the native library as they stand, so they must match its frame codes
      /// exactly; the last three are plain numbers, not further single-bit flags like the ones
      /// above.
      /// </summary>
      public enum Frame
      {
        Physical = 0x0002,
        Machine = 0x0004,
        Tool = 0x0008,
        WorkPiece = 0x0010,
        Fixture = 0x0020,
        Selection = 0x0040,
        User = 0x0080,
        /// <summary>
        /// 0x0011 equals WorkPiece | Physical in bit terms, so this set must not be combined or
        /// tested as flags.
        /// </summary>
        LiveOffset = 0x0011,
        Departure = 0x0012,
        Joint = 0x0013
      }

      /// <summary>
      /// <para>Get position for a frame and index.</para>
      /// </summary>
      /// <param name="frame">The frame type.</param>
      /// <param name="index">Index.</param>
      /// <param name="value">Position.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccSystemGetPosition(Frame frame, uint index, out double value);

      /// <summary>
      /// <para>Get position for a frame and index.</para>
      /// </summary>
      /// <param name="frame">The frame type.</param>
      /// <param name="index">Index.</param>
      /// <param name="value">Position.</param>
      /// <returns>Error code.</returns>
      public static Result GetPosition(Frame frame, uint index, out double value)
      {
        return CnccSystemGetPosition(frame, index, out value);
      }

      #endregion Position

      #region PLC

      /// <summary>
      /// <para>Wait for/at least a PLC scans.</para>
      /// </summary>
      /// <param name="minimumScans">
      /// <para>Minimum scans for waiting(not including the scan in which the function is called).</para>
      /// <para>It cannot be smaller than 1.</para>
      /// </param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccSystemWaitPlc(uint minimumScans);

      /// <summary>
      /// The native call expects at least one scan here, so passing 0 is outside its stated range.
      /// </summary>
      public static Result WaitPlc(uint minimumScans)
      {
        return CnccSystemWaitPlc(minimumScans);
      }

      #endregion PLC
    }

    /// <summary>
    /// <para>Program related methods.</para>
    /// </summary>
    public static class Program
    {
      #region Running program

      /// <summary>
      /// <para>Program type.</para>
      /// </summary>
      public enum Type
      {
        /// <summary>
        /// Main is 0 and Sub is 1 as marshalled; the native call receives this ordinal, so the
        /// order of the two members must not change.
        /// </summary>
        Main,
        Sub
      }

      /// <summary>
      /// <para>Start a program synchronously and wait until is finished or aborted.</para>
      /// </summary>
      /// <param name="filename">Program to start.</param>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <param name="type">
      /// <para>Program type(main or sub). If it is sub program, it can only start sub-program frames(user frame, fixture and work piece).</para>
      /// <para>If it is main program, it can only start machining related frames(tool,physical,selection and live-offset)</para>
      /// </param>
      /// <param name="timeout">Timeout in milliseconds, it can be set as: CNCC_TIMEOUT_INFINITE.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramRun(string filename,
                                                  ushort ppp,
                                                  Type type,
                                                  uint timeout);

      /// <summary>
      /// <para>Start a program synchronously and wait until is finished or aborted.</para>
      /// </summary>
      /// <param name="filename">Program to start.</param>
      /// <param name="ppp">Pre-preparation path, by default the ID is 1.</param>
      /// <param name="type">
      /// <para>Program type(main or sub). If it is sub program, it can only start sub-program frames(user frame, fixture and work piece).</para>
      /// <para>If it is main program, it can only start machining related frames(tool,physical,selection and live-offset)</para>
      /// </param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      public static Result Run(string filename, ushort ppp = 1, Type type = Type.Sub, uint timeout = 0xFFFFFFFF)
      {
        // The default timeout 0xFFFFFFFF is uint.MaxValue and is passed through unchanged as the
        // wait limit, so by default the call blocks until the program finishes or is aborted.
        return CnccProgramRun(filename, ppp, type, timeout);
      }

      /// <summary>
      /// <para>Start or submit program asynchronously, if the requested PPP is idle.</para>
      /// </summary>
      /// <param name="filename">Program to submit.</param>
      /// <param name="ppp">Pre-preparation path, by default ID is 1.</param>
      /// <param name="type">
      /// <para>Program type(main or sub). If it is sub program, it can only start sub-program frames(user frame, fixture and work piece).</para>
      /// <para>If it is main program, it can only start machining related frames(tool,physical,selection and live-offset)</para>
      /// </param>
      /// <param name="start">
      /// <para>Indicates if the program should be started immediately when the requested PPP is idle.</para>
      /// <para>If this is FALSE, the program will only be added to the execution queue but won't be started.</para>
      /// </param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramRunAsync(string filename, ushort ppp, Type type, [MarshalAs(UnmanagedType.I1)] bool start);

      /// <summary>
      /// <para>Start or submit program asynchronously, if the requested PPP is idle.</para>
      /// </summary>
      /// <param name="filename">Program to submit.</param>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <param name="type">
      /// <para>Program type(main or sub). If it is sub program, it can only start sub-program frames(user frame, fixture and work piece).</para>
      /// <para>If it is main program, it can only start machining related frames(tool,physical,selection and live-offset)</para>
      /// </param>
      /// <param name="start">
      /// <para>Indicates if the program should be started immediately when the requested PPP is idle.</para>
      /// <para>If this is FALSE, the program will only be added to the execution queue but won't be started.</para>
      /// </param>
      /// <returns>Error code.</returns>
      public static Result RunAsync(string filename, ushort ppp = 1, Type type = Type.Sub, bool start = true)
      {
        // Returns as soon as the program is queued or started; pair it with WaitIdle or WaitEmpty
        // to learn when it ends.
        return CnccProgramRunAsync(filename, ppp, type, start);
      }

      /// <summary>
      /// <para>Wait for idling state for a specified PPP.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramWaitIdle(ushort ppp, uint timeout);

      /// <summary>
      /// <para>Wait for idling state for a specified PPP.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path, by default is 1.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      public static Result WaitIdle(ushort ppp = 1, uint timeout = 0xFFFFFFFF)
      {
        // With the default 0xFFFFFFFF timeout this can block the calling thread until the path
        // goes idle.
        return CnccProgramWaitIdle(ppp, timeout);
      }

      /// <summary>
      /// <para>Check if the daemon thread is busy or not.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation.</param>
      /// <returns>TRUE - the daemon thread is idle for the specified PPP.</returns>
      [DllImport("cncc.dll")]
      [return: MarshalAs(UnmanagedType.I1)]
      private static extern bool CnccProgramIsIdle(ushort ppp);

      /// <summary>
      /// <para>Check if the daemon thread is busy or not.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation, by default is 1.</param>
      /// <returns>TRUE - the daemon thread is idle for the specified PPP.</returns>
      public static bool IsIdle(ushort ppp = 1)
      {
        return CnccProgramIsIdle(ppp);
      }

      #endregion Running program

      #region Queue related methods

      /// <summary>
      /// <para>Wait until the program queue is empty.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramWaitEmpty(ushort ppp, uint timeout);

      /// <summary>
      /// <para>Wait until the program queue is empty.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path, by default is 1.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      public static Result WaitEmpty(ushort ppp = 1, uint timeout = 0xFFFFFFFF)
      {
        return CnccProgramWaitEmpty(ppp, timeout);
      }

      /// <summary>
      /// <para>Check if the program queue is empty.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <returns>TRUE - the program queue is empty for the specified PPP.</returns>
      [DllImport("cncc.dll")]
      [return: MarshalAs(UnmanagedType.I1)]
      private static extern bool CnccProgramIsEmpty(ushort ppp);

      /// <summary>
      /// <para>Check if the program queue is empty.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path, by default is 1.</param>
      /// <returns>TRUE - the program queue is empty for the specified PPP.</returns>
      public static bool IsEmpty(ushort ppp = 1)
      {
        return CnccProgramIsEmpty(ppp);
      }

      /// <summary>
      /// <para>Force program to stop execution.</para>
      /// <para>If start an new program without aborting the last one, its Run method will return CNCCRESULT_BUSY.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <param name="clear">
      /// <para>TRUE - clear the program queue.</para>
      /// <para>FALSE - only pause program.</para>
      /// </param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramAbort(ushort ppp, [MarshalAs(UnmanagedType.I1)] bool clear);

      /// <summary>
      /// <para>Force program to stop execution.</para>
      /// </summary>
      /// <param name="ppp">Pre-preparation path, by default is 1.</param>
      /// <param name="clear">
      /// <para>TRUE - clear the program queue.</para>
      /// <para>FALSE - only pause program.</para>
      /// </param>
      /// <returns>Error code.</returns>
      public static Result Abort(ushort ppp = 1, bool clear = true)
      {
        // The default clears the queue as well as stopping, so queued programs on this path are
        // dropped unless false is passed.
        return CnccProgramAbort(ppp, clear);
      }

      #endregion Queue related methods

      #region Program mode

      /// <summary>
      /// <para>Machine modes.</para>
      /// </summary>
      public enum Mode
      {
        /// <summary>CNC-TeXT AUTO mode.</summary>
        Auto = 0,
        /// <summary>CNC-TeXT MANUAL mode.</summary>
        Manual = 1
      }

      /// <summary>
      /// <para>Get machine mode for a specified PPP.</para>
      /// </summary>
      /// <param name="mode">Machine mode.</param>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramGetMode(out Mode mode, ushort ppp);

      /// <summary>
      /// <para>Get machine mode for a specified PPP.</para>
      /// </summary>
      /// <param name="mode">Machine mode.</param>
      /// <param name="ppp">Pre-preparation, by default is 1.</param>
      /// <returns>Error code.</returns>
      public static Result GetMode(out Mode mode, ushort ppp = 1)
      {
        return CnccProgramGetMode(out mode, ppp);
      }

      /// <summary>
      /// <para>Set machine mode for a specified PPP.</para>
      /// </summary>
      /// <param name="mode">Machine mode.</param>
      /// <param name="ppp">Pre-preparation path.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccProgramSetMode(Mode mode, ushort ppp);

      /// <summary>
      /// <para>Set machine mode for a specified PPP.</para>
      /// </summary>
      /// <param name="mode">Machine mode.</param>
      /// <param name="ppp">Pre-preparation path, by default is 1.</param>
      /// <returns>Error code.</returns>
      public static Result SetMode(Mode mode, ushort ppp = 1)
      {
        return CnccProgramSetMode(mode, ppp);
      }

      #endregion Program mode
    }

    /// <summary>
    /// <para>CNC parameter methods.</para>
    /// </summary>
    public static class Parameter
    {
      /// <summary>
      /// <para>Parameter set.</para>
      /// </summary>
      public enum Set
      {
        /// <summary>
        /// Numbering starts at 1 and the value goes to the native call unchanged, so 0 is not a
        /// valid set.
        /// </summary>
        User = 1,
        Oem = 2
      }

      /// <summary>
      /// <para>Get floating point parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name, it can be NULL.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterGetFloat(string key, string class_, out double value);

      /// <summary>
      /// <para>Get floating point parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetFloat(string key, string class_, out double value)
      {
        return CnccParameterGetFloat(key, class_, out value);
      }

      /// <summary>
      /// <para>Set floating point parameter.</para>
      /// <para>If the parameter is not found, it will be appended as a user parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">CNCC_PARAM_SET_USER or CNCC_PARAM_SET_OEM.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterSetFloat(string key, double value, Set set);

      /// <summary>
      /// <para>Set floating point parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">Class of the parameter to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetFloat(string key, double value, Set set = Set.User)
      {
        return CnccParameterSetFloat(key, value, set);
      }

      /// <summary>
      /// <para>Get integer value parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name, it can be NULL.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterGetInt(string key, string class_, out uint value);

      /// <summary>
      /// <para>Get integer value parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetInt(string key, string class_, out uint value)
      {
        return CnccParameterGetInt(key, class_, out value);
      }

      /// <summary>
      /// <para>Set integer parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">CNCC_PARAM_SET_USER or CNCC_PARAM_SET_OEM.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterSetInt(string key, uint value, Set set);

      /// <summary>
      /// <para>Set integer parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">Class of the parameter to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetInt(string key, uint value, Set set = Set.User)
      {
        return CnccParameterSetInt(key, value, set);
      }

      /// <summary>
      /// <para>Get Boolean parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name, it can be NULL.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterGetBool(string key,
                                                        string class_,
                                                        [MarshalAs(UnmanagedType.I1)] out bool value);

      /// <summary>
      /// <para>Get Boolean parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetBool(string key, string class_, out bool value)
      {
        return CnccParameterGetBool(key, class_, out value);
      }

      /// <summary>
      /// <para>Set Boolean parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">CNCC_PARAM_SET_USER or CNCC_PARAM_SET_OEM.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterSetBool(string key, [MarshalAs(UnmanagedType.I1)] bool value, Set set);

      /// <summary>
      /// <para>Set Boolean parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">Class of the parameter to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetBool(string key, bool value, Set set = Set.User)
      {
        return CnccParameterSetBool(key, value, set);
      }

      /// <summary>
      /// <para>Get textual parameter.</para>
      /// <para>size, must include extra room for the string terminating char.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name, it can be NULL.</param>
      /// <param name="value">Pointer to receive the string value.</param>
      /// <param name="size">Size of the buffer.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterGetString(string key,
                                                          string class_,
                                                          StringBuilder value,
                                                          uint size);

      /// <summary>
      /// <para>Get textual parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="class_">Parameter class name.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetString(string key, string class_, out string value)
      {
        // The 100-character capacity is also passed as the size, and that size has to leave room
        // for the terminator, so at most 99 characters of the parameter come back.
        var buf = new StringBuilder(100);
        var ret = CnccParameterGetString(key, class_, buf, 100);
        // The text is copied out even when the call fails, so callers must check the returned code
        // before trusting it.
        value = buf.ToString();
        return ret;
      }

      /// <summary>
      /// <para>Set textual parameter.</para>
      /// <para>If the parameter is not found, it will be appended as a user parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">CNCC_PARAM_SET_USER or CNCC_PARAM_SET_OEM.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccParameterSetString(string key, string value, Set set);

      /// <summary>
      /// <para>Set textual parameter.</para>
      /// </summary>
      /// <param name="key">Parameter key.</param>
      /// <param name="value">Value to set.</param>
      /// <param name="set">Class of the parameter to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetString(string key, string value, Set set = Set.User)
      {
        return CnccParameterSetString(key, value, set);
      }
    }

    /// <summary>
    /// <para>PLC variable methods.</para>
    /// </summary>
    public static class Variable
    {
      /// <summary>
      /// <para>Get a PLC variable handle from its name.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="variable">Handle to receive.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      static extern Result CnccVariableGetByName(string name,
                                                 out IntPtr variable);

      /// <summary>
      /// <para>Get a PLC variable handle from its name.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="variable">Handle to receive.</param>
      /// <returns>Error code.</returns>
      public static Result GetByName(string name, out IntPtr variable)
      {
        return CnccVariableGetByName(name, out variable);
      }

      /// <summary>
      /// <para>Wait for a boolean PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="level">Boolean level to wait.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableWaitBool(IntPtr variable,
                                                       [MarshalAs(UnmanagedType.I1)] bool level,
                                                       uint timeout);

      /// <summary>
      /// <para>Wait for a boolean PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="level">Boolean level to wait.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      public static Result WaitBool(IntPtr variable, bool level, uint timeout = 0xFFFFFFFF)
      {
        return CnccVariableWaitBool(variable, level, timeout);
      }

      /// <summary>
      /// <para>Wait for a boolean PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a pre-defined clipboard variable or user variable.</param>
      /// <param name="level">Boolean level to wait.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableWaitBoolEx(string name,
                                                       [MarshalAs(UnmanagedType.I1)] bool level,
                                                       uint timeout);

      /// <summary>
      /// <para>Wait for a boolean PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a pre-defined clipboard variable or user variable.</param>
      /// <param name="level">Boolean level to wait.</param>
      /// <param name="timeout">Timeout in milliseconds.</param>
      /// <returns>Error code.</returns>
      public static Result WaitBool(string name, bool level, uint timeout = 0xFFFFFFFF)
      {
        return CnccVariableWaitBoolEx(name, level, timeout);
      }

      /// <summary>
      /// <para>Get a floating point PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetFloat(IntPtr variable, out double value);

      /// <summary>
      /// <para>Get a floating point PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetFloat(IntPtr variable, out double value)
      {
        return CnccVariableGetFloat(variable, out value);
      }

      /// <summary>
      /// <para>Get a floating point PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetFloatEx(string name, out double value);

      /// <summary>
      /// <para>Get a floating point PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetFloat(string name, out double value)
      {
        return CnccVariableGetFloatEx(name, out value);
      }

      /// <summary>
      /// <para>Set a floating point PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetFloat(IntPtr variable, double value);

      /// <summary>
      /// <para>Set a floating point PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetFloat(IntPtr variable, double value)
      {
        return CnccVariableSetFloat(variable, value);
      }

      /// <summary>
      /// <para>Set a floating point PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetFloatEx(string name, double value);

      /// <summary>
      /// <para>Set a floating point PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetFloat(string name, double value)
      {
        return CnccVariableSetFloatEx(name, value);
      }

      /// <summary>
      /// <para>Get an integer PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetInt(IntPtr variable, out int value);

      /// <summary>
      /// <para>Get an integer PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetInt(IntPtr variable, out int value)
      {
        return CnccVariableGetInt(variable, out value);
      }

      /// <summary>
      /// <para>Get an integer PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetIntEx(string name, out int value);

      /// <summary>
      /// <para>Get an integer PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetInt(string name, out int value)
      {
        return CnccVariableGetIntEx(name, out value);
      }

      /// <summary>
      /// <para>Set an integer PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetInt(IntPtr variable, int value);

      /// <summary>
      /// <para>Set an integer PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetInt(IntPtr variable, int value)
      {
        return CnccVariableSetInt(variable, value);
      }

      /// <summary>
      /// <para>Set an integer PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetIntEx(string name, int value);

      /// <summary>
      /// <para>Set an integer PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetInt(string name, int value)
      {
        return CnccVariableSetIntEx(name, value);
      }

      /// <summary>
      /// <para>Get a boolean PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetBool(IntPtr variable, [MarshalAs(UnmanagedType.I1)] out bool value);

      /// <summary>
      /// <para>Get a boolean PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetBool(IntPtr variable, out bool value)
      {
        return CnccVariableGetBool(variable, out value);
      }

      /// <summary>
      /// <para>Get a boolean PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetBoolEx(string name, [MarshalAs(UnmanagedType.I1)] out bool value);

      /// <summary>
      /// <para>Get a boolean PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetBool(string name, out bool value)
      {
        return CnccVariableGetBoolEx(name, out value);
      }

      /// <summary>
      /// <para>Set a boolean PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetBool(IntPtr variable, [MarshalAs(UnmanagedType.I1)] bool value);

      /// <summary>
      /// <para>Set a boolean PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetBool(IntPtr variable, bool value)
      {
        return CnccVariableSetBool(variable, value);
      }

      /// <summary>
      /// <para>Set a boolean PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetBoolEx(string name, [MarshalAs(UnmanagedType.I1)] bool value);

      /// <summary>
      /// <para>Set a boolean PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetBool(string name, bool value)
      {
        return CnccVariableSetBoolEx(name, value);
      }

      /// <summary>
      /// <para>Get a textual PLC variable.</para>
      /// <para>size must include extra room for the string terminating char.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <param name="size">Size of the buffer.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetString(IntPtr variable, StringBuilder value, uint size);

      /// <summary>
      /// <para>Get a textual PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetString(IntPtr variable, out string value)
      {
        // Capacity and passed size must stay equal, because the native side may write up to the
        // size it is given; 100 leaves 99 characters plus the terminator.
        var buf = new StringBuilder(100);
        var ret = CnccVariableGetString(variable, buf, 100);
        value = buf.ToString();
        return ret;
      }

      /// <summary>
      /// <para>Get a textual PLC variable</para>
      /// <para>size must include extra room for the string terminating char.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <param name="size">Size of the buffer.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableGetStringEx(string name, StringBuilder value, uint size);

      /// <summary>
      /// <para>Get a textual PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetString(string name, out string value)
      {
        // Same 100-character limit as the handle-based overload, so longer variable text is not
        // read in full.
        var buf = new StringBuilder(100);
        var ret = CnccVariableGetStringEx(name, buf, 100);
        value = buf.ToString();
        return ret;
      }

      /// <summary>
      /// <para>Set a textual PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetString(IntPtr variable, string value);

      /// <summary>
      /// <para>Set a textual PLC variable.</para>
      /// </summary>
      /// <param name="variable">Handle.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetString(IntPtr variable, string value)
      {
        return CnccVariableSetString(variable, value);
      }

      /// <summary>
      /// <para>Set a textual PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccVariableSetStringEx(string name, string value);

      /// <summary>
      /// <para>Set a textual PLC variable.</para>
      /// </summary>
      /// <param name="name">Variable name, the variable can be a predefined clipboard variable or user variable.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetString(string name, string value)
      {
        return CnccVariableSetStringEx(name, value);
      }
    }

    /// <summary>
    /// <para>Device value methods.</para>
    /// </summary>
    public static class Device
    {
      /// <summary>
      /// <para>Get floating point dataset.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccDeviceGetValue(ushort device, uint id, out double value);

      /// <summary>
      /// <para>Get floating point dataset.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="value">Pointer to receive the value.</param>
      /// <returns>Error code.</returns>
      public static Result GetValue(ushort device, uint id, out double value)
      {
        return CnccDeviceGetValue(device, id, out value);
      }

      /// <summary>
      /// <para>Set floating point dataset.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccDeviceSetValue(ushort device, uint id, double value);

      /// <summary>
      /// <para>Set floating point dataset.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="value">Value to set.</param>
      /// <returns>Error code.</returns>
      public static Result SetValue(ushort device, uint id, double value)
      {
        return CnccDeviceSetValue(device, id, value);
      }

      /// <summary>
      /// <para>Get a binary buffer.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="buffer">Pointer to receive the datastructure.</param>
      /// <param name="size">
      /// <para>Size of the buffer in byte.</para>
      /// <para>When insufficient buffer size, this will be adjusted to actual required and the return value will be set to CNCC_INVALID_BUFFER_SIZE.</para>
      /// </param>
      /// <param name="typeSize">Size of a data structure element.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccDeviceGetArray(ushort device, uint id, IntPtr buffer, ref uint size,
          out uint typeSize);

      /// <summary>
      /// <para>Get a binary buffer.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="buffer">Pointer to receive the datastructure.</param>
      /// <param name="size">Size of the buffer in byte.</param>
      /// <param name="typeSize">Size of a data structure element.</param>
      /// <returns>Error code.</returns>
      public static Result GetArray(ushort device, uint id, out byte[] buffer, ref uint size,
        out uint typeSize)
      {
        // A null buffer means the read failed; on CNCCRESULT_INVALID_BUFFER_SIZE the size argument
        // now holds the required byte count, so the caller can retry with that value.
        buffer = null;
        // The caller's size must be at least 0 when cast to int; a value above int.MaxValue turns
        // negative here.
        IntPtr ptr = Marshal.AllocHGlobal((int)size);
        var ret = CnccDeviceGetArray(device, id, ptr, ref size, out typeSize);
        if (ret == Result.CNCCRESULT_OK)
        {
          // The size after the call is the byte count the library reports, so the returned array
          // may be shorter than the requested allocation.
          buffer = new byte[size];
          Marshal.Copy(ptr, buffer, 0, (int)size);
        }
        // The unmanaged block is freed on every path that returns a code, but an exception thrown
        // between allocation and this line would leave it allocated.
        Marshal.FreeHGlobal(ptr);
        return ret;
      }

      /// <summary>
      /// <para>Set a binary buffer.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="buffer">Pointer to the datastructure.</param>
      /// <param name="size">Size of the buffer in byte.</param>
      /// <returns>Error code.</returns>
      [DllImport("cncc.dll")]
      private static extern Result CnccDeviceSetArray(ushort device, uint id, IntPtr buffer, uint size);

      /// <summary>
      /// <para>Set a binary buffer.</para>
      /// </summary>
      /// <param name="device">Device type.</param>
      /// <param name="id">Device identifier, actual meaning is defined by the device type.</param>
      /// <param name="buffer">Pointer to the datastructure.</param>
      /// <returns>Error code.</returns>
      public static Result SetArray(ushort device, uint id, byte[] buffer)
      {
        // The bytes are copied into unmanaged memory so the native side gets a fixed pointer; a
        // null buffer throws here before any allocation.
        IntPtr ptr = Marshal.AllocHGlobal(buffer.Length);
        Marshal.Copy(buffer, 0, ptr, buffer.Length);
        var ret = CnccDeviceSetArray(device, id, ptr, (uint)buffer.Length);
        Marshal.FreeHGlobal(ptr);
        return ret;
      }
    }

    #endregion
  }
}

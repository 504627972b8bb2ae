namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  /// <summary>
  /// Access to the CNC-Controller
  /// </summary>
  public interface ICnc
  {
    /// <summary>
    /// Version of the CNC
    /// </summary>
    string Version { get; }

    /// <summary>
    /// Is the CNC is running
    /// </summary>
    bool IsRunning { get; }

    /// <summary>
    /// Get a variable from CNC
    /// </summary>
    /// <typeparam name="T">the type to get</typeparam>
    /// <param name="name">name of the variable</param>
    /// <param name="value">the value to receive</param>
    /// <returns>true on success false otherwise</returns>
    bool GetVar<T>(string name, out T value);

    /// <summary>
    /// Set a variable in CNC
    /// </summary>
    /// <typeparam name="T">the type to set</typeparam>
    /// <param name="name">name of the variable</param>
    /// <param name="value">the value to set</param>
    /// <returns>true on success false otherwise</returns>
    bool SetVar<T>(string name, T value);

    /// <summary>
    /// Get a parameter
    /// </summary>
    /// <typeparam name="T">the type to get</typeparam>
    /// <param name="key">key of the parameter</param>
    /// <param name="category">the category to get from</param>
    /// <param name="value">the value to receive</param>
    /// <returns>true on success false otherwise</returns>
    bool GetParam<T>(string key, string category, out T value);

    /// <summary>
    /// Wait for a variable to get a value
    /// </summary>
    /// <typeparam name="T">the type to wait for</typeparam>
    /// <param name="name">name of the variable</param>
    /// <param name="value">the value to wait for</param>
    /// <returns>true on success false otherwise</returns>
    bool WaitFor<T>(string name, T value);
  }
}

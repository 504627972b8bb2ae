namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  using System;
  using System.ComponentModel.Composition;
  using System.Linq;

  /// <summary>
  /// Class to access the CNC-Controller
  /// </summary>
  [Export(typeof(ICnc))]
  [ExportMetadata("Mode", MetadataMode.Online)]
  internal class CncService : ICnc
  {
    /// <summary>
    /// The wait time in milliseconds used by WaitFor
    /// </summary>
    private const int WaitTime = 5000;

    /// <summary>
    /// Initializes a new instance of the <see cref="CncService"/> class.
    /// </summary>
    public CncService()
    {
    }

    /// <summary>
    /// Version of the CNC
    /// </summary>
    public string Version
    {
      get { return CncConnect.System.Version.ToString(); }
    }

    /// <summary>
    /// Is the CNC is running
    /// </summary>
    public bool IsRunning
    {
      get
      {
         return CncConnect.System.IsRunning;
      }
    }

    /// <summary>
    /// Get a variable from CNC
    /// </summary>
    /// <typeparam name="T">the type to get</typeparam>
    /// <param name="name">name of the variable</param>
    /// <param name="value">the value to receive</param>
    /// <returns>true on success false otherwise</returns>
    public bool GetVar<T>(string name, out T value)
    {
      // The out value stays at its default whenever the read fails, so a false return never leaves
      // partial data in it.
      value = default(T);
      CncConnect.Result res;

      if (typeof(T) == typeof(bool))
      {
        bool val;

        if ((res = CncConnect.Variable.GetBool(name, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else if (typeof(T) == typeof(double))
      {
        double val;

        if ((res = CncConnect.Variable.GetFloat(name, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else if (typeof(T) == typeof(int))
      {
        int val;

        if ((res = CncConnect.Variable.GetInt(name, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else if (typeof(T) == typeof(string))
      {
        string val;

        if ((res = CncConnect.Variable.GetString(name, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else
      {
        // Only bool, double, int and string map to native calls; any other type throws, so res is
        // always assigned before the final check.
        throw new Exception("Unsupported type '" + typeof(T).ToString() + "'!");
      }

      return res == CncConnect.Result.CNCCRESULT_OK;
    }

    /// <summary>
    /// Set a variable in CNC
    /// </summary>
    /// <typeparam name="T">the type to set</typeparam>
    /// <param name="name">name of the variable</param>
    /// <param name="value">the value to set</param>
    /// <returns>true on success false otherwise</returns>
    public bool SetVar<T>(string name, T value)
    {
      // Starts as OK, but every supported type assigns it, and every other type throws.
      CncConnect.Result res = CncConnect.Result.CNCCRESULT_OK;

      if (typeof(T) == typeof(bool))
      {
        // The double cast through object works only because T is exactly bool here; any other T is
        // stopped by the type checks first.
        res = (CncConnect.Variable.SetBool(name, (bool)(object)value));
      }
      else if (typeof(T) == typeof(double))
      {
        res = CncConnect.Variable.SetFloat(name, (double)(object)value);
      }
      else if (typeof(T) == typeof(int))
      {
        res = CncConnect.Variable.SetInt(name, (int)(object)value);
      }
      else if (typeof(T) == typeof(string))
      {
        res = CncConnect.Variable.SetString(name, (string)(object)value);
      }
      else
      {
        throw new Exception("Unsupported type '" + typeof(T).ToString() + "'");
      }

      return res == CncConnect.Result.CNCCRESULT_OK;
    }

    /// <summary>
    /// Get a parameter
    /// </summary>
    /// <typeparam name="T">the type to get</typeparam>
    /// <param name="key">key of the parameter</param>
    /// <param name="category">the category to get from</param>
    /// <param name="value">the value to receive</param>
    /// <returns>true on success false otherwise</returns>
    public bool GetParam<T>(string key, string category, out T value)
    {
      value = default(T);
      CncConnect.Result res;

      if (typeof(T) == typeof(bool))
      {
        bool val;

        if ((res = CncConnect.Parameter.GetBool(key, category, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else if (typeof(T) == typeof(double))
      {
        double val;

        if ((res = CncConnect.Parameter.GetFloat(key, category, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else if (typeof(T) == typeof(int))
      {
        // Parameters are read as unsigned, but callers ask for int.
        uint val;
        if ((res = CncConnect.Parameter.GetInt(key, category, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          // The cast is unchecked, so values above int.MaxValue wrap to negative numbers instead
          // of throwing; for example 4294967295 becomes -1.
          value = (T) (object) unchecked((int)val);
        }
      }
      else if (typeof(T) == typeof(string))
      {
        string val;

        // String parameters pass through a 100-character buffer, so no more than 99 characters are
        // returned.
        if ((res = CncConnect.Parameter.GetString(key, category, out val)) == CncConnect.Result.CNCCRESULT_OK)
        {
          value = (T)(object)val;
        }
      }
      else
      {
        throw new Exception("Unsupported type '" + typeof(T).ToString() + "'");
      }

      return res == CncConnect.Result.CNCCRESULT_OK;
    }

    /// <summary>
    /// Wait for a variable to get a value
    /// </summary>
    /// <typeparam name="T">the type to wait for</typeparam>
    /// <param name="name">name of the variable</param>
    /// <param name="value">the value to wait for</param>
    /// <returns>true on success false otherwise</returns>
    public bool WaitFor<T>(string name, T value)
    {
      // Only bool waits are supported; every other type returns false at once, without waiting and
      // without throwing.
      bool retVal = false;

      if (typeof(T) == typeof(bool))
      {
        // The wait is limited to WaitTime, 5000 ms; a timeout also returns false.
        CncConnect.Result res = CncConnect.Variable.WaitBool(name,(bool)(object) value,WaitTime);
        retVal = res == CncConnect.Result.CNCCRESULT_OK;
      }

      return retVal;
    }
  }
}

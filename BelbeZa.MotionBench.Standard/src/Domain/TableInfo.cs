/*
 * Models parameter table rows as a tree. A TableInfo holds a fixed id and name, a child list and
 * an initialised flag, and its other virtual members return empty defaults. ParameterTableInfo
 * wraps a DeviceParameter and forwards Name, Description, Units and Value to it, turning the typed
 * value into a display value by ParameterType and parsing edited text back for double arrays. A
 * row built without a DeviceParameter reports empty Name, Description and Units and a null Value.
 */
using System;
using System.Collections.Generic;
using BelbeZa.MotionBench.Devices.Domain;
using System.Windows;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// A row of a parameter table.
    /// </summary>
    public class TableInfo
    {
        private string id;
        private string name;
        /// <summary>
        /// Backing flag for the base IsInitialised. ParameterTableInfo overrides that property with
        /// its own field, so this one is not used there.
        /// </summary>
        bool wu=false;

        public TableInfo(string name,string id)
        {
            this.id = id;
            this.name = name;
        }
        /// <summary>
        /// Leaves id and name null, so ID and Name return null for rows built this way.
        /// </summary>
        public TableInfo()
        {

        }
        /// <summary>
        /// Created once per row and exposed only through a getter, so Children is never null and
        /// callers add sub-rows to this same list.
        /// </summary>
        private List<TableInfo> children=new List<TableInfo>();
        public List<TableInfo> Children
        {        
            get { return children; }
        }
   
        /// <summary>
        /// Identifier of the row.
        /// </summary>
        public virtual string ID
        {
            get { return id; }
        }
        /// <summary>
        /// The base row has no parameter. Subclasses return one to enable parameter-backed display.
        /// </summary>
        public virtual DeviceParameter DeviceParameter
        {
            get
            {
                return null;
            }
        }
        public virtual string Name
        {
            get { return name; }
        }
        public virtual string Description
        {
            get { return string.Empty; }
        }
        public virtual bool IsInitialised
        {
            get { return wu; }
            set { wu = value; }
        }
        /// <summary>
        /// Value of the parameter
        /// </summary>
        public virtual object Value
        {
            // The base row has no value: reads give an empty string and writes are discarded.
            get { return string.Empty; }
            set { }
        }

        public virtual string Units
        {
            get { return string.Empty; }
        }

    }

    public class ParameterTableInfo : TableInfo
    {
        private DeviceParameter deviceParameter;

        /// <summary>
        /// Passes an empty name to the base, because Name here comes from the parameter's
        /// DisplayName. The row id is the text form of the parameter's Identifier.
        /// </summary>
        public ParameterTableInfo(DeviceParameter deviceParameter)
            :base(string.Empty,deviceParameter.Identifier.ToString())
        {
            this.deviceParameter = deviceParameter;
        }

        /// <summary>
        /// Leaves deviceParameter null, so the name given here is never shown: Name, Description
        /// and Units return empty strings and Value returns null.
        /// </summary>
        public ParameterTableInfo(string name, string id)
            : base(name, id)
        {

        }
        public override DeviceParameter DeviceParameter
        {
            get
            {
                return deviceParameter;
            }

        }
        /// <summary>
        /// Separate from the base wu flag, so setting IsInitialised on this type leaves that flag
        /// unchanged.
        /// </summary>
        bool isInitialised = false;
        public override bool IsInitialised
        {
            get { return isInitialised; }
            set { isInitialised = value; }
        }
        public override string Name
        {
            get
            {
                if (DeviceParameter != null)
                {
                    return DeviceParameter.DisplayName;
                }
                else
                    return string.Empty;
            }
        }

        public override string Description
        {
            get
            {
                if (DeviceParameter != null)
                {
                    return DeviceParameter.Description;
                }
                else
                    return string.Empty;
            }
        }

        public override object Value
        {
            get
            {
                object val = null;
                // With no parameter or no value, the result stays null.
                if (DeviceParameter != null && DeviceParameter.Value != null)
                {
                    if (DeviceParameter.ParameterType == typeof(System.Boolean))
                    {
                        // The unboxing cast needs Value to hold a boxed bool. Any other content
                        // throws InvalidCastException.
                        bool val2 = (bool)DeviceParameter.Value;
                        val = val2;
                    }
                    else if (DeviceParameter.ParameterType == typeof(System.Double))
                    {
                        val = DeviceParameter.Value;
                    }
                    else if (DeviceParameter.ParameterType == typeof(System.Int32[]))
                    {
                        int[] ints = DeviceParameter.Value as int[];
                        // Shows an int array as "1, 2, 3". If Value is not actually an int[], its
                        // ToString text is used instead.
                        val = ints != null ? string.Join(", ", Array.ConvertAll(ints, i => i.ToString())) : DeviceParameter.Value.ToString();
                    }
                    else if (DeviceParameter.ParameterType == typeof(System.Enum))
                    {
                        val = DeviceParameter.Value;
                    }
                    else if (DeviceParameter.ParameterType == typeof(System.Enum[]))
                    {
                        // Appends four dots to the value's ToString text, marking the display as a
                        // summary.
                        val = DeviceParameter.Value + "....";
                    }
                    else if (DeviceParameter.ParameterType == typeof(System.Double[]))
                    {
                        string strVal = string.Empty;
                        LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock valBLock = DeviceParameter.RTCharacteristic as LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock;
                        // Only an unindexed parameter shows its numbers. An indexed one falls back
                        // to the dotted summary below.
                        if (DeviceParameter.Index == null)
                        {
                            int limit = 1;
                            double[] vals = DeviceParameter.Value as double[];
                            for (int index = 0; index < vals.Length; index++)
                            {
                                double d = vals[index];
                                strVal += d.ToString() + ", ";
                                // After each value, limit equals index + 2, so the loop stops once
                                // ArraySizeRead values are written. For example, with
                                // ArraySizeRead 3 and five values, it emits "a, b, c, ". At least
                                // one value is always emitted when the array is non-empty.
                                if (valBLock.ArraySizeRead < ++limit)
                                {
                                    break;
                                }
                            }
                            // Drops the trailing ", " left by the loop, turning "a, b, c, " into
                            // "a, b, c".
                            int lastComma = strVal.LastIndexOf(",");
                            if (lastComma >= 0)
                                strVal=strVal.Remove(lastComma);
                            val = strVal;
                        }
                        else
                            val = DeviceParameter.Value + "....";
                    }
                    else if (DeviceParameter.ParameterType == typeof(System.String))
                    {
                        val = DeviceParameter.Value;
                    }
                    else
                        val = null;
                }
                return val;
            }
            set
            {
                if (DeviceParameter.ParameterType == typeof(System.Boolean))
                {
                    DeviceParameter.Value = value;
                }
                else if (DeviceParameter.ParameterType == typeof(System.Double))
                {
                    DeviceParameter.Value = value;
                }
                else if (DeviceParameter.ParameterType == typeof(System.Int32[]))
                {
                    // Stores the incoming object as given, without converting it to an int array.
                    DeviceParameter.Value = value; 
                }
                else if (DeviceParameter.ParameterType == typeof(System.Enum))
                {
                    DeviceParameter.Value = value;
                }
                else if (DeviceParameter.ParameterType == typeof(System.Double[]))
                {
                    // Takes comma-separated text, such as the getter's output.
                    string val = value as string;
                    LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock valBLock = DeviceParameter.RTCharacteristic as LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock;
                    
                    // Edits the existing array in place and does not assign DeviceParameter.Value,
                    // so the parameter keeps the same array instance.
                    double[] vals = DeviceParameter.Value as double[];
                    if (val != null&&vals!=null)
                    {
                        string[] valstrings = val.Split(',');
                        // Text entries beyond the array length are ignored. Array slots with no
                        // matching entry keep their old values.
                        for (int index = 0; index < valstrings.Length; index++)
                        {
                            if (index < vals.Length)
                            {
                                string valString=valstrings[index];
                                if (!string.IsNullOrEmpty(valString))
                                {
                                    // Leading spaces after the commas are accepted by the default
                                    // parse. Text that fails to parse sets the slot to 0.
                                    double.TryParse(valString, out vals[index]);
                                }
                                else
                                {
                                    // An empty entry, such as the gap in "1,,3", clears that slot
                                    // to 0.
                                    vals[index] = 0;
                                }
                            }
                        }
                    }
                }
                else if (DeviceParameter.ParameterType == typeof(System.String))
                {
                    DeviceParameter.Value = value;
                }
                else
                    DeviceParameter.Value = null;
            }
        }

        public override string Units
        {
            get
            {
                // Units are shown only while the parameter has a value, so an unset parameter
                // displays no unit.
                if ((DeviceParameter != null) && (DeviceParameter.Value != null))
                {
                    return DeviceParameter.Units;
                }
                else
                    return string.Empty;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// A standalone (DCSM) function that a digital input can trigger: its name and the drive
    /// parameter the input sets. The entry with no parameter name stands for no function.
    /// </summary>
    public class DCSFunctionTrigger
    {
        public string Name { get; set; }

        public string ParameterName { get; set; }

        /// <summary>
        /// The functions of the trigger configuration file (Settings.DcsFunctionTriggerConfig)
        /// that ships in the program's folder.
        /// </summary>
        public static List<DCSFunctionTrigger> CreateList()
        {
            var reader = new DcsConfigReader();
            reader.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.Default.DcsFunctionTriggerConfig));
            return new List<DCSFunctionTrigger>(reader.DcsFunctionTriggerList);
        }

        public override bool Equals(object obj)
        {
            var other = obj as DCSFunctionTrigger;
            return other != null && other.Name == this.Name;
        }

        public override int GetHashCode()
        {
            return (this.Name ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}

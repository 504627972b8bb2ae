using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Reads and writes the digital I/O configuration of a drive. An input's function is held as
    /// the profile id (IDN or object index) of the function's parameter, 0 for none; an output's
    /// parameter likewise, 0 for a hardware controlled output. Parameters a drive lacks are left
    /// out.
    /// </summary>
    public class DigitalIOConfigService : IDigitalIOConfigService
    {
        private readonly Device device;
        private readonly Parameter inputTriggerIdn = new Parameter("DCSM__au16InputTrigger_Idn");
        private readonly Parameter inputPolarity = new Parameter("HWDIO__biInputPolarity");
        private readonly Parameter outputIdn = new Parameter("HWDIO__au16Output_Idn");
        private readonly Parameter outputMask = new Parameter("HWDIO__au32Output_Mask");
        private readonly Parameter outputInvertMask = new Parameter("HWDIO__au32Output_InvertMask");
        private readonly Parameter outputSafeMask = new Parameter("HWDIO__au32Output_SafeMask");
        private readonly Parameter outputPolarity = new Parameter("HWDIO__biOutputPolarity");
        private readonly Parameter outputSafeState = new Parameter("HWDIO__biOutputSafeState");
        private readonly Parameter outputValues = new Parameter("HWDIO__u32OutputValues_Physical");
        private List<DCSFunctionTrigger> functionTriggers;
        private List<IdnData> idnDataList;

        public DigitalIOConfigService(Device device)
        {
            this.device = device;
        }

        public Device Device
        {
            get { return this.device; }
        }

        public int NoOfInputs
        {
            get { return Values(this.inputTriggerIdn).Length; }
        }

        public int NoOfOutputs
        {
            get { return Values(this.outputIdn).Length; }
        }

        /// <summary>
        /// The parameters an output can follow, by name; the first entry (IDN 0) stands for none.
        /// </summary>
        public List<IdnData> IdnDataList
        {
            get
            {
                if (this.idnDataList == null)
                {
                    var list = new List<IdnData>();
                    foreach (var name in this.device.GetParameterNames())
                    {
                        var parameter = new DeviceParameter(new Parameter(name), this.device);
                        if (parameter.Identifier != null)
                        {
                            list.Add(new IdnData { Idn = (ushort)parameter.Identifier.Index, VarName = name, DisplayName = parameter.DisplayName, Description = parameter.Description });
                        }
                    }

                    list.Sort();
                    list.Insert(0, new IdnData { Idn = 0, DisplayName = "None", VarName = string.Empty, Description = string.Empty });
                    this.idnDataList = list;
                }

                return this.idnDataList;
            }
        }

        private List<DCSFunctionTrigger> FunctionTriggers
        {
            get { return this.functionTriggers ?? (this.functionTriggers = DCSFunctionTrigger.CreateList()); }
        }

        private IEnumerable<Parameter> Parameters
        {
            get
            {
                return new[] { this.inputTriggerIdn, this.inputPolarity, this.outputIdn, this.outputMask, this.outputInvertMask, this.outputSafeMask, this.outputPolarity, this.outputSafeState, this.outputValues }
                    .Where(x => this.device.ParameterExists(x.Name));
            }
        }

        public void Read()
        {
            using (var reader = this.device.CreateReader())
            {
                reader.Read(this.Parameters.ToList());
            }
        }

        public bool Write()
        {
            using (var writer = this.device.CreateWriter())
            {
                return writer.TryWrite(this.Parameters.Where(x => x.Value != null).ToList());
            }
        }

        public bool IsDcsmSupported()
        {
            return this.device.ParameterExists(this.inputTriggerIdn.Name);
        }

        public void EnableStandaloneRun(bool enable)
        {
            using (var writer = this.device.CreateWriter())
            {
                writer.Write(new Parameter("DSM__boEnableStandaloneRun"), enable);
            }
        }

        /// <summary>
        /// The function the input triggers; null when the input is not there or its id names no
        /// known function.
        /// </summary>
        public DCSFunctionTrigger GetTriggetIdn(int input)
        {
            var values = Values(this.inputTriggerIdn);
            if (input >= values.Length)
            {
                return null;
            }

            int id = (int)values[input];
            return this.FunctionTriggers.FirstOrDefault(x => id == 0 ? string.IsNullOrEmpty(x.ParameterName) : !string.IsNullOrEmpty(x.ParameterName) && this.device.ParameterExists(x.ParameterName) && this.GetId(x.ParameterName) == id);
        }

        public void SetTriggetIdn(int input, DCSFunctionTrigger trigger)
        {
            Values(this.inputTriggerIdn)[input] = string.IsNullOrEmpty(trigger.ParameterName) ? 0 : this.GetId(trigger.ParameterName);
        }

        public BitArray GetInputPolarity()
        {
            return GetBits(this.inputPolarity, this.NoOfInputs);
        }

        public void SetInputPolarity(BitArray polarity)
        {
            SetBits(this.inputPolarity, polarity);
        }

        public BitArray GetOutputPolarity()
        {
            return GetBits(this.outputPolarity, this.NoOfOutputs);
        }

        public void SetOutputPolarity(BitArray polarity)
        {
            SetBits(this.outputPolarity, polarity);
        }

        public BitArray GetDefaultSafeState()
        {
            return GetBits(this.outputSafeState, this.NoOfOutputs);
        }

        public void SetDefaultSafeState(BitArray safeState)
        {
            SetBits(this.outputSafeState, safeState);
        }

        public BitArray GetDigitalOutput()
        {
            return GetBits(this.outputValues, this.NoOfOutputs);
        }

        public void SetDigitalOutput(BitArray outputs)
        {
            SetBits(this.outputValues, outputs);
        }

        /// <summary>
        /// Switches the outputs on the drive at once.
        /// </summary>
        public void ControlDigitalOutput(BitArray outputs)
        {
            SetBits(this.outputValues, outputs);
            using (var writer = this.device.CreateWriter())
            {
                writer.Write(this.outputValues);
            }
        }

        public IdnData GetOutputIdnData(int output)
        {
            ushort idn = (ushort)Values(this.outputIdn)[output];
            return this.IdnDataList.FirstOrDefault(x => x.Idn == idn) ?? new IdnData { Idn = idn, DisplayName = idn.ToString(CultureInfo.InvariantCulture) };
        }

        public void SetOutputIdnData(int output, IdnData idnData)
        {
            Values(this.outputIdn)[output] = idnData.Idn;
        }

        public uint GetMask(int output)
        {
            return (uint)Values(this.outputMask)[output];
        }

        public void SetMask(int output, uint mask)
        {
            Values(this.outputMask)[output] = mask;
        }

        public uint GetInvertMask(int output)
        {
            return (uint)Values(this.outputInvertMask)[output];
        }

        public void SetInvertMask(int output, uint mask)
        {
            Values(this.outputInvertMask)[output] = mask;
        }

        public uint GetSafeMask(int output)
        {
            return (uint)Values(this.outputSafeMask)[output];
        }

        public void SetSafeMask(int output, uint mask)
        {
            Values(this.outputSafeMask)[output] = mask;
        }

        private static double[] Values(Parameter parameter)
        {
            return parameter.Value as double[] ?? new double[0];
        }

        private static BitArray GetBits(Parameter parameter, int count)
        {
            var value = parameter.Value == null ? 0 : Convert.ToUInt32(parameter.Value, CultureInfo.InvariantCulture);
            var bits = new BitArray(count);
            for (int i = 0; i < count; i++)
            {
                bits[i] = (value & (1u << i)) != 0;
            }

            return bits;
        }

        private static void SetBits(Parameter parameter, BitArray bits)
        {
            uint value = 0;
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                {
                    value |= 1u << i;
                }
            }

            parameter.Value = (double)value;
        }

        private int GetId(string parameterName)
        {
            return this.device.GetProfileId(parameterName);
        }
    }
}

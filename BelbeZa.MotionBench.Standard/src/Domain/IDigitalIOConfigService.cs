using System.Collections;
using System.Collections.Generic;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// The digital I/O configuration of a drive: Read takes it from the drive, the Get and Set
    /// methods work on what was read, Write sends it back. Inputs trigger standalone functions;
    /// an output is either switched by hand (hardware controlled, IDN 0) or follows the masked
    /// bits of a parameter (general purpose).
    /// </summary>
    public interface IDigitalIOConfigService
    {
        Device Device { get; }

        int NoOfInputs { get; }

        int NoOfOutputs { get; }

        List<IdnData> IdnDataList { get; }

        void Read();

        bool Write();

        bool IsDcsmSupported();

        void EnableStandaloneRun(bool enable);

        DCSFunctionTrigger GetTriggetIdn(int input);

        void SetTriggetIdn(int input, DCSFunctionTrigger trigger);

        BitArray GetInputPolarity();

        void SetInputPolarity(BitArray polarity);

        BitArray GetOutputPolarity();

        void SetOutputPolarity(BitArray polarity);

        BitArray GetDefaultSafeState();

        void SetDefaultSafeState(BitArray safeState);

        BitArray GetDigitalOutput();

        void SetDigitalOutput(BitArray outputs);

        void ControlDigitalOutput(BitArray outputs);

        IdnData GetOutputIdnData(int output);

        void SetOutputIdnData(int output, IdnData idnData);

        uint GetMask(int output);

        void SetMask(int output, uint mask);

        uint GetInvertMask(int output);

        void SetInvertMask(int output, uint mask);

        uint GetSafeMask(int output);

        void SetSafeMask(int output, uint mask);
    }
}

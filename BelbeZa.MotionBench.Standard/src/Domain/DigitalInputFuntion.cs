using System.Linq;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// A standalone function (named by its parameter) and the digital input that triggers it, as
    /// the drive's I/O configuration holds it; Index is -1 when no input triggers it.
    /// </summary>
    public class DigitalInputFuntion
    {
        private readonly IDigitalIOConfigService configService;

        public DigitalInputFuntion(IDigitalIOConfigService configService, string parameterName)
        {
            this.configService = configService;
            this.ParameterName = parameterName;

            configService.Read();
            this.Index = -1;
            for (int i = 0; i < configService.NoOfInputs; i++)
            {
                var trigger = configService.GetTriggetIdn(i);
                if (trigger != null && trigger.ParameterName == parameterName)
                {
                    this.Index = i;
                    this.Polarity = configService.GetInputPolarity().Get(i) ? Polarity.ActiveLow : Polarity.ActiveHigh;
                }
            }
        }

        public Device Device
        {
            get { return this.configService.Device; }
        }

        public string ParameterName { get; private set; }

        public int Index { get; private set; }

        public Polarity Polarity { get; private set; }

        /// <summary>
        /// Lets the given input trigger this function, with the given polarity, and writes the
        /// configuration to the drive; the input that triggered it before triggers nothing.
        /// </summary>
        public bool Assign(int index, Polarity polarity)
        {
            var function = DCSFunctionTrigger.CreateList();
            if (this.Index != -1)
            {
                this.configService.SetTriggetIdn(this.Index, function.First(x => string.IsNullOrEmpty(x.ParameterName)));
            }

            this.configService.SetTriggetIdn(index, function.First(x => x.ParameterName == this.ParameterName));
            var polarities = this.configService.GetInputPolarity();
            polarities.Set(index, polarity == Polarity.ActiveLow);
            this.configService.SetInputPolarity(polarities);

            this.Index = index;
            this.Polarity = polarity;
            return this.configService.Write();
        }

        public override string ToString()
        {
            return this.Index == -1 ? "None" : string.Format("Digital input {0}", this.Index + 1);
        }
    }
}

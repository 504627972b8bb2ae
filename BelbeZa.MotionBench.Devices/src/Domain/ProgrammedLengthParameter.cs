/*
 * Represents a programmable or array parameter whose element count lives in a separate length
 * parameter. The constructor takes that parameter's name from profile metadata, or derives it for
 * three known names, and checks that the device has it. Assigning a double array or a string to
 * Value updates the length, and ProgrammedLength reads it back.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Programmable or array parameter - Length is specified using another parameter
    /// </summary>
    public class ProgrammedLengthParameter : DeviceParameter
    {
        public ProgrammedLengthParameter(Parameter parameter, Device device)
            : base(parameter, device)
        {
            var lengthName = this.ProfileMetaData.ProgramLengthName;

            // this should not be required now, in future - but keeping for back-compatability
            if (string.IsNullOrEmpty(lengthName) && IsProgrammableLengthParameterLegacy(parameter.Name))
            {
                // For example, "OSNVP_au16OperationalDataList_Stored" becomes
                // "OSNVP_u16OperationalDataList_Stored_PgmLen".
                lengthName = ExtractProgrammedLengthNameLegacy(parameter.Name);
            }

            // Construction fails with InvalidOperationException when no length name is found or
            // when the device lacks that parameter, so every instance ends up with a length
            // parameter.
            if (string.IsNullOrEmpty(lengthName))
            {
                var message = string.Format(CultureInfo.InvariantCulture, "'{0}' is not a programmable length parameter.", parameter.Name);
                throw new InvalidOperationException(message);
            }

            if (!device.ParameterExists(lengthName))
            {
                var message = string.Format(CultureInfo.InvariantCulture, "'{0}' does not exist.", lengthName);
                Slf.LoggerService.GetLogger().Error(message);
                throw new InvalidOperationException(message);
            }

            this.LengthParameter = new Parameter(lengthName);

            var synced = parameter as ProgrammedLengthParameter;

            // When the source is itself a ProgrammedLengthParameter, its current length value is
            // copied, so the new instance starts with the same count.
            if (synced != null)
            {
                this.LengthParameter.Value = synced.LengthParameter.Value;
            }
        }

        public Parameter LengthParameter { get; private set; }

        public override object Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                base.Value = value;

                // A null value, or one set before the constructor has assigned LengthParameter,
                // only updates the base value; types other than double[] and string leave the
                // length untouched.
                if (value != null && this.LengthParameter != null)
                {
                    var doubleArrayValue = value as double[];

                    if (doubleArrayValue != null)
                    {
                        this.LengthParameter.Value = doubleArrayValue.Length;
                        return;
                    }

                    var stringValue = value as string;

                    if (stringValue != null)
                    {
                        this.LengthParameter.Value = stringValue.Length;
                    }
                }
            }
        }

        public int ProgrammedLength
        {
            get
            {
                var length = 0;

                if (this.LengthParameter != null)
                {
                    // Convert.ToInt32 turns a null length value into 0.
                    length = Convert.ToInt32(this.LengthParameter.Value);
                }

                return length;
            }
        }

        public static bool IsProgrammableLengthParameterLegacy(string name)
        {
            return (new[]
                         {
                             "OSNVP_au16OperationalDataList_Stored",
                             "OSNVP_au16OperationalDataList_Selected",
                             "OSNVP_au16OperationalDataList_All"
                         }).Contains(name);
        }

        private static string ExtractProgrammedLengthNameLegacy(string parameterName)
        {
            var extractedLengthName = string.Empty;

            // Copies characters up to the first underscore, then skips that underscore and the
            // next four characters, inserts "_u16" and appends "_PgmLen". A name with no
            // underscore comes back unchanged.
            for (int i = 0; i < parameterName.Length; i++)
            {
                if (parameterName[i] != '_')
                {
                    extractedLengthName += parameterName[i];
                    continue;
                }

                extractedLengthName += "_u16" + parameterName.Substring(i + 5) + "_PgmLen";
                break;
            }

            return extractedLengthName;
        }
    }
}

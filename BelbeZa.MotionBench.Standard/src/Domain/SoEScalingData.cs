using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Whether positions are scaled as a linear or a rotary axis.
    /// </summary>
    public enum SoEScalingTypes
    {
        Linear,
        Rotary
    }

    /// <summary>
    /// How a quantity is scaled: not at all, by the drive's preferred units, or by the factor and
    /// exponent parameters.
    /// </summary>
    public enum SoEScalingMethods
    {
        [Description("No scaling")]
        NoScaling,
        [Description("Preferred scaling")]
        PreferredScaling,
        [Description("Parameter scaling")]
        ParameterScaling
    }

    /// <summary>
    /// The SoE scaling of a drive, from the scaling type parameters of position, velocity,
    /// acceleration and torque (bits 0-2: 0 none, 1 linear, 2 rotary; bit 3: parameter scaling
    /// rather than preferred), and the factor and exponent parameters. ApplyScaling writes the
    /// types and runs the drive's scaling command.
    /// </summary>
    public class SoEScalingData : NotificationObject
    {
        private const uint MethodMask = 0x7;
        private const uint ParameterScalingBit = 0x8;
        private const string RecalculateCommand = "ECSOESC_biRecalcScaling_ProcCmd";

        private readonly Parameter positionType = new Parameter("ECSOESC__biScale_Position_Type");
        private readonly Parameter velocityType = new Parameter("ECSOESC__biScale_Velocity_Type");
        private readonly Parameter accelerationType = new Parameter("ECSOESC__biScale_Acceleration_Type");
        private readonly Parameter torqueType = new Parameter("ECSOESC__biScale_Torque_Type");
        private Device device;
        private SoEScalingTypes scalingType;
        private SoEScalingMethods positionScalingMethod;
        private SoEScalingMethods velocityScalingMethod;
        private SoEScalingMethods accelerationScalingMethod;
        private SoEScalingMethods torqueScalingMethod;

        public SoEScalingData()
            : base(null)
        {
        }

        public SoEScalingTypes ScalingType
        {
            get { return this.scalingType; }
            set { this.Set(ref this.scalingType, value, "ScalingType"); }
        }

        public SoEScalingMethods PositionScalingMethod
        {
            get { return this.positionScalingMethod; }
            set { this.Set(ref this.positionScalingMethod, value, "PositionScalingMethod"); }
        }

        public SoEScalingMethods VelocityScalingMethod
        {
            get { return this.velocityScalingMethod; }
            set { this.Set(ref this.velocityScalingMethod, value, "VelocityScalingMethod"); }
        }

        public SoEScalingMethods AccelerationScalingMethod
        {
            get { return this.accelerationScalingMethod; }
            set { this.Set(ref this.accelerationScalingMethod, value, "AccelerationScalingMethod"); }
        }

        public SoEScalingMethods TorqueScalingMethod
        {
            get { return this.torqueScalingMethod; }
            set { this.Set(ref this.torqueScalingMethod, value, "TorqueScalingMethod"); }
        }

        /// <summary>
        /// The factor and exponent parameters with the grid category each belongs to.
        /// </summary>
        public List<CategorizedParameter> ScalingParameters { get; private set; }

        /// <summary>
        /// Reads the scaling types from the drive.
        /// </summary>
        public void Initialise(Device device)
        {
            this.device = device;
            using (var reader = device.CreateReader())
            {
                reader.Read(this.positionType, this.velocityType, this.accelerationType, this.torqueType);
            }

            this.scalingType = (Bits(this.positionType) & MethodMask) == 2 ? SoEScalingTypes.Rotary : SoEScalingTypes.Linear;
            this.positionScalingMethod = GetMethod(this.positionType);
            this.velocityScalingMethod = GetMethod(this.velocityType);
            this.accelerationScalingMethod = GetMethod(this.accelerationType);
            this.torqueScalingMethod = GetMethod(this.torqueType);

            this.ScalingParameters = new List<CategorizedParameter>
            {
                new CategorizedParameter("ECSOESC__u16Scale_Position_LinFactor", Resources.PositionScalingSettings),
                new CategorizedParameter("ECSOESC__s16Scale_Position_LinExp", Resources.PositionScalingSettings),
                new CategorizedParameter("ECSOESC__u32Scale_Position_RotResolution", Resources.PositionScalingSettings),
                new CategorizedParameter("JCMOD__s32ModuloValue", Resources.PositionScalingSettings),
                new CategorizedParameter("ECSOESC__u16Scale_Velocity_Factor", Resources.VelocityScalingSettings),
                new CategorizedParameter("ECSOESC__s16Scale_Velocity_Exp", Resources.VelocityScalingSettings),
                new CategorizedParameter("ECSOESC__u16Scale_Acceleration_Factor", Resources.AccelerationScalingSettings),
                new CategorizedParameter("ECSOESC__s16Scale_Acceleration_Exp", Resources.AccelerationScalingSettings),
                new CategorizedParameter("ECSOESC__u16Scale_Torque_Factor", this.GetCategoryName()),
                new CategorizedParameter("ECSOESC__s16Scale_Torque_Exp", this.GetCategoryName()),
            };
        }

        /// <summary>
        /// The grid category of the torque scaling, which a linear axis scales as force.
        /// </summary>
        public string GetCategoryName()
        {
            return this.scalingType == SoEScalingTypes.Linear
                ? string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", Resources.ForceLabel, Resources.ScalingLabel.ToLower(CultureInfo.CurrentCulture), Resources.Settings.ToLower(CultureInfo.CurrentCulture))
                : Resources.TorqueScalingSettings;
        }

        /// <summary>
        /// Writes the scaling types and runs the drive's scaling command; false when either fails.
        /// </summary>
        public bool ApplyScaling()
        {
            uint kind = this.scalingType == SoEScalingTypes.Rotary ? 2u : 1u;
            SetType(this.positionType, this.positionScalingMethod, kind);
            SetType(this.velocityType, this.velocityScalingMethod, kind);
            SetType(this.accelerationType, this.accelerationScalingMethod, kind);
            SetType(this.torqueType, this.torqueScalingMethod, 1u);

            using (var writer = this.device.CreateWriter())
            {
                if (!writer.TryWrite(new[] { this.positionType, this.velocityType, this.accelerationType, this.torqueType }))
                {
                    return false;
                }
            }

            if (new ProcedureCommand(this.device, RecalculateCommand).Execute() != ExecuteResult.Success)
            {
                return false;
            }

            // The drive's units changed, so the program reads the scaling again.
            this.device.ResetParameterScaling();
            return true;
        }

        private static uint Bits(Parameter parameter)
        {
            return parameter.Value == null ? 0 : Convert.ToUInt32(parameter.Value, CultureInfo.InvariantCulture);
        }

        private static SoEScalingMethods GetMethod(Parameter type)
        {
            uint bits = Bits(type);
            if ((bits & MethodMask) == 0)
            {
                return SoEScalingMethods.NoScaling;
            }

            return (bits & ParameterScalingBit) != 0 ? SoEScalingMethods.ParameterScaling : SoEScalingMethods.PreferredScaling;
        }

        /// <summary>
        /// Sets the method bits of a type parameter, keeping its other bits.
        /// </summary>
        private static void SetType(Parameter type, SoEScalingMethods method, uint kind)
        {
            uint bits = Bits(type) & ~(MethodMask | ParameterScalingBit);
            if (method != SoEScalingMethods.NoScaling)
            {
                bits |= kind;
                if (method == SoEScalingMethods.ParameterScaling)
                {
                    bits |= ParameterScalingBit;
                }
            }

            type.Value = (double)bits;
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                this.OnPropertyChanged(propertyName);
            }
        }
    }
}

/*
 * Represents a motor as a name, a read-only flag, a list of parameters, an optional bitmap and a
 * motor type, in a form that XmlSerializer can write and read. The bitmap is left out of XML
 * through Image and carried instead as PNG bytes through ImageSerialized. CreateMotor builds a
 * motor filled with a fresh set of default servo-control and encoder parameters. CheckMotorType
 * sets and returns the type by reading the low bit of the position feedback parameter through
 * IsLinearMotor. Clone and the copy constructor both go through Copy, which gives the new motor
 * its own bitmap but the same parameter list object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Class to represent a motor.
    /// </summary>
    public class Motor : ICloneable
    {
        private string name;
        private bool readOnly;
        /// <summary>
        /// May be null, for example on a motor built by the parameterless constructor;
        /// IsLinearMotor checks for that.
        /// </summary>
        private List<Parameter> parameters;
        private Bitmap image;
        private MotorType motorType;

        /// <summary>
        /// Initializes a new instance of the <see cref="Motor"/> class.
        /// </summary>
        public Motor()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Motor"/> class 
        /// from another motor.
        /// </summary>
        /// <param name="motor">The motor to clone.</param>
        public Motor(Motor motor)
        {
            // Copy reads members of motor straight away, so a null argument throws
            // NullReferenceException.
            this.Copy(motor);
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the read only flag.
        /// </summary>
        /// <value>The value to set the read only flag to.</value>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public List<Parameter> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        [XmlIgnore]
        public Bitmap Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// Gets or sets the serialized image.
        /// </summary>
        /// <value>The serialized image.</value>
        [XmlElement("Image")]
        public byte[] ImageSerialized
        {
            get
            {
                // With no image, ImageSerialized is null, and the setter turns null back into no
                // image, so a motor without a bitmap round-trips through XML.
                if (Image == null)
                {
                    return null;
                }
                else
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Each read of the getter encodes the bitmap again as PNG and returns a
                        // new array.
                        this.Image.Save(ms, ImageFormat.Png);
                        return ms.ToArray();
                    }
                }
            }

            set
            {
                if (value == null)
                {
                    Image = null;
                }
                else
                {
                    using (MemoryStream ms = new MemoryStream(value))
                    {
                        // GDI+ needs a bitmap loaded from a stream to keep that stream open, so
                        // the pixels are copied into a new Bitmap before both the stream and the
                        // loaded bitmap are disposed.
                        using (Bitmap loaded = new Bitmap(ms))
                        {
                            this.Image = new Bitmap(loaded);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the motor.
        /// </summary>
        /// <value>The type of the motor.</value>
        public MotorType MotorType
        {
            get { return motorType; }
            set { motorType = value; }
        }

        /// <summary>
        /// Creates a new motor.
        /// </summary>
        /// <param name="motorType">The motor type.</param>
        /// <returns>the created motor object.</returns>
        public static Motor CreateMotor(MotorType motorType)
        {
            // Name stays null and ReadOnly false; the given type is stored as is and is not
            // checked against the parameters, whose default feedback type of 0.0 would make
            // CheckMotorType choose RotaryMotor.
            return new Motor
            {
                MotorType = motorType,
                Parameters = CreateCategorizedParameters().ToList()
            };
        }

        /// <summary>
        /// Determains if the current motor is a linear motor.
        /// </summary>
        /// <returns>true if the current motor is a linear motor.</returns>
        public bool IsLinearMotor()
        {
            var result = false;

            if (this.Parameters != null)
            {
                // SingleOrDefault throws InvalidOperationException if two parameters share this
                // name, and a parameter with a null Name throws NullReferenceException.
                var parameter = this.Parameters
                    .Where(x => x.Name.Equals("MCPOS_biPositionFeedback1Type"))
                    .SingleOrDefault();

                if (parameter != null)
                {
                    // Value must hold a boxed double, because unboxing straight to uint would
                    // fail; a string or integer value throws InvalidCastException. Only bit 0
                    // decides the result: 1.0 gives 1 and counts as linear, 2.0 gives 2 and does
                    // not, 3.0 gives 3 and does.
                    var value = (uint)(double)parameter.Value;

                    if ((value & 1) == 1)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the type of the motor.
        /// </summary>
        /// <returns>the type of the motor.</returns>
        public MotorType CheckMotorType()
        {
            // The stored MotorType is overwritten every time. A motor with no parameter list, or
            // without the feedback parameter, becomes RotaryMotor.
            if (this.IsLinearMotor())
            {
                this.MotorType = MotorType.LinearMotor;
            }
            else
            {
                this.MotorType = MotorType.RotaryMotor;
            }

            return this.MotorType;
        }

        /// <summary>
        /// Creates the categorized parameters.
        /// </summary>
        /// <returns>returns.</returns>
        private static IEnumerable<Parameter> CreateCategorizedParameters()
        {
            // Builds new instances on each call, so motors made by CreateMotor never share default
            // parameter objects. Each entry is labelled with a resource string naming its
            // category, either servo control or encoder. Values are a mix of doubles and strings.
            var parameters = new List<CategorizedParameter>()
                {
                    new CategorizedParameter(
                        "WCONT_u16VelPID_Prop_Gain", 
                        Resources.LabelCategoryServoControl)
                    {
                        // Numeric defaults are written as double literals, and the feedback type
                        // default is 0.0 rather than 0, because IsLinearMotor unboxes that value
                        // as a double.
                        Value = 100.0,
                    },
                    new CategorizedParameter(
                        "WCONT_u16VelPID_Integral_Time", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 10.0,
                    },
                    new CategorizedParameter(
                        "ICONT_u16Qaxis_PID_Gain", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 3.0,
                    },
                    new CategorizedParameter(
                        "ICONT_u16Qaxis_PID_Integral_Time", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 3750.0,
                    },
                    new CategorizedParameter(
                        "ICONT_u16Daxis_PID_Gain", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 3.0,
                    },
                    new CategorizedParameter(
                        "ICONT_u16Daxis_PID_Integral_Time", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 3750.0,
                    },
                    new CategorizedParameter(
                        "ICONT_s32PeakCurrent_Motor", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 4.0,
                    },
                    new CategorizedParameter(
                        "ICONT__s32Iq_Limit", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 4.0,
                    },
                    new CategorizedParameter(
                        "MCTH__s32Motor_IContinuous", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 0.5,
                    },
                    new CategorizedParameter(
                        "MCTH__s16Motor_tRise", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 150.0,
                    },
                    new CategorizedParameter(
                        "MCPOS__u16ElectricalPoles_Per_Rev", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 4.0,
                    },
                    new CategorizedParameter(
                        "MCFO__s32Alignment_Current", 
                        Resources.LabelCategoryServoControl)
                    {
                        Value = 4.0,
                    },

                    // Encoder
                    new CategorizedParameter(
                        "HWENC__en16EncoderType_Ch1", 
                        Resources.LabelCategoryEncoder)
                    {
                        Value = "Incremental",
                    },
                    new CategorizedParameter(
                        "HWENC__en16EncoderType_Ch2", 
                        Resources.LabelCategoryEncoder)
                    {
                        Value = "None",
                    },
                    new CategorizedParameter(
                        "MCPOS_en16Source_Motor", 
                        Resources.LabelCategoryEncoder)
                    {
                        Value = "EncoderCh2",
                    },
                    new CategorizedParameter(
                        "MCPOS_biMotorEncoder_ControlWord", 
                        Resources.LabelCategoryEncoder)
                    {
                        Value = 0.0,
                    },
                    new CategorizedParameter(
                        "MCPOS_u32EncoderRevsPerMechRev_Motor", 
                        Resources.LabelCategoryEncoder)
                    {
                        Value = 2500.0,
                    },
                    new CategorizedParameter(
                        "MCPOS_biPositionFeedback1Type",
                        Resources.LabelCategoryEncoder)
                    {
                        Value = 0.0,
                    },
                    new CategorizedParameter(
                        "PEST__s32GearRatio_FeedConstant",
                        Resources.LabelCategoryEncoder)
                    {
                        Value = 0.18,
                    },
                    new CategorizedParameter(
                        "MCPOS_u32EncoderLinearResolution_Motor",
                        Resources.LabelCategoryEncoder)
                    {
                        Value = 0.02 / 1000,
                    },
                };
            // The list of CategorizedParameter is returned as IEnumerable<Parameter>, and
            // CreateMotor turns it into a List<Parameter> with ToList.
            return parameters;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns null for a motor that has not been given a name, such as one made by
            // CreateMotor.
            return this.Name;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A cloned object.</returns>
        public object Clone()
        {
            // The clone gets its own copy of the bitmap, but its Parameters property refers to the
            // same list as this motor.
            return new Motor(this);
        }

        /// <summary>
        /// Copies the specified motor into this instance.
        /// </summary>
        /// <param name="motor">The motor to copy.</param>
        public void Copy(Motor motor)
        {
            // A null or empty source name leaves this motor's name unchanged, so on a new instance
            // it stays null.
            if (!string.IsNullOrEmpty(motor.Name))
            {
                this.Name = motor.Name;
            }

            this.MotorType = motor.MotorType;
            // Only the list reference is copied, so adding, removing or changing parameters
            // through either motor changes both.
            this.Parameters = motor.Parameters;
            this.ReadOnly = motor.ReadOnly;
            if (motor.Image != null)
            {
                // The bitmap is cloned so that disposing or editing the image of one motor does
                // not change the other.
                this.Image = (Bitmap)motor.Image.Clone();
            }
            else
            {
                // Clears any image this motor already had, so that after Copy both motors agree on
                // having no image.
                this.Image = null;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid
{
    /// <summary>
    /// A property that shows a device parameter: named after the parameter (its unique name), with
    /// the parameter's display name, description and units. The value is read from the device when
    /// the property is made and on Refresh; a value set through the grid is written to the device.
    /// An enumerated parameter offers the labels of its value table.
    /// </summary>
    public class DeviceParameterDescriptor : DynamicPropertyDescriptor
    {
        private readonly DeviceParameter parameter;

        public DeviceParameterDescriptor(Device device, string name, string category, params Attribute[] attributes)
            : this(device, new Parameter(name), category, attributes)
        {
        }

        public DeviceParameterDescriptor(Device device, Parameter parameter, string category, params Attribute[] attributes)
            : this(new DeviceParameter(parameter, device), category, attributes)
        {
        }

        private DeviceParameterDescriptor(DeviceParameter parameter, string category, Attribute[] attributes)
            : base(parameter.UniqueName, GetPropertyType(parameter), null, GetAttributes(parameter, category, attributes))
        {
            this.parameter = parameter;
            this.Refresh();
        }

        public DeviceParameter Parameter
        {
            get { return this.parameter; }
        }

        public override bool IsReadOnly
        {
            get { return base.IsReadOnly || this.parameter.IsReadOnly; }
        }

        /// <summary>
        /// Reads the parameter from the device.
        /// </summary>
        public override void Refresh()
        {
            using (IParameterReader reader = this.parameter.Device.CreateReader())
            {
                if (reader.Read(this.parameter))
                {
                    this.SetValueQuietly(this.parameter.Value);
                }
            }
        }

        /// <summary>
        /// Writes the new value to the device and reads back what it holds.
        /// </summary>
        protected override void OnValueSet(object oldValue)
        {
            using (IParameterWriter writer = this.parameter.Device.CreateWriter())
            {
                writer.Write(this.parameter, this.GetValue(null));
            }

            this.Refresh();
        }

        private static Type GetPropertyType(DeviceParameter parameter)
        {
            if (parameter.ParameterType == typeof(Enum))
            {
                return typeof(string);
            }

            if (parameter.ParameterType == typeof(Enum[]))
            {
                return typeof(string[]);
            }

            return parameter.ParameterType;
        }

        private static Attribute[] GetAttributes(DeviceParameter parameter, string category, Attribute[] attributes)
        {
            var result = new List<Attribute>
            {
                new CategoryAttribute(category),
                new DisplayNameAttribute(string.IsNullOrEmpty(parameter.Units) ? parameter.DisplayName : string.Format("{0} [{1}]", parameter.DisplayName, parameter.Units)),
                new DescriptionAttribute(parameter.Description),
            };

            if (parameter.ParameterType == typeof(Enum))
            {
                result.Add(new TypeConverterAttribute(typeof(EnumLabelConverter)));
            }

            // Attributes the caller gives win over those of the parameter.
            result.RemoveAll(x => attributes.Any(y => y.GetType() == x.GetType()));
            result.AddRange(attributes);
            return result.ToArray();
        }

        /// <summary>
        /// Offers the labels of an enumerated parameter's value table.
        /// </summary>
        private class EnumLabelConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var descriptor = context.PropertyDescriptor as DeviceParameterDescriptor;
                return new StandardValuesCollection(descriptor.parameter.EnumValues.Values.ToArray());
            }
        }
    }
}

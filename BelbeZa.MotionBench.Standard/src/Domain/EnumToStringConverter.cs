/*
 * Converts enum values to and from the text of their DescriptionAttribute, and falls back to the
 * member name when a member has no description. Only string is accepted as a source or target
 * type. IsValid is overridden, so every value counts as valid.
 */
using System;

namespace BelbeZa.MotionBench.Standard.Domain
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    public class EnumToStringConverter : EnumConverter
    {
        private readonly Type enumType;

        public EnumToStringConverter(Type type) : base(type)
        {
            this.enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // The value is resolved to its named member so that the member's attributes can be
            // read. For example, Fast marked [Description("High speed")] yields "High speed".
            FieldInfo enumerationField = enumType.GetField(Enum.GetName(enumType, value));

            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(enumerationField, typeof(DescriptionAttribute));

            if (attribute != null)
            {
                return attribute.Description;
            }

            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            DescriptionAttribute attribute = null;

            // Members are scanned in declaration order. The first one whose description equals the
            // text exactly, case included, wins.
            foreach (FieldInfo enumerationField in enumType.GetFields())
            {
                attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(enumerationField, typeof(DescriptionAttribute));

                if (attribute != null && (string)value == attribute.Description)
                {
                    return Enum.Parse(enumType, enumerationField.Name);
                }
            }

            // When no description matches, the text is parsed as a member name, case-sensitively,
            // so "Fast" becomes Fast.
            return Enum.Parse(enumType, (string)value);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return true;
        }
    }
}

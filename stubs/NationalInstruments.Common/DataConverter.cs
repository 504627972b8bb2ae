// Stand-in for NationalInstruments.Common's DataConverter (not served as a package): converts a value, or an
// array element by element, to another type.
using System;
using System.Globalization;

namespace NationalInstruments
{
    public static class DataConverter
    {
        public static TTo Convert<TTo>(object value)
        {
            Type target = typeof(TTo);
            Array source = value as Array;
            if (target.IsArray && source != null)
            {
                Type element = target.GetElementType();
                Array result = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    result.SetValue(System.Convert.ChangeType(source.GetValue(i), element, CultureInfo.InvariantCulture), i);
                }
                return (TTo)(object)result;
            }
            return (TTo)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}

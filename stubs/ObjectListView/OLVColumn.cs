// Stand-in for BrightIdeasSoftware.OLVColumn (ObjectListView, not served as a package): a list
// column that reads its cell values from the row objects.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        private const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;

        public OLVColumn()
        {
            this.IsEditable = true;
            this.Sortable = true;
            this.Groupable = true;
        }

        /// <summary>
        /// Gets or sets the name of the property, field or parameterless method that gives the
        /// cell value; dotted names follow a path ("Parameter.Name").
        /// </summary>
        [DefaultValue(null)]
        public string AspectName { get; set; }

        [DefaultValue(true)]
        public bool IsEditable { get; set; }

        [DefaultValue(true)]
        public bool Sortable { get; set; }

        /// <summary>
        /// Kept for the designer; the list shows no groups.
        /// </summary>
        [DefaultValue(true)]
        public bool Groupable { get; set; }

        /// <summary>
        /// Kept for the designer; cells are drawn by the list itself.
        /// </summary>
        [DefaultValue(null)]
        public Rectangle? CellPadding { get; set; }

        /// <summary>
        /// Gets the cell value of this column for a row object.
        /// </summary>
        public object GetValue(object rowObject)
        {
            if (string.IsNullOrEmpty(this.AspectName) || rowObject == null)
            {
                return null;
            }

            object target = rowObject;
            foreach (string part in this.AspectName.Split('.'))
            {
                if (target == null)
                {
                    return null;
                }

                string name = part.Trim();
                Type type = target.GetType();
                // The most derived declaration first, so a property that hides another is taken.
                PropertyInfo property = null;
                for (Type declaring = type; property == null && declaring != null; declaring = declaring.BaseType)
                {
                    property = declaring.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
                }
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    target = property.GetValue(target, null);
                    continue;
                }

                FieldInfo field = type.GetField(name, Flags);
                if (field != null)
                {
                    target = field.GetValue(target);
                    continue;
                }

                MethodInfo method = type.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    target = method.Invoke(target, null);
                    continue;
                }

                return string.Format(CultureInfo.CurrentCulture, "'{0}' is not a parameter-less method, property or field of type '{1}'", name, type);
            }

            return target;
        }

        internal string GetStringValue(object rowObject)
        {
            object value = this.GetValue(rowObject);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Stores an edited value through AspectName, converting it to the member's type where
        /// it is not already; a value that does not convert is not stored.
        /// </summary>
        internal void PutValue(object rowObject, object newValue)
        {
            if (string.IsNullOrEmpty(this.AspectName) || rowObject == null)
            {
                return;
            }

            string[] parts = this.AspectName.Split('.');
            object target = rowObject;
            for (int i = 0; i < parts.Length - 1 && target != null; i++)
            {
                var column = new OLVColumn { AspectName = parts[i] };
                target = column.GetValue(target);
            }

            if (target == null)
            {
                return;
            }

            string name = parts[parts.Length - 1].Trim();
            PropertyInfo property = target.GetType().GetProperty(name, Flags);
            FieldInfo field = property == null ? target.GetType().GetField(name, Flags) : null;
            Type memberType = property != null ? property.PropertyType : field?.FieldType;
            if (memberType == null || (property != null && !property.CanWrite))
            {
                return;
            }

            object value = newValue;
            if (value != null && !memberType.IsInstanceOfType(value))
            {
                try
                {
                    Type targetType = Nullable.GetUnderlyingType(memberType) ?? memberType;
                    value = targetType.IsEnum ? Enum.Parse(targetType, value.ToString()) : Convert.ChangeType(value, targetType, CultureInfo.CurrentCulture);
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
                {
                    return;
                }
            }

            if (property != null)
            {
                property.SetValue(target, value, null);
            }
            else
            {
                field.SetValue(target, value);
            }
        }
    }
}

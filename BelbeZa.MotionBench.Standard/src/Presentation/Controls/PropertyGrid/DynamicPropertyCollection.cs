using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid
{
    /// <summary>
    /// A set of properties built at run time, shown by a PropertyGrid whose SelectedObject it is.
    /// Each property is looked up by its name.
    /// </summary>
    public class DynamicPropertyCollection : ICustomTypeDescriptor
    {
        private readonly List<DynamicPropertyDescriptor> properties = new List<DynamicPropertyDescriptor>();

        public DynamicPropertyDescriptor this[string name]
        {
            get { return this.properties.Single(x => x.Name == name); }
        }

        /// <summary>
        /// Adds a property holding the given value; the attributes set its category, description,
        /// default, read-only state, editor and converter.
        /// </summary>
        public void Add(string name, Type type, object value, params Attribute[] attributes)
        {
            this.Add(new DynamicPropertyDescriptor(name, type, value, attributes));
        }

        public void Add(DynamicPropertyDescriptor property)
        {
            this.properties.Add(property);
        }

        public void AddRange(IEnumerable<DynamicPropertyDescriptor> properties)
        {
            this.properties.AddRange(properties);
        }

        public void Clear()
        {
            this.properties.Clear();
        }

        /// <summary>
        /// Reads again the values that come from a device.
        /// </summary>
        public void Refresh()
        {
            foreach (var property in this.properties)
            {
                property.Refresh();
            }
        }

        public IEnumerable<string> GetPropertyNames()
        {
            return this.properties.Select(x => x.Name).ToList();
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var browsable = this.properties.Where(x => attributes == null || x.Attributes.Contains(attributes));
            return new PropertyDescriptorCollection(browsable.Cast<PropertyDescriptor>().ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        #endregion
    }
}

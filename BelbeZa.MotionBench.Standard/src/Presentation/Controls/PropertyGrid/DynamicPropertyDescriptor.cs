using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid
{
    /// <summary>
    /// A property of a DynamicPropertyCollection. Its attributes can be changed after it is
    /// added (Attributes.Add), e.g. to show or hide it. A value set through the grid is taken
    /// once the ValueChanged handlers have run without throwing.
    /// </summary>
    public class DynamicPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type type;
        private object value;

        public DynamicPropertyDescriptor(string name, Type type, object value, params Attribute[] attributes)
            : base(name, attributes)
        {
            this.type = type;
            this.value = value;
            this.Attributes = new DynamicAttributeCollection(this);
        }

        /// <summary>
        /// The attributes of the property, to which Add puts one more or replaces one of its kind.
        /// </summary>
        public new DynamicAttributeCollection Attributes { get; private set; }

        public override Type ComponentType
        {
            get { return typeof(DynamicPropertyCollection); }
        }

        public override bool IsReadOnly
        {
            get { return ((ReadOnlyAttribute)base.Attributes[typeof(ReadOnlyAttribute)]).IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return this.type; }
        }

        public override object GetValue(object component)
        {
            return this.value;
        }

        public override void SetValue(object component, object value)
        {
            var oldValue = this.value;
            this.value = value;
            try
            {
                this.OnValueChanged(component, EventArgs.Empty);
            }
            catch
            {
                this.value = oldValue;
                throw;
            }

            this.OnValueSet(oldValue);
        }

        public override bool CanResetValue(object component)
        {
            var defaultValue = (DefaultValueAttribute)base.Attributes[typeof(DefaultValueAttribute)];
            return !this.IsReadOnly && defaultValue != null && !Equals(defaultValue.Value, this.GetValue(component));
        }

        public override void ResetValue(object component)
        {
            var defaultValue = (DefaultValueAttribute)base.Attributes[typeof(DefaultValueAttribute)];
            this.SetValue(component, defaultValue.Value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            var defaultValue = (DefaultValueAttribute)base.Attributes[typeof(DefaultValueAttribute)];
            return defaultValue != null && !Equals(defaultValue.Value, this.GetValue(component));
        }

        /// <summary>
        /// Reads the value again from where it comes from; a plain property has nothing to read.
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Called when a new value has been taken; a device property writes it here.
        /// </summary>
        protected virtual void OnValueSet(object oldValue)
        {
        }

        /// <summary>
        /// Sets the value without raising ValueChanged.
        /// </summary>
        protected void SetValueQuietly(object value)
        {
            this.value = value;
        }

        internal void SetAttribute(Attribute attribute, bool replace)
        {
            var attributes = this.AttributeArray.ToList();
            if (replace)
            {
                attributes.RemoveAll(x => x.GetType() == attribute.GetType());
            }

            attributes.Add(attribute);
            this.AttributeArray = attributes.ToArray();
        }

        internal Attribute GetAttribute(Type type)
        {
            return base.Attributes[type];
        }

        internal IEnumerable<Attribute> GetAttributes()
        {
            return base.Attributes.Cast<Attribute>();
        }
    }

    /// <summary>
    /// The changeable attributes of a DynamicPropertyDescriptor.
    /// </summary>
    public class DynamicAttributeCollection : IEnumerable<Attribute>
    {
        private readonly DynamicPropertyDescriptor owner;

        internal DynamicAttributeCollection(DynamicPropertyDescriptor owner)
        {
            this.owner = owner;
        }

        public Attribute this[Type attributeType]
        {
            get { return this.owner.GetAttribute(attributeType); }
        }

        /// <summary>
        /// Adds an attribute; with replace, one of the same kind that the property has goes.
        /// </summary>
        public void Add(Attribute attribute, bool replace)
        {
            this.owner.SetAttribute(attribute, replace);
        }

        public bool Contains(Attribute[] attributes)
        {
            return new AttributeCollection(this.owner.GetAttributes().ToArray()).Contains(attributes);
        }

        public IEnumerator<Attribute> GetEnumerator()
        {
            return this.owner.GetAttributes().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

/*
 * XML-serializable description of a device parameter: a name held in a ParameterIdentifier, an
 * optional element Index, an optional Alias parameter, and untyped Value and DefaultValue.
 * XmlSerializer skips Identifier and writes Name as an attribute; on reading back, the Name setter
 * rebuilds Identifier. Copy and the copy constructor share the source's Identifier object but
 * build a new Alias chain. Equality goes by UniqueName.
 */
using System;
using System.Xml.Serialization;

namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Lets XmlSerializer handle CategorizedParameter instances where a Parameter is declared.
    /// </summary>
    [XmlInclude(typeof(CategorizedParameter))]
    public class Parameter : ICloneable
    {
        public Parameter()
        {
        }

        public Parameter(Parameter parameter)
        {
            this.Copy(parameter);
        }

        public Parameter(string name, int? index = null, string alias = null)
        {
            this.Identifier = new ParameterIdentifier(name);
            this.Index = index;

            if (alias != null)
            {
                this.Alias = new Parameter(alias);
            }
        }

        public Parameter(ParameterIdentifier identifier, int? index = null, string alias = null)
        {
            this.Identifier = identifier;
            this.Index = index;

            if (alias != null)
            {
                this.Alias = new Parameter(alias);
            }
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.Identifier.Name;
            }

            set
            {
                // A deserialized or default-constructed instance has no Identifier yet, so one is
                // created. Otherwise the existing identifier is renamed, which also renames any
                // Parameter sharing it through Copy.
                if (this.Identifier == null)
                {
                    this.Identifier = new ParameterIdentifier(value);
                }
                else
                {
                    this.Identifier.Name = value;
                }
            }
        }

        [XmlIgnore]
        public ParameterIdentifier Identifier { get; set; }

        public int? Index { get; set; }

        public string UniqueName
        {
            get
            {
                // A null Index adds nothing: Name "Gain" with Index 3 gives "Gain3", and without
                // an index just "Gain".
                return Name + Index.ToString();
            }
        }

        public Parameter Alias { get; set; }

        public virtual object Value { get; set; }

        public virtual object DefaultValue { get; set; }

        public bool Protected { get; set; }

        /// <summary>
        /// XmlSerializer calls these ShouldSerialize methods to decide whether to write Protected
        /// (only when true) and Index (only when set).
        /// </summary>
        public bool ShouldSerializeProtected()
        {
            return this.Protected;
        }

        public bool ShouldSerializeIndex()
        {
            return this.Index.HasValue;
        }

        public object Clone()
        {
            return new Parameter(this);
        }

        public void Copy(Parameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            // The Identifier reference is shared, not copied. Value and DefaultValue are read
            // through their virtual getters, so a derived source can supply computed values.
            this.Identifier = parameter.Identifier;
            this.Index = parameter.Index;
            this.DefaultValue = parameter.DefaultValue;
            this.Value = parameter.Value;
            this.Protected = parameter.Protected;

            // The alias is rebuilt through the copy constructor, which copies its own alias in
            // turn; with no source alias, any existing Alias here stays.
            if (parameter.Alias != null)
            {
                this.Alias = new Parameter(parameter.Alias);
            }
        }

        public override int GetHashCode()
        {
            return this.UniqueName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            Parameter parameter = obj as Parameter;
            if (parameter == null)
            {
                return false;
            }

            return this.UniqueName.Equals(parameter.UniqueName);
        }
    }
}

namespace BelbeZa.MotionBench.Infrastructure
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("comms_profile", Namespace = "", IsNullable = false)]
    public class comms_profile_type
    {
        private Soe_scaling_data_types soe_scaling_typesField;

        private variable_description[] variable_listField;

        /// <remarks/>
        public Soe_scaling_data_types soe_scaling_types
        {
            get
            {
                return this.soe_scaling_typesField;
            }
            set
            {
                this.soe_scaling_typesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("variable", IsNullable = false)]
        public variable_description[] variable_list
        {
            get
            {
                return this.variable_listField;
            }
            set
            {
                this.variable_listField = value;
            }
        }
    }
}

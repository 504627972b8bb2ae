using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
namespace BelbeZa.MotionBench.Infrastructure
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class coe_object_description
    {

        /// <remarks/>
        private string nameField;

        /// <remarks/>
        private string indexField;

        /// <remarks/>
        private coe_subindex_information[] subindex_entryField;


        /// <remarks/>
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        /// <remarks/>
        [XmlElement("subindex_entry")]
        public coe_subindex_information[] subindex_entry
        {
            get
            {
                return this.subindex_entryField;
            }
            set
            {
                this.subindex_entryField = value;
            }
        }
    }
}

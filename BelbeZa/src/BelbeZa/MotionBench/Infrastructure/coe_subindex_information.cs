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
    public class coe_subindex_information
    {

        /// <remarks/>
        private string subindexField;

        /// <remarks/>
        private bool readonlyField;

        /// <remarks/>
        private coe_display_information display_informationField;

        /// <remarks/>
        private string nameField;


        /// <remarks/>
        [XmlElement(DataType = "integer")]
        public string subindex
        {
            get
            {
                return this.subindexField;
            }
            set
            {
                this.subindexField = value;
            }
        }

        /// <remarks/>
        public bool @readonly
        {
            get
            {
                return this.readonlyField;
            }
            set
            {
                this.readonlyField = value;
            }
        }

        /// <remarks/>
        public coe_display_information display_information
        {
            get
            {
                return this.display_informationField;
            }
            set
            {
                this.display_informationField = value;
            }
        }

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
    }
}

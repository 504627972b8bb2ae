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
    public class soe_description
    {

        /// <remarks/>
        private string idnField;

        /// <remarks/>
        private bool readonlyField;

        /// <remarks/>
        private string display_formatField;

        /// <remarks/>
        private soe_display_information display_informationField;

        /// <remarks/>
        private bool valid_RxPDOField;

        /// <remarks/>
        private bool valid_TxPDOField;

        /// <remarks/>
        private bool isProcedureCommandField;

        /// <remarks/>
        private string program_lengthField;



        /// <remarks/>
        [XmlElement(DataType = "positiveInteger")]
        public string idn
        {
            get
            {
                return this.idnField;
            }
            set
            {
                this.idnField = value;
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
        [XmlElement(DataType = "integer")]
        public string display_format
        {
            get
            {
                return this.display_formatField;
            }
            set
            {
                this.display_formatField = value;
            }
        }

        /// <remarks/>
        public soe_display_information display_information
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
        public bool valid_RxPDO
        {
            get
            {
                return this.valid_RxPDOField;
            }
            set
            {
                this.valid_RxPDOField = value;
            }
        }

        /// <remarks/>
        public bool valid_TxPDO
        {
            get
            {
                return this.valid_TxPDOField;
            }
            set
            {
                this.valid_TxPDOField = value;
            }
        }

        /// <remarks/>
        public bool isProcedureCommand
        {
            get
            {
                return this.isProcedureCommandField;
            }
            set
            {
                this.isProcedureCommandField = value;
            }
        }

        /// <remarks/>
        public string program_length
        {
            get
            {
                return this.program_lengthField;
            }
            set
            {
                this.program_lengthField = value;
            }
        }
    }
}

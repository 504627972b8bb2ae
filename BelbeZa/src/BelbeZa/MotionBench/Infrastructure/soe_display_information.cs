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
    public class soe_display_information
    {

        /// <remarks/>
        private string itemField;

        private ItemChoiceType itemElementNameField;

        /// <remarks/>
        private string scaling_data_addressField;

        /// <remarks/>
        private string scaling_min_addressField;

        /// <remarks/>
        private string scaling_max_addressField;

        /// <remarks/>
        private string item1Field;

        private Item1ChoiceType item1ElementNameField;

        /// <remarks/>
        private string item2Field;

        private Item2ChoiceType item2ElementNameField;



        /// <remarks/>
        [XmlElement("sercos_unit_dyn_address", typeof(string))]
        [XmlElement("sercos_unit_stat", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public ItemChoiceType ItemElementName
        {
            get
            {
                return this.itemElementNameField;
            }
            set
            {
                this.itemElementNameField = value;
            }
        }

        /// <remarks/>
        public string scaling_data_address
        {
            get
            {
                return this.scaling_data_addressField;
            }
            set
            {
                this.scaling_data_addressField = value;
            }
        }

        /// <remarks/>
        public string scaling_min_address
        {
            get
            {
                return this.scaling_min_addressField;
            }
            set
            {
                this.scaling_min_addressField = value;
            }
        }

        /// <remarks/>
        public string scaling_max_address
        {
            get
            {
                return this.scaling_max_addressField;
            }
            set
            {
                this.scaling_max_addressField = value;
            }
        }

        /// <remarks/>
        [XmlElement("sercos_conversion_factor_dyn_address", typeof(string))]
        [XmlElement("sercos_conversion_factor_stat", typeof(string), DataType = "positiveInteger")]
        [XmlChoiceIdentifier("Item1ElementName")]
        public string Item1
        {
            get
            {
                return this.item1Field;
            }
            set
            {
                this.item1Field = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public Item1ChoiceType Item1ElementName
        {
            get
            {
                return this.item1ElementNameField;
            }
            set
            {
                this.item1ElementNameField = value;
            }
        }

        /// <remarks/>
        [XmlElement("sercos_decimal_display_dyn_address", typeof(string))]
        [XmlElement("sercos_decimal_display_stat", typeof(string), DataType = "integer")]
        [XmlChoiceIdentifier("Item2ElementName")]
        public string Item2
        {
            get
            {
                return this.item2Field;
            }
            set
            {
                this.item2Field = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public Item2ChoiceType Item2ElementName
        {
            get
            {
                return this.item2ElementNameField;
            }
            set
            {
                this.item2ElementNameField = value;
            }
        }
    }
}

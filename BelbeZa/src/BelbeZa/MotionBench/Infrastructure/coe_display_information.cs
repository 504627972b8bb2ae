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
    public class coe_display_information
    {

        /// <remarks/>
        private string scaling_indexField;

        /// <remarks/>
        private string scaling_rx_mantissaField;

        /// <remarks/>
        private string scaling_rx_shiftField;

        /// <remarks/>
        private string scaling_tx_mantissaField;

        /// <remarks/>
        private string scaling_tx_shiftField;
 
        /// <remarks/>
        private string unitsField;


        /// <remarks/>
        public string scaling_index
        {
            get
            {
                return this.scaling_indexField;
            }
            set
            {
                this.scaling_indexField = value;
            }
        }

        /// <remarks/>
        public string scaling_rx_mantissa
        {
            get
            {
                return this.scaling_rx_mantissaField;
            }
            set
            {
                this.scaling_rx_mantissaField = value;
            }
        }

        /// <remarks/>
        public string scaling_rx_shift
        {
            get
            {
                return this.scaling_rx_shiftField;
            }
            set
            {
                this.scaling_rx_shiftField = value;
            }
        }

        /// <remarks/>
        public string scaling_tx_mantissa
        {
            get
            {
                return this.scaling_tx_mantissaField;
            }
            set
            {
                this.scaling_tx_mantissaField = value;
            }
        }

        /// <remarks/>
        public string scaling_tx_shift
        {
            get
            {
                return this.scaling_tx_shiftField;
            }
            set
            {
                this.scaling_tx_shiftField = value;
            }
        }
        
        /// <remarks/>
        public string units
        {
            get
            {
                return this.unitsField;
            }
            set
            {
                this.unitsField = value;
            }
        }
    }
}

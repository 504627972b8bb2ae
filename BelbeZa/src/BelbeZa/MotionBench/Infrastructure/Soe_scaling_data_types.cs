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
    public class Soe_scaling_data_types
    {

        /// <remarks/>
        private string data_initial_offsetField;

        /// <remarks/>
        private string tx_mantissa_data_typeField;

        /// <remarks/>
        private string tx_shift_data_typeField;

        /// <remarks/>
        private string rx_mantissa_data_typeField;

        /// <remarks/>
        private string rx_shift_data_typeField;

        /// <remarks/>
        private string conv_factor_dyn_typeField;

        /// <remarks/>
        private string decimal_display_dyn_typeField;

        public string data_initial_offset
        {
            get
            {
                return this.data_initial_offsetField;
            }
            set
            {
                this.data_initial_offsetField = value;
            }
        }

        public string tx_mantissa_data_type
        {
            get
            {
                return this.tx_mantissa_data_typeField;
            }
            set
            {
                this.tx_mantissa_data_typeField = value;
            }
        }

        public string tx_shift_data_type
        {
            get
            {
                return this.tx_shift_data_typeField;
            }
            set
            {
                this.tx_shift_data_typeField = value;
            }
        }

        public string rx_mantissa_data_type
        {
            get
            {
                return this.rx_mantissa_data_typeField;
            }
            set
            {
                this.rx_mantissa_data_typeField = value;
            }
        }

        public string rx_shift_data_type
        {
            get
            {
                return this.rx_shift_data_typeField;
            }
            set
            {
                this.rx_shift_data_typeField = value;
            }
        }

        public string conv_factor_dyn_type
        {
            get
            {
                return this.conv_factor_dyn_typeField;
            }
            set
            {
                this.conv_factor_dyn_typeField = value;
            }
        }

        public string decimal_display_dyn_type
        {
            get
            {
                return this.decimal_display_dyn_typeField;
            }
            set
            {
                this.decimal_display_dyn_typeField = value;
            }
        }

        const int FloatDataSize = 4;

        public int GetIntialOffset()
        {
            return this.TypeToSize(this.data_initial_offset);
        }

        public int GetSercosScalingTxMantissaDataSize()
        {
            return this.TypeToSize(this.tx_mantissa_data_type);
        }

        public int GetSercosScalingTxShiftDataSize()
        {
            return this.TypeToSize(this.tx_shift_data_type);
        }

        public int GetSercosScalingRxMantissaDataSize()
        {
            return this.TypeToSize(this.rx_mantissa_data_type);
        }

        public int GetSercosScalingRxShiftDataSize()
        {
            return this.TypeToSize(this.rx_shift_data_type);
        }
        
        public int GetSercosScalingConvFactorDynDataSize()
        {
            return this.TypeToSize(this.conv_factor_dyn_type);
        }

        public int GetSercosScalingDecDisplayDynDataSize()
        {
            return this.TypeToSize(this.decimal_display_dyn_type);
        }

        public void SetSoEScalingInformation(SoEProfileMetaData soEScalingInformation)
        {
            soEScalingInformation.SercosScalingTxMantissaDataSize = this.GetSercosScalingTxMantissaDataSize();
            soEScalingInformation.SercosScalingTxShiftDataSize = this.GetSercosScalingTxShiftDataSize();
            soEScalingInformation.SercosScalingRxMantissaDataSize = this.GetSercosScalingRxMantissaDataSize();
            soEScalingInformation.SercosScalingRxShiftDataSize = this.GetSercosScalingRxShiftDataSize();
            soEScalingInformation.SercosScalingTxScaleFactorDataSize = 4;
            soEScalingInformation.SercosScalingRxScaleFactorDataSize = 4;
            soEScalingInformation.SercosScalingConvFactorDynDataSize = this.GetSercosScalingConvFactorDynDataSize();
            soEScalingInformation.SercosScalingDecDisplayDynDataSize = this.GetSercosScalingDecDisplayDynDataSize();
        }

        private int TypeToSize(string type)
        {
            int size = 0;
            if (type.Equals("UWORD"))
            {
                size = 2;
            }
            else if (type.Equals("ULONG"))
            {
                size = 4;
            }
            return size;
        }

    }
}

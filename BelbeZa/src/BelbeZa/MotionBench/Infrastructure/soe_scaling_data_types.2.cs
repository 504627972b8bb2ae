using System;

namespace BelbeZa.MotionBench.Infrastructure
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class soe_scaling_data_types
    {
        private string data_initial_offsetField;
        private string tx_mantissa_data_typeField;
        private string tx_shift_data_typeField;
        private string rx_mantissa_data_typeField;
        private string rx_shift_data_typeField;
        private string conv_factor_dyn_typeField;
        private string decimal_display_dyn_typeField;

        public string data_initial_offset
        {
            get
            {
                return data_initial_offsetField;
            }
            set
            {
                data_initial_offsetField = value;
            }
        }

        public string tx_mantissa_data_type
        {
            get
            {
                return tx_mantissa_data_typeField;
            }
            set
            {
                tx_mantissa_data_typeField = value;
            }
        }

        public string tx_shift_data_type
        {
            get
            {
                return tx_shift_data_typeField;
            }
            set
            {
                tx_shift_data_typeField = value;
            }
        }

        public string rx_mantissa_data_type
        {
            get
            {
                return rx_mantissa_data_typeField;
            }
            set
            {
                rx_mantissa_data_typeField = value;
            }
        }

        public string rx_shift_data_type
        {
            get
            {
                return rx_shift_data_typeField;
            }
            set
            {
                rx_shift_data_typeField = value;
            }
        }

        public string conv_factor_dyn_type
        {
            get
            {
                return conv_factor_dyn_typeField;
            }
            set
            {
                conv_factor_dyn_typeField = value;
            }
        }

        public string decimal_display_dyn_type
        {
            get
            {
                return decimal_display_dyn_typeField;
            }
            set
            {
                decimal_display_dyn_typeField = value;
            }
        }

        private int TypeToSize(string type)
        {
            int typeSize = 0;

            if (type.Equals("UWORD"))
                typeSize = 2;
            else if (type.Equals("ULONG"))
                typeSize = 4;

            return typeSize;
        }

        public int GetIntialOffset()
        {
            return TypeToSize(data_initial_offset);
        }

        public int GetSercosScalingTxMantissaDataSize()
        {
            return TypeToSize(tx_mantissa_data_type);
        }

        public int GetSercosScalingTxShiftDataSize()
        {
            return TypeToSize(tx_shift_data_type);
        }

        public int GetSercosScalingRxMantissaDataSize()
        {
            return TypeToSize(rx_mantissa_data_type);
        }

        public int GetSercosScalingRxShiftDataSize()
        {
            return TypeToSize(rx_shift_data_type);
        }

        public int GetSercosScalingConvFactorDynDataSize()
        {
            return TypeToSize(conv_factor_dyn_type);
        }

        public int GetSercosScalingDecDisplayDynDataSize()
        {
            return TypeToSize(decimal_display_dyn_type);
        }

        public void SetSoEScalingInformation(SoEProfileMetaData soEScalingInformation)
        {
            soEScalingInformation.SercosScalingTxMantissaDataSize = GetSercosScalingTxMantissaDataSize();
            soEScalingInformation.SercosScalingTxShiftDataSize = GetSercosScalingTxShiftDataSize();
            soEScalingInformation.SercosScalingRxMantissaDataSize = GetSercosScalingRxMantissaDataSize();
            soEScalingInformation.SercosScalingRxShiftDataSize = GetSercosScalingRxShiftDataSize();
            soEScalingInformation.SercosScalingConvFactorDynDataSize = GetSercosScalingConvFactorDynDataSize();
            soEScalingInformation.SercosScalingDecDisplayDynDataSize = GetSercosScalingDecDisplayDynDataSize();
        }
    }
}

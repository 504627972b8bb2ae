/*
 * Reads seven Sercos scaling settings from child elements of an XML element and keeps each one as
 * trimmed, upper-cased text.
 */
namespace LORREVEX.DB
{
    using System;
    using Xml = System.Xml;

    public class LORREVEX_DBSercosScaling : LORREVEX_DBObject
    {
        public string TxMantissaDataType;
        public string TxShiftDataType;
        public string RxMantissaDataType;
        public string RxShiftDataType;
        public string DataInitialOffset;
        public string ConvFactorDynDataType;
        public string DecimalDisplayDynDataType;

        public LORREVEX_DBSercosScaling(LORREVEX_DBDevice newdbDevice)
            : base(newdbDevice.dbDatabase)
        { }

        /// <summary>
        /// newNode is not read; the fields stay null until LoadFromXml runs.
        /// </summary>
        public LORREVEX_DBSercosScaling(LORREVEX_DBDevice newdbDevice, Xml.XmlNode newNode)
            : this(newdbDevice)
        { }

        public void LoadFromXml(Xml.XmlElement thisElement)
        {
            // All seven reads share one try block, so the first missing element stops the rest.
            // Fields read before it keep their new values, later ones keep their previous values,
            // and no error is reported.
            try
            {
                this.DataInitialOffset = thisElement.SelectSingleNode("data_initial_offset").InnerText.Trim().ToUpper();
                this.TxMantissaDataType = thisElement.SelectSingleNode("tx_mantissa_data_type").InnerText.Trim().ToUpper();
                this.TxShiftDataType = thisElement.SelectSingleNode("tx_shift_data_type").InnerText.Trim().ToUpper();
                this.RxMantissaDataType = thisElement.SelectSingleNode("rx_mantissa_data_type").InnerText.Trim().ToUpper();
                this.RxShiftDataType = thisElement.SelectSingleNode("rx_shift_data_type").InnerText.Trim().ToUpper();
                this.ConvFactorDynDataType = thisElement.SelectSingleNode("conv_factor_dyn_type").InnerText.Trim().ToUpper();
                this.DecimalDisplayDynDataType = thisElement.SelectSingleNode("decimal_display_dyn_type").InnerText.Trim().ToUpper();
            }
            catch { }
        }
    }
}

/*
 * Holds one named parameter of a parameter set with its value array, unit and status flags, and
 * turns it into display text and XML and back. SaveToXml writes an isError attribute, name, units
 * and a value_physical element that is either one invariant-culture number or a size child plus
 * one e child per element. LoadFromXml reads that shape back, but builds the value array from the
 * device's characteristic, so the element count comes from the device rather than the file. For
 * display, an error status wins over not-loaded, which wins over a null value.
 */
namespace LORREVEX
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using LORREVEX.DB;
    using LORREVEX.RT;

    /// <summary>
    /// One parameter of a parameter set.
    /// </summary>
    public class ParameterSetEntry
    {
        #region Members
        /// <summary>
        /// name of parameter, must be A2L-Name
        /// </summary>
        public string name;

        // collection of parameter values
        public LORREVEX.RT.LORREVEX_ValueArray oValue;

        // A2L physical unit
        public string units;
        // parameter read error?
        public bool boError = false;
        // parameter not loaded?
        public bool boNotLoaded = false;
        // parameter is missing in the SET XML file, but exists in the A2L file
        public bool boMissing = false;

        #endregion

        #region Properties

        /// <summary>
        /// Read-only display text; SaveToXml also uses it to write the status text of failed or
        /// unloaded entries.
        /// </summary>
        public string Value_string
        {
            get { return this.Get_value_display_string(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Return a display string for this parameter set entry
        /// </summary>
        /// <returns>Value display as string</returns>
        private string Get_value_display_string()
        {
            if (this.boError == true)
                return "<error>";

            if (this.boNotLoaded == true)
                return "<not loaded>";

            if (this.oValue == null)
                return "<empty>";
           
            LORREVEX.RT.LORREVEX_ValueArray val = this.oValue;
            String outputString = string.Empty;

            try
            {
                int len = val.Physical.Length;
                // Example: Physical {1.5, 2} gives "[1.5, 2]" and a single element gives "1.5";
                // numbers here use the current culture, unlike the invariant culture used in XML.
                if (len > 1)
                {
                    // if the array has multiple elements, output a list separated by comma.
                    outputString = "[";
                    int count = 0;
                    foreach (double el in val.Physical)
                    {
                        outputString += el.ToString();
                        // The separator follows every element except the last, counted against
                        // len.
                        if (count < len - 1)
                        {
                            outputString += ", ";
                        }
                        count++;
                    }

                    outputString += "]";
                }
                else
                {
                    // An empty Physical array throws here and the catch below turns that into
                    // "<parse error>".
                    outputString = val.Physical[0].ToString();
                }
            }
            catch
            { // parsing error
                outputString = "<parse error>";
            }

            return outputString;
        }


        /// <summary>
        /// Save parameter properties to XML
        /// </summary>
        /// <param name="currNode">Target node</param>
        public void SaveToXml(XmlNode currNode)
        {
            XmlNode currElem;

            // save error status
            XmlAttribute bAttr = currNode.OwnerDocument.CreateAttribute("isError");
            
            // Stored as lowercase "true" or "false" text.
            bAttr.Value = this.boError ? "true" : "false";
            currNode.Attributes.Append(bAttr);

            // parameter name
            currElem = currNode.OwnerDocument.CreateElement("name");
            currElem.AppendChild(currElem.OwnerDocument.CreateTextNode(this.name));
            currNode.AppendChild(currElem);

            // parameter units
            currElem = currNode.OwnerDocument.CreateElement("units");
            currElem.AppendChild(currElem.OwnerDocument.CreateTextNode(this.units));
            currNode.AppendChild(currElem);

            // parameter value
            if (this.oValue != null)
            {
                currElem = currNode.OwnerDocument.CreateElement("value_physical");
                currNode.AppendChild(currElem);

                bAttr = currNode.OwnerDocument.CreateAttribute("isArray");
                // isArray and the size child mark multi-element values, but LoadFromXml reads
                // neither and decides by the device's array size instead.
                bAttr.Value = (this.oValue.Size > 1) ? "true" : "false";
                currElem.Attributes.Append(bAttr);

                if (this.oValue.Size > 1)
                {

                    {  
                        XmlNode arraySize = currNode.OwnerDocument.CreateElement("size");
                        arraySize.AppendChild(currElem.OwnerDocument.CreateTextNode(this.oValue.Size.ToString()));
                        currElem.AppendChild(arraySize);
                    }

                    foreach (double val in this.oValue.Physical)
                    {
                        XmlNode valueElement = currNode.OwnerDocument.CreateElement("e");
                        // The invariant culture keeps the decimal point a dot, so LoadFromXml,
                        // which parses with InvariantCulture, reads the same number back on any
                        // locale.
                        valueElement.AppendChild(currElem.OwnerDocument.CreateTextNode(val.ToString(CultureInfo.InvariantCulture)));
                        currElem.AppendChild(valueElement);
                    }


                }
                else
                {
                    // For an error or not-loaded entry the status text such as "<error>" is
                    // written instead of a number; on reload TryParse rejects it, so the entry
                    // comes back flagged missing.
                    currElem.AppendChild(currElem.OwnerDocument.CreateTextNode((this.boError || this.boNotLoaded) ? this.Value_string : this.oValue.Physical[0].ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Load parameter properties from XML
        /// </summary>
        /// <param name="currNode">Source node</param>
        /// <returns></returns>
        public bool LoadFromXml(XmlNode currNode, LORREVEX_DBDevice dbDevice)
        {
            // Both status flags are cleared so a loaded entry displays its value rather than an
            // earlier status.
            this.boError = false;
            this.boNotLoaded = false;
            bool boValueFound = false;        
            XmlNode currElem;

            // parameter name
            currElem = currNode.SelectSingleNode("name");
            if (currElem != null)
            {
                this.name = currElem.InnerText;
            }
            // A missing or empty name element rejects the node, and ParameterSet.LoadFromXml then
            // leaves it out of the set.
            if (String.IsNullOrEmpty(this.name))
            {
                return false;
            }
            // parameter units
            currElem = currNode.SelectSingleNode("units");
            if (currElem != null)
            {
                this.units = currElem.InnerText;
            }

            // get characteristic from drive
            LORREVEX_DBCharacteristic dbChar = null;
            // An unknown name either throws, which is swallowed, or yields null; in both cases
            // dbChar stays null and no value is built.
            try
            {
                dbChar = dbDevice.dbCharacteristics[this.name];
            }
            catch
            {
            }
            if ((dbChar != null))
            {
                // parameter value
                currElem = currNode.SelectSingleNode("value_physical");
                if (currElem != null)
                {
                    // create parameter value
                    LORREVEX.RT.LORREVEX_ValueArray newValues = new LORREVEX_ValueArray(dbDevice.rtDevice.rtCharacteristics[this.name]);

                    // An e element that fails to parse keeps that slot's default value, but i
                    // still advances, so later elements stay at their saved positions.
                    if (newValues.Size > 1)
                    {
                        XmlNodeList elements = currElem.SelectNodes("e");
                        int size2 = elements.Count;
                        int dim = newValues.Size;
                        int i = 0;
                        foreach (XmlNode elem in elements)
                        {
                            double val;
                            if (double.TryParse(elem.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                            {
                                LORREVEX_Value v = newValues.GetValue(i);
                                v.Physical = val;
                                newValues.SetValue(i, v);
                                boValueFound = true;
                            }
                            i++;
                        }
                    }
                    else
                    {
                        double val;
                        if (double.TryParse(currElem.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                        {
                            LORREVEX_Value v = newValues.GetValue(0);
                            v.Physical = val;
                            newValues.SetValue(0, v);
                            boValueFound = true;
                        }

                    }
                    // set parameter value
                    this.oValue = newValues;
                }
            }

            // boMissing is true when no value parsed, including an unknown name or an absent
            // value_physical; the method still returns true so the entry is kept in the set.
            this.boMissing = !boValueFound;
            return true;
        }

        #endregion
    }
}

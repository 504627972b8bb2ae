/*
 * Conversion methods turn a raw stored value into a physical value and back, and format values for
 * display. CreateFromXmlNode reads the conversion type from an XML element, picks the matching
 * subclass and then calls its virtual LoadFromXML. Subclasses that override loading, such as the
 * verbal-table one, therefore run their extra steps after the shared fields are read. The display
 * methods turn the ASAP-style Format string into a .NET composite format and fall back to plain
 * ToString. DbDevice keeps the owning device, which the table-based subclass uses to find its
 * value table.
 */
using System;
using System.Xml;

namespace LORREVEX.DB
{
/// <summary>
/// AutoDual makes COM generate a dual class interface for this type, so its public members are
/// reachable from COM clients.
/// </summary>
[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class LORREVEX_DBCompu_Method : LORREVEX_DBObject, IMCD_DBHashKey
    {
        #region Constructors
        // <constructors>
        public LORREVEX_DBCompu_Method(LORREVEX_DBDevice newDbDevice)
            : base(newDbDevice.dbDatabase)
        {
            DbDevice = newDbDevice;
        }
        #endregion

        /// <summary>
        /// Returns the name as LoadFromXML stored it: trimmed, but in its original case, not the
        /// upper-cased form used during creation.
        /// </summary>
        public string Hashkey
        {
            get { return name; }
        }

        public LORREVEX_DBDevice DbDevice { get; set; }

        public string ConversionTypeString { get; set; }

        public string NameString { get; set; }

        public string Format { get; set; }

        public string Unit { get; set; }

        #region Public Methods
        //--------------------------------------------------
        // <public methods>
        public static LORREVEX_DBCompu_Method CreateFromXmlNode(LORREVEX_DBDevice newDbDevice, XmlElement newElement)
        {
            // Both values are upper-cased only for the switch and the error messages; LoadFromXML
            // reads them again and keeps the file's original case. If the conversion_type or name
            // element is missing, SelectSingleNode returns null and reading InnerText throws
            // before any object is made.
            string conversionType = newElement.SelectSingleNode("conversion_type").InnerText.Trim().ToUpper();
            string newName = newElement.SelectSingleNode("name").InnerText.Trim().ToUpper();
            LORREVEX_DBCompu_Method result;
            switch (conversionType)
            {
                case "IDENTICAL":
                    result = new LORREVEX.DB.LORREVEX_DBCompu_Method_Identical(newDbDevice);
                    break;
                case "FORM":
                    result = new LORREVEX.DB.LORREVEX_DBCompu_Method_Formula(newDbDevice);
                    break;
                case "LINEAR":
                    result = new LORREVEX.DB.LORREVEX_DBCompu_Method_Linear(newDbDevice);
                    break;
                case "RAT_FUNC":
                    result = new LORREVEX.DB.LORREVEX_DBCompu_Method_RatFunc(newDbDevice);
                    break;
                // The two interpolated-table kinds are recognised but rejected with an exception,
                // as is any unlisted type, so the caller gets no object for them.
                case "TAB_INTP":
                    throw new LORREVEX_DBException("Conversion method type TAB_INTP not implemented yet. Cannot load methid " + newName + ".");
                case "TAB_NOINTP":
                    throw new LORREVEX_DBException("Conversion method type TAB_NOINTP not implemented yet. Cannot load methid " + newName + ".");
                case "TAB_VERB":
                    result = new LORREVEX.DB.LORREVEX_DBCompu_Method_TabVerb(newDbDevice);
                    break;
                default:
                    throw new LORREVEX_DBException("Conversion method type " + conversionType + " not recognised. Cannot load methid " + newName + ".");

            }
            // Virtual dispatch runs the subclass override, so a verbal table resolves its value
            // table here.
            result.LoadFromXML(newElement);
            return result;
        }

        /// <summary>
        /// The name, comment and conversion_type elements are required, because a missing one
        /// throws out of the loader. Format and unit are optional; when they are absent, the empty
        /// catch blocks leave them null.
        /// </summary>
        virtual public void LoadFromXML(XmlElement newElement)
        {
            this.name = newElement.SelectSingleNode("name").InnerText.Trim();
            this.comment = newElement.SelectSingleNode("comment").InnerText.Trim();
            this.ConversionTypeString = newElement.SelectSingleNode("conversion_type").InnerText.Trim();
            try
            {
                this.Format = newElement.SelectSingleNode("format").InnerText.Trim();
            }
            catch { }
            try
            {
                this.Unit = newElement.SelectSingleNode("unit").InnerText.Trim();
            }
            catch { }
        }

        /// <summary>
        /// The base versions return 0.0 for any input; subclasses override both directions.
        /// </summary>
        virtual public double ConvertRepToPhys(double valueRep)
        {
            return 0.0;
        }

        virtual public double ConvertPhysToRep(double valuePhys)
        {
            return 0.0;
        }
        // </public methods>
        //--------------------------------------------------
        #endregion

        #region ConversionToDisplay

        public virtual string ConvertRepToDisplayString_Physical(double valueRep, string physicalFormatString)
        {

            // if no custom format string is passed in we convert the string given by ASAP in the MDF file: "%5.1" -> "{0,6:F1}"
            // otherwise we take the custom string
            if (string.IsNullOrEmpty(physicalFormatString))
            {
                // Splitting "%5.1" on "%" and "." with empty entries removed gives ["5", "1"]. A
                // null Format yields no fields and a format without "." yields one, and both go to
                // the plain ToString fallback.
                string[] fields = (Format ?? string.Empty).Split(new string[] { "%", "." }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 2)
                {
                    // A field that is not an integer makes int.Parse throw a FormatException to
                    // the caller.
                    int width = int.Parse(fields[0]);
                    int precision = int.Parse(fields[1]);
                    string convertedFormatString = string.Empty;
                    // The width grows by one when there are decimals: "%5.1" gives "{0,6:F1}", so
                    // 12.34 prints as "  12.3", while "%4.0" gives "{0,4:F0}".
                    if (precision > 0)
                        convertedFormatString = "{0," + (width + 1).ToString() + ":F" + precision.ToString() + "}";
                    else
                        convertedFormatString = "{0," + width.ToString() + ":F0}";

                    // "%0.0" produces "{0,0:F0}", which counts as no format and falls through to
                    // the unformatted result.
                    if (convertedFormatString != "{0,0:F0}")
                    {
                        return string.Format(convertedFormatString, ConvertRepToPhys(valueRep));
                    }

                }
            }
            else if (physicalFormatString != "{0,0:F0}")
            {
                // A format supplied by the caller is used as given, except "{0,0:F0}", which also
                // means unformatted.
                return string.Format(physicalFormatString, ConvertRepToPhys(valueRep));
            }
            // Reached when no usable format exists; prints the converted value with its default
            // ToString.
            return ConvertRepToPhys(valueRep).ToString();
        }
        
        /// <summary>
        /// Derives the format the same way as ConvertRepToDisplayString_Physical, but the formatted
        /// branches print valueSercos as given instead of converting it first.
        /// </summary>
        public virtual string ConvertSercosToDisplayString(double valueSercos, string physicalFormatString)
        {

            // if no custom format string is passed in we convert the string given by ASAP in the MDF file: "%5.1" -> "{0,6:F1}"
            // otherwise we take the custom string
            if (string.IsNullOrEmpty(physicalFormatString))
            {
                string[] fields = (Format ?? string.Empty).Split(new string[] { "%", "." }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 2)
                {
                    int width = int.Parse(fields[0]);
                    int precision = int.Parse(fields[1]);
                    string convertedFormatString = string.Empty;
                    if (precision > 0)
                        convertedFormatString = "{0," + (width + 1).ToString() + ":F" + precision.ToString() + "}";
                    else
                        convertedFormatString = "{0," + width.ToString() + ":F0}";

                    if (convertedFormatString != "{0,0:F0}")
                    {
                        return string.Format(convertedFormatString, valueSercos);
                    }

                }
            }
            else if (physicalFormatString != "{0,0:F0}")
            {
                return string.Format(physicalFormatString, valueSercos);
            }

            return ConvertRepToPhys(valueSercos).ToString();
        }

        #endregion
    }

    /// <summary>
    /// Raw and physical values are equal, so both directions return their input unchanged.
    /// </summary>
    public class LORREVEX_DBCompu_Method_Identical : LORREVEX_DBCompu_Method
    {
        public LORREVEX_DBCompu_Method_Identical(LORREVEX_DBDevice newDevice) : base (newDevice)
        {
        }
        public override double ConvertRepToPhys(double valueRep)
        {
            return valueRep;
        }
        public override double ConvertPhysToRep(double valuePhys)
        {
            return valuePhys;
        }
    }

    /// <summary>
    /// Both conversion directions return their input unchanged.
    /// </summary>
    public class LORREVEX_DBCompu_Method_Formula : LORREVEX_DBCompu_Method
    {
        public string formula;
        public LORREVEX_DBCompu_Method_Formula(LORREVEX_DBDevice newDevice) : base (newDevice)
        {
        }
        public override double ConvertRepToPhys(double valueRep)
        {
            return valueRep;
        }
        public override double ConvertPhysToRep(double valuePhys)
        {
            return valuePhys;
        }
    }

    /// <summary>
    /// Verbal-table conversion passes numbers through unchanged and takes display text from a
    /// LORREVEX_DBCompu_VTAB that maps integer codes to labels.
    /// </summary>
    public class LORREVEX_DBCompu_Method_TabVerb : LORREVEX_DBCompu_Method
    {
        #region Constructors
        public LORREVEX_DBCompu_Method_TabVerb(LORREVEX_DBDevice newDevice)
            : base(newDevice)
        {
        }

        public LORREVEX_DBCompu_VTAB DbCompu_VTAB { get; private set; }

        public string Compu_VTAB_Name { get; set; }
        
        #endregion

        #region Public Methods
        public override void LoadFromXML(XmlElement newElement)
        {
            base.LoadFromXML(newElement);
            // use its parent's dictionaries to resolve references to compu_vtabs.
            // We have to do this at load-time as a reference to a compu_vtab from
            // compu_method cannot be resolved until after we've loaded all the compu_vtabs.
            Compu_VTAB_Name = newElement.SelectSingleNode("compu_tab_ref").InnerText.Trim();
            // Resolved once at load time and kept in DbCompu_VTAB, so display formatting needs no
            // device lookup later.
            DbCompu_VTAB = DbDevice.dbCompuVTabs[Compu_VTAB_Name];
            if (DbCompu_VTAB == null)
            {
                // The message names the table, the method and the device, so the broken reference
                // can be found in the file.
                throw new LORREVEX_DBException(string.Format(
                    "compu_vtab '{0}' not found loading conversion method '{1}' for device '{2}'",
                    Compu_VTAB_Name,
                    name,
                    DbDevice.name));
            }
        }
        public override double ConvertRepToPhys(double valueRep)
        {
            return valueRep;
        }
        public override double ConvertPhysToRep(double valuePhys)
        {
            return valuePhys;
        }
        /// <summary>
        /// The format argument is ignored. The raw value is cast to int, which truncates toward
        /// zero, so 2.9 looks up code 2.
        /// </summary>
        public override string ConvertRepToDisplayString_Physical(double rep, string s)
        {
            try
            {
                return DbCompu_VTAB.Items[(int)rep];
            }
            catch
            {
                // A code missing from Items makes the dictionary indexer throw and gives the
                // default label with the raw value, e.g. DefaultString "n/a" and rep 7 give "n/a
                // (7)". A null DefaultString gives " (7)".
                return DbCompu_VTAB.DefaultString + " (" + rep.ToString() + ")";
            }
        }
        #endregion
    }

    public class LORREVEX_DBCompu_Method_Linear : LORREVEX_DBCompu_Method
    {
        public LORREVEX_DBCompu_Method_Linear(LORREVEX_DBDevice newDevice) : base (newDevice)
        {
        }
        public override double ConvertRepToPhys(double valueRep)
        {
            return 0;
        }
        public override double ConvertPhysToRep(double valuePhys)
        {
            return 0;
        }
    }
}

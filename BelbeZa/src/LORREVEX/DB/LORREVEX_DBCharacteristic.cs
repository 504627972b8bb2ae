/*
 * Builds a device's tunable and measurable parameters from XML elements of the device description.
 * CreateFromXmlNode picks the concrete subclass, then the virtual LoadFromXML reads the
 * parameter's text fields, flags, default, limits and scale. It resolves the conversion and the
 * record layout by name through the device's dictionaries, so those must be loaded first. After
 * the layout is found it creates profile metadata through the device's profile factory. Id,
 * IsReadOnly and CompareTo read that metadata.
 */
namespace LORREVEX.DB
{
    using BelbeZa.MotionBench.Foundation;
    using BelbeZa.MotionBench.Infrastructure;
    using BelbeZa.MotionBench.Infrastructure.DB;
    using LORREVEX;
    using LORREVEX.Help;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// A tunable (characteristic) or measurable (measurement) parameter with its limits, default,
    /// conversion, record layout and access rights.
    /// </summary>
    public class LORREVEX_DBCharacteristic : LORREVEX_DBObject, IMCDHelpInfoProvider, IMCD_DBHashKey, IComparable<LORREVEX_DBCharacteristic>
    {
        #region Fields
        /// <summary>
        /// Plain backing fields so that LoadFromXML can hand them to bool.TryParse as out
        /// arguments, which a property cannot be; text that does not parse as a bool leaves them
        /// false.
        /// </summary>
        private bool nonVolatile;
        private bool deferredScaling;

        #endregion

        /// <summary>
        /// Decoded bits of Authority, set only when the XML has an authority element;
        /// ProtectedWrite is taken from it.
        /// </summary>
        private AuthorityFlags authorityFlags;
        public BelbeZa.MotionBench.Infrastructure.ProfileMetaData ProfileMetaData { get; set; }
        /// <summary>
        /// True once InitProfileMetaData has run, which LoadFromXML reaches only after the record
        /// layout has been found.
        /// </summary>
        public bool HasProfileParameter
        {
            get
            {
                return (ProfileMetaData != null);
            }
        }
        /// <summary>
        /// The key is the name as read from XML, trimmed but not upper-cased; CreateFromXmlNode
        /// upper-cases the name only for its error messages.
        /// </summary>
        public string Hashkey
        {
            get { return Name; }
        }

        /// <summary>
        /// Id, IsReadOnly and CompareTo read ProfileMetaData, which is set only at the end of a
        /// successful LoadFromXML.
        /// </summary>
        public ProfileId Id
        {
            get
            {
                return ProfileMetaData.ProfileId;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return ProfileMetaData.IsReadonly;
            }
        }

        /// <summary>
        /// Set from the authority bits during load; stays false when the element has no authority
        /// entry.
        /// </summary>
        public bool ProtectedWrite { get; set; }
        /// <summary>
        /// The compu method's unit. A conversion of NO_COMPU_METHOD leaves DbCompuMethod null and
        /// has no unit.
        /// </summary>
        public string Unit
        {
            get
            {
                return DbCompuMethod != null ? DbCompuMethod.Unit : string.Empty;
            }
        }
        /// <summary>
        /// Items are added in document order; if one item lacks a label, the items read before it
        /// are kept and the rest are skipped.
        /// </summary>
        public List<ElementAnnotation> ElementAnnotations { get; set; } = new List<ElementAnnotation>();

        public List<LORREVEX_DBGroup> ParentGroups { get; set; } = new List<LORREVEX_DBGroup>();

        public string ConversionName { get; private set; }

        /// <summary>
        /// Holds a double for a single default and a double array for a bracketed list, and stays
        /// null with no default element, so callers must check the runtime type.
        /// </summary>
        public object DefaultValue { get; private set; }

        public LORREVEX_DBCompu_Method DbCompuMethod { get; set; }

        public LORREVEX_DBRecord_Layout DbRecordLayout { get; set; }

        public string DisplayIdentifier { get; set; }

        public string DisplayFormat { get; set; }

        /// <summary>
        /// Stays 0 unless a non-blank min element is present; the same holds for UpperLimit and
        /// max.
        /// </summary>
        public double LowerLimit { get; set; }

        public double UpperLimit { get; set; }

        public double ExtLowerLimit { get; set; }

        public double ExtUpperLimit { get; set; }

        public double MaxDifference { get; set; }

        /// <summary>
        /// Stays 0 without a scale element.
        /// </summary>
        public double Scale { get; set; }

        public string TypeString { get; set; }

        public string LinkMap { get; set; }

        public bool IsCharacteristic { get; set; }

        /// <summary>
        /// Taken from number and then from array, truncated toward zero, so "4.9" gives 4; 0 if
        /// neither is present.
        /// </summary>
        public int ArraySize { get; set; }
        /// <summary>
        /// Raw ASAP2 authority value; 1 when the element has none.
        /// </summary>
        public int Authority { get; set; }
        public bool NonVolatile
        {
            get { return this.nonVolatile; }
            set { this.nonVolatile = value; }
        }

        public bool DeferredScaling
        {
            get { return this.deferredScaling; }
            set { this.deferredScaling = value; }
        }

        public string RecordLayoutName { get; set; }

        public string DisplayedName { get; set; }

        public string DisplayedDescription { get; set; }

        public byte AddressExtension { get; set; }

        /// <summary>
        /// Read from address for characteristics and from ECU_address for measurements; stays 0
        /// when blank or missing.
        /// </summary>
        public UInt32 Address { get; set; }

        public LORREVEX_DBDevice DbDevice { get; set; }

        #region Constructors
        //--------------------------------------------------
        // <constructors>
        public LORREVEX_DBCharacteristic(LORREVEX_DBDevice newDbDevice)
            : base(newDbDevice.dbDatabase)
        {
            // The device must be non-null, since the base call already reads its database.
            DbDevice = newDbDevice;
        }

        /// <summary>
        /// Picks the subclass from the element name and type. A measurement with an array becomes
        /// ASCII when its asap2_type is UBYTE and a value block otherwise; without an array it is a
        /// scalar. Unsupported characteristic types throw before anything is loaded.
        /// </summary>
        public static LORREVEX_DBCharacteristic CreateFromXmlNode(LORREVEX_DBDevice newDbDevice, XmlElement newNode)
        {
            LORREVEX_DBCharacteristic newChar;
            // The element name is matched here case-insensitively, but LoadFromXML matches
            // "characteristic" and "measurement" exactly, so an element named "Measurement" passes
            // here and then throws in LoadFromXML.
            switch (newNode.Name.ToUpper())
            {
                case "MEASUREMENT":
                    // Only the presence of an array element decides between the array subclasses
                    // and the scalar one.
                    XmlNode arrayElement = newNode.SelectSingleNode("array");
                    if (arrayElement != null)
                    {
                        int arraySize = (int)Convert.ToDecimal(arrayElement.InnerText, CultureInfo.InvariantCulture);
                        // The type is compared exactly, without trimming or upper-casing, so "
                        // UBYTE" or "ubyte" gives a value block; a measurement with an array but
                        // no asap2_type element fails here.
                        if (newNode.SelectSingleNode("asap2_type").InnerText == "UBYTE")
                        {
                            newChar = new LORREVEX_DBCharacteristicASCII(newDbDevice);
                        }
                        else
                        {
                            newChar = new LORREVEX_DBCharacteristicValBlock(newDbDevice);
                        }
                    }
                    else
                    {
                        newChar = new LORREVEX_DBCharacteristicScalar(newDbDevice);
                    }
                    break;
                case "CHARACTERISTIC":
                    // Type and name are required for characteristics and are trimmed and
                    // upper-cased, so "value " matches VALUE.
                    string typeString = newNode.SelectSingleNode("type").InnerText.Trim().ToUpper();
                    var mname = newNode.SelectSingleNode("name").InnerText.Trim().ToUpper();
                    switch (typeString)
                    {
                        case "VALUE":
                            newChar = new LORREVEX_DBCharacteristicScalar(newDbDevice);
                            break;
                        case "ASCII":
                            newChar = new LORREVEX_DBCharacteristicASCII(newDbDevice);
                            break;
                        case "CURVE":
                            newChar = new LORREVEX_DBCharacteristicCurve(newDbDevice);
                            break;
                        case "MAP":
                            throw new LORREVEX_DBException("Characteristic type MAP not implemented yet.  Cannot load characteristic " + mname + ".");
                        case "CUBOID":
                            throw new LORREVEX_DBException("Characteristic type CUBOID not implemented yet.  Cannot load characteristic " + mname + ".");
                        case "CUBE_4":
                            throw new LORREVEX_DBException("Characteristic type CUBE_4 not implemented yet.  Cannot load characteristic " + mname + ".");
                        case "CUBE_5":
                            throw new LORREVEX_DBException("Characteristic type CUBE_5 not implemented yet.  Cannot load characteristic " + mname + ".");
                        case "VAL_BLK":
                            newChar = new LORREVEX_DBCharacteristicValBlock(newDbDevice);
                            break;
                        default:
                            throw new LORREVEX_DBException("Characteristic type " + typeString + " unrecognised.  Cannot load characteristic " + mname + ".");
                    }
                    break;
                default:
                    throw new LORREVEX_DBException("Trying to instantiate characteristic from unknown element type.");
            }
            // The call is virtual, so the subclass's own LoadFromXML runs; a subclass that throws
            // during load means no object is returned.
            newChar.LoadFromXML(newNode);
            return newChar;
        }

        #endregion

        #region Public Methods
        //--------------------------------------------------
        // <public methods>

        private void InitProfileMetaData()
        {
            // Both objects come from the device's profile factory. Name and layout size are set on
            // the metadata before it is handed to the profile data, so DbRecordLayout must already
            // be resolved.
            var profileData = DbDevice.ProfileFactory.CreateProfileData();
            ProfileMetaData = DbDevice.ProfileFactory.CreateProfileMetaData();

            ProfileMetaData.Name = name;
            ProfileMetaData.RecordLayoutSize = DbRecordLayout.Size;

            profileData.InitProfileMetaData(ProfileMetaData);
        }

        /// <summary>
        /// Optional text fields are read with exceptions ignored. Default, limits, scale and
        /// extension values are parsed without a guard, so malformed text there throws out of the
        /// load.
        /// </summary>
        virtual public void LoadFromXML(XmlElement newElement)
        {
            // A missing name element leaves name at its previous value instead of failing the
            // load.
            Exec.IgnoreExceptions(() =>
                this.name = newElement.SelectSingleNode("name").InnerText.Trim());

            Exec.IgnoreExceptions(() =>
                this.comment = newElement.SelectSingleNode("comment").InnerText.Trim());

            Exec.IgnoreExceptions(() =>
                {
                    XmlNode annotationNode = newElement.SelectSingleNode("annotation");
                    if (annotationNode != null)
                    {
                        // Label and description are both required inside an annotation. If
                        // description is missing, DisplayedName is already set, but
                        // DisplayedDescription and all items are skipped.
                        DisplayedName = annotationNode.SelectSingleNode("label").InnerText.Trim();
                        DisplayedDescription = annotationNode.SelectSingleNode("description").InnerText.Trim();
                        XmlNodeList nodes;
                        if ((nodes = annotationNode.SelectNodes("items/item")) != null)
                        {
                            foreach (XmlNode n in nodes)
                            {
                                // Reset for each item, so a failed index parse gives 0 rather than
                                // the previous item's index.
                                int index = 0;
                                string description = string.Empty;

                                // A missing or non-numeric index gives 0. A missing index
                                // attribute or label ends the annotation loop through the ignored
                                // exception.
                                int.TryParse(n.Attributes["index"].InnerText, out index);
                                string label = n.SelectSingleNode("label").InnerText.Trim();
                                var descriptionNode = n.SelectSingleNode("description");
                                // A per-item description is optional and stays empty when absent.
                                if (descriptionNode != null)
                                {
                                    description = descriptionNode.InnerText.Trim();
                                }
                                ElementAnnotations.Add(new ElementAnnotation(index, label, description));
                            }
                        }
                    }
                });

            XmlNode tempNode = newElement.SelectSingleNode("deferred_scaling");
            if (tempNode != null)
            {
                // bool.TryParse ignores case and surrounding spaces, so " True " gives true, while
                // "1" or "yes" gives false.
                bool.TryParse(tempNode.InnerText, out this.deferredScaling);
            }

            tempNode = newElement.SelectSingleNode("non_volatile");
            if (tempNode != null)
            {
                bool.TryParse(tempNode.InnerText, out this.nonVolatile);
            }

            tempNode = newElement.SelectSingleNode("default");
            if (tempNode != null)
            {
                var value = tempNode.InnerText.Trim();
                // A bracketed list such as "[1,2.5]" becomes a double array {1, 2.5}; anything
                // else becomes a single double.
                if (value.StartsWith("["))
                {
                    // Every leading and trailing bracket is stripped. Each comma-separated part
                    // must parse, so "[1, 2]" gives {1, 2}, but "[]" leaves one empty part and
                    // throws.
                    value = value.Trim(new char[] { '[', ']' });
                    var result = value.Split(new char[] { ',' });
                    DefaultValue = result.Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                }
                else
                {
                    DefaultValue = double.Parse(value, CultureInfo.InvariantCulture);
                }
            }

            tempNode = newElement.SelectSingleNode("min");
            // A blank min is skipped. The scale element at the next step has no blank check, so an
            // empty scale element throws.
            if (tempNode != null && !string.IsNullOrEmpty(tempNode.InnerText.Trim()))
            {
                LowerLimit = Convert.ToDouble(tempNode.InnerText.Trim(), CultureInfo.InvariantCulture);
            }

            tempNode = newElement.SelectSingleNode("max");
            if (tempNode != null && !string.IsNullOrEmpty(tempNode.InnerText.Trim()))
            {
                UpperLimit = Convert.ToDouble(tempNode.InnerText.Trim(), CultureInfo.InvariantCulture);
            }

            tempNode = newElement.SelectSingleNode("scale");
            if (tempNode != null)
            {
                this.Scale = Convert.ToDouble(tempNode.InnerText, CultureInfo.InvariantCulture);
            }

            Exec.IgnoreExceptions(() =>
                ConversionName = newElement.SelectSingleNode("conversion").InnerText.Trim());

            // The compu method must already be loaded on the device. If it is not found, the load
            // stops with an exception.
            if (ConversionName == "NO_COMPU_METHOD")
            {
                DbCompuMethod = null;
            }
            else
            {
                // Only the exact text NO_COMPU_METHOD takes the null branch. Any other spelling,
                // such as "no_compu_method", is looked up as a method name.
                DbCompuMethod = DbDevice.dbCompuMethods[ConversionName];
                if (DbCompuMethod == null)
                {
                    throw new LORREVEX_DBException("Can't find compu method " + ConversionName + " whilst loading characteristic " + name + ".  Characteristic not loaded");
                }
            }
            // Matched case-sensitively; CreateFromXmlNode already upper-case matched the same
            // name, so only exact lower-case names get past here.
            if (newElement.Name == "characteristic")
            {
                IsCharacteristic = true;
                tempNode = newElement.SelectSingleNode("type");
                if (tempNode != null)
                {
                    this.TypeString = tempNode.InnerText.Trim();
                }

                tempNode = newElement.SelectSingleNode("address");
                if (tempNode != null && !string.IsNullOrEmpty(tempNode.InnerText.Trim()))
                {
                    // A parse failure here is not caught and ends the load, unlike the
                    // measurement's ECU_address below.
                    Address = LORREVEX_DBUtils.StringToUInt32_withPrefix(tempNode.InnerText.Trim());
                }

                // This parse uses the invariant culture, like min, max and scale.
                Exec.IgnoreExceptions(() =>
                    {
                        MaxDifference = Convert.ToDouble(newElement.SelectSingleNode("maxdiff").InnerText.Trim(), CultureInfo.InvariantCulture);
                    });

                // The deposit text is used directly as the layout name, unlike measurements, whose
                // name is built from their type.
                Exec.IgnoreExceptions(() =>
                    RecordLayoutName = newElement.SelectSingleNode("deposit").InnerText.Trim());
            }
            else if (newElement.Name == "measurement")
            {
                IsCharacteristic = false;

                Exec.IgnoreExceptions(() =>
                    {
                        // InnerText is not trimmed here, so " UBYTE" gives the layout name "__
                        // UBYTE_Z" and the lookup fails.
                        var typeName = newElement.SelectSingleNode("asap2_type").InnerText;
                        // A measurement's layout name is built from its type, for example UBYTE
                        // gives "__UBYTE_Z".
                        RecordLayoutName = String.Format("__{0}_Z", typeName);
                    });

                tempNode = newElement.SelectSingleNode("ECU_address");
                if (tempNode != null && !string.IsNullOrEmpty(tempNode.InnerText.Trim()))
                {
                    // A parse failure is ignored, leaving Address at 0.
                    Exec.IgnoreExceptions(() =>
                        Address = LORREVEX_DBUtils.StringToUInt32_withPrefix(tempNode.InnerText.Trim()));
                }
            }
            else
            {
                throw new LORREVEX_DBException("Trying to create new characteristic object from unknown XML node type.");
            }

            // A missing layout aborts the load, so a characteristic that loads successfully always
            // has a layout and profile metadata.
            DbRecordLayout = DbDevice.dbRecordLayouts[RecordLayoutName];
            if (DbRecordLayout == null)
            {
                throw new LORREVEX_DBException("Record Layout " + RecordLayoutName + " not found loading characterisitc " + name + ".");
            }

            // From here HasProfileParameter is true. Later steps can still throw, leaving an
            // object with metadata but without format, extension, array size or authority.
            this.InitProfileMetaData();

            tempNode = newElement.SelectSingleNode("format");
            if (tempNode != null)
            {
                DisplayFormat = tempNode.InnerText;
            }

            tempNode = newElement.SelectSingleNode("ECU_address_extension");
            if (tempNode != null)
            {
                // Converted with the current culture. The value must fit a byte, so "256" throws
                // after the profile metadata is already set.
                AddressExtension = Convert.ToByte(tempNode.InnerText.Trim());
            }

            tempNode = newElement.SelectSingleNode("link_map");
            if (tempNode != null)
            {
                LinkMap = tempNode.InnerText;
            }

            tempNode = newElement.SelectSingleNode("number");
            if (tempNode != null)
            {
                // The invariant culture is used, so "3.0" parses the same on any locale.
                ArraySize = (int)Convert.ToDecimal(tempNode.InnerText, CultureInfo.InvariantCulture);
            }

            // Read after "number", so an array element overrides it.
            tempNode = newElement.SelectSingleNode("array");
            if (tempNode != null)
            {
                ArraySize = (int)Convert.ToDecimal(tempNode.InnerText, CultureInfo.InvariantCulture);
            }

            tempNode = newElement.SelectSingleNode("authority");
            if (tempNode != null)
            {
                // Converted with the current culture, unlike the limits; the integer is then
                // reinterpreted as unsigned and split into AuthorityFlags bit fields.
                Authority = Convert.ToInt32(tempNode.InnerText);
                this.authorityFlags = BitfieldConversion.CreateFromInt<AuthorityFlags>((uint)Authority);
                ProtectedWrite = (authorityFlags.ProtectedWrite != 0);
            }
            else
            {
                // Without an authority element the value defaults to 1 and ProtectedWrite stays
                // false.
                Authority = 1; //see asap2 standard Authority 
            }
        }

        /// <summary>
        /// Name and comment are escaped so that characters such as "&lt;" or "&amp;" in a comment
        /// do not break LoadXml. The class field is the runtime subclass name, for example
        /// LORREVEX_DBCharacteristicScalar, and the whole XmlDocument is returned as the node.
        /// </summary>
        public System.Xml.XmlNode GetHelpXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(string.Format("<item><name>{0}</name><description>{1}</description><class>{2}</class></item>",
                                      System.Security.SecurityElement.Escape(this.name),
                                      System.Security.SecurityElement.Escape(this.comment),
                                      this.GetType().Name
                                      ));
            return doc;
        }

        /// <summary>
        /// Sorting orders characteristics by ProfileId; both objects must have finished loading,
        /// since Id reads ProfileMetaData.
        /// </summary>
        public int CompareTo(LORREVEX_DBCharacteristic other)
        {
            return this.Id.CompareTo(other.Id);
        }
        // </public methods>
        //--------------------------------------------------
        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BelbeZa.MotionBench.Foundation;
using Slf;
using BelbeZa.MotionBench.Infrastructure;

namespace LORREVEX.DB
{
    /// <summary>
    /// Builds the description of one device from an XML node in a single constructor pass, in this
    /// order: name, DAQ settings, timestamp, protocol layer, events and EPK values, then record
    /// layouts, value tabs, conversion methods, characteristics and measurements, and groups.
    /// Groups look up characteristics by name in dbCharacteristics, so groups must load after
    /// characteristics. Subgroups are linked in a second pass, once every group exists. A missing
    /// name or EPK node aborts construction with LORREVEX_DBException. Each value tab, conversion
    /// method and group is loaded in its own Exec.IgnoreExceptions call, and each characteristic is
    /// loaded in its own try/catch. Close drops the loaded lists.
    /// </summary>
    public class LORREVEX_DBDevice : LORREVEX_DBObject
    {
        /// <summary>
        /// Starts with the internal events from GetInternalDeviceEvents. Events read from the XML
        /// are appended after them.
        /// </summary>
        public List<LORREVEX_DBEvent> dbEvents = null;
        public LORREVEX_DBProtocol dbProtocol;
        public LORREVEX_DBDAQTimestamp dbDAQTimestamp;
        public LORREVEX_DBEvent DefaultEvent;
        public LORREVEX.RT.LORREVEX_RTDevice rtDevice;
        public TDaq_info DAQInfo;
        public ProfileFactory ProfileFactory { get; private set; }

        public LORREVEX_IndexedList<LORREVEX_DBCharacteristic> dbCharacteristics = new LORREVEX_IndexedList<LORREVEX_DBCharacteristic>();
        public LORREVEX_IndexedList<LORREVEX_DBCompu_Method> dbCompuMethods = new LORREVEX_IndexedList<LORREVEX_DBCompu_Method>();
        public LORREVEX_IndexedList<LORREVEX_DBRecord_Layout> dbRecordLayouts = new LORREVEX_IndexedList<LORREVEX_DBRecord_Layout>();
        public LORREVEX_IndexedList<LORREVEX_DBGroup> dbGroups = new LORREVEX_IndexedList<LORREVEX_DBGroup>();
        /// <summary>
        /// Unlike the other collections, this is a plain List, and the constructor does not fill
        /// it.
        /// </summary>
        public List<LORREVEX_DBCompu_Tab> dbCompuTab = new List<LORREVEX_DBCompu_Tab>();
        public LORREVEX_IndexedList<LORREVEX_DBCompu_VTAB> dbCompuVTabs = new LORREVEX_IndexedList<LORREVEX_DBCompu_VTAB>();
        /// <summary>
        /// Stays empty until the constructor reads mod_par/epk.
        /// </summary>
        public String ExpectedEpk = string.Empty;
        public string DriveEpkVariableName;


        public LORREVEX_DBDevice(LORREVEX_DBDatabase newDBDatbase, XmlNode newNode)
            : base(newDBDatbase)
        {
            // Create a list for events
            dbEvents = LORREVEX_DBEvent.GetInternalDeviceEvents(this);

            // create the protocol structure
            dbProtocol = new LORREVEX_DBProtocol(this);

            //create the daq timestamp structure
            dbDAQTimestamp = new LORREVEX_DBDAQTimestamp(this);

            // read the device name from the module
            try
            {
                // SelectSingleNode returns null when there is no name element. The resulting
                // exception is caught and turned into a LORREVEX_DBException.
                name = newNode.SelectSingleNode("name").InnerText.Trim();
            }
            catch
            {
                throw new LORREVEX_DBException(this, "Device name not found loading device");
            }
            // read the DAQ configuration from the if_data/XCP/DAQ node
            XmlElement daqElem = newNode.SelectSingleNode("if_data/XCP/DAQ") as XmlElement;
            // The as-cast yields null when the DAQ node is missing or is not an element.
            // Read_DAQ_Info dereferences daqElem only inside its own per-field
            // Exec.IgnoreExceptions calls.
            DAQInfo = Read_DAQ_Info(daqElem);

            // Read the daq time stamp node
            XmlElement ts_element = newNode.SelectSingleNode("if_data/XCP/DAQ/timestamp") as XmlElement;
            // ts_element may be null here; it is passed on as is.
            dbDAQTimestamp.LoadFromXml(ts_element);

            // read the XCP configuration from the if_data/XCP/protocol_layer node
            XmlElement protocolLayerElem = newNode.SelectSingleNode("if_data/XCP/protocol_layer") as XmlElement;
            dbProtocol.LoadFromXML(protocolLayerElem);
            // Built from the database's ProfileDataPath after the protocol layer has been loaded.
            ProfileFactory = new ProfileFactory(newDBDatbase.ProfileDataPath);

            // Load the events from the module

            foreach (XmlElement eventNode in newNode.SelectNodes("if_data/XCP/DAQ/events/event"))
            {
                // XML events are added after the internal events, so the internal events keep the
                // first positions in dbEvents.
                LORREVEX_DBEvent dbEvent = new LORREVEX_DBEvent(this);
                dbEvent.LoadFromXml(eventNode);
                dbEvents.Add(dbEvent);
            }

            // capture DriveEPKCharName
            try
            {
                // Both mod_par/epk_characteristic and mod_par/epk must exist. If only epk is
                // missing, DriveEpkVariableName is already set when the exception aborts the load.
                DriveEpkVariableName = newNode.SelectSingleNode("mod_par").SelectSingleNode("epk_characteristic").InnerText.Trim();
                ExpectedEpk = newNode.SelectSingleNode("mod_par").SelectSingleNode("epk").InnerText.Trim();
            }
            catch
            {
                throw new LORREVEX_DBException(this, "Device name not found loading device");
            }

            // read characteristic record layouts
            foreach (XmlNode currNode in newNode.SelectNodes("./record_layout"))
            {
                // This loop has no exception handling, so an exception from a record layout
                // constructor propagates out of the device constructor.
                dbRecordLayouts.Add(new LORREVEX_DBRecord_Layout(this, currNode));
            }

            // load all the value tabs
            foreach (XmlNode currNode in newNode.SelectNodes("./compu_vtab"))
            {
                Exec.IgnoreExceptions(() =>
                {
                    LORREVEX_DBCompu_VTAB newVtab = new LORREVEX_DBCompu_VTAB(this);
                    newVtab.LoadFromXML(currNode as XmlElement);
                    dbCompuVTabs.Add(newVtab);
                });
            }
            // create all the conversion methods
            foreach (XmlNode currNode in newNode.SelectNodes("./compu_method"))
            {
                Exec.IgnoreExceptions(() =>
                      dbCompuMethods.Add(LORREVEX_DBCompu_Method.CreateFromXmlNode(this, currNode as XmlElement)));
            }

            //read all the characteristics
            XmlNodeList characteristicNodes = newNode.SelectNodes("./characteristic | ./measurement");
            // Example: 10 nodes give an interval of 2. nextProgressReport then moves from 2 to 4,
            // 6, 8 and 10 after the 3rd, 5th, 7th and 9th node. With fewer than 4 nodes the
            // interval is 0 and the threshold stays at 0.
            int progressReportInterval = characteristicNodes.Count / 4;
            int nextProgressReport = progressReportInterval;
            int thisProgress = 0;
            foreach (XmlNode currNode in characteristicNodes)
            {
                try
                {

                    dbCharacteristics.Add(LORREVEX_DBCharacteristic.CreateFromXmlNode(this, currNode as XmlElement));
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    // Only the element name is logged, so the warning tells whether a
                    // characteristic or a measurement failed, but not which one.
                    LoggerService.GetLogger().Warn(currNode.Name);
                    // don't worry if a characteristic fails to load
                }

                thisProgress++;
                if (thisProgress > nextProgressReport)
                {
                    nextProgressReport += progressReportInterval;
                }

            }

            //read all the groups
            foreach (XmlNode currNode in newNode.SelectNodes("./group"))
            {
                Exec.IgnoreExceptions(() =>
                {
                    LORREVEX_DBGroup newGroup = LORREVEX_DBGroup.CreateFromXmlNode(this, currNode as XmlElement);
                    // Only non-null groups are added to dbGroups.
                    if (newGroup != null)
                    {
                        dbGroups.Add(newGroup);
                    }
                });
            }
            // This second pass starts only after every group is in dbGroups, so a subgroup that
            // appears later in the XML than its parent can still be found by name.
            foreach (LORREVEX_DBGroup group in dbGroups)
            {
                Exec.IgnoreExceptions(() => group.AttachSubGroups());
            }
        }

        public void Close()
        {
            // After Close, any code that reads these fields gets null. dbDAQTimestamp, dbCompuTab,
            // DAQInfo, ProfileFactory, DefaultEvent and rtDevice are left as they are.
            dbGroups = null;
            dbCharacteristics = null;
            dbCompuMethods = null;
            dbCompuVTabs = null;
            dbRecordLayouts = null;
            dbEvents = null;
            dbProtocol = null;
        }

        /// <summary>
        /// Reads each DAQ field in its own Exec.IgnoreExceptions call, so the fields are parsed
        /// independently. A field whose text is missing or not recognised keeps the value it had in
        /// the new TDaq_info().
        /// </summary>
        private TDaq_info Read_DAQ_Info(XmlElement daqElem)
        {
            TDaq_info daqInfo = new TDaq_info();
            Exec.IgnoreExceptions(() =>
            {
                // Upper-casing makes the match case-insensitive. STATIC maps to false and DYNAMIC
                // to true; any other text leaves daq_config_type unchanged.
                String config_type = daqElem.SelectSingleNode("config_type").InnerText.Trim().ToUpper();
                switch (config_type)
                {
                    case "STATIC": daqInfo.daq_config_type = false; break;
                    case "DYNAMIC": daqInfo.daq_config_type = true; break;
                }
            });
            // Convert.ToUInt16 accepts only plain decimal text in the range 0 to 65535 and throws
            // otherwise. Compare max_odt_entry_size, which is read with StringToUInt16_withPrefix.
            Exec.IgnoreExceptions(() => daqInfo.max_daq = Convert.ToUInt16(daqElem.SelectSingleNode("max_daq").InnerText.Trim()));
            Exec.IgnoreExceptions(() => daqInfo.max_event_channel = Convert.ToUInt16(daqElem.SelectSingleNode("max_event_channel").InnerText.Trim()));
            Exec.IgnoreExceptions(() => daqInfo.min_daq = Convert.ToUInt16(daqElem.SelectSingleNode("min_daq").InnerText.Trim()));
            Exec.IgnoreExceptions(() =>
            {
                // The element is spelled optimisation_type. Text not listed in the switch leaves
                // optimization_type unchanged.
                string optimization_type = daqElem.SelectSingleNode("optimisation_type").InnerText.Trim().ToUpper();
                switch (optimization_type)
                {
                    case "DEFAULT": daqInfo.optimization_type = Optimization_Type.Default; break;
                    case "ODT_TYPE_16": daqInfo.optimization_type = Optimization_Type.ODT_TYPE_16; break;
                    case "ODT_TYPE_32": daqInfo.optimization_type = Optimization_Type.ODT_TYPE_16; break;
                    case "ODT_TYPE_64": daqInfo.optimization_type = Optimization_Type.ODT_TYPE_16; break;
                    case "ODT_TYPE_ALIGNMENT": daqInfo.optimization_type = Optimization_Type.ODT_TYPE_ALIGNMENT; break;
                    case "MAX_ENTRY_SIZE": daqInfo.optimization_type = Optimization_Type.MAX_ENTRY_SIZE; break;
                }

            });
            Exec.IgnoreExceptions(() =>
            {
                // Matches FREE, DAQ or ODT, ignoring case; other text leaves address_extension
                // unchanged.
                string address_extension = daqElem.SelectSingleNode("address_extension").InnerText.Trim().ToUpper();
                switch (address_extension)
                {
                    case "FREE": daqInfo.address_extension = Address_Extension.Free; break;
                    case "DAQ": daqInfo.address_extension = Address_Extension.DAQ; break;
                    case "ODT": daqInfo.address_extension = Address_Extension.ODT; break;

                }
            });
            Exec.IgnoreExceptions(() =>
            {
                // Matches the four identification field types, ignoring case; other text leaves
                // identification_field_type unchanged.
                string identification_field_type = daqElem.SelectSingleNode("identification_field_type").InnerText.Trim().ToUpper();
                switch (identification_field_type)
                {
                    case "ABSOLUTE": daqInfo.identification_field_type = Identification_Field_Type.Absolute; break;
                    case "RELATIVE_BYTE": daqInfo.identification_field_type = Identification_Field_Type.Relative_Byte; break;
                    case "RELATIVE_WORD": daqInfo.identification_field_type = Identification_Field_Type.Relative_Word; break;
                    case "RELATIVE_WORD_ALIGNED": daqInfo.identification_field_type = Identification_Field_Type.Relative_Word_Aligned; break;

                }
            });
            Exec.IgnoreExceptions(() => daqInfo.max_odt_entry_size = LORREVEX_DBUtils.StringToUInt16_withPrefix(daqElem.SelectSingleNode("max_odt_entry_size").InnerText.Trim()));
            Exec.IgnoreExceptions(() =>
            {
                // The three values map onto two flags, and at most one of them ends up true.
                // Unknown text leaves both flags unchanged.
                String overload_indication = daqElem.SelectSingleNode("overload_indication").InnerText.Trim().ToUpper();
                switch (overload_indication)
                {
                    case "NONE":
                        daqInfo.overload_in_msb_of_pid = false;
                        daqInfo.overload_by_event_packet = false;
                        break;
                    case "PID":
                        daqInfo.overload_in_msb_of_pid = true;
                        daqInfo.overload_by_event_packet = false;
                        break;
                    case "EVENT":
                        daqInfo.overload_in_msb_of_pid = false;
                        daqInfo.overload_by_event_packet = true;
                        break;
                }
            });
            return daqInfo;
        }
    }
}

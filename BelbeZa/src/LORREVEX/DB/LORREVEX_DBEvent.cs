/*
 * Events describe when a device's data acquisition runs. LoadFromXml reads one event element into
 * public fields, computes a sample period in periodTicks from time_cycle and time_unit, and may
 * register the event as the device's default. GetInternalDeviceEvents builds three host-side
 * events with negative numbers. Each field is parsed in its own try block, so a missing or
 * malformed element leaves only that field at its prior value.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace LORREVEX.DB
{
	public class LORREVEX_DBEvent : LORREVEX_DBObject
    {
		#region Fields
		//--------------------------------------------------
		// <fields>

		// Parent
		public LORREVEX_DBDevice dbDevice;

		// Properties 
        public bool isInternalEvent;
        public bool hasSampleRate;
        public Int16 eventNumber;
        public DAQ_direction direction;
        public Int16 maxDaqList;
        public Int16 timeCycle;
        public Int16 timeUnit;
        public long periodTicks;
        /// <summary>
        /// Starts true; of the events built here, only the internal Polling event clears it.
        /// </summary>
        public bool isFixedSampleRate = true;
        Int16 priority;

		// </fields>
		//--------------------------------------------------
		#endregion 

		#region Constructors
		//--------------------------------------------------
		// <constructors>

        public LORREVEX_DBEvent(LORREVEX_DBDevice newDbDevice) : base (newDbDevice.dbDatabase)
        {
			dbDevice = newDbDevice;
		}

		// </constructors>
		//--------------------------------------------------
		#endregion
		
		#region Public Methods
		//--------------------------------------------------
		// <public methods>

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public void LoadFromXml(XmlElement thisElement)
        {
            try
            {
                // Only the exact lower-case value "true" counts, and a later default event
                // replaces an earlier one on the device.
                if (thisElement.HasAttribute("default") && 
                    thisElement.Attributes["default"].Value == "true")
                {
                    dbDevice.DefaultEvent = this;
                }
            }
            catch
            {
            }
            try
            {
                this.name = thisElement.SelectSingleNode("name").InnerText.Trim();
            }
            catch
            {
            }
            try
            {
                this.comment = thisElement.SelectSingleNode("comment").InnerText.Trim();
            }
            catch
            {
            }
            try
            {
                // Convert.ToInt16 throws on text outside -32768..32767; the catch swallows this
                // and eventNumber stays unchanged.
                this.eventNumber = Convert.ToInt16(thisElement.SelectSingleNode("number").InnerText.Trim());
            }
            catch
            {
            }
            try
            {
                // An unrecognised direction keeps the field's previous value, which for a new
                // event is the enum's default.
                switch (thisElement.SelectSingleNode("direction").InnerText.Trim().ToUpper())
                {
                    case "DAQ":
                        direction = DAQ_direction.Daq;
                        break;
                    case "STIM":
                        direction = DAQ_direction.Stim;
                        break;
                    case "DAQ_STIM":
                        direction = DAQ_direction.Daq_stim;
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
            try
            {
                this.maxDaqList = Convert.ToInt16(thisElement.SelectSingleNode("max_daq_list").InnerText.Trim());
            }
            catch
            {
            }
            try
            {
                this.timeCycle = Convert.ToInt16(thisElement.SelectSingleNode("time_cycle").InnerText.Trim());
                this.timeUnit = Convert.ToInt16(thisElement.SelectSingleNode("time_unit").InnerText.Trim());
                // The exponent reduces to timeUnit - 2. For example, time_cycle 10 with time_unit
                // 3 gives 10 × 10^1 = 100, while time_unit 0 gives 0.1, which truncates to 0 when
                // cast to long. If time_unit is missing, timeCycle is already set but timeUnit and
                // periodTicks keep their old values.
                this.periodTicks = (long)(this.timeCycle * (Math.Pow(10, Convert.ToDouble((this.timeUnit - 9 + 7)))));
            }
            catch
            {
            }
            try
            {
                this.priority = Convert.ToInt16(thisElement.SelectSingleNode("priority").InnerText.Trim());
            }
            catch
            {
            }
        }


        /// <summary>
        /// Each call creates new objects for the device: "On Start" (-1) and "On Stop" (-2) have no
        /// sample rate, and "Polling" (-3) has a variable rate with periodTicks 100000. None of
        /// them becomes the device default.
        /// </summary>
        static public List<LORREVEX_DBEvent> GetInternalDeviceEvents(LORREVEX_DBDevice parentDevice)
        {
            List<LORREVEX_DBEvent> events = new List<LORREVEX_DBEvent>();
            LORREVEX_DBEvent e1 = new LORREVEX_DBEvent(parentDevice);
            e1.isInternalEvent = true;
            e1.name = "On Start";
            e1.eventNumber = -1;
            e1.hasSampleRate = false;
            events.Add(e1);

            LORREVEX_DBEvent e2 = new LORREVEX_DBEvent(parentDevice);
            e2.isInternalEvent = true;
            e2.name = "On Stop";
            e2.eventNumber = -2;
            e2.hasSampleRate = false;
            events.Add(e2);

            LORREVEX_DBEvent e3 = new LORREVEX_DBEvent(parentDevice);
            e3.isInternalEvent = true;
            e3.name = "Polling";
            e3.eventNumber = -3;
            e3.hasSampleRate = true;
            e3.isFixedSampleRate = false;
            e3.periodTicks = 100000;
            events.Add(e3);
            return events;
        }

		// </public methods>
		//--------------------------------------------------
		#endregion 

	}

}

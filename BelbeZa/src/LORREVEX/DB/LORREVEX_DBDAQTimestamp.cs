/*
 * Holds a DAQ timestamp's resolution and counter width, and derives from them the two numbers the
 * clock code in this document uses: how many internal time units one raw counter step is worth,
 * and the largest raw counter value. LoadFromXml reads unit, size and ticks from child elements
 * and then calls CalculateParameters. CalculateParameters must run again whenever any of those
 * three fields changes, since the derived fields are not updated on their own.
 */
namespace LORREVEX.DB
{
    using System;
    using Xml = System.Xml;

    public class LORREVEX_DBDAQTimestamp : LORREVEX_DBObject
    {

        public LORREVEX_DBDevice dbDevice;
        /// <summary>
        /// Raw counter steps per unit; it multiplies the unit factor, so 0 makes
        /// scaleRepresentedToInternal zero for any listed unit.
        /// </summary>
        public long ticks;
        public Address_Size size;
        public long maximumRepresentedTime;
        public double scaleRepresentedToInternal;       
        public Unit_Time unit;

        public LORREVEX_DBDAQTimestamp(LORREVEX_DBDevice newdbDevice)
            : base(newdbDevice.dbDatabase)
        { }

        /// <summary>
        /// newNode is not read here; the fields keep their defaults until LoadFromXml is called.
        /// </summary>
        public LORREVEX_DBDAQTimestamp(LORREVEX_DBDevice newdbDevice, Xml.XmlNode newNode)
            : this(newdbDevice)
        { }

        /// <summary>
        /// The two switches are independent. Example: unit 1MS with ticks 10 gives 10000 * 10 =
        /// 100000 internal units per raw step.
        /// </summary>
        public void CalculateParameters()
        {                      
            switch (this.unit)
            {
                case Unit_Time.Unit_1S:
                    // One second is 10000000 steps of 100 ns.
                    this.scaleRepresentedToInternal = 10000000 * this.ticks;
                    break;
                case Unit_Time.Unit_100MS:
                    this.scaleRepresentedToInternal = 1000000 * this.ticks;
                    break;
                case Unit_Time.Unit_10MS:
                    this.scaleRepresentedToInternal = 100000 * this.ticks;
                    break;
                case Unit_Time.Unit_1MS:
                    this.scaleRepresentedToInternal = 10000 * this.ticks;
                    break;
                case Unit_Time.Unit_100US:
                    this.scaleRepresentedToInternal = 1000 * this.ticks;
                    break;
                case Unit_Time.Unit_10US:
                    this.scaleRepresentedToInternal = 100 * this.ticks;
                    break;
                case Unit_Time.Unit_1US:
                    this.scaleRepresentedToInternal = 10 * this.ticks;
                    break;
                case Unit_Time.Unit_100NS:
                    this.scaleRepresentedToInternal = 1 * this.ticks;
                    break;
                case Unit_Time.Unit_10NS:
                    // Units below 100 ns give fractional scales, held as double: 10NS with ticks 3
                    // gives 0.3.
                    this.scaleRepresentedToInternal = 0.1 * this.ticks;
                    break;
                case Unit_Time.Unit_1NS:
                    this.scaleRepresentedToInternal = 0.01 * this.ticks;
                    break;
                // A unit outside the listed ones uses a scale of 1 and ignores ticks.
                default:                                      
                    this.scaleRepresentedToInternal = 1 ;
                    break;
            }

            // A size outside these four cases leaves maximumRepresentedTime at its previous value.
            switch (this.size)
            {
                case Address_Size.Byte:
                    this.maximumRepresentedTime = 0xFF;
                    break;
                case Address_Size.Word:
                    this.maximumRepresentedTime = 0xFFFF;
                    break;
                case Address_Size.DWord:
                    this.maximumRepresentedTime = 0xFFFFFFFF;
                    break;
                case Address_Size.DLong:
                    this.maximumRepresentedTime = 0xFFFF0000;
                    break;
            }
        }

        public void LoadFromXml(Xml.XmlElement thisElement)
        {

            // Each field is read in its own try block, so a missing element or unreadable text
            // leaves only that field at its previous value, and the others still load.
            try
            {
                // Matching ignores case and surrounding whitespace; text that matches no case
                // leaves unit unchanged.
                switch (thisElement.SelectSingleNode("unit").InnerText.Trim().ToUpper())
                {
                    case "1S":
                        this.unit =  Unit_Time.Unit_1S;
                        break;
                    case "100MS":
                        this.unit =  Unit_Time.Unit_100MS;
                        break;
                    case "10MS":
                        this.unit =  Unit_Time.Unit_10MS;
                        break;
                    case "1MS":
                        this.unit =  Unit_Time.Unit_1MS;
                        break;
                    case "100US":
                        this.unit =  Unit_Time.Unit_100US;
                        break;
                    case "10US":
                        this.unit =  Unit_Time.Unit_10US;
                        break;
                    case "1US":
                        this.unit =  Unit_Time.Unit_1US;
                        break;
                    case "100NS":
                        this.unit =  Unit_Time.Unit_100NS;
                        break;
                    case "10NS":
                        this.unit =  Unit_Time.Unit_10NS;
                        break;
                    case "1NS":
                        this.unit =  Unit_Time.Unit_1NS;
                        break;                    
                }
            }
            catch { }

            try
            {
                // Parsing ignores case; text that names no Address_Size member throws and is
                // swallowed.
                this.size = (Address_Size)System.Enum.Parse(typeof(Address_Size), thisElement.SelectSingleNode("size").InnerText.Trim(), true);
            }
            catch { }

            try
            {
                // Convert.ToInt32 rejects values outside the int range, and such values leave
                // ticks unchanged.
                this.ticks = Convert.ToInt32(thisElement.SelectSingleNode("ticks").InnerText.Trim());                                                
            }
            catch { }

            // Runs last so that both derived fields reflect all three values just read.
            this.CalculateParameters();

        }




    }
}

/*
 * A value table maps integer codes to text labels for one device, with a separate default label
 * for codes it does not list. LoadFromXML fills the table from "value" child elements. The
 * verbal-table conversion method finds a table by name and reads Items and DefaultString when it
 * formats a value.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace LORREVEX.DB
{
    public class LORREVEX_DBCompu_VTAB : LORREVEX_DBObject, IMCD_DBHashKey
    {
		#region Fields
		//--------------------------------------------------
		// <fields>

		// Parent
		LORREVEX_DBDevice dbDevice;
		/// <summary>
		/// Keyed by the integer code taken from each entry's value attribute.
		/// </summary>
		private Dictionary<int, string> _items = new Dictionary<int, string>();

		// Properties 
        public Dictionary<int, string> Items
        {
            get { return _items; }
            set { _items = value; }
        }

		// </fields>
		//--------------------------------------------------
		#endregion 

		#region Constructors
		//--------------------------------------------------
		// <constructors>

        public LORREVEX_DBCompu_VTAB(LORREVEX_DBDevice newDbDevice) : base (newDbDevice.dbDatabase)
        {
			dbDevice = newDbDevice;
		}

		// </constructors>
		//--------------------------------------------------
		#endregion 
        public string Hashkey
        {
            get { return name; }
        }

        private string _defaultString;
        public string DefaultString
        {
            get { return _defaultString; }
            set { _defaultString = value; }
        }

		#region Public Methods
		//--------------------------------------------------
		// <public methods>

        public virtual void LoadFromXML(XmlElement newElement)
        {
            // Name and comment are optional; when an element is missing, its field keeps its
            // previous value.
            try
            {
                name = newElement.SelectSingleNode("name").InnerText.Trim();
            }
            catch { }
            try
            {
                comment = newElement.SelectSingleNode("comment").InnerText.Trim();
            }
            catch { }
            // Load the individual items themselves
            foreach (XmlElement xmlValue in newElement.SelectNodes("value"))
            {
                try
                {
                    string ValueLabel = xmlValue.SelectSingleNode("label").InnerText.ToString().Trim();
                    string ValueString = xmlValue.SelectSingleNode("@value").InnerText.ToString().Trim();
                    // The literal "DEFAULT_VALUE" marks the fallback label; if several entries
                    // carry it, the last one wins.
                    if (ValueString == "DEFAULT_VALUE")
                    {
                        this.DefaultString = ValueLabel;
                    }
                    else
                    {
                        int ValueInt;
                        // Convert.ToInt32 accepts only decimal text, so an entry such as "0x10"
                        // throws and is skipped through the catch.
                        ValueInt = Convert.ToInt32(ValueString);
                        // For a duplicate code, the first label loaded is kept.
                        if (Items.ContainsKey(ValueInt) == false)
                        {
                            Items.Add(ValueInt, ValueLabel);
                        }
                    }
                }
                catch
                {
                    // Constructing the exception logs the message through its constructor. It is
                    // not thrown, so loading continues with the next entry.
                    new LORREVEX.DB.LORREVEX_DBException(string.Format("Error loading item in COMPU_VTAB {0}", name));
                }
            }
        }
		// </public methods>
		//--------------------------------------------------
		#endregion

	}

}

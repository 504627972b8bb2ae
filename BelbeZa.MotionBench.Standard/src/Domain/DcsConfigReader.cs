/*
 * Loads a DCS function trigger configuration by deserializing an XML file into the nested
 * DcsConfigData type, then exposes that type's trigger list. Load must succeed before
 * DcsFunctionTriggerList is read, because until then the backing field is null and the getter
 * throws NullReferenceException.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace BelbeZa.MotionBench.Standard.Domain
{
    public class DcsConfigReader
    {
        #region fields
        private DcsConfigData dcsFunctionTrigger = null;
        #endregion
        /// <summary>
        /// Load never returns false, since isLoaded is set only after deserializing. A missing file
        /// or malformed XML throws instead.
        /// </summary>
        public bool Load (string fileName)
        {
            bool isLoaded = false;

            using (Stream stream = File.Open (fileName, FileMode.Open, FileAccess.Read))
            {
                // Instantiate new seriailzer
                XmlSerializer xs = new XmlSerializer (typeof (DcsConfigData));

                XmlReaderSettings settings = new XmlReaderSettings ();
                // The reader refuses documents that contain a DTD, and with a null resolver no
                // external resources are fetched.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;

                // Deserialize trigger configuration
                using (XmlReader reader = XmlReader.Create (stream, settings))
                {
                    dcsFunctionTrigger = (DcsConfigData)xs.Deserialize (reader);
                }

                isLoaded = true;
            }

            return isLoaded;
        }

        public List<DCSFunctionTrigger> DcsFunctionTriggerList
        {
            get 
            {
                return dcsFunctionTrigger.DcsFunctionTriggerList;
            }
        }

        /// <summary>
        /// The file's root element must be named DCSFunctionTriggerConfiguration, or Deserialize
        /// throws.
        /// </summary>
        [XmlRootAttribute(ElementName="DCSFunctionTriggerConfiguration", IsNullable =false)]
        public class DcsConfigData
        {

            /// <summary>
            /// XmlSerializer fills this from a child element named after the public property,
            /// DcsFunctionTriggerList.
            /// </summary>
            private List<DCSFunctionTrigger> dcsFunctionTriggerList;

            public List<DCSFunctionTrigger> DcsFunctionTriggerList
            {
                get { return dcsFunctionTriggerList; }
                set { dcsFunctionTriggerList = value; }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Foundation;


namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Reader that reads move segment data stored in an XML file
    /// </summary>
    public class MoveSegmentFileReader : IMoveSegmentReader
    {
        /// <summary>
        /// Stucture used to store move segment data
        /// </summary>
        [Serializable]
        public class MoveData
        {
            /// <summary>
            /// Used only when no segment carries the FirstMove flag.
            /// </summary>
            private int firstMoveSegmentIndex = 0;
            
            List<MoveSegment> moveSegments = new List<MoveSegment>();
            List<string> moveTransitions = new List<string>();
            List<string> positionType = new List<string>();

            /// <summary>
            /// SerializableDictionary is used because XmlSerializer cannot serialize a plain
            /// Dictionary.
            /// </summary>
            SerializableDictionary<MoveSegmentTypes, string> unitsLookup = new SerializableDictionary<MoveSegmentTypes, string>();
            
            /// <summary>
            /// Gets or sets the units lookup.
            /// </summary>
            public SerializableDictionary<MoveSegmentTypes, string> UnitsLookup
            {
                get { return unitsLookup; }
                set { unitsLookup = value; }
            }

            /// <summary>
            /// Gets or sets the firmware version of the MX axis.
            /// </summary>
            public string FirmwareVersion { get; set; }

            /// <summary>
            /// Gets or sets the index of the currently selected position type.
            /// </summary>
            /// <value>The index of the currently selected position type.</value>
            public int CurrentPositioningTypeIndex { get; set; }

            /// <summary>
            /// Gets or sets the first move segment index.
            /// </summary>
            /// <value>The index of the first move segment.</value>
            public int FirstMoveSegmentIndex
            {
                // The first flagged segment wins and is stored back into the field, so while any
                // segment is flagged an explicit set is overwritten on the next get. With none
                // flagged, the last stored value is returned.
                get
                {
                    int itr = 0;
                    foreach (var moveSegment in this.moveSegments)
                    {
                        if (moveSegment.FirstMove)
                        {
                            firstMoveSegmentIndex = itr;
                            break;
                        }                        
                        itr++;
                    }
                    return firstMoveSegmentIndex;
                }
                set
                {
                    firstMoveSegmentIndex = value;
                }
            }

            /// <summary>
            /// Gets or sets the move segments.
            /// </summary>
            /// <value>The move segments.</value>
            public List<MoveSegment> MoveSegments
            {
                get { return moveSegments; }
                // Assigning a list takes its first flagged segment as the first move. With none
                // flagged, the previous index is kept.
                set 
                { 
                    moveSegments = value;
                    int itr = 0;
                    foreach (var moveSegment in moveSegments)
                    {
                        if (moveSegment.FirstMove)
                        {
                            FirstMoveSegmentIndex = itr;
                            break;
                        }
                        itr++;
                    }
                }
            }
        }

        /// <summary>
        /// Starts empty so that Write can append segments before any Open.
        /// </summary>
        private MoveData moveData = new MoveData();
        
        #region IMoveSegmentReader Members

        /// <summary>
        /// Opens the specified move segment file.
        /// </summary>
        /// <param name="fileName">Move segment file name to open.</param>
        /// <returns>True if file opened successfuly, otherwise false</returns>
        public bool Open(string fileName)
        {
            bool returnValue = false;
            using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
            {
                // deserialize move segment data file
                XmlSerializer rx = new XmlSerializer(typeof(MoveData));
                // Documents with a DTD are rejected and no external resources are resolved.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                // A bad file throws out of Open, so Open never returns false.
                moveData = (MoveData)rx.Deserialize(XmlReader.Create(stream, settings));
                // Makes exactly one segment flagged, the one at the loaded index, or none if that
                // index is out of range.
                SetFirstMoveFlag();
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        ///Saves the specified file name.
        /// </summary>
        /// <param name="fileName">Move segment file name to save as.</param>
        /// <returns>True if file saved successfuly, false otherwise</returns>
        public bool Save(string fileName)
        {
            bool returnValue = false;
            // FileMode.Create truncates an existing file.
            using (Stream stream = File.Open(fileName, FileMode.Create, FileAccess.Write))
            {
                // serialize move segment data
                var serializer = new XmlSerializer(typeof(MoveData));
                // Every saved file carries an empty firmware version, and the in-memory value is
                // blanked as well.
                moveData.FirmwareVersion = string.Empty;
                // Serializing calls the FirstMoveSegmentIndex getter, so the saved index follows
                // the segment flags.
                serializer.Serialize(stream, moveData);
                returnValue = true;
            }
            return returnValue;
        }
        /// <summary>
        /// Get the move segment at the specified index
        /// </summary>
        /// <param name="index">move count</param>
        /// <returns>move segment</returns>
        public MoveSegment Read(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside the loaded list.
            return moveData.MoveSegments[index];
        }

        /// <summary>
        /// Add the move segment to the list of move segments
        /// </summary>
        /// <param name="moveSegment">move segment to add</param>
        public void Write(int index, MoveSegment moveSegment )
        {
            // The index is ignored. A segment's position is the order of the Write calls.
            moveData.MoveSegments.Add(moveSegment);
        }

        /// <summary>
        /// Gets the first move segments index.
        /// </summary>
        /// <returns>index of the first move segment</returns>
        public int ReadFirstMoveSegmentIndex()
        {
            return moveData.FirstMoveSegmentIndex;
        }

        /// <summary>
        /// Sets the first move segments index.
        /// </summary>
        /// <param name="index">firtst move segments index</param>
        public void WriteFirstMoveSegmentIndex(int index)
        {
            // Seen by readers only while no segment is flagged, because the getter prefers the
            // flags.
            moveData.FirstMoveSegmentIndex = index;
        }

        /// <summary>
        /// Gets the control word for the device.
        /// </summary>
        /// <returns>device control word index</returns>
        public int ReadDcmControlWord()
        {
            // In the file, the control word is kept as the positioning type index.
            return moveData.CurrentPositioningTypeIndex;
        }

        /// <summary>
        /// Sets the control word for the device.
        /// </summary>
        /// <param name="positionType">device control word index</param>
        public void WriteDcmControlWord(Int32 positionType)
        {
            moveData.CurrentPositioningTypeIndex = positionType;
        }
        /// <summary>
        /// Get the number of move segments in the file
        /// </summary>
        /// <returns>number of move segments</returns>
        public int GetMoveSegmentCount()
        {
            return moveData.MoveSegments.Count;
        }

        /// <summary>
        /// Return a display-friendly string describing the current units of the of the
        /// supplied data column
        /// </summary>
        /// <param name="columnType">move segment data column to get the units for</param>
        /// <returns>unit string</returns>
        public string GetUnitString(MoveSegmentTypes columnType)
        {
            // Throws KeyNotFoundException for a column with no unit, unlike the device reader,
            // which returns an empty string.
            return moveData.UnitsLookup[columnType];
        }

        /// <summary>
        /// Set the unit string of the move segment data
        /// </summary>
        /// <param name="columnType">move segment data column to set the units for</param>
        public void SetUnitString(MoveSegmentTypes columnType, string unitString)
        {
            moveData.UnitsLookup[columnType] = unitString;
        }

        /// <summary>
        /// Get the firmware version of the MoveX axis associated with this file
        /// </summary>
        /// <returns>The Firmware version</returns>
        public string GetFirmwareVersion()
        {
            return moveData.FirmwareVersion;
        }


        private void SetFirstMoveFlag()
        {
            int itr = 0;
            // Flags are cleared first so that the index getter falls back to the stored index
            // rather than a flag loaded from the file.
            moveData.MoveSegments.ForEach(ms => ms.FirstMove = false);
            foreach (var item in moveData.MoveSegments)
            {
                if (itr++ == moveData.FirstMoveSegmentIndex)
                {
                    item.FirstMove = true;
                    break;
                }
            }
        }
        #endregion
    } // class
} // namespace

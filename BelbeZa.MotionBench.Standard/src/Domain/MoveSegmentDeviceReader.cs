using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using LORREVEX.RT;
using System.Windows.Forms;


namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Reads the drive's move table once and caches every column; writes go straight to the drive.
    /// The first move index is 1-based on the drive and 0-based here.
    /// </summary>
    public class MoveSegmentDeviceReader : IMoveSegmentReader
    {
        Device device;
        /// <summary>
        /// Maps each table column to its drive characteristic name. The same names key
        /// parameterData and drive the units scan, so every column must appear here exactly once.
        /// </summary>
        Dictionary<MoveSegmentTypes, String> characterLookup = new Dictionary<MoveSegmentTypes, string>
        {
            {MoveSegmentTypes.StartAcceleration, "DCM__as32MoveTbl_AccStart"},
            {MoveSegmentTypes.EndAcceleration, "DCM__as32MoveTbl_AccEnd"},
            {MoveSegmentTypes.Dwell , "DCM__au16MoveTbl_DelayTime"},
            {MoveSegmentTypes.FollowingMove, "DCM__au16MoveTbl_NextMove"},
            {MoveSegmentTypes.Position, "DCM__as32MoveTbl_TargetPos"},
            {MoveSegmentTypes.Speed, "DCM__as32MoveTbl_AbsVelMax"},
            {MoveSegmentTypes.MoveTransition, "DCM__aen16MoveTbl_MoveType"}
        };

        Dictionary<MoveSegmentTypes, String> unitsLookup = new Dictionary<MoveSegmentTypes, string>();

        /// <summary>
        /// Keyed by characteristic name, with one value per move. Enum columns hold each entry's
        /// numeric key, not its name.
        /// </summary>
        Dictionary<string, double[]> parameterData = new Dictionary<string, double[]>();

        /// <summary>
        /// -1 means the first move index has not been read yet.
        /// </summary>
        int firstMoveIndex = -1;
        
        public MoveSegmentDeviceReader(Device device)
        {
            this.device = device;
        }

        #region IMoveSegmentReader Members

        /// <summary>
        /// Read the move segment data from the device
        /// </summary>
        /// <param name="index">move count</param>
        /// <returns>move segment read from the device</returns>
        public MoveSegment Read(int index)
        {
            // The whole table loads on the first Read only. Write does not update this cache, so
            // later Reads return the values from that first load.
            if (parameterData.Count == 0)
            {
                InitLookupTabe();
            }

            if (firstMoveIndex == -1)
            {
                // The drive stores the first move 1-based, so a drive value of 3 marks index 2. A
                // drive value of 0 leaves -1 here: it is re-read on every call and no segment is
                // flagged.
                firstMoveIndex = ReadFirstMoveSegmentIndex() - 1;
            }
         
            // Dwell and NextMove are truncated to UInt16, and the transition becomes the enum key
            // built in InitLookupTabe.
            var moveSegment = new MoveSegment
                                  {
                                      StartAcceleration = (parameterData[characterLookup[MoveSegmentTypes.StartAcceleration]])[index],
                                      EndAcceleration = (parameterData[characterLookup[MoveSegmentTypes.EndAcceleration]])[index],
                                      Dwell = (UInt16)(parameterData[characterLookup[MoveSegmentTypes.Dwell]])[index],
                                      NextMove = (UInt16)(parameterData[characterLookup[MoveSegmentTypes.FollowingMove]])[index],
                                      TargetPosition = (parameterData[characterLookup[MoveSegmentTypes.Position]])[index],
                                      VelAbsMax = (parameterData[characterLookup[MoveSegmentTypes.Speed]])[index],
                                      FirstMove = (index == firstMoveIndex),
                                      MoveTransitionType = (int)(parameterData[characterLookup[MoveSegmentTypes.MoveTransition]])[index]
                                  };

            return moveSegment;
        }

        /// <summary>
        /// Write the move segment data to the device
        /// </summary>
        /// <param name="moveSegment">the move segment to write</param>
        public void Write(int index, MoveSegment moveSegment)
        {
            // The transition is written by name, while Read gets it back as a numeric key.
            var parameters = new[]
                                 {
                                     new Parameter(characterLookup[MoveSegmentTypes.StartAcceleration], index) {Value = moveSegment.StartAcceleration},
                                     new Parameter(characterLookup[MoveSegmentTypes.EndAcceleration], index) {Value = moveSegment.EndAcceleration},
                                     new Parameter(characterLookup[MoveSegmentTypes.Dwell], index) {Value = (double)moveSegment.Dwell},
                                     new Parameter(characterLookup[MoveSegmentTypes.FollowingMove], index) {Value = (double)moveSegment.NextMove},
                                     new Parameter(characterLookup[MoveSegmentTypes.Position], index) {Value = moveSegment.TargetPosition},
                                     new Parameter(characterLookup[MoveSegmentTypes.Speed], index) {Value = moveSegment.VelAbsMax},
                                     new Parameter(characterLookup[MoveSegmentTypes.MoveTransition], index) {Value = moveSegment.MoveTransitionTypeName}
                                 };

            using (var writer = device.CreateWriter())
            {
                writer.TryWrite(parameters);
            }

            // Only the new first move is written. Other segments' cleared flags never reach the
            // drive, and the cached firstMoveIndex is not refreshed.
            if (moveSegment.FirstMove)
            {
                WriteFirstMoveSegmentIndex((index + 1));
            }
        }


        /// <summary>
        /// Return a display-friendly string describing the current units of the of the
        /// supplied data column
        /// </summary>
        /// <param name="columnType">move segment data column to get the units for</param>
        /// <returns>unit string</returns>
        public string GetUnitString(MoveSegmentTypes columnType)
        {
            // Units are read from the drive once and kept for this object's lifetime.
            if (unitsLookup.Count == 0)
            {
                using (var reader = device.CreateReader())
                {
                    var formatterService = device.CreateValueConverter().GetFormatterServices();
                    foreach (var key in characterLookup.Keys)
                    {
                        // Any read failure is reported as missing firmware support. Units added
                        // before the failure stay, so Count is no longer 0 and later calls never
                        // retry the rest.
                        try
                        {
                            var parameter = new DeviceParameter(new Parameter(characterLookup[key]), this.device);
                            reader.Read(parameter);
                            unitsLookup.Add(key, formatterService.DisplayUnits(parameter.Units));
                        }
                        catch (Exception exception)
                        {
                            throw new InvalidOperationException(String.Format("Parameter {0} is not available in the current firmware", characterLookup[key]));
                        }
                    }
                }
            }
            String retValue = string.Empty;
            // An unknown column yields an empty string rather than an exception.
            if (unitsLookup.ContainsKey(columnType))
            {
                retValue = unitsLookup[columnType];
            }
            return retValue;
        }

        /// <summary>
        /// Set the current units of the move segment data. Since the device values
        /// are always in the same units, this methid is not applicable.
        /// </summary>
        /// <param name="columnType">move segment data column to set the units for</param>
        public void SetUnitString(MoveSegmentTypes columnType, string unitString)
        {
            return;
        }

        /// <summary>
        /// Get the number of move segments in the device
        /// </summary>
        /// <returns>number of move segments</returns>
        public int GetMoveSegmentCount()
        {
            // The table length comes from the start acceleration column alone.
            return device.BaseDevice.rtCharacteristics[characterLookup[MoveSegmentTypes.StartAcceleration]].NumX;
        }

        /// <summary>
        /// Gets the first move segments index.
        /// </summary>
        /// <returns>index of the first move segment</returns>
        public int ReadFirstMoveSegmentIndex()
        {
            // Returns the drive's 1-based value unchanged.
            var parameter = device.BaseDevice.getCharacteristic_COM("DCM__u16FirstMove_Idx");
            return (int)parameter.Value;
        }

        /// <summary>
        /// Sets the first move segments index.
        /// </summary>
        /// <param name="index">firtst move segments index</param>
        public void WriteFirstMoveSegmentIndex(int index)
        {
            var parameter = device.BaseDevice.getCharacteristic_COM("DCM__u16FirstMove_Idx");
            parameter.Value = index;
        }

        /// <summary>
        /// Gets the control word for the device.
        /// </summary>
        /// <returns>device control word index</returns>
        public int ReadDcmControlWord()
        {
            var parameter = device.BaseDevice.getCharacteristic_COM("DCM__biControlWord");
            return (Int32)parameter.Value;
        }

        /// <summary>
        /// Sets the control word for the device.
        /// </summary>
        /// <param name="positionType">device control word index</param>
        public void WriteDcmControlWord(int positionType)
        {
            var parameter = device.BaseDevice.getCharacteristic_COM("DCM__biControlWord");
            parameter.Value = positionType;
        }
        #endregion

        /// <summary>
        /// Columns that are neither double[] nor Enum[] are skipped, so Read throws
        /// KeyNotFoundException for them.
        /// </summary>
        private void InitLookupTabe()
        {
            var parameters = parameterData;

            var reader = device.CreateReader();
            foreach (var item in characterLookup.Values)
            {
                var parameter = new DeviceParameter(new Parameter(item), device);
                reader.Read(parameter);

                if (parameter.ParameterType == typeof(double[]))
                {
                    parameters.Add(item, (double[])parameter.Value);
                }
                else if (parameter.ParameterType == typeof(Enum[]))
                {
                    // Enum columns arrive as names and are mapped back to their keys. A name with
                    // no match takes the key of the default entry.
                    parameters.Add(item, ((string[])parameter.Value).Select(x => (double)parameter.EnumValues.FirstOrDefault(y => y.Value == x).Key).ToArray());
                }
            } // foreach
        } // function
    } // class
} // namespace

/*
 * Converts CoE values between displayed doubles and raw device integers, using a mantissa and
 * right shift per subindex and, when enabled, a profile scaling object applied first. Before
 * converting, ReadScaling has to fill the characteristic's CoERuntimeScalingInformation; until
 * then Convert and ConvertBack return the input unchanged. ReadScaling runs at most once per
 * profile metadata, guarded by its HasScaling flag. The fast path walks the object's subindex
 * entries and reads each mantissa, shift and scaling object from device addresses. It also reads
 * the unit name, caching it by address in the profile data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text;
using BelbeZa.MotionBench.Infrastructure;
using LORREVEX.RT;

namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// MEF export metadata registers this converter as an IValueConverter under the flavor name
    /// "COE", with its library path and full class name.
    /// </summary>
    [Export(typeof(IValueConverter))]
    [ExportMetadata("FlavorName", "COE")]
    [ExportMetadata("FlavorLibPath", @"bin\MotionBench.Devices.dll")]
    [ExportMetadata("ClassName", "BelbeZa.MotionBench.Devices.Domain.CoeConverter")]
    public class CoeConverter : IValueConverter
	{
        #region Public properties
        /// <summary>
        /// Gets or sets if scaling is applied (only for engineering unit is used)
        /// </summary>
        public bool ApplyProfileScaling { get; set; }

        /// <summary>
        /// Forces deferred profile scaling object reading (CoE deferred scaling is used when fast scaling isn't available, for example, when multi-frame XCP isn't supported).
        /// This can be used to force deferred scaling to flush the scaling object if it has to be re-read for any reason.
        /// </summary>
        public bool ForceDeferredScaling { get; set; }
        #endregion

        #region Public methods
        public object Convert(object value, IConversionData conversionData)
		{
            // The as-cast yields null for non-CoE scaling information, which sends the value
            // through unscaled.
            var scalingData = conversionData.RTCharacteristic.scalingData as CoERuntimeScalingInformation;
		    // Unboxing needs a boxed double; a boxed int or float throws InvalidCastException
		    // here.
		    var srcValue = (double)value;

            if (scalingData != null && scalingData.HasScaling)
		    {
                // A characteristic with no subindex uses the scaling entry for subindex 0.
                var subIndex = conversionData.RTCharacteristic.ProfileMetaData.ProfileId.SubIndex.GetValueOrDefault();
                var s = scalingData.GetScalingData(subIndex);
			    if (s.ScalingObject != null && ApplyProfileScaling)
			    {
				    srcValue = s.ScalingObject.Convert(srcValue);
			    }
                // The scaled double is rounded to the nearest whole number before the shift, so
                // 0.3 mm at 10000 per mm gives 3000 even where the product is 2999.9999.
                long ires = (long)Math.Round(srcValue * s.RxMantissa);
               
                // Adding half of the divisor before the arithmetic shift rounds to nearest, with
                // halves going up: with RxShift 2, 3001 becomes 3003 >> 2 = 750 and 3002 becomes
                // 3004 >> 2 = 751.
                if (s.RxShift > 0)
                {
                    ires += ((long)1 << ((int)s.RxShift - 1));
                    ires >>= (int)s.RxShift;
                }

                srcValue = ires;
            }

            return srcValue;
            
		}

        public object ConvertBack(object value, IConversionData conversionData)
		{
            var scalingData = conversionData.RTCharacteristic.scalingData as CoERuntimeScalingInformation;
            var srcValue = (double)value;
            
            if (scalingData != null && scalingData.HasScaling)
            {
                var subIndex = conversionData.RTCharacteristic.ProfileMetaData.ProfileId.SubIndex.GetValueOrDefault();
                var s = scalingData.GetScalingData(subIndex);
                // The cast truncates the double toward zero before multiplying, so 2.9 is treated
                // as 2.
                long ires = (long)srcValue * s.TxMantissa;
               
                if (s.TxShift > 0)
                {
                    ires += ((long)1 << ((int)s.TxShift - 1));
                    ires >>= (int)s.TxShift;
                }

                // The steps of Convert are undone in reverse order: mantissa and shift first, then
                // the profile scaling object.
                if (s.ScalingObject != null && ApplyProfileScaling)
                {
                    srcValue = s.ScalingObject.ConvertBack(ires);
                }
                else
                {
                    srcValue = ires;
                }
            }

            return srcValue;
		}

        /// <summary>
        /// Read units (with scaling) of a value.
        /// </summary>
        public string ReadUnits(IConversionData conversionData)
		{
            var unitName = string.Empty;
            var rtChar = conversionData.RTCharacteristic;

            // Scaling is loaded first so the cached value can derive its scaled unit.
            ReadScaling(conversionData);

            // The one-element index array addresses element 0 of the characteristic.
            var val = rtChar.GetCachedValue(new int[1]);
            val.UpdateScaling();
            // Unit strings read from the device can carry NUL padding, which is trimmed away.
            if (!String.IsNullOrEmpty(val.ScaledUnit)) unitName = val.ScaledUnit.Trim('\0');

            return unitName;
		}

		public void ReadScaling(IConversionData conversionData)
		{
            // The flag is set only after a read returns, so a read that throws is attempted again
            // on the next call.
            if (!conversionData.ProfileMetaData.HasScaling)
            {
                if (conversionData.RtDevice.MultiFrameXCPEnabled)
                {
                    ReadScalingFast(conversionData);
                }
                else
                {
                    ReadScalingDefault(conversionData);
                }

                conversionData.ProfileMetaData.HasScaling = true;
            }
		}

	    /// <summary>
	    /// A new formatter services instance is created on every call.
	    /// </summary>
	    public IFormatterServices GetFormatterServices()
	    {
			return new SoEFormatterServices();
	    }

        #endregion
        #region Private methods
        private static CoERuntimeScalingInformation.ScalingData CreateInternalScalingData(IConversionData conversionData, coe_subindex_information info)
	    {
            var s = new CoERuntimeScalingInformation.ScalingData();

			s.ScalingObject = CreateProfileScalingData(conversionData, info);

            // The display information stores device addresses as hexadecimal strings; a string
            // that is not hex throws FormatException.
            int address = System.Convert.ToInt32(info.display_information.scaling_rx_mantissa, 16);
            s.RxMantissa = AddressReader.ReadUInt32(conversionData, address);

            address = System.Convert.ToInt32(info.display_information.scaling_rx_shift, 16);
            s.RxShift = AddressReader.ReadUInt16(conversionData, address);

            address = System.Convert.ToInt32(info.display_information.scaling_tx_mantissa, 16);
            s.TxMantissa = AddressReader.ReadUInt32(conversionData, address);

            address = System.Convert.ToInt32(info.display_information.scaling_tx_shift, 16);
            s.TxShift = AddressReader.ReadUInt16(conversionData, address);

            return s;
	    }

        private static ScalingObject CreateProfileScalingData(IConversionData conversionData, coe_subindex_information info)
        {
            // For an unrecognised scaling index this is null, so nothing is read and the
            // conversions skip the profile scaling step.
            ScalingObject sof = CreateScalingObject(info.display_information.scaling_index);

            if (sof != null)
            {
                sof.ReadScaling(conversionData);
            }

            return sof;
	    }

        private static ScalingObject CreateScalingObject(string objectId)
        {
            ScalingObject sof = null;

            // Exact string comparison against each known object id; the first match wins and a
            // null id matches none.
            if (PositionScalingObject.ObjectId.Equals(objectId))
            {
                sof = new PositionScalingObject();
            }
            else if (AccelerationScalingObject.ObjectId.Equals(objectId))
            {
                sof = new AccelerationScalingObject();
            }
            else if (VelocityScalingObject.ObjectId.Equals(objectId))
            {
                sof = new VelocityScalingObject();
            }
            else if (FeedConstantScalingObject.ObjectId.Equals(objectId))
            {
                sof = new FeedConstantScalingObject();
            }
            else if (CurrentScalingObject.ObjectId.Equals(objectId))
            {
                sof = new CurrentScalingObject();
            }

            return sof;
        }

        private void ReadScalingFast(IConversionData conversionData)
        {
            var profileMetaData = conversionData.ProfileMetaData as CoEProfileMetaData;
            var scalingData = conversionData.RTCharacteristic.scalingData as CoERuntimeScalingInformation;
            var profileData = conversionData.ProfileData as CoEProfileData;

            // Only subindex entries carrying display information get scaling data; the others stay
            // unscaled.
            if (profileMetaData.ObjectDescription != null && profileData != null)
            {
                foreach (var i in profileMetaData.ObjectDescription.subindex_entry)
                {
                    if (i.display_information != null)
                    {
                        scalingData.HasScaling = true;
                        // The subindex is parsed as decimal, unlike the hexadecimal addresses.
                        scalingData.AddScalingData(System.Convert.ToInt32(i.subindex, 10), CreateInternalScalingData(conversionData, i));

                        int address = System.Convert.ToInt32(i.display_information.units, 16);
                        string unitName = string.Empty;
                        // Entries that share a units address read the device only once per profile
                        // data.
                        if (!profileData.AddressCache.ContainsKey(address))
                        {
                            // At most 32 raw bytes are read, and at most 16 non-zero bytes are
                            // kept.
                            const int c_maxStringDebugSniffLength = 32;
                            int length = c_maxStringDebugSniffLength;
                            var unitNameBuffer = new byte[length];
                            var unitNameUtfBuffer = new byte[length >> 1];
                            var unitNameUtfBufferLength = 0;

                            // The array returned by ReadRaw replaces the buffer allocated above.
                            unitNameBuffer = conversionData.RtDevice.rtLink.ReadRaw(address, 0, length);
                            for (var n = 0; n < length; n++)
                            {
                                // Copying stops at the first pair of zero bytes, and single zero
                                // bytes are dropped. For example, 'm',0,'m',0,0,0 yields "mm", so
                                // 16-bit text in the ASCII range collapses to single bytes.
                                if (n < length - 1 && unitNameBuffer[n] == 0 && unitNameBuffer[n + 1] == 0) break;
                                if (unitNameBuffer[n] != 0 && unitNameUtfBufferLength < unitNameUtfBuffer.Length) unitNameUtfBuffer[unitNameUtfBufferLength++] = unitNameBuffer[n];
                            }

                            unitName = Encoding.UTF8.GetString(unitNameUtfBuffer, 0, unitNameUtfBufferLength);
                            profileData.AddressCache.Add(address, unitName);
                        }
                        else
                        {
                            unitName = (string)profileData.AddressCache[address];
                        }

                        // The unit name is overwritten for each entry, so the last entry with
                        // display information sets it.
                        scalingData.UnitName = unitName;
                    }
                }
            }
        }

        private void ReadScalingDefault(IConversionData conversionData)
		{
			throw new NotImplementedException("CoeConverter readScaling");
		}

        #endregion
    }
}

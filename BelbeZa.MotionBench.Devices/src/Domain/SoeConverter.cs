/*
 * Converts numeric values in both directions between a device-side form and a represented form,
 * using scaling parameters that describe each characteristic. ReadScaling must run before
 * conversions take effect, because ConvertSercosToRep and ConvertRepToSercos return the input
 * unchanged until the profile metadata's HasScaling flag is set. ReadScaling fills the
 * characteristic's SoERuntimeScalingInformation either with one raw link read per parameter or
 * with batched reads. Decoded values are shared through the profile data's AddressCache, keyed by
 * device address. Convert runs device-to-represented scaling and ConvertBack runs the inverse.
 * ReadUnits loads scaling first and then reports the unit text of the cached value.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
	using System;
	using System.Collections;
	using System.Text;

	using BelbeZa.MotionBench.Connections.Domain;
	using BelbeZa.MotionBench.Infrastructure;

	using LORREVEX.RT;

	/// <summary>
	/// Converter whose only instance state is the firmware signature and two flags; all scaling
	/// parameters live in the objects reached through IConversionData, so one converter can serve
	/// many characteristics.
	/// </summary>
	public class SoeConverter : IValueConverter
	{
        #region Private Fields

        /// <summary>
        /// Consulted only by ReadScaling, which compares its Version against 6.2.15 to decide
        /// whether structure-layout characteristics read their scaling from the device.
        /// </summary>
        private FirmwareSignature firmwareSignature;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// A null argument is accepted and simply leaves firmwareSignature null, since the
        /// assignment is guarded.
        /// </summary>
        public SoeConverter(FirmwareSignature firmwareSignature)
        {
            if (firmwareSignature != null)
            {
                this.firmwareSignature = firmwareSignature;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        public bool ApplyProfileScaling { get; set; }

        /// <summary>
        /// When true, this is ORed into the deferred flag on both DeviceParameter paths of Convert
        /// and ConvertBack. That deferred flag becomes displayOnly in the scaling helpers. The
        /// ConversionData paths ignore this property.
        /// </summary>
        public bool ForceDeferredScaling { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Unboxes value as double, so any other boxed type throws InvalidCastException. A
        /// conversionData that is neither ConversionData nor DeviceParameter returns the value
        /// unscaled.
        /// </summary>
        public object Convert(object value, IConversionData conversionData)
        {
            double val = (double)value;

            // Unlike ConvertBack, a null conversionData here throws instead of returning the value
            // unchanged.
            if (conversionData != null)
            {
                if (conversionData is ConversionData)
                {
                    // The characteristic's DeferredScaling flag is passed on as displayOnly, which
                    // skips the integer mantissa/shift step and forces the decimal-place step.
                    bool deferredScaling = (conversionData as ConversionData).RTCharacteristic.dbCharacteristic.DeferredScaling;
                    val = ConvertSercosToRep(conversionData, val, deferredScaling);
                }
                else if (conversionData is DeviceParameter)
                {
                    DeviceParameter devicePar = conversionData as DeviceParameter;
                    // For device parameters, deferred scaling comes from the characteristic or is
                    // forced by ForceDeferredScaling, whether or not an Alias exists.
                    bool deferredScaling = ((LORREVEX_RTCharacteristic)devicePar).dbCharacteristic.DeferredScaling || ForceDeferredScaling;
                    // When an Alias is present, the Alias's metadata and scaling data drive the
                    // conversion instead of the parameter's own.
                    if (devicePar.Alias != null)
                    {
                        val = ConvertSercosToRep(devicePar.Alias, val, deferredScaling);
                    }
                    else
                    {
                        val = ConvertSercosToRep(devicePar, val, deferredScaling);
                    }
                }

                return val;
            }
            else
            {
                throw new ArgumentNullException("conversionData");
            }
        }

        /// <summary>
        /// Inverse of Convert, mapping a represented value back to device form. A null or
        /// unrecognised conversionData returns the unboxed value untouched rather than throwing.
        /// </summary>
        public object ConvertBack(object value, IConversionData conversionData)
        {
            double val = (double)value;

            // The is-check is already false for null, so this branch needs a real ConversionData
            // instance.
            if (conversionData is ConversionData && conversionData != null)
            {
                bool deferredScaling = (conversionData as ConversionData).RTCharacteristic.dbCharacteristic.DeferredScaling;
                val = ConvertRepToSercos(conversionData, val, deferredScaling);
            }
            else if (conversionData is DeviceParameter)
            {
                DeviceParameter devicePar = conversionData as DeviceParameter;

                if (devicePar != null)
                {
                    // Deferred Scaling Record Layout: if a deferred scaling record layout
                    // is referenced by a characteristic, the characteristic deferredScaling
                    // field and alias field are determined by the PTU code, as a deferred scaling
                    // characteristic is expected to have an Alias.
                    // deferred scaling rec layouts are OP Exclusive, therefore the devicePar IFA 
                    // can be used even in RTXOnly mode

                    DeviceParameter scaledParam = devicePar.Alias ?? devicePar;

                    // For a signed Alias, the double is first rounded by Convert.ToUInt32 (to
                    // nearest, halves to even) and then reinterpreted as int. For example,
                    // 3000000000.0 becomes uint 3000000000 and then int -1294967296. A value below
                    // -0.5 or above the uint range throws OverflowException and becomes 0.
                    if (devicePar.Alias != null
                        && devicePar.Alias.IsSigned)
                    {
                        try
                        {
                            val = (int)System.Convert.ToUInt32(val);
                        }
                        catch (System.OverflowException)
                        {
                            val = 0;
                        }
                    }

                    // Operator precedence groups this as (DeferredScaling && Alias != null) ||
                    // ForceDeferredScaling. A characteristic flagged deferred but without an Alias
                    // is therefore converted with full integer scaling unless the force flag is
                    // set.
                    bool deferredScaling = devicePar.RTCharacteristic.dbCharacteristic.DeferredScaling
                        && devicePar.Alias != null
                        || ForceDeferredScaling;

                    // The scaling source is the Alias when present, otherwise the parameter
                    // itself, matching the choice made in Convert.
                    val = ConvertRepToSercos(scaledParam, val, deferredScaling);
                }
            }

            return val;
        }

        /// <summary>
        /// Returns an empty string when the value has no scaled unit; throws for a null argument
        /// before touching any device data.
        /// </summary>
        public string ReadUnits(IConversionData conversionData)
        {
            if (conversionData == null)
            {
                throw new ArgumentNullException("conversionData");
            }

            string unitName = string.Empty;

            LORREVEX_RTCharacteristic rtChar = conversionData.RTCharacteristic;

            // Loads scaling first so that UpdateScaling below sees the parameters read from the
            // device; after the first call this is a no-op per metadata object.
            this.ReadScaling(conversionData);
            // The one-element index array addresses the first cached element, whose default is 0.
            LORREVEX_Value v = rtChar.GetCachedValue(new int[1]);
            v.UpdateScaling();

            if (!string.IsNullOrEmpty(v.ScaledUnit))
            {
                // NUL characters are trimmed from both ends, since unit text decoded from
                // fixed-size device buffers can carry padding zeros.
                unitName = v.ScaledUnit.Trim(new char[] { '\0' });
            }

            return unitName;
        }

        /// <summary>
        /// Runs at most once per profile metadata, guarded by HasScaling. Structure layouts
        /// (DT_STRUCTURE) on firmware older than 6.2.15 read nothing, yet are still marked as
        /// scaled. Example: layout DT_STRUCTURE with firmware 6.2.14 skips the read, while 6.2.15
        /// reads.
        /// </summary>
        public void ReadScaling(IConversionData conversionData)
        {
            if (conversionData == null)
            {
                throw new ArgumentNullException("conversionData");
            }

            if (!conversionData.ProfileMetaData.HasScaling)
            {
                bool isStdLayout = conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.asap2Datatype == LORREVEX.DB.ASAP2_DataType.DT_STRUCTURE;
                bool isPostV6_2_15 = firmwareSignature.Version >= new Version(6, 2, 15);

                if (!isStdLayout || isPostV6_2_15)
                {
                    // Devices with multi-frame XCP enabled get the batched reader, which issues at
                    // most two link requests instead of one or two per parameter.
                    if (conversionData.RtDevice.MultiFrameXCPEnabled)
                    {
                        ReadSercosScalingFast(conversionData);
                    }
                    else
                    {
                        ReadSercosScaling(conversionData);
                    }
                }

                // Set even when no read happened. Later calls return immediately, and the
                // conversion helpers start applying scaling with whatever values the scaling
                // object already holds.
                conversionData.ProfileMetaData.HasScaling = true;
            }
        }

        /// <summary>
        /// Each call returns a fresh SoEFormatterServices instance.
        /// </summary>
        public IFormatterServices GetFormatterServices()
        {
            return new SoEFormatterServices();
        }

        /// <summary>
        /// Reads each scaling parameter in turn. An address of 0 means the parameter is absent, and
        /// a default is used: mantissa 1, shift 0, scale factors 0.0, no min/max, and conversion
        /// factor and decimal places from metadata. Otherwise the value comes from AddressCache, or
        /// from a raw link read that is then cached. Cache entries are unboxed by exact type (uint,
        /// float or string), so an address must always be cached with the same kind of value.
        /// </summary>
        private static void ReadSercosScaling(IConversionData conversionData)
        {
            SoEProfileMetaData soeMetaData = conversionData.ProfileMetaData as SoEProfileMetaData;
            SoERuntimeScalingInformation soeScaling = conversionData.RTCharacteristic.scalingData as SoERuntimeScalingInformation;
            SoEProfileData soeProfileData = conversionData.ProfileData as SoEProfileData;

            int address = (int)soeMetaData.SercosScalingTxMantissaAddress;
            int size = (int)soeMetaData.SercosScalingTxMantissaDataSize;
            // This buffer is replaced by the array that ReadRaw returns; it only serves as a value
            // when no read occurs.
            byte[] signalArray = new byte[size];

            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    soeScaling.sercosScalingTxMantissa = 0;

                    for (int i = 0; i < size; i++)
                    {
                        // Bytes are assembled little-endian, with byte i placed in bits 8i to
                        // 8i+7. Example: size 2 with bytes 0x10, 0x27 gives 0x2710 = 10000. The
                        // shift happens on int, and the uint cast keeps the bit pattern when the
                        // top byte is 0x80 or more.
                        soeScaling.sercosScalingTxMantissa |= (uint)(signalArray[i] << (i * 8));
                    }

                    // The cache lives in the shared profile data, so characteristics pointing at
                    // the same device address reuse this one read.
                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingTxMantissa);
                }
                else
                {
                    soeScaling.sercosScalingTxMantissa = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                // A mantissa of 1 leaves values unchanged in the integer scaling step, whereas 0
                // would zero every converted value.
                soeScaling.sercosScalingTxMantissa = 1;
            }

            address = (int)soeMetaData.SercosScalingTxShiftAddress;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingTxShiftDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    soeScaling.sercosScalingTxShift = 0;
                    for (int i = 0; i < size; i++)
                    {
                        soeScaling.sercosScalingTxShift |= (uint)(signalArray[i] << (i * 8));
                    }

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingTxShift);
                }
                else
                {
                    soeScaling.sercosScalingTxShift = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                soeScaling.sercosScalingTxShift = 0;
            }

            address = (int)soeMetaData.SercosScalingRxMantissaAddress;

            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingRxMantissaDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);
                    soeScaling.sercosScalingRxMantissa = 0;
                    for (int i = 0; i < size; i++)
                    {
                        soeScaling.sercosScalingRxMantissa |= (uint)(signalArray[i] << (i * 8));
                    }

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingRxMantissa);
                }
                else
                {
                    soeScaling.sercosScalingRxMantissa = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                soeScaling.sercosScalingRxMantissa = 1;
            }

            address = (int)soeMetaData.SercosScalingRxShiftAddress;

            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingRxShiftDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);
                    soeScaling.sercosScalingRxShift = 0;
                    for (int i = 0; i < size; i++)
                    {
                        soeScaling.sercosScalingRxShift |= (uint)(signalArray[i] << (i * 8));
                    }

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingRxShift);
                }
                else
                {
                    soeScaling.sercosScalingRxShift = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                soeScaling.sercosScalingRxShift = 0;
            }

            address = (int)soeMetaData.SercosScalingTxScaleFactorAddress;

            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingTxScaleFactorDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);
                    // Decodes an IEEE single from the first four bytes in platform byte order;
                    // bytes beyond four are ignored, and fewer than four throws.
                    soeScaling.sercosScalingTxScaleFactor = BitConverter.ToSingle(signalArray, 0);

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingTxScaleFactor);
                }
                else
                {
                    soeScaling.sercosScalingTxScaleFactor = (float)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                // 0.0 is the "no scale factor" marker; both conversion helpers skip the
                // multiplication when they see it.
                soeScaling.sercosScalingTxScaleFactor = 0.0f;
            }

            address = (int)soeMetaData.SercosScalingRxScaleFactorAddress;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingRxScaleFactorDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);
                    soeScaling.sercosScalingRxScaleFactor = BitConverter.ToSingle(signalArray, 0);

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingRxScaleFactor);
                }
                else
                {
                    soeScaling.sercosScalingRxScaleFactor = (float)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                soeScaling.sercosScalingRxScaleFactor = 0.0f;
            }

            // hasValue tells SercosMin.SetValue whether a minimum exists, so an absent address is
            // passed as 0 with hasValue false rather than as a real limit of 0.
            bool hasValue = false;
            uint tmpVMin;

            address = (int)soeMetaData.SercosScalingMinAddress;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingMinDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    tmpVMin = 0;
                    for (int i = 0; i < size; i++)
                    {
                        tmpVMin |= (uint)(signalArray[i] << (i * 8));
                    }

                    hasValue = true;

                    soeProfileData.AddressCache.Add(address, tmpVMin);
                }
                else
                {
                    hasValue = true;
                    tmpVMin = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                tmpVMin = 0;
                hasValue = false;
            }

            // The raw uint is handed over together with the record layout datatype, so SercosMin
            // can interpret the bits according to that type.
            soeScaling.SercosMin.SetValue(tmpVMin, conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.Asap2Datatype, hasValue);

            uint tmpVMax;

            address = (int)soeMetaData.SercosScalingMaxAddress;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingMaxDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    tmpVMax = 0;
                    for (int i = 0; i < size; i++)
                    {
                        tmpVMax |= (uint)(signalArray[i] << (i * 8));
                    }

                    hasValue = true;

                    soeProfileData.AddressCache.Add(address, tmpVMax);
                }
                else
                {
                    hasValue = true;
                    tmpVMax = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                tmpVMax = 0;
                hasValue = false;
            }

            soeScaling.SercosMax.SetValue(tmpVMax, conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.Asap2Datatype, hasValue);

            // Three-way fallback: device value at the address, else the metadata's nonzero
            // static-dyn value, else 0. A result of 0 makes the conversions use
            // SercosScalingConversionFactorStat instead.
            address = (int)soeMetaData.SercosScalingConversionFactorDynAddress;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingConvFactorDynDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);
                    soeScaling.sercosScalingConversionFactorDyn = 0;
                    for (int i = 0; i < size; i++)
                    {
                        soeScaling.sercosScalingConversionFactorDyn |= (uint)(signalArray[i] << (i * 8));
                    }

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingConversionFactorDyn);
                }
                else
                {
                    soeScaling.sercosScalingConversionFactorDyn = (uint)soeProfileData.AddressCache[address];
                }
            }
            else if (soeMetaData.SercosScalingConversionFactorDyn != 0)
            {
                soeScaling.sercosScalingConversionFactorDyn = soeMetaData.SercosScalingConversionFactorDyn;
            }
            else
            {
                soeScaling.sercosScalingConversionFactorDyn = 0;
            }

            address = (int)soeMetaData.SercosScalingDecimalDisplayDynAddress;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    size = (int)soeMetaData.SercosScalingDecDisplayDynDataSize;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    soeScaling.sercosScalingDecimalDisplayDyn = 0;
                    for (int i = 0; i < size; i++)
                    {
                        soeScaling.sercosScalingDecimalDisplayDyn |= (uint)(signalArray[i] << (i * 8));
                    }

                    soeProfileData.AddressCache.Add(address, soeScaling.sercosScalingDecimalDisplayDyn);
                }
                else
                {
                    soeScaling.sercosScalingDecimalDisplayDyn = (uint)soeProfileData.AddressCache[address];
                }
            }
            else
            {
                // Without an address, the decimal-place count always comes from metadata, even
                // when that count is 0.
                soeScaling.sercosScalingDecimalDisplayDyn = soeMetaData.SercosScalingDecimalDisplayDyn;
            }

            // Unit text is reached indirectly: four bytes at this address form a pointer, and the
            // text is read from the address that pointer holds.
            address = (int)soeMetaData.SercosUnitDynAddressPointer;
            if (address != 0)
            {
                if (!soeProfileData.AddressCache.ContainsKey(address))
                {
                    // read out units name pointer
                    size = 4;
                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    for (int i = 0; i < size; i++)
                    {
                        // The pointer bytes are ORed into sercosUnitDynAddress as it stands,
                        // without first clearing it as the other fields are cleared.
                        soeScaling.sercosUnitDynAddress |= (uint)(signalArray[i] << (i * 8));
                    }

                    // read out unit name
                    size = soeMetaData.SercosUnitMaxLength;
                    address = (int)soeScaling.sercosUnitDynAddress;
                    // The output buffer is half the read length. Only nonzero bytes are copied,
                    // and copying stops at two consecutive zero bytes. Example: with size 8 and
                    // bytes m,0,s,0,0,0,… the buffer receives "ms", and the remaining two bytes
                    // stay zero.
                    byte[] modeBuffer = new byte[size / 2];
                    var j = 0;

                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    for (int i = 0; i < size; i++)
                    {
                        // Break if the entire string is processed or
                        // if the string terminates
                        if ((i < size - 1 && signalArray[i] == 0 && signalArray[i + 1] == 0)
                        ) { break; }

                        if (signalArray[i] != 0 && j < modeBuffer.Length)
                        {
                            modeBuffer[j++] = signalArray[i];
                        }
                    }

                    // The whole buffer is decoded, so unfilled positions come through as NUL
                    // characters at the end of UnitName.
                    soeScaling.UnitName = System.Text.Encoding.UTF8.GetString(modeBuffer, 0, modeBuffer.Length);

                    // The unit name is cached under the text's own address, held in address since
                    // it was reassigned above.
                    soeProfileData.AddressCache.Add(address, soeScaling.UnitName);
                }
                else
                {
                    soeScaling.UnitName = (string)soeProfileData.AddressCache[address];
                }
            }
        }

        /// <summary>
        /// Same parameters and defaults as ReadSercosScaling, but all present addresses are
        /// collected first and read in batches of up to eight. Only the unit text goes through
        /// AddressCache here; the numeric parameters are read from the device on every call.
        /// </summary>
        private static void ReadSercosScalingFast(IConversionData conversionData)
        {
            SoEProfileMetaData soeMetaData = conversionData.ProfileMetaData as SoEProfileMetaData;
            SoERuntimeScalingInformation soeScaling = conversionData.RTCharacteristic.scalingData as SoERuntimeScalingInformation;
            SoEProfileData soeProfileData = conversionData.ProfileData as SoEProfileData;

            // Three Hashtables keyed by SercosScalingKeys: daddr holds device addresses, dsize
            // holds byte counts and dvalue holds the returned byte arrays. A key is present only
            // when its address is nonzero.
            Hashtable daddr = new Hashtable();
            Hashtable dsize = new Hashtable();
            Hashtable dvalue = new Hashtable();

            if (soeMetaData.SercosScalingTxMantissaAddress != 0)
            {
                daddr.Add(SercosScalingKeys.TxMantissaKey, (int)soeMetaData.SercosScalingTxMantissaAddress);
                dsize.Add(SercosScalingKeys.TxMantissaKey, soeMetaData.SercosScalingTxMantissaDataSize);
            }

            if (soeMetaData.SercosScalingTxShiftAddress != 0)
            {
                daddr.Add(SercosScalingKeys.TxShiftKey, (int)soeMetaData.SercosScalingTxShiftAddress);
                dsize.Add(SercosScalingKeys.TxShiftKey, soeMetaData.SercosScalingTxShiftDataSize);
            }

            if (soeMetaData.SercosScalingRxMantissaAddress != 0)
            {
                daddr.Add(SercosScalingKeys.RxMantissaKey, (int)soeMetaData.SercosScalingRxMantissaAddress);
                dsize.Add(SercosScalingKeys.RxMantissaKey, soeMetaData.SercosScalingRxMantissaDataSize);
            }

            if (soeMetaData.SercosScalingRxShiftAddress != 0)
            {
                daddr.Add(SercosScalingKeys.RxShiftKey, (int)soeMetaData.SercosScalingRxShiftAddress);
                dsize.Add(SercosScalingKeys.RxShiftKey, soeMetaData.SercosScalingRxShiftDataSize);
            }

            if (soeMetaData.SercosScalingTxScaleFactorAddress != 0)
            {
                daddr.Add(SercosScalingKeys.TxScaleFactorKey, (int)soeMetaData.SercosScalingTxScaleFactorAddress);
                dsize.Add(SercosScalingKeys.TxScaleFactorKey, soeMetaData.SercosScalingTxScaleFactorDataSize);
            }

            if (soeMetaData.SercosScalingRxScaleFactorAddress != 0)
            {
                daddr.Add(SercosScalingKeys.RxScaleFactorKey, (int)soeMetaData.SercosScalingRxScaleFactorAddress);
                dsize.Add(SercosScalingKeys.RxScaleFactorKey, soeMetaData.SercosScalingRxScaleFactorDataSize);
            }

            if (soeMetaData.SercosScalingMinAddress != 0)
            {
                daddr.Add(SercosScalingKeys.MinKey, (int)soeMetaData.SercosScalingMinAddress);
                dsize.Add(SercosScalingKeys.MinKey, soeMetaData.SercosScalingMinDataSize);
            }

            if (soeMetaData.SercosScalingMaxAddress != 0)
            {
                daddr.Add(SercosScalingKeys.MaxKey, (int)soeMetaData.SercosScalingMaxAddress);
                dsize.Add(SercosScalingKeys.MaxKey, soeMetaData.SercosScalingMaxDataSize);
            }

            if (soeMetaData.SercosScalingConversionFactorDynAddress != 0)
            {
                daddr.Add(SercosScalingKeys.ConversionFactorDynKey, (int)soeMetaData.SercosScalingConversionFactorDynAddress);
                dsize.Add(SercosScalingKeys.ConversionFactorDynKey, soeMetaData.SercosScalingConvFactorDynDataSize);
            }

            if (soeMetaData.SercosScalingDecimalDisplayDynAddress != 0)
            {
                daddr.Add(SercosScalingKeys.DecimalDisplayDynKey, (int)soeMetaData.SercosScalingDecimalDisplayDynAddress);
                dsize.Add(SercosScalingKeys.DecimalDisplayDynKey, soeMetaData.SercosScalingDecDisplayDynDataSize);
            }

            if (soeMetaData.SercosUnitDynAddressPointer != 0)
            {
                daddr.Add(SercosScalingKeys.UnitDynPointerKey, (int)soeMetaData.SercosUnitDynAddressPointer);
                // The unit pointer is always fetched as four bytes, matching the fixed pointer
                // size used in ReadSercosScaling.
                dsize.Add(SercosScalingKeys.UnitDynPointerKey, 4);
            }

            byte[][] res = new byte[daddr.Count][];
            byte[][] res1;
            byte[][] res2;
            int[] addr = new int[daddr.Count];
            int[] sz = new int[daddr.Count];
            // The value types are all left at 0, the same type byte the single-address ReadRaw
            // calls pass.
            byte[] vType = new byte[daddr.Count];
            SercosScalingKeys[] key = new SercosScalingKeys[daddr.Count];

            if (daddr.Count != 0)
            {
                // Keys and Values of one Hashtable enumerate in the same order, so key[i] belongs
                // with addr[i]. The sizes rely on dsize holding exactly the same keys as daddr.
                daddr.Values.CopyTo(addr, 0);
                dsize.Values.CopyTo(sz, 0);
                daddr.Keys.CopyTo(key, 0);

                // No more than eight addresses go into one request. With eleven parameters
                // present, the first eight are read in one call and the remaining three in a
                // second.
                if (daddr.Count <= 8)
                {
                    res = conversionData.RtDevice.rtLink.ReadRaw(addr, vType, sz);
                }
                else
                {
                    int[] addr1 = new int[8];
                    byte[] vType1 = new byte[8];
                    int[] sz1 = new int[8];
                    int[] addr2 = new int[daddr.Count - 8];
                    byte[] vType2 = new byte[daddr.Count - 8];
                    int[] sz2 = new int[daddr.Count - 8];

                    Array.Copy(addr, addr1, 8);
                    Array.Copy(vType, vType1, 8);
                    Array.Copy(sz, sz1, 8);
                    Array.Copy(addr, 8, addr2, 0, daddr.Count - 8);
                    Array.Copy(vType, 8, vType2, 0, daddr.Count - 8);
                    Array.Copy(sz, 8, sz2, 0, daddr.Count - 8);

                    res1 = conversionData.RtDevice.rtLink.ReadRaw(addr1, vType1, sz1);
                    res2 = conversionData.RtDevice.rtLink.ReadRaw(addr2, vType2, sz2);

                    // The two result sets are concatenated in request order, so res[i] still lines
                    // up with key[i].
                    Array.Copy(res1, 0, res, 0, res1.Length);
                    Array.Copy(res2, 0, res, res1.Length, res2.Length);
                }

                for (int i = 0; i < daddr.Count; i++)
                {
                    dvalue[key[i]] = res[i];
                }
            }

            soeScaling.sercosScalingTxMantissa = 1;
            // A Hashtable indexer returns null for a missing key, so an absent parameter falls
            // through and keeps the default set on the line above.
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.TxMantissaKey] != null
                && (int)daddr[SercosScalingKeys.TxMantissaKey] != 0)
            {
                soeScaling.sercosScalingTxMantissa = 0;
                for (int i = 0; i < (int)dsize[SercosScalingKeys.TxMantissaKey]; i++)
                {
                    // Same little-endian assembly as the single-read path, using the bytes stored
                    // in dvalue under this key.
                    soeScaling.sercosScalingTxMantissa |= ((uint)((byte[])dvalue[SercosScalingKeys.TxMantissaKey])[i] << (i * 8));
                }
            }

            soeScaling.sercosScalingTxShift = 0;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.TxShiftKey] != null
                && (int)daddr[SercosScalingKeys.TxShiftKey] != 0)
            {
                for (int i = 0; i < (int)dsize[SercosScalingKeys.TxShiftKey]; i++)
                {
                    soeScaling.sercosScalingTxShift |= ((uint)((byte[])dvalue[SercosScalingKeys.TxShiftKey])[i] << (i * 8));
                }
            }

            soeScaling.sercosScalingRxMantissa = 1;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.RxMantissaKey] != null
                && (int)daddr[SercosScalingKeys.RxMantissaKey] != 0)
            {
                soeScaling.sercosScalingRxMantissa = 0;
                for (int i = 0; i < (int)dsize[SercosScalingKeys.RxMantissaKey]; i++)
                {
                    soeScaling.sercosScalingRxMantissa |= ((uint)((byte[])dvalue[SercosScalingKeys.RxMantissaKey])[i] << (i * 8));
                }
            }

            soeScaling.sercosScalingRxShift = 0;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.RxShiftKey] != null
                && (int)daddr[SercosScalingKeys.RxShiftKey] != 0)
            {
                for (int i = 0; i < (int)dsize[SercosScalingKeys.RxShiftKey]; i++)
                {
                    soeScaling.sercosScalingRxShift |= ((uint)((byte[])dvalue[SercosScalingKeys.RxShiftKey])[i] << (i * 8));
                }
            }

            soeScaling.sercosScalingTxScaleFactor = 0.0f;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.TxScaleFactorKey] != null
                && (int)daddr[SercosScalingKeys.TxScaleFactorKey] != 0)
            {
                for (int i = 0; i < (int)dsize[SercosScalingKeys.TxScaleFactorKey]; i++)
                {
                    // Decodes the first four bytes as a float in platform byte order, the same as
                    // the single-read path.
                    soeScaling.sercosScalingTxScaleFactor = BitConverter.ToSingle((byte[])dvalue[SercosScalingKeys.TxScaleFactorKey], 0);
                }
            }

            soeScaling.sercosScalingRxScaleFactor = 0.0f;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.RxScaleFactorKey] != null
                && (int)daddr[SercosScalingKeys.RxScaleFactorKey] != 0)
            {
                for (int i = 0; i < (int)dsize[SercosScalingKeys.RxScaleFactorKey]; i++)
                {
                    soeScaling.sercosScalingRxScaleFactor = BitConverter.ToSingle((byte[])dvalue[SercosScalingKeys.RxScaleFactorKey], 0);
                }
            }

            // vMin stays 0 with hasValue false when the minimum is absent, mirroring
            // ReadSercosScaling.
            uint vMin = 0;
            bool hasValue = false;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.MinKey] != null
                && (int)daddr[SercosScalingKeys.MinKey] != 0)
            {
                vMin = 0;
                for (int i = 0; i < (int)dsize[SercosScalingKeys.MinKey]; i++)
                {
                    vMin |= ((uint)((byte[])dvalue[SercosScalingKeys.MinKey])[i] << (i * 8));
                }

                hasValue = true;
            }

            soeScaling.SercosMin.SetValue(vMin, conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.Asap2Datatype, hasValue);

            uint vMax = 0;
            hasValue = false;
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.MaxKey] != null
                && (int)daddr[SercosScalingKeys.MaxKey] != 0)
            {
                vMax = 0;
                for (int i = 0; i < (int)dsize[SercosScalingKeys.MaxKey]; i++)
                {
                    vMax |= ((uint)((byte[])dvalue[SercosScalingKeys.MaxKey])[i] << (i * 8));
                }

                hasValue = true;
            }

            soeScaling.SercosMax.SetValue(vMax, conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.Asap2Datatype, hasValue);

            // Resolves to the device value if an address exists, otherwise to the metadata value
            // when it is nonzero, otherwise to 0. This gives the same outcome as the single-read
            // path's three-way choice.
            soeScaling.sercosScalingConversionFactorDyn = 0;
            if (daddr.Count != 0)
            {
                if (daddr[SercosScalingKeys.ConversionFactorDynKey] != null)
                {
                    if ((int)daddr[SercosScalingKeys.ConversionFactorDynKey] != 0)
                    {
                        for (int i = 0; i < (int)dsize[SercosScalingKeys.ConversionFactorDynKey]; i++)
                        {
                            soeScaling.sercosScalingConversionFactorDyn |= ((uint)((byte[])dvalue[SercosScalingKeys.ConversionFactorDynKey])[i] << (i * 8));
                        }
                    }
                    else if (soeMetaData.SercosScalingConversionFactorDyn != 0)
                    {
                        soeScaling.sercosScalingConversionFactorDyn = soeMetaData.SercosScalingConversionFactorDyn;
                    }
                }
                else if (soeMetaData.SercosScalingConversionFactorDyn != 0)
                {
                    soeScaling.sercosScalingConversionFactorDyn = soeMetaData.SercosScalingConversionFactorDyn;
                }
            }
            else if (soeMetaData.SercosScalingConversionFactorDyn != 0)
            {
                soeScaling.sercosScalingConversionFactorDyn = soeMetaData.SercosScalingConversionFactorDyn;
            }

            // The decimal-place count is read from the device only when its address exists; every
            // other branch copies the metadata value.
            if (daddr.Count != 0)
            {
                if (daddr[SercosScalingKeys.DecimalDisplayDynKey] != null)
                {
                    if ((int)daddr[SercosScalingKeys.DecimalDisplayDynKey] != 0)
                    {
                        soeScaling.sercosScalingDecimalDisplayDyn = 0;
                        for (int i = 0; i < (int)dsize[SercosScalingKeys.DecimalDisplayDynKey]; i++)
                        {
                            soeScaling.sercosScalingDecimalDisplayDyn |= ((uint)((byte[])dvalue[SercosScalingKeys.DecimalDisplayDynKey])[i] << (i * 8));
                        }
                    }
                    else
                    {
                        soeScaling.sercosScalingDecimalDisplayDyn = soeMetaData.SercosScalingDecimalDisplayDyn;
                    }
                }
                else
                {
                    soeScaling.sercosScalingDecimalDisplayDyn = soeMetaData.SercosScalingDecimalDisplayDyn;
                }
            }
            else
            {
                soeScaling.sercosScalingDecimalDisplayDyn = soeMetaData.SercosScalingDecimalDisplayDyn;
            }

            // The pointer is decoded first. The text is then looked up in AddressCache under the
            // pointed-to address and read from the device only on a miss.
            if (daddr.Count != 0
                && daddr[SercosScalingKeys.UnitDynPointerKey] != null
                && (int)daddr[SercosScalingKeys.UnitDynPointerKey] != 0)
            {
                var i = 0;
                for (; i < (int)dsize[SercosScalingKeys.UnitDynPointerKey]; i++)
                {
                    soeScaling.sercosUnitDynAddress |= ((uint)((byte[])dvalue[SercosScalingKeys.UnitDynPointerKey])[i] << (i * 8));
                }

                if (!soeProfileData.AddressCache.ContainsKey((int)soeScaling.sercosUnitDynAddress))
                {
                    int address = (int)soeScaling.sercosUnitDynAddress;

                    int size = soeMetaData.SercosUnitMaxLength;
                    byte[] signalArray = new byte[size];
                    // Same two-zero-bytes stop rule and half-size buffer as ReadSercosScaling, so
                    // both paths produce identical UnitName strings for the same device bytes.
                    byte[] modeBuffer = new byte[size / 2];
                    var j = 0;

                    signalArray = conversionData.RtDevice.rtLink.ReadRaw(address, (byte)0, size);

                    for (i = 0; i < size; i++)
                    {
                        // Break if the entire string is processed or
                        // if the string terminates
                        if ((i < size - 1 && signalArray[i] == 0 && signalArray[i + 1] == 0)
                        ) { break; }

                        if (signalArray[i] != 0 && j < modeBuffer.Length)
                        {
                            modeBuffer[j++] = signalArray[i];
                        }
                    }

                    soeScaling.UnitName = System.Text.Encoding.UTF8.GetString(modeBuffer, 0, modeBuffer.Length);

                    // Whether the key exists or not, the unit name ends up cached under the text
                    // address used for the lookup above.
                    if (soeProfileData.AddressCache.ContainsKey((int)soeScaling.sercosUnitDynAddress))
                    {
                        soeProfileData.AddressCache[(int)soeScaling.sercosUnitDynAddress] = soeScaling.UnitName;
                    }
                    else
                    {
                        soeProfileData.AddressCache.Add((int)soeScaling.sercosUnitDynAddress, soeScaling.UnitName);
                    }
                }
                else
                {
                    soeScaling.UnitName = (string)soeProfileData.AddressCache[(int)soeScaling.sercosUnitDynAddress];
                }
            }
        }

        /// <summary>
        /// Represented-to-device direction, used by ConvertBack. First a layout-specific step:
        /// either a float factor, or an integer mantissa with rounding shift. Then the conversion
        /// factor and an optional division by a power of ten. Without metadata or with HasScaling
        /// false, the input is returned as is.
        /// </summary>
        private static double ConvertRepToSercos(IConversionData conversionData, double represented_val, bool displayOnly)
        {
            SoEProfileMetaData soeMetaData = conversionData.ProfileMetaData as SoEProfileMetaData;
            SoERuntimeScalingInformation soeScaling = conversionData.RTCharacteristic.scalingData as SoERuntimeScalingInformation;
            bool isStdLayout = conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.asap2Datatype == LORREVEX.DB.ASAP2_DataType.DT_STRUCTURE;
            double sercos_val = represented_val;

            if (soeMetaData != null
                && soeMetaData.HasScaling)
            {
                // v 6.2.14 tool and earlier used a bit shift for double precision layout
                // but caused error
                if (isStdLayout)
                {
                    if (soeScaling.sercosScalingTxScaleFactor != 0.0f)
                    {
                        // Structure layouts scale only by the Tx float factor, and only when it is
                        // nonzero.
                        sercos_val = sercos_val * soeScaling.sercosScalingTxScaleFactor;
                    }
                }
                else if (!displayOnly)
                {
                    // The cast to long truncates toward zero before multiplying, so fractional
                    // input is dropped. For example, 2.9 becomes 2.
                    long tmp_sercos_val = (long)represented_val * soeScaling.sercosScalingTxMantissa;

                    if (soeScaling.sercosScalingTxShift > 0)
                    {
                        // Adding half of the divisor before the arithmetic right shift rounds to
                        // nearest, with halves rounded up. Example: value 10, mantissa 3, shift 2
                        // gives 30 + 2 = 32, and 32 >> 2 = 8 (30 / 4 = 7.5 rounds to 8).
                        tmp_sercos_val += (1L << ((int)soeScaling.sercosScalingTxShift - 1));
                        tmp_sercos_val = tmp_sercos_val >> (int)soeScaling.sercosScalingTxShift;
                    }

                    sercos_val = tmp_sercos_val;
                }

                // A nonzero dynamic factor takes precedence over the static one from metadata.
                if (soeScaling.sercosScalingConversionFactorDyn != 0)
                {
                    sercos_val *= soeScaling.sercosScalingConversionFactorDyn;

                    // Grouped as (decimal != 0 && not structure) || displayOnly. For example, with
                    // factor 1 and 3 decimal places, 8 becomes 8 / 1000 = 0.008. When only
                    // displayOnly is true and the count is 0, the division by 10^0 leaves the
                    // value unchanged.
                    if (soeScaling.sercosScalingDecimalDisplayDyn != 0
                        && !isStdLayout
                        || displayOnly)
                    {
                        sercos_val /= Math.Pow(10, soeScaling.sercosScalingDecimalDisplayDyn);
                    }
                }
                else
                {
                    // The static factor is used as is, so a static factor of 0 turns every value
                    // into 0.
                    sercos_val *= soeMetaData.SercosScalingConversionFactorStat;

                    if (soeMetaData.SercosScalingDecimalDisplayStat != 0
                        && !isStdLayout
                        || displayOnly)
                    {
                        sercos_val /= Math.Pow(10, soeMetaData.SercosScalingDecimalDisplayStat);
                    }
                }
            }

            return sercos_val;
        }

        /// <summary>
        /// Device-to-represented direction, used by Convert. It undoes the factor and decimal steps
        /// of ConvertRepToSercos, then applies the Rx-side float factor or the Rx mantissa and
        /// shift, in reverse order.
        /// </summary>
        private static double ConvertSercosToRep(IConversionData conversionData, double sercos_val, bool displayOnly)
        {
            SoEProfileMetaData soeMetaData = conversionData.ProfileMetaData as SoEProfileMetaData;
            SoERuntimeScalingInformation soeScaling = conversionData.RTCharacteristic.scalingData as SoERuntimeScalingInformation;
            bool isStdLayout = conversionData.RTCharacteristic.dbCharacteristic.DbRecordLayout.asap2Datatype == LORREVEX.DB.ASAP2_DataType.DT_STRUCTURE;
            double represented_val = sercos_val;

            if (soeMetaData != null
                && soeMetaData.HasScaling)
            {
                if (soeScaling.sercosScalingConversionFactorDyn != 0)
                {
                    // Division on doubles, so the dynamic factor is always nonzero here because of
                    // the guard above, but a static factor of 0 would give infinity or NaN rather
                    // than throw.
                    represented_val /= soeScaling.sercosScalingConversionFactorDyn;

                    if (soeScaling.sercosScalingDecimalDisplayDyn != 0
                        && !isStdLayout
                        || displayOnly)
                    {
                        // Example: 0.008 with factor 1 and 3 decimal places gives 0.008 * 1000 =
                        // 8, reversing the ConvertRepToSercos example.
                        represented_val *= Math.Pow(10, (soeScaling.sercosScalingDecimalDisplayDyn));
                    }
                }
                else
                {
                    represented_val /= soeMetaData.SercosScalingConversionFactorStat;

                    if (soeMetaData.SercosScalingDecimalDisplayStat != 0
                        && !isStdLayout
                        || displayOnly)
                    {
                        represented_val *= Math.Pow(10, (soeMetaData.SercosScalingDecimalDisplayStat));
                    }
                }

                if (isStdLayout)
                {
                    if (soeScaling.sercosScalingRxScaleFactor != 0.0f)
                    {
                        // As in the opposite direction, a zero Rx scale factor means no
                        // multiplication at all.
                        represented_val = represented_val * soeScaling.sercosScalingRxScaleFactor;
                    }
                }
                else if (!displayOnly)
                {
                    // v 6.2.14 tool and earlier used a bit shift for double precision layout
                    // but caused error

                    long tmp_sercos_val = (long)represented_val * soeScaling.sercosScalingRxMantissa;

                    // Uses the Rx mantissa and shift with the same round-half-up shift. Example: 8
                    // with mantissa 4 and shift 1 gives 32 + 1 = 33, and 33 >> 1 = 16.
                    if (soeScaling.sercosScalingRxShift > 0)
                    {
                        tmp_sercos_val += (1L << ((int)soeScaling.sercosScalingRxShift - 1));
                        tmp_sercos_val = tmp_sercos_val >> (int)soeScaling.sercosScalingRxShift;
                    }

                    represented_val = tmp_sercos_val;
                }
            }

            return represented_val;
        }

        /// <summary>
        /// Keys for the Hashtables in ReadSercosScalingFast. The last member comes after the eleven
        /// parameter keys, so its numeric value is 11.
        /// </summary>
        protected enum SercosScalingKeys
        {
            TxMantissaKey,
            TxShiftKey,
            RxMantissaKey,
            RxShiftKey,
            TxScaleFactorKey,
            RxScaleFactorKey,
            MinKey,
            MaxKey,
            ConversionFactorDynKey,
            DecimalDisplayDynKey,
            UnitDynPointerKey,
            SercosScalingKeysNumber
        }

        #endregion Public Methods
    }
}

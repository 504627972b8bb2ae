/*
 * Wraps a Parameter so that its name resolves to a runtime characteristic of a Device. From that
 * characteristic's database records it derives the value type, read-only state, units, display
 * text, enum table and default value. The constructor turns an IDN or object index into a name and
 * checks that the name exists on the device. It also wraps any alias as a DeviceParameter. Most
 * members look the characteristic up again by name through BaseParameter, while ParameterType and
 * Units cache their results. Equality, hashing and ordering go by the profile identifier, and
 * Equals also compares Index.
 */
using BelbeZa.MotionBench.Infrastructure;
using LORREVEX.DB;
using LORREVEX.RT;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public class DeviceParameter : Parameter, IDescribable, IComparable<IDescribable>, IComparable<DeviceParameter>, IConversionData
    {
        /// <summary>
        /// Set once in the constructor and never null; BaseParameter, value converters and aliases
        /// all resolve against it.
        /// </summary>
        private readonly Device device;
        /// <summary>
        /// Cache for ParameterType; null until the first read.
        /// </summary>
        private Type type;
        /// <summary>
        /// Cache for Units; the Units getter decides when it is read again.
        /// </summary>
        private string units;
        /// <summary>
        /// The alias wrapped as a DeviceParameter, built in the constructor from base.Alias; null
        /// when there is no alias.
        /// </summary>
        private DeviceParameter alias;

        public DeviceParameter(Parameter parameter, Device device)
            : base(parameter)
        {
            this.device = device ?? throw new ArgumentNullException(nameof(device));

            // base(parameter) has already copied the Identifier reference, so setting
            // parameter.Name below renames this instance too. An IDN takes precedence over an
            // object index; with neither, the stored name is kept.
            if (parameter.Identifier != null)
            {
                if (parameter.Identifier.IDN != null)
                {
                    parameter.Name = device.GetParameterName(parameter.Identifier.IDN);
                }
                else if (parameter.Identifier.ObjectIndex != null)
                {
                    parameter.Name = device.GetParameterName(parameter.Identifier.ObjectIndex);
                }
            }

            // Checked after name resolution, so an IDN or object index that maps to a name the
            // device lacks also fails here; the error is logged before it is thrown.
            if (!device.ParameterExists(parameter.Name))
            {
                string message = string.Format(CultureInfo.InvariantCulture, "'{0}' does not exist.", parameter.Name);
                Slf.LoggerService.GetLogger().Error(message);
                throw new InvalidOperationException(message);
            }

            if (base.Alias != null)
            {
                // Recursive: the alias goes through this same constructor, so a missing alias
                // target throws as well.
                this.alias = new DeviceParameter(base.Alias, device);
            }
        }

        public DeviceParameter(Device device, ParameterIdentifier identifier, int? index = null, string alias = null)
            : this(new Parameter(identifier, index, alias), device)
        {
        }

        public Device Device => this.device;

        public virtual ProfileId Identifier
        {
            get
            {
                // Null when the device has no runtime characteristics or the characteristic
                // carries no profile ID; CompareTo, Equals and GetHashCode each handle that null.
                if (this.BaseParameter != null && this.BaseParameter.ProfileMetaData.ProfileId != null)
                {
                    return this.BaseParameter.ProfileMetaData.ProfileId;
                }

                return null;
            }
        }

        public Type ParameterType
        {
            get
            {
                // Worked out once and cached in type; later reads return the cached type without
                // checking Index again.
                if (this.type == null)
                {
                    // BaseParameter is null when the device has no runtime characteristics.
                    if (this.BaseParameter == null)
                    {
                        throw new InvalidOperationException();
                    }

                    // A verbal-table conversion makes the value symbolic. A value block gives one
                    // Enum per element with an Index, or an Enum[] for the whole block without
                    // one. The VAR_BOOL conversion gives bool, and anything else is a single Enum.
                    if (this.BaseParameter.dbCompuMethod.GetType() == typeof(LORREVEX_DBCompu_Method_TabVerb))
                    {
                        if (this.BaseParameter.dbCharacteristic.GetType() == typeof(LORREVEX_DBCharacteristicValBlock))
                        {
                            if (this.Index.HasValue)
                            {
                                this.type = typeof(Enum);
                            }
                            else
                            {
                                this.type = typeof(Enum[]);
                            }
                        }
                        else if (this.BaseParameter.dbCharacteristic.ConversionName == "VAR_BOOL")
                        {
                            this.type = typeof(bool);
                        }
                        else
                        {
                            this.type = typeof(Enum);
                        }
                    }
                    else if (this.BaseParameter.dbCharacteristic.GetType() == typeof(LORREVEX_DBCharacteristicScalar))
                    {
                        // With an Index, a DEFAULT_BITFIELD scalar is read as one bit (see the
                        // bool branch of DefaultValue). A scalar whose alias is an Enum becomes
                        // Enum so it can use the alias's table (see EnumValues). Every other
                        // scalar is a double.
                        if (this.BaseParameter.dbCharacteristic.ConversionName == "DEFAULT_BITFIELD" && this.Index.HasValue)
                        {
                            this.type = typeof(bool);
                        }
                        else if (base.Alias != null && new DeviceParameter(base.Alias, this.device).ParameterType == typeof(Enum))
                        {
                            this.type = typeof(Enum);
                        }
                        else
                        {
                            this.type = typeof(double);
                        }
                    }
                    else if (this.BaseParameter.dbCharacteristic.GetType() == typeof(LORREVEX_DBCharacteristicASCII))
                    {
                        this.type = typeof(string);
                    }
                    else if (this.BaseParameter.dbCharacteristic.GetType() == typeof(LORREVEX_DBCharacteristicValBlock))
                    {
                        if (this.Index.HasValue)
                        {
                            this.type = typeof(double);
                        }
                        else
                        {
                            this.type = typeof(double[]);
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Unknown parameter type");
                    }
                }

                return this.type;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                // The rules apply in order. A database read-only flag always wins, and the named
                // command parameter is then always writable. Only after that does a drive's write
                // access matter; devices that are not drives are writable here.
                if (this.BaseParameter != null && this.BaseParameter.dbCharacteristic.IsReadOnly)
                {
                    return true;
                }

                if (this.Name == "OSUA_biExternalMaster_ProcCmd")
                {
                    return false;
                }

                if (this.device is Drive drive)
                {
                    // Drives with this vendor ID skip the write-access check. For the rest, None
                    // blocks every write, and Protected blocks a parameter marked ProtectedWrite
                    // in the database or flagged Protected on this instance.
                    if (drive.VendorId != 16778501)
                    {
                        if (drive.WriteAccess == DriveWriteAccess.None ||
                            (drive.WriteAccess == DriveWriteAccess.Protected && this.BaseParameter.dbCharacteristic.ProtectedWrite) ||
                            (drive.WriteAccess == DriveWriteAccess.Protected && this.Protected))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public bool IsSigned
        {
            get
            {
                // Only the three signed integer layouts count; any other ASAP2 datatype gives
                // false.
                return this.BaseParameter.dbCharacteristic.DbRecordLayout.Asap2Datatype == ASAP2_DataType.SLONG ||
                    this.BaseParameter.dbCharacteristic.DbRecordLayout.Asap2Datatype == ASAP2_DataType.SWORD ||
                    this.BaseParameter.dbCharacteristic.DbRecordLayout.Asap2Datatype == ASAP2_DataType.SBYTE;
            }
        }

        /// <summary>
        /// A database entry that is not a characteristic is treated as a signal.
        /// </summary>
        public bool IsSignal => !this.BaseParameter.dbCharacteristic.IsCharacteristic;

        public string Units
        {
            get
            {
                // The cached value is reused only when the profile metadata has scaling; without
                // scaling the units are read again on every call.
                if (this.units == null || !this.ProfileMetaData.HasScaling)
                {
                    this.units = string.Empty;
                    var scaleParameter = this;

                    // Display units of target for aliases
                    if (base.Alias != null)
                    {
                        // Units come from the alias target, read through this device's value
                        // converter.
                        scaleParameter = new DeviceParameter(base.Alias, this.device);
                    }

                    if (scaleParameter != null)
                    {
                        this.units = this.Device.CreateValueConverter().ReadUnits(scaleParameter);
                    }
                }

                return this.units;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                if (this.BaseParameter != null)
                {
                    // Indexed numeric and bit elements get a per-element name. A matching element
                    // annotation with a non-empty display name wins; otherwise the index is
                    // appended, so DisplayedName "Gain" with Index 3 gives "Gain [3]". Enum and
                    // string elements use the plain name.
                    if (this.Index != null && (this.ParameterType == typeof(double) || this.ParameterType == typeof(bool)))
                    {
                        if (this.BaseParameter.dbCharacteristic.ElementAnnotations.Count > 0)
                        {
                            // SingleOrDefault throws if two annotations share this index.
                            ElementAnnotation e = this.BaseParameter.dbCharacteristic.ElementAnnotations.SingleOrDefault(x => x.Index == this.Index);

                            if (e != null && !string.IsNullOrEmpty(e.DisplayName))
                            {
                                return e.DisplayName;
                            }
                        }

                        return this.BaseParameter.dbCharacteristic.DisplayedName + string.Format(CultureInfo.CurrentCulture, " [{0}]", this.Index.Value);
                    }

                    return this.BaseParameter.dbCharacteristic.DisplayedName;
                }

                return string.Empty;
            }
        }

        public string Description
        {
            get
            {
                if (this.BaseParameter != null)
                {
                    // Unlike DisplayName, this applies to every type, and it returns the
                    // annotation's description even when that is empty.
                    if (this.Index != null && this.BaseParameter.dbCharacteristic.ElementAnnotations.Count > 0)
                    {
                        ElementAnnotation e = this.BaseParameter.dbCharacteristic.ElementAnnotations.SingleOrDefault(x => x.Index == this.Index);

                        if (e != null)
                        {
                            return e.Description;
                        }
                    }

                    return this.BaseParameter.dbCharacteristic.DisplayedDescription;
                }

                return string.Empty;
            }
        }

        public override object DefaultValue
        {
            get
            {
                // A value set through the setter, or copied from the source Parameter, overrides
                // anything derived from the database.
                if (base.DefaultValue != null)
                {
                    return base.DefaultValue;
                }

                var rtParameter = this.BaseParameter;
                var converter = this.device.CreateValueConverter();
                // Runs on the fresh converter before the ConvertBack calls in the double branches
                // below.
                converter.ReadScaling(this);

                if (this.ParameterType == typeof(Enum))
                {
                    // Without a database default, the first entry the enum table's Dictionary
                    // enumerates is used.
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        return this.EnumValues.First().Value;
                    }

                    if (this.Index != null)
                    {
                        // The whole default array is mapped to enum text and then the element at
                        // Index is picked. Each stored double is used as a table key, so a default
                        // of 2.0 gives EnumValues[2].
                        var enumDefaultValue = ((double[])rtParameter.dbCharacteristic.DefaultValue).Select(x => this.EnumValues[Convert.ToInt32(x)]).ToArray();
                        return enumDefaultValue[this.Index.Value];
                    }

                    return this.EnumValues[Convert.ToInt32((double)rtParameter.dbCharacteristic.DefaultValue)];
                }
                else if (this.ParameterType == typeof(bool) && this.Index != null)
                {
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        return false;
                    }

                    // Bitfield element: bit Index of the default decides. A default of 5.0 is
                    // 0b101, so Index 2 gives 5 & 4 = 4 (true) and Index 1 gives 5 & 2 = 0
                    // (false).
                    var intValue = Convert.ToInt32((double)rtParameter.dbCharacteristic.DefaultValue);
                    return (intValue & (1 << this.Index)) != 0;
                }
                else if (this.ParameterType == typeof(bool))
                {
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        return false;
                    }

                    // Only a default of exactly 1 reads as true.
                    return (double)rtParameter.dbCharacteristic.DefaultValue == 1 ? true : false;
                }
                else if (this.ParameterType == typeof(Enum[]))
                {
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        var enumDefaultValue = this.EnumValues.First();
                        // Without a database default, the first enum entry's text is repeated once
                        // for each of the Length elements.
                        return Enumerable.Repeat(enumDefaultValue.Value, this.Length).ToArray();
                    }

                    return ((double[])rtParameter.dbCharacteristic.DefaultValue).Select(x => this.EnumValues[Convert.ToInt32(x)]).ToArray();
                }
                else if (this.ParameterType == typeof(string))
                {
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        return string.Empty;
                    }

                    return rtParameter.dbCharacteristic.DefaultValue.ToString();
                }
                else if (this.ParameterType == typeof(double))
                {
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        return 0.0;
                    }

                    // An indexed element first picks its entry from the default array. The
                    // physical default then goes through ConvertPhysToRep and after that through
                    // the device converter's ConvertBack.
                    double defaultValue = this.Index == null ?
                        (double)rtParameter.dbCharacteristic.DefaultValue :
                        ((double[])rtParameter.dbCharacteristic.DefaultValue)[this.Index.Value];
                    defaultValue = rtParameter.dbCompuMethod.ConvertPhysToRep(defaultValue);
                    return (double)converter.ConvertBack(defaultValue, this);
                }
                else if (this.ParameterType == typeof(double[]))
                {
                    if (rtParameter.dbCharacteristic.DefaultValue == null)
                    {
                        return Enumerable.Repeat(0.0, this.Length).ToArray();
                    }

                    // The same two-step conversion as the scalar case, applied to each element.
                    return ((double[])rtParameter.dbCharacteristic.DefaultValue).Select(
                                x => (double)converter.ConvertBack(
                                         rtParameter.dbCompuMethod.ConvertPhysToRep(x), this)).ToArray();
                }
                else
                {
                    throw new NotSupportedException();
                }
            }

            set
            {
                base.DefaultValue = value;
            }
        }

        public DeviceParameter Alias => this.alias;

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Temporary, to be replaced with merged enum mapper data.")]
        public Dictionary<int, string> EnumValues
        {
            get
            {
                // Null when the device has no runtime characteristics; reading this for a non-enum
                // type throws.
                if (this.BaseParameter == null)
                {
                    return null;
                }

                if ((this.ParameterType != typeof(Enum)) && (this.ParameterType != typeof(Enum[])))
                {
                    throw new NotSupportedException();
                }

                // When the alias target is itself an Enum, its table is returned so that values
                // match the target's. A scalar typed Enum only through its alias always takes this
                // branch, since its own conversion is not a verbal table.
                if (this.Alias != null)
                {
                    var aliasParameter = new DeviceParameter(base.Alias, this.device);

                    // Special case: Enum alias must be complaint with target enum
                    if (aliasParameter.ParameterType == typeof(Enum))
                    {
                        return ((LORREVEX_DBCompu_Method_TabVerb)aliasParameter.BaseParameter.dbCompuMethod).DbCompu_VTAB.Items;
                    }
                }

                return ((LORREVEX_DBCompu_Method_TabVerb)this.BaseParameter.dbCompuMethod).DbCompu_VTAB.Items;
            }
        }

        /// <summary>
        /// Element count of the characteristic; it sizes the array defaults in DefaultValue.
        /// </summary>
        public int Length => this.BaseParameter.NumX;

        public LORREVEX_RTCharacteristic RTCharacteristic => this.BaseParameter;

        public LORREVEX_RTDevice RtDevice => this.device.BaseDevice;

        public ProfileMetaData ProfileMetaData => this.BaseParameter.dbCharacteristic.ProfileMetaData;

        /// <summary>
        /// The device's profile factory makes a new ProfileData on every read.
        /// </summary>
        public ProfileData ProfileData => this.RtDevice.dbDevice.ProfileFactory.CreateProfileData();

        /// <summary> Gets the parameter of a drive, if any. </summary>
        private LORREVEX_RTCharacteristic BaseParameter
        {
            get
            {
                // Looked up by name on every access, so a rename through Name takes effect at
                // once. It is null only when the device has no runtime characteristics at all, and
                // a name missing from them throws.
                if (this.device.BaseDevice.rtCharacteristics == null)
                {
                    return null;
                }

                if (!this.device.ParameterExists(this.Name))
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "'{0}' does not exist.", this.Name));
                }

                var parameter = this.device.BaseDevice.rtCharacteristics[this.Name];

                // The converter is stored on the characteristic object held by the device, so it
                // is created only while none is set and every later lookup sees it.
                if (parameter.ValueConverter == null)
                {
                    parameter.ValueConverter = this.Device.CreateValueConverter();
                }

                return parameter;
            }
        }

        public static implicit operator LORREVEX_RTCharacteristic(DeviceParameter parameter)
        {
            // Null maps to null; otherwise the result is the characteristic found by name, which
            // may itself be null.
            return parameter == null ? null : parameter.BaseParameter;
        }

        public static bool operator ==(DeviceParameter left, DeviceParameter right)
        {
            // The cast to object keeps the null test from calling this operator again.
            if ((object)left == null)
            {
                return (object)right == null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(DeviceParameter left, DeviceParameter right)
        {
            return !(left == right);
        }

        public static bool operator <(DeviceParameter left, DeviceParameter right)
        {
            return DeviceParameter.Compare(left, right) < 0;
        }

        public static bool operator >(DeviceParameter left, DeviceParameter right)
        {
            return DeviceParameter.Compare(left, right) > 0;
        }

        public static int Compare(DeviceParameter left, DeviceParameter right)
        {
            if (object.ReferenceEquals(left, right))
            {
                return 0;
            }

            // Two nulls already returned 0 above, so a null left alone sorts first.
            if (left == null)
            {
                return -1;
            }

            return left.CompareTo(right);
        }

        public int CompareTo(DeviceParameter other)
        {
            if (other == null)
            {
                return 1;
            }

            // A parameter without an Identifier sorts before any other, even another without one;
            // a null other.Identifier is passed to ProfileId.CompareTo as is.
            if (this.Identifier == null)
            {
                return -1;
            }

            return this.Identifier.CompareTo(other.Identifier);
        }

        public int CompareTo(IDescribable other)
        {
            // Anything that is not a DeviceParameter becomes null, so this compares as larger
            // (result 1).
            return this.CompareTo(other as DeviceParameter);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "({0}) {1}", this.Identifier, this.DisplayName);
        }

        public override int GetHashCode()
        {
            // Index is left out, so the elements of one parameter share a hash code and only
            // Equals tells them apart; with no Identifier the hash is 0.
            int hashCode = 0;

            if (this.Identifier != null)
            {
                hashCode = this.Identifier.GetHashCode();
            }

            return hashCode;
        }

        public override bool Equals(object obj)
        {
            DeviceParameter other = obj as DeviceParameter;
            if (other == null)
            {
                return false;
            }
            // Identifiers are compared with ProfileId's == operator and Index with nullable
            // equality, where two null indexes match.
            if (this.Identifier == other.Identifier)
            {
                return this.Index == other.Index;
            }
            return false;
        }
    }
}

/*
 * Wraps a monitored device: identity and state properties pass straight through to it, and the
 * vendor id and product code decide the fieldbus type. That fieldbus type, recomputed on each
 * read, picks the value converter, control word and parameter factory. It also decides whether a
 * parameter identifier is resolved by object index (CoE) or IDN (SoE). Name and id lookups search
 * the base device's runtime characteristics. InitialiseParameterList fills ProfileParameters
 * through the parameter factory, and ResetParameterScaling later clears scaling on those same
 * parameters.
 */
namespace BelbeZa.MotionBench.Devices.Domain {
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Foundation;
    using BelbeZa.MotionBench.Infrastructure;
    using Slf;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    public abstract class Device : NotificationObject, IMonitoredDevice, IDisposable, INotifyPropertyChanged {
        public event EventHandler ResetPerformed;

        /// <summary>
        /// The constructor rejects null, so this is never null, and every forwarded property reads
        /// it on each access rather than caching.
        /// </summary>
        private readonly IMonitoredDevice monitoredDevice;

        /// <summary>
        /// Never reassigned in this class, so the parameterless CreateReader and CreateWriter
        /// overloads always apply profile scaling.
        /// </summary>
        private bool applyProfileScalingDefault = true;

        /// <summary>
        /// Filled only by InitialiseParameterList through AddRange, so each call appends another
        /// set rather than replacing the list.
        /// </summary>
        public List<DeviceParameter> ProfileParameters { get; } = new List<DeviceParameter>();

        protected Device(IMonitoredDevice monitoredDevice) : base(monitoredDevice) {
            this.monitoredDevice = monitoredDevice ?? throw new ArgumentNullException(nameof(monitoredDevice));
        }

        public int VendorId => monitoredDevice.VendorId;

        public ProductCode ProductCode => monitoredDevice.ProductCode;

        public FirmwareSignature FirmwareSignature => monitoredDevice.FirmwareSignature;

        public DeviceEndPoint EndPoint => monitoredDevice.EndPoint;

        public string SerialNumber => monitoredDevice.SerialNumber;

        public string Name {
            get => monitoredDevice.Name;
            // The setter writes through, so a renamed device is seen by every holder of the
            // monitored device.
            set => monitoredDevice.Name = value;
        }

        public bool IsOnline => monitoredDevice.IsOnline;

        public TimeSpan Duration => monitoredDevice.Duration;

        /// <summary>
        /// Its dbDevice.ProfileFactory and rtCharacteristics back the fieldbus check, scaling reset
        /// and every name lookup below.
        /// </summary>
        public LORREVEX.RT.LORREVEX_RTDevice BaseDevice => monitoredDevice.BaseDevice;

        /// <summary>
        /// Recomputed on every read from the product code, and SoE is tested before CoE. It stays
        /// Unknown for devices from other vendors, and for product codes that match neither bus. The
        /// error is logged only when the profile reports a bus the product code does not.
        /// </summary>
        public FieldBusType FieldBusType {
            get {
                var fieldbusType = FieldBusType.Unknown;

                if (IsBelbeZaDevice(this)) {
                    if (ProductCodes.HasSoeFieldBus(ProductCode)) {
                        fieldbusType = FieldBusType.SoE;
                    } else if (ProductCodes.HasCoeFieldBus(ProductCode)) {
                        fieldbusType = FieldBusType.CoE;
                    } else {
                        // The result stays Unknown in this branch either way; the profile's
                        // fieldbus only decides whether the mismatch is logged.
                        if (BaseDevice.dbDevice.ProfileFactory.FieldBusType != FieldBusType.Unknown) {
                            fieldbusType = FieldBusType.Unknown;
                            LoggerService.GetLogger().Error(string.Format(
                                CultureInfo.CurrentCulture, "The device product code {0} does not match the profile information {1}",
                                ProductCode, BaseDevice.dbDevice.ProfileFactory.FieldBusType));
                        }
                    }
                }

                return fieldbusType;
            }
        }

        /// <summary>
        /// A null device gives a null VendorId, which equals neither constant, so the method
        /// returns false.
        /// </summary>
        public static bool IsBelbeZaDevice(Device device) => device?.VendorId == 0x0505 || device?.VendorId == 0x01000505;

        /// <summary>
        /// Activate, Deactivate and Reset are empty hooks for subclasses; the base Reset does not
        /// raise ResetPerformed.
        /// </summary>
        public virtual void Activate() {
        }

        public virtual void Deactivate() {
        }

        public virtual void Reset() {
        }

        /// <summary>
        /// A fresh profile data object is created and reset, then each profile parameter loses its
        /// scaling flag and gets new runtime scaling information. With an empty ProfileParameters
        /// only the profile reset runs.
        /// </summary>
        public virtual void ResetParameterScaling() {
            BaseDevice.dbDevice.ProfileFactory.CreateProfileData().ResetProfile();

            foreach (var parameter in ProfileParameters) {
                parameter.ProfileMetaData.HasScaling = false;
                parameter.RTCharacteristic.scalingData = BaseDevice.dbDevice.ProfileFactory.CreateRuntimeScalingInformation();
            }
        }

        /// <summary>
        /// A new converter is built per call, so this throws for a device whose fieldbus type is
        /// Unknown.
        /// </summary>
        public virtual IParameterReader CreateReader() => CreateReader(applyProfileScalingDefault);

        public virtual IParameterReader CreateReader(bool applyProfileScaling) => new ParameterReader(this, CreateValueConverter(applyProfileScaling));

        public virtual IParameterWriter CreateWriter() => CreateWriter(applyProfileScalingDefault);

        public virtual IParameterWriter CreateWriter(bool applyProfileScaling) => new ParameterWriter(this, CreateValueConverter(applyProfileScaling));

        /// <summary>
        /// With no fieldbus this throws, carrying ErrorUnknownDevice under Data["reason"], so
        /// the reader and writer factories throw too. The control-word and parameter factories
        /// return null instead.
        /// </summary>
        public virtual IValueConverter CreateValueConverter(bool applyProfileScaling) {
            IValueConverter converter = null;

            switch (FieldBusType) {
                case FieldBusType.CoE:
                    converter = new CoeConverter();
                    break;
                case FieldBusType.SoE:
                    converter = new SoeConverter(FirmwareSignature);
                    break;
                case FieldBusType.Unknown:
                default:
                    throw new InvalidOperationException() { Data = { { "reason", ConnectResult.ErrorUnknownDevice } } };
            }

            if (converter != null) {
                converter.ApplyProfileScaling = applyProfileScaling;
            }

            return converter;
        }

        /// <summary>
        /// Unlike the parameterless reader and writer factories, this fixes scaling to true instead
        /// of reading the default field.
        /// </summary>
        public virtual IValueConverter CreateValueConverter() => CreateValueConverter(true);

        /// <summary>
        /// Returns null for an Unknown fieldbus, so callers must check the result before use.
        /// </summary>
        public virtual IControlStatus CreateControlWord() {
            IControlStatus controlWord = null;

            switch (FieldBusType) {
                case FieldBusType.CoE:
                    controlWord = new ControlStatusCoE(false);
                    break;
                case FieldBusType.SoE:
                    controlWord = new ControlStatusSoE(false);
                    break;
                default:
                    break;
            }

            return controlWord;
        }

        /// <summary>
        /// Returns null for an Unknown fieldbus; InitialiseParameterList uses the result directly,
        /// so it needs a CoE or SoE device.
        /// </summary>
        public virtual IParameterFactory CreateParameterFactory() {
            IParameterFactory parameterFactory = null;

            switch (FieldBusType) {
                case FieldBusType.CoE:
                    parameterFactory = new CoeParameterFactory();
                    break;
                case FieldBusType.SoE:
                    parameterFactory = new SoeParameterFactory();
                    break;
                default:
                    break;
            }

            return parameterFactory;
        }

        /// <summary>
        /// Looks the name up as a key of the runtime characteristics, without any fieldbus logic.
        /// </summary>
        public virtual bool ParameterExists(string name) => BaseDevice.rtCharacteristics.ContainsKey(name);

        /// <summary>
        /// For CoE the object index is used and for SoE the IDN. When that id is present,
        /// identifier.Name is overwritten with the resolved name before the lookup, so the caller's
        /// object changes. Otherwise the name already set is checked.
        /// </summary>
        public virtual bool ParameterExists(ParameterIdentifier identifier) {
            if (identifier != null) {
                ProfileId id = null;

                if (FieldBusType == FieldBusType.CoE) {
                    id = identifier.ObjectIndex;
                }
                else if (FieldBusType == FieldBusType.SoE) {
                    id = identifier.IDN;
                }

                if (id != null) {
                    identifier.Name = GetParameterName(id);
                    return ParameterExists(identifier.Name);
                }
                else {
                    return ParameterExists(identifier.Name);
                }
            }
            else {
                throw new ArgumentNullException(nameof(identifier));
            }
        }

        public string GetParameterName(int identifier) => GetParameterName(new ProfileId(identifier));

        /// <summary>
        /// Chooses the id the same way as ParameterExists, but leaves identifier.Name untouched and
        /// returns it as the fallback.
        /// </summary>
        public string GetParameterName(ParameterIdentifier identifier) {
            if (identifier != null) {
                ProfileId id = null;

                if (FieldBusType == FieldBusType.CoE) {
                    id = identifier.ObjectIndex;
                }
                else if (FieldBusType == FieldBusType.SoE) {
                    id = identifier.IDN;
                }

                if (id != null) {
                    return GetParameterName(id);
                }
                else {
                    return identifier.Name;
                }
            }
            else {
                throw new ArgumentNullException(nameof(identifier));
            }
        }

        /// <summary>
        /// Takes the first characteristic whose Id equals the given id, regardless of fieldbus, and
        /// returns an empty string when none matches.
        /// </summary>
        public string GetParameterName(ProfileId identifier) {
            var characteristic = BaseDevice.rtCharacteristics.Where(c => c.dbCharacteristic.Id == identifier).FirstOrDefault();

            if (characteristic != null) {
                return characteristic.Name;
            }
            else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a temporary DeviceParameter from a name-only Parameter and reads back the
        /// identifier it resolves against this device.
        /// </summary>
        public ProfileId GetProfileId(string name) => new DeviceParameter(new Parameter(name, null, null), this).Identifier;

        public bool IsValidProfileId(ProfileId id) {
            var idValid = false;

            // Stops at the first match; an empty characteristic list yields false.
            foreach (var characteristic in BaseDevice.rtCharacteristics) {
                // The ids of a parameter list are CoE object indexes without a subindex; Compare
                // matches them with any entry of the object.
                if (ProfileId.Compare(characteristic.dbCharacteristic.Id, id) == 0) {
                    idValid = true;
                    break;
                }
            }

            return idValid;
        }

        /// <summary>
        /// Covers every runtime characteristic, while GetProfileParameterNames covers only
        /// parameters added by InitialiseParameterList.
        /// </summary>
        public virtual IEnumerable<string> GetParameterNames() => BaseDevice.rtCharacteristics.Select(x => x.Name);

        public virtual IEnumerable<string> GetProfileParameterNames() => ProfileParameters.Select(x => x.Name);

        /// <summary>
        /// Identity is delegated entirely to the wrapped monitored device.
        /// </summary>
        public bool Equals(IMonitoredDevice device) => monitoredDevice.Equals(device);

        /// <summary>
        /// For example, Name "Axis 1" with firmware version 2.3 formats as "Axis 1 (v2.3)".
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{0} (v{1})", Name, monitoredDevice.FirmwareSignature.Version);

        #region IDisposable implementation

        /// <summary>
        /// Dispose(bool) is empty here, so disposal work comes only from subclass overrides;
        /// finalization is suppressed regardless.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion


        /// <summary>
        /// Profile data comes from the given runtime device's factory, but the parameter factory
        /// comes from this device's own fieldbus type. A null argument throws before anything is
        /// added.
        /// </summary>
        public void InitialiseParameterList(LORREVEX.RT.LORREVEX_RTDevice rtDevice) {
            if (rtDevice != null) {
                var profileData = rtDevice.dbDevice.ProfileFactory.CreateProfileData();
                var parameterFactory = CreateParameterFactory();

                ProfileParameters.AddRange(parameterFactory.CreateParameters(profileData, this));
            }
            else {
                throw new ArgumentNullException(nameof(rtDevice));
            }
        }

        protected virtual void Dispose(bool disposing) {
        }

        /// <summary>
        /// Subclasses call this after a reset completes; subscribers receive this device and empty
        /// event args.
        /// </summary>
        protected void OnResetPerformed() => ResetPerformed?.Invoke(this, EventArgs.Empty);
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Net.Sockets;
using BelbeZa.MotionBench.Connections.Models;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Infrastructure.DB;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Devices.Properties;
using Slf;

namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Represents a drive device.
    /// </summary>
    public sealed class Drive : Device, IControllable
    {
        /// <summary>
        /// Milliseconds. It also paces and bounds WaitDqAlignment, so changing it changes that
        /// timeout of 10 periods.
        /// </summary>
        private const int PollingPeriod = 1000;

        private readonly IExecutable writeAccessCommand;
        private readonly IParameterReader reader;
        private readonly IControlStatus controlStatus;
        private readonly Parameter stoSignals;
        private readonly Parameter busVoltage;
        private readonly Parameter busVoltageLow;
        private readonly Parameter busVoltageHigh;
        private readonly Parameter bypassMode;
        private readonly DeviceParameter estimatedPosition;
        private readonly Parameter dcsmControlWord;
        private readonly ParameterBackup parameterBackup;
        private readonly Parameter[] polledParameters;

        private DriveWriteAccess writeAccess;
        private Timer pollingTimer;
        private bool disposed;
        private bool isEnabled;
        private bool canEnabled;
        private bool hasError;
        private int errorCode;
        private bool hasStoActive;
        private bool hasStoFault;

        private bool isStandaloneEnabled;
        private bool isBypassMode;

        private string errorMessage;
        private string positionEstimate;

        private FirmwareVariant firmwareVariant;

        internal Drive(IMonitoredDevice monitoredDevice, IExecutable writeAccessCommand) : base(monitoredDevice)
        {
            // Names come from settings. The backup is taken when acquiring Full and restored when
            // releasing it.
            this.parameterBackup = new ParameterBackup(this, Settings.Default.ParametersToBackup.Cast<string>());
            // A null command selects the default procedure command, used both to take and to
            // release full access.
            if (writeAccessCommand != null)
            {
                this.writeAccessCommand = writeAccessCommand;
            }
            else
            {
                this.writeAccessCommand = new ProcedureCommand(this, "OSUA_biExternalMaster_ProcCmd", false);
            }
            
            this.controlStatus = this.CreateControlWord();
            this.reader = this.CreateReader();

            // ScalingCommand_ValueChanged is attached only when the drive exposes this procedure
            // command.
            if (this.ParameterExists("ECSOESC_biRecalcScaling_ProcCmd")) {
                BaseDevice.rtCharacteristics["ECSOESC_biRecalcScaling_ProcCmd"].OnValueChanged += new LORREVEX.RT.LORREVEX_RTCharacteristic.ValueChangedHandler(ScalingCommand_ValueChanged);
            }

            // Check if STO signal monitoring is supported
            if (this.ParameterExists("HWDIO_biSTO_Signals")) {
                this.HasStoSupport = true;
            }

            // Check if DCSM is supported
            if (this.ParameterExists("DCSM_biControlWord")) {
                this.HasDCSM = true;
            }
            
            // Only parameters in this list are refreshed each tick. stoSignals and dcsmControlWord
            // are created only when supported and otherwise stay null, which is why Update checks
            // HasStoSupport and HasDCSM before reading them.
            var pollingList = new List<Parameter>();
            pollingList.Add(this.controlStatus.StatusWordParameter);
            pollingList.Add(this.controlStatus.ControlWordParameter);
            if (this.HasStoSupport) {
                this.stoSignals = new Parameter("HWDIO_biSTO_Signals");
                pollingList.Add(this.stoSignals);
            }
            if (this.HasDCSM) {
                this.dcsmControlWord = new Parameter("DCSM_biControlWord");
                pollingList.Add(this.dcsmControlWord);
            }
            this.busVoltage = new Parameter("VCONT__s16Vdcb_Sense_Filtered");
            pollingList.Add(this.busVoltage);
            this.busVoltageLow = new Parameter("VCONT__s16Vdcb_Limit_Low");
            pollingList.Add(this.busVoltageLow);
            this.busVoltageHigh = new Parameter("VCONT__s16Vdcb_Limit_High");
            pollingList.Add(this.busVoltageHigh);

            this.bypassMode = new Parameter("DSM_boBypassActive");
            pollingList.Add(this.bypassMode);
            
            // By name, as the other polled parameters: IDN 33625 names it on SoE drives only.
            this.estimatedPosition = new DeviceParameter(this, new ParameterIdentifier("PEST_s32Position_Estim"));
            pollingList.Add(this.estimatedPosition);

            this.polledParameters = pollingList.ToArray();
        }

        internal Drive(IMonitoredDevice monitoredDevice) : this(monitoredDevice, null)
        {
        }

        /// <summary>
        /// Occurs when changing drive control.
        /// </summary>
        public event EventHandler<ControlChangingEventArgs> ControlChanging;

        /// <summary>
        /// Occurs when drive control has changed.
        /// </summary>
        public event EventHandler<EventArgs> ControlChanged;

        /// <summary>
        /// Occurs when changing drive write access.
        /// </summary>
        public event EventHandler<DriveWriteAccessChangeEventArgs> WriteAccessChanging;

        /// <summary>
        /// Occurs when drive write access has changed.
        /// </summary>
        public event EventHandler<DriveWriteAccessChangeEventArgs> WriteAccessChanged;

        /// <summary>
        /// Gets the current write access over the drive.
        /// </summary>
        public DriveWriteAccess WriteAccess
        {
            get { return this.writeAccess; }
            private set
            {
                // Each setter raises PropertyChanged only when the value actually changes, and the
                // same pattern follows below.
                if (this.writeAccess != value)
                {
                    this.writeAccess = value;
                    OnPropertyChanged("WriteAccess");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive is enabled by the bench, or being controlled remotely.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            private set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive can be enabled.
        /// </summary>
        public bool CanEnable
        {
            get
            {
                return this.canEnabled;
            }
            private set
            {
                if (this.canEnabled != value)
                {
                    this.canEnabled = value;
                    OnPropertyChanged("CanEnable");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive should prevent being enabled.
        /// </summary>
        public bool PreventEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether drive is in bypass mode.
        /// </summary>
        public bool IsBypassMode
        {
            get { return this.isBypassMode; }
            protected set
            {
                if (this.isBypassMode != value)
                {
                    this.isBypassMode = value;
                    OnPropertyChanged("IsBypassMode");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether standalone mode is enabled.
        /// </summary>
        public bool IsStandaloneModeEnabled
        {
            get { return this.isStandaloneEnabled; }
        }

        /// <summary>
        /// Gets the current error code.
        /// </summary>
        public int ErrorCode
        {
            get { return this.errorCode; }
            private set
            {
                if (this.errorCode != value)
                {
                    this.errorCode = value;
                    OnPropertyChanged("ErrorCode");
                }
            }
        }

        /// <summary>
        /// Gets the current error message.
        /// </summary>
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            private set
            {
                if (this.errorMessage != value)
                {
                    this.errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive is currently in error.
        /// </summary>
        public bool HasError
        {
            get { return this.hasError; }
            private set
            {
                if (this.hasError != value)
                {
                    this.hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive supports STO signal monitoring.
        /// </summary>
        public bool HasStoSupport { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the STO is active.
        /// </summary>
        public bool HasStoActive
        {
            get { return this.hasStoActive; }
            private set
            {
                if (value != this.hasStoActive)
                {
                    this.hasStoActive = value;
                    OnPropertyChanged("HasStoActive");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the STO is in fault.
        /// </summary>
        public bool HasStoFault
        {
            get { return this.hasStoFault; }
            set
            {
                if (value != this.hasStoFault)
                {
                    this.hasStoFault = value;
                    OnPropertyChanged("HasStoFault");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive is under control.
        /// </summary>
        public bool HasControl
        {
            // Derived from WriteAccess, so HasControl raises no PropertyChanged of its own.
            get { return this.WriteAccess == DriveWriteAccess.Full; }
        }

        /// <summary>
        /// Gets the current position estimate.
        /// </summary>
        public string PositionEstimate
        {
            get { return this.positionEstimate; }
            private set
            {
                if( value != this.positionEstimate )
                {
                    this.positionEstimate = value;
                    OnPropertyChanged("PositionEstimate");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the drive supports DCSM.
        /// </summary>
        public bool HasDCSM { get; private set; }

        /// <summary>
        /// Gets the drive firmware variant.
        /// </summary>
        public FirmwareVariant FirmwareVariant
        {
            get
            {
                // The variant is cached after a successful read of a defined value. While it stays
                // Unknown, after a read failure or an undefined value, every access reads again.
                if (this.firmwareVariant == FirmwareVariant.Unknown)
                {
                    var param = new Parameter("VER__u16UserApplicationVariant");
                    if (this.reader.Read(param))
                    {
                        // Convert.ToInt16 throws OverflowException for values outside the short
                        // range.
                        int value = Convert.ToInt16(param.Value);
                        if (Enum.IsDefined(typeof(FirmwareVariant), value))
                        {
                            this.firmwareVariant = (FirmwareVariant)value;
                        }
                        else
                        {
                            this.firmwareVariant = FirmwareVariant.Unknown;
                        }
                    }
                }
                return this.firmwareVariant;
            }
        }

        /// <summary>
        /// Enables the drive.
        /// </summary>
        /// <exception cref="DriveException">An error has occurred, or the bench is offline.</exception>
        public void Enable()
        {
            Enable(false);
        }
        /// <summary>
        /// Enables the drive.
        /// </summary>
        /// <param name="ignoreOperatingMode">Determines whether the operating-mode is not configured in commanding modes.</param>
        /// <exception cref="DriveException">An error has occurred, or the bench is offline.</exception>
        public void Enable(bool ignoreOperatingMode)
        {
            // IsEnabled reflects the last poll, so a second call before the next tick sends the
            // writes again.
            if (this.IsOnline && !this.IsEnabled)
            {
                LoggerService.GetLogger().Info("Enabling " + this.Name);

                using (var writer = this.CreateWriter())
                {
                    var parameters = new List<Parameter> 
                    {
                            new Parameter("NC_s32Velocity_Cmd", null) { Value = (double)0},
                            new Parameter("DSM__boEnableStandaloneRun", null) { Value = true },
                            this.controlStatus.CreateControlWordParameter(true),
                    };
                    if (!ignoreOperatingMode)
                    {
                        // Operating modes are left alone when DCSM reports standalone mode as of
                        // the last poll.
                        if ((!HasDCSM) || (!this.isStandaloneEnabled))
                        {
                            parameters.Add(new Parameter("NC_en16OperatingMode_Primary", null) { Value = "Position1" });
                            parameters.Add(new Parameter("NC_en16OperatingMode_Secondary1", null) { Value = "Velocity" });
                        }
                    }
                    // The write result is not checked. The method still goes on to the tuning-mode
                    // check and the alignment wait.
                    writer.TryWrite(parameters);

                    var tuningMode = new Parameter("ICONT_biIContTuningMode_ProcCmd_Ack", null);
                    // When the acknowledge equals 3, the alignment wait is skipped. The cast needs
                    // a boxed double.
                    if (reader.Read(tuningMode) && tuningMode.Value != null && (double)tuningMode.Value == 3)
                    {
                        return;
                    }

                    // Blocks the caller for up to about 10 s.
                    WaitDqAlignment();
                }
            }
        }

        /// <summary>
        /// Enters the closed loop position mode and starts a loop update based on the position feedback variables.
        /// </summary>
        /// <param name="useExternalFeedback">True to use the external feedback as the position feedback variables.</param>
        /// <exception cref="BelbeZa.MotionBench.Connections.Domain.CommunicationException">If read and write of the common drive variables failed.</exception>
        /// <returns>True if loop was successfully entered, false otherwise.</returns>
        public bool EnterPositionMode(bool useExternalFeedback = false)
        {
            // IsEnabled comes from the last poll.
            if (this.IsEnabled)
            {
                // Position2 is paired with feedback 2, and Position1 with feedback 1.
                var operatingMode = new Parameter("NC_en16OperatingMode_Secondary1", null) { Value = useExternalFeedback ? "Position2" : "Position1" };
                var feedback = new Parameter(useExternalFeedback ? "PEST_s32Position_Feedback_2" : "PEST_s32Position_Feedback_1");
                var cmdPosition = new Parameter("NC_s32Position_Cmd");
                // A reader local to this call; it shadows the field.
                using (var reader = this.CreateReader())
                {
                    if (reader.Read(feedback))
                    {
                        using (var writer = this.CreateWriter())
                        {
                            // The command is set to the measured position before the mode switch,
                            // so the new mode starts from where the axis is. The mode is written
                            // only if the command write succeeded.
                            if (writer.Write(cmdPosition, feedback.Value) && writer.Write(operatingMode))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Enters the closed loop velocity mode and sets the command velocity to zero.
        /// </summary>
        /// <returns>True if loop was successfully entered, false otherwise.</returns>
        public bool EnterVelocityMode()
        {
            // The velocity command is zeroed in the same write as the mode switch.
            var parameters = new[]
            {
                new Parameter("NC_en16OperatingMode_Secondary1", null) { Value = "Velocity" },
                new Parameter("NC_s32Velocity_Cmd", null) { Value = (double)0 }
            };
            using (var writer = this.CreateWriter())
            {
                return writer.TryWrite(parameters);
            }
        }

        /// <summary>
        /// Disables the drive.
        /// </summary>
        /// <exception cref="DriveException">An error has occurred, or the bench is offline.</exception>
        public void Disable()
        {
            // IsEnabled comes from polling. If the poll has not yet seen the drive enabled,
            // nothing is written.
            if (this.IsOnline && this.IsEnabled)
            {
                LoggerService.GetLogger().Info("Disabling " + this.Name );

                using (var writer = CreateWriter())
                {
                    var parameters = new List<Parameter> 
                    {
                        new Parameter("NC_s32Velocity_Cmd", null) { Value = (double)0},
                        new Parameter("DSM__boEnableStandaloneRun", null) { Value = false }, 
                        this.controlStatus.CreateControlWordParameter(false),
                    };
                    writer.TryWrite(parameters);
                }
            }
        }

        /// <summary>
        /// Resets errors occurred on the drive.
        /// </summary>
        /// <exception cref="DriveException">An error has occurred, or the bench is offline.</exception>
        public void ResetError()
        {
            LoggerService.GetLogger().Info("Resetting errors on " + this.Name);
            // Other bus types write nothing here but still log and may wait for alignment.
            if (this.FieldBusType == FieldBusType.SoE)
            {
                var command = new ProcedureCommand(this, "DIAG__biC1DReset_ProcCmd", true);
                command.Execute();
            }
            else if (this.FieldBusType == FieldBusType.CoE)
            {
                // Only the ResetFault bit is set in the control word written.
                var controlWord = new DriveControlWordCoE { ResetFault = 1 };
                var parameter = this.controlStatus.CreateControlWordParameter((uint)BitfieldConversion.ToLong(controlWord));
                using (var writer = this.CreateWriter())
                {
                    writer.Write(parameter);
                }
            }
            // After a reset of an enabled drive, waits up to about 10 s for alignment.
            if( this.IsEnabled )
            {
                WaitDqAlignment();
            }
        }

        /// <summary>
        /// Starts monitoring the drive.
        /// </summary>
        public override void Activate()
        {
            lock (this)
            {
                if (this.pollingTimer == null)
                {
                    // A due time of 0 runs the first poll immediately, then every PollingPeriod
                    // ms. The lock and null check keep a single timer.
                    this.pollingTimer = new Timer(Update, null, 0, PollingPeriod);
                }
            }

            base.Activate();
        }

        /// <summary>
        /// Stops monitoring the drive.
        /// </summary>
        public override void Deactivate()
        {
            lock (this)
            {
                if (this.pollingTimer != null)
                {
                    // Timer.Dispose does not wait for a callback already in progress.
                    this.pollingTimer.Dispose();
                    this.pollingTimer = null;
                }
            }

            base.Deactivate();
        }

        /// <summary>
        /// Resets the configuration of the drive.
        /// </summary>
        public override void Reset()
        {
            // Access is released only if some is held. OnResetPerformed runs only if the release
            // succeeded, and base.Reset always runs.
            if (WriteAccess != DriveWriteAccess.None && TrySetWriteAccess(DriveWriteAccess.None))
            {
                OnResetPerformed();
            }

            base.Reset();
        }

        /// <summary>
        /// Sets the current write access over the drive.
        /// </summary>
        /// <param name="access">The access type.</param>
        /// <returns>True if it could change write access to the drive, false otherwise.</returns>
        public bool TrySetWriteAccess(DriveWriteAccess access)
        {
            // The whole change runs under the instance lock, including event handlers, backup and
            // restore, so polling ticks are skipped meanwhile. Requesting the access already held
            // returns false, as does being offline.
            lock (this)
            {
                if (this.IsOnline)
                {
                    if (this.WriteAccess == access)
                    {
                        return false;
                    }

                    var oldAccess = this.WriteAccess;
                    // Only transitions into or out of Full ask ControlChanging listeners. A cancel
                    // leaves access unchanged and raises no WriteAccess events.
                    if (access == DriveWriteAccess.Full || oldAccess == DriveWriteAccess.Full)
                    {
                        if (!OnControlChanging(access == DriveWriteAccess.Full))
                        {
                            return false;
                        }
                    }

                    // Raised before the attempt. If acquiring Full fails afterwards, no
                    // WriteAccessChanged follows.
                    OnWriteAccessChanging(oldAccess, access);

                    LoggerService.GetLogger().Info(string.Format("Changing write access of {0} to {1}", Name, access.ToString().ToLower()));
                    if (access == DriveWriteAccess.Full)
                    {
                        // Parameters are saved before the bench takes control, so Restore on
                        // release writes back the values present before.
                        this.parameterBackup.Backup();
                        // If the command fails, execution falls through to the error log and
                        // returns false with access unchanged.
                        if (this.writeAccessCommand.Execute() == ExecuteResult.Success)
                        {
                            this.WriteAccess = DriveWriteAccess.Full;
                            OnWriteAccessChanged(oldAccess, access);
                            OnControlChanged();
                            return true;
                        }
                    }
                    else
                    {
                        if (this.WriteAccess == DriveWriteAccess.Full)
                        {
                            // The drive is disabled before the command is reset, so its writes are
                            // made while full access is still held. The saved parameters are
                            // written back after that.
                            Disable();
                            this.parameterBackup.Restore();
                            this.writeAccessCommand.Reset();
                        }
                        this.WriteAccess = access;
                        OnWriteAccessChanged(oldAccess, access);

                        // Access is never Full in this branch, so ControlChanged is raised only
                        // when releasing Full.
                        if (access == DriveWriteAccess.Full || oldAccess == DriveWriteAccess.Full)
                        {
                            OnControlChanged();
                        }

                        return true;
                    }
                }
                LoggerService.GetLogger().Error("Failed to change write access");
                return false;
            }
        }

        /// <summary>
        /// Sets the current control over the drive.
        /// </summary>
        /// <param name="control">The flag indicating control assignment.</param>
        /// <returns>True if it could assign control to the drive, false otherwise.</returns>
        public bool TrySetControl(bool control)
        {
            return TrySetWriteAccess(control ? DriveWriteAccess.Full : DriveWriteAccess.None);
        }

        /// <summary>
        /// Releases resources held by the instance.
        /// </summary>
        /// <param name="disposing">True if disposing, false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                // Cleanup runs once, while base.Dispose runs on every call.
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        // The timer is stopped before Reset so no tick competes with releasing
                        // access. A callback already running can still complete.
                        if (this.pollingTimer != null)
                        {
                            this.pollingTimer.Dispose();
                            this.pollingTimer = null;
                        }

                        // Releases write access, restoring backed-up parameters if Full was held.
                        Reset();
                    }
                    this.disposed = true;
                }
            }
            base.Dispose(disposing);
        }


        private bool CheckBusState()
        {
            // The bus counts as usable only if the filtered voltage is non-zero and within the low
            // and high limits, inclusive. For example, 560 with limits 400 and 800 passes, while 0
            // fails even when the low limit is 0. Each cast requires the polled value to be a
            // boxed double.
            return ((double)this.busVoltage.Value != 0)
                && ((double)this.busVoltage.Value >= (double)this.busVoltageLow.Value)
                && ((double)this.busVoltage.Value <= (double)this.busVoltageHigh.Value);
        }

        /// <summary>
        /// Checks the state of the drive and update the properties.
        /// </summary>
        /// <param name="state">The state object.</param>
        private void Update(object state)
        {
            // Ticks that find the instance locked (a write-access change, Dispose, or a slow
            // previous tick) are skipped, not queued. The try block runs only when the lock was
            // taken, so Monitor.Exit always has a matching enter. A SocketException ends the tick
            // quietly and the next tick reads again.
            if (Monitor.TryEnter(this))
            try
            {
                if (this.IsOnline)
                {
                    if (this.reader.Read(this.polledParameters))
                    {
                        this.IsEnabled = this.controlStatus.IsEnabled;

                        //Check for errors
                        if (this.controlStatus.HasError)
                        {
                            // Details are read only on the transition into error, so ErrorCode and
                            // ErrorMessage keep the first fault's values until the error clears.
                            if (!this.HasError)
                            {
                                // Read error details
                                var diagCode = new Parameter("DIAG__au8DiagnosticsMessage");
                                var diagMsgCode = new Parameter("DIAG_u16DiagnosticsMessage_Code");
                                if (this.reader.Read(diagCode, diagMsgCode))
                                {
                                    // Convert.ToInt32 returns 0 for a null value.
                                    this.ErrorCode = Convert.ToInt32(diagMsgCode.Value, CultureInfo.InvariantCulture);
                                    // Trailing NUL characters are stripped from the message text.
                                    this.ErrorMessage = (diagCode.Value != null) ? diagCode.Value.ToString().TrimEnd('\0') : "Unknown";
                                }
                                else
                                {
                                    this.ErrorCode = 0;
                                    this.ErrorMessage = "Unknown";
                                }
                                this.HasError = true;
                            }
                        }
                        else //Clear errors
                        {
                            // Only the code is cleared. ErrorMessage keeps its last text while
                            // HasError is false.
                            this.ErrorCode = 0;
                            this.HasError = false;
                        }

                        // Monitor STO by reading signals
                        if (this.HasStoSupport)
                        {
                            // Bit 2 marks a fault, and bit 0 or 1 marks STO active. For example, 5
                            // gives fault and active, 4 gives fault only, and 0 gives neither.
                            this.HasStoFault = (Convert.ToInt32(this.stoSignals.Value, CultureInfo.InvariantCulture) & 0x4) == 0x4;
                            this.HasStoActive = (Convert.ToInt32(this.stoSignals.Value, CultureInfo.InvariantCulture) & 0x3) != 0;
                        }

                        // Monitor Standalone Mode by reading DCSM control word, when supported
                        if (this.HasDCSM)
                        {
                            // Written straight to the field, so no PropertyChanged is raised for
                            // IsStandaloneModeEnabled. Enable reads this value as of the last
                            // poll.
                            this.isStandaloneEnabled = (Convert.ToInt32(dcsmControlWord.Value, CultureInfo.InvariantCulture) & 0x1) == 0x1;
                        }

                        // Formatted in the current culture. For example, 12.5 with units "mm"
                        // gives "12.5 mm" under en-US and "12,5 mm" under de-DE.
                        this.PositionEstimate = String.Format(CultureInfo.CurrentCulture, "{0} {1}", this.estimatedPosition.Value,
                            this.estimatedPosition.Units);
                        // Anything other than a boxed true, including the number 1, reads as not
                        // bypassed.
                        IsBypassMode = this.bypassMode.Value.Equals(true);

                        // Uses the voltages just polled, so a change to PreventEnable shows up in
                        // CanEnable only on the next successful tick.
                        this.CanEnable = !this.PreventEnable && CheckBusState();
                    }
                }
                else if (this.WriteAccess == DriveWriteAccess.Full)
                {
                    // When the bench goes offline while holding full access, the command is reset
                    // and access is dropped locally without Disable or restoring the backup, since
                    // both need the drive online. This path raises PropertyChanged but not
                    // WriteAccessChanged or ControlChanged.
                    this.writeAccessCommand.Reset();
                    this.WriteAccess = DriveWriteAccess.None;
                }

            }
            catch (SocketException)
            {

            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        private void WaitDqAlignment()
        {
            var isAligned = new Parameter("MCFO_boIsAligned");
            // Ten polling periods: at most 10 sleeps of 1000 ms, about 10 s, before giving up.
            var timeout = 10 * PollingPeriod;
            // If the first read fails, the method returns at once. A later failed read keeps the
            // previous value, so the loop runs on until timeout or error.
            if (this.reader.Read(isAligned))
            {
                while (!(bool)isAligned.Value)
	            {
                    if (timeout <= 0)
                    {
                        break;
                    }

                    Thread.Sleep(PollingPeriod);
                    timeout -= PollingPeriod;
                    // HasError is set by the polling timer on its own thread, so this early exit
                    // works only while monitoring is active.
                    if (this.HasError)
                    {
                        break;
                    }

                    this.reader.Read(isAligned);
	            }
            }
        }

        private bool OnControlChanging(bool value)
        {
            if (ControlChanging != null)
            {
                var e = new ControlChangingEventArgs(value);
                ControlChanging(this, e);
                if (e.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        private void OnControlChanged()
        {
            if (ControlChanged != null)
            {
                ControlChanged(this, new EventArgs());
            }
        }

        private void OnWriteAccessChanging(DriveWriteAccess oldValue, DriveWriteAccess newValue)
        {
            if (WriteAccessChanging != null)
            {
                WriteAccessChanging(this, new DriveWriteAccessChangeEventArgs(oldValue, newValue));
            }
        }

        private void OnWriteAccessChanged(DriveWriteAccess oldValue, DriveWriteAccess newValue)
        {
            if (WriteAccessChanged != null)
            {
                WriteAccessChanged(this, new DriveWriteAccessChangeEventArgs(oldValue, newValue));
            }
        }

        private void ScalingCommand_ValueChanged(LORREVEX.RT.LORREVEX_RTCharacteristic o, EventArgs e)
        {
            var value = o.GetCachedValue(new int[1]);
            // When the cached value equals 3, scaling is turned off for every cached
            // characteristic, not just this one.
            if (value.Represented == 3)
            {
                foreach (LORREVEX.RT.LORREVEX_RTCharacteristic param in BaseDevice.rtCharacteristics)
                {
                    param.HasScaling = false;
                }
            }
        }
    }
}

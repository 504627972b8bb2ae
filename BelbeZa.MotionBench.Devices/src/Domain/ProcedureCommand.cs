namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Globalization;
    using System.Threading;
    using BelbeZa.MotionBench.Foundation;

    /// <summary>
    /// Runs a procedure command of a drive: the command parameter is set to 3 (set and enabled)
    /// and read back until the drive reports 3 (done), the timeout passes or the command is reset.
    /// With reset on completion the command is set back to 0 when it ends; otherwise it stays set,
    /// as a mode the drive holds, until Reset.
    /// </summary>
    public class ProcedureCommand : IExecutable
    {
        private const double Set = 3;

        private const double Cleared = 0;

        private const int PollingPeriod = 50;

        private readonly Device device;

        private readonly Parameter command;

        private readonly bool resetOnCompletion;

        private volatile bool resetRequested;

        public ProcedureCommand(Device device, string name)
            : this(device, name, true)
        {
        }

        public ProcedureCommand(Device device, string name, bool resetOnCompletion)
        {
            this.device = device ?? throw new ArgumentNullException(nameof(device));
            this.command = new Parameter(name);
            this.resetOnCompletion = resetOnCompletion;
            this.Timeout = 10000;
        }

        /// <summary>
        /// Running is raised once the drive has taken the command, Idle when it has ended.
        /// </summary>
        public event EventHandler<ExecuteStateChangedEventArgs> ExecuteStateChanged;

        /// <summary>
        /// Raised at the end of every execution, synchronous or not.
        /// </summary>
        public event EventHandler<ExecuteCompletedEventArgs> ExecuteCompleted;

        /// <summary>
        /// Gets or sets how long, in milliseconds, the drive may take to finish the command.
        /// </summary>
        public int Timeout { get; set; }

        public ExecuteResult Execute()
        {
            var result = this.Run();

            this.ExecuteCompleted?.Invoke(this, new ExecuteCompletedEventArgs(result));

            return result;
        }

        /// <summary>
        /// Runs Execute on a pool thread; the end is told by ExecuteCompleted.
        /// </summary>
        public void ExecuteAsync()
        {
            ThreadPool.QueueUserWorkItem(x => this.Execute());
        }

        /// <summary>
        /// Clears the command on the drive; a running execution stops waiting and fails.
        /// </summary>
        public void Reset()
        {
            this.resetRequested = true;
            this.Write(Cleared);
        }

        private ExecuteResult Run()
        {
            this.resetRequested = false;

            if (!this.Write(Set))
            {
                return ExecuteResult.Failed;
            }

            var result = ExecuteResult.Failed;
            this.OnExecuteStateChanged(ExecuteState.Running);

            try
            {
                var deadline = DateTime.UtcNow.AddMilliseconds(this.Timeout);
                using (var reader = this.device.CreateReader())
                {
                    while (!this.resetRequested)
                    {
                        if (reader.Read(this.command) && Convert.ToDouble(this.command.Value, CultureInfo.InvariantCulture) == Set)
                        {
                            result = ExecuteResult.Success;
                            break;
                        }

                        if (DateTime.UtcNow >= deadline)
                        {
                            break;
                        }

                        Thread.Sleep(PollingPeriod);
                    }
                }

                if (this.resetOnCompletion && !this.resetRequested)
                {
                    this.Write(Cleared);
                }
            }
            finally
            {
                this.OnExecuteStateChanged(ExecuteState.Idle);
            }

            return result;
        }

        private bool Write(double value)
        {
            using (var writer = this.device.CreateWriter())
            {
                return writer.Write(new Parameter(this.command.Name), value);
            }
        }

        private void OnExecuteStateChanged(ExecuteState state)
        {
            this.ExecuteStateChanged?.Invoke(this, new ExecuteStateChangedEventArgs(state));
        }
    }
}

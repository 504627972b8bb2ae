using System;
using System.ComponentModel;
using System.Timers;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Standard.Models
{
    /// <summary>
    /// Class to encapsulate seven segment data of the device.
    /// </summary>
    internal class SevenSegmentData : IDisposable, INotifyPropertyChanged 
    {
        /// <summary>
        /// This is the time in milliseconds between reads. A blinking digit is shown for 500 ms,
        /// then hidden for 500 ms.
        /// </summary>
        private const int RefreshTime = 500;
        private string text;
        private Device device;
        /// <summary>
        /// This timer raises Elapsed on a thread pool thread, so Text and PropertyChanged change
        /// off the UI thread.
        /// </summary>
        private Timer refreshTimer = new Timer();
        private bool blinkState;
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SevenSegmentData"/> class.
        /// </summary>
        /// <param name="device">The device to read the seven segment data.</param>
        public SevenSegmentData(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get
            {
                return this.text;
            }

            private set
            {
                // Raising the event only on a change keeps identical readings from notifying
                // subscribers twice a second.
                if (this.text != value)
                {
                    this.text = value;
                    this.OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="INotifyPropertyChanged.PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">The name of changed property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Starts to monitor the seven segment data.
        /// </summary>
        public void StartMonitor()
        {
            this.refreshTimer.Elapsed += new ElapsedEventHandler(OnRefreshTimerTick);
            this.refreshTimer.Interval = RefreshTime;
            // The timer only runs if the device is online at this call. Nothing in this class
            // starts it later.
            this.refreshTimer.Enabled = this.device.IsOnline;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // This uses the same lock as ReadSevenSegmentData, so disposal waits for a read in
            // progress. Calls after the first do nothing.
            lock (this)
            {
                // Check to see if Dispose has already been called.
                if (!this.disposed)
                {
                    // If disposing equals true, dispose all managed 
                    // and unmanaged resources.
                    if (disposing)
                    {
                        this.refreshTimer.Elapsed -= new ElapsedEventHandler(this.OnRefreshTimerTick);
                        this.refreshTimer.Dispose();
                        this.refreshTimer = null;
                    }

                    this.disposed = true;
                }
            }
        }

        /// <summary>
        /// Handles the ticks of refresh timer.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">Event arguments of the event.</param>
        private void OnRefreshTimerTick(object source, ElapsedEventArgs e)
        {
            // The device is checked again on every tick, because it can go offline after the timer
            // starts.
            if (this.device.IsOnline)
            {
                Exec.IgnoreExceptions(
                () =>
                {
                    this.ReadSevenSegmentData();
                });
            }
        }

        /// <summary>
        /// Reads the seven segment data of the device.
        /// </summary>
        private void ReadSevenSegmentData()
        {
            lock (this)
            {
                using (var reader = this.device.CreateReader())
                {
                    var windowParams = new[]
                    {
                        new DeviceParameter(
                            new Parameter("HWLED__au8DisplayValue"),
                            this.device),
                        new DeviceParameter(
                            new Parameter("HWLED__aboDecimalState"),
                            this.device),
                        new DeviceParameter(
                            new Parameter("HWLED__aboFlashState"),
                            this.device),
                    };

                    // This toggles on every tick, even when the read fails, so blinking positions
                    // alternate between digit and blank on successive reads.
                    this.blinkState = !this.blinkState;

                    // A failed read or a null value leaves this empty, which blanks the display.
                    string newText = string.Empty;
                    var result = reader.Read(windowParams);

                    if (result)
                    {
                        var display = (string)windowParams[0].Value;
                        var decimalText = (string[])windowParams[1].Value;
                        var decimalBlinkText = (string[])windowParams[2].Value;

                        if (decimalText != null && decimalBlinkText != null && display != null)
                        {
                            // The decimal flags set the number of positions. The display string
                            // and the flash flags use the same index, so both must be at least as
                            // long.
                            for (int i = 0; i < decimalText.Length; i++)
                            {
                                if (!bool.Parse(decimalBlinkText[i]))
                                {
                                    // A display of one character or fewer adds no digits, leaving
                                    // only points and blink spaces.
                                    if (display.Length > 1)
                                    {
                                        newText += display[i];
                                    }
                                }
                                else
                                {
                                    if (this.blinkState && display.Length > 1)
                                    {
                                        newText += display[i];
                                    }
                                    else
                                    {
                                        newText += " ";
                                    }
                                }

                                // The point is added whatever the flash flag says, so only the
                                // digit blinks. For example, display "12" with points False,True
                                // and flash False,True gives "12." on one tick and "1 ." on the
                                // next.
                                if (bool.Parse(decimalText[i]))
                                {
                                    newText += ".";
                                }
                            }
                        }
                    }

                    this.Text = newText;
                }
            }
        }
    }
}

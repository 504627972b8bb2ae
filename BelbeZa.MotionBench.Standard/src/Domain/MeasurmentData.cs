/*
 * Holds one monitored device parameter, the cursor used to read its samples, and its latest raw
 * value, and turns that value into text for a list row. DisplayValue computes its text on every
 * read. It uses the injected formatter when there is one. Otherwise it maps enum parameters
 * through EnumValues, and passes other values through the parameter's RT characteristic to get a
 * scaled value. Assigning a new Value raises PropertyChanged. ResetCursor swaps the cursor that
 * OperationModeStatusDisplay hands to GetSamples.
 */
using System;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure.RT;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Domain
{
    public class MeasurmentData : INotifyPropertyChanged
    {
        private string displayValue;
        private object value;
        /// <summary>
        /// When null, DisplayValue falls back to the enum lookup or RT scaling.
        /// </summary>
        private IDisplayFormatter formater = null;

        /// <summary>
        /// parameter must be non-null, since its DisplayName and Units are read at once.
        /// </summary>
        public MeasurmentData(DeviceParameter parameter, IMeasurementCursor measurementCursor)
        {
            this.Parameter = parameter;
            this.Name = parameter.DisplayName;
            this.Unit = parameter.Units;
            this.Cursor = measurementCursor;
        }

        public MeasurmentData(DeviceParameter parameter, IMeasurementCursor measurementCursor, IDisplayFormatter formater)
            : this(parameter, measurementCursor)
        {
            this.formater = formater;            
        }

        public string Name { get; private set; }

        public string DisplayValue
        {
            get
            {
                // A row with no sample yet shows an empty string rather than a zero.
                if (this.Value != null)
                {
                    if (this.formater != null)
                    {
                        return this.formater.Format(this.Value);
                    }

                    string scaledValue = string.Empty;
                    // Only a ParameterType equal to typeof(System.Enum) itself takes this branch.
                    // A Value of 2 converts to the int 2 and reads EnumValues[2].
                    if (this.Parameter.ParameterType == typeof(System.Enum))
                    {
                        scaledValue = this.Parameter.EnumValues[Convert.ToInt32(this.Value)];
                    }
                    else
                    {
                        // The (double) cast unboxes, so here Value must hold a boxed double; a
                        // boxed int or float throws InvalidCastException.
                        LORREVEX.RT.LORREVEX_Value en_physicalValue = new LORREVEX.RT.LORREVEX_Value(this.Parameter.RTCharacteristic) { Physical = (double)this.Value };
                        scaledValue = en_physicalValue.ScaledValue.ToString();
                    }

                    return scaledValue;
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                if (this.displayValue != value)
                {
                    this.displayValue = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public object Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // Both sides are object, so this compares references: a freshly boxed sample
                // counts as a change even when numerically equal.
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public string Unit { get; private set; }

        public IMeasurementCursor Cursor { get; private set; }

        public DeviceParameter Parameter { get; private set; }

        /// <summary>
        /// Raises no PropertyChanged; only later sample reads see the new cursor.
        /// </summary>
        public void ResetCursor(IMeasurementCursor cursor)
        {
            this.Cursor = cursor;
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when a given property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Invokes the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has changed.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The event starts with an empty delegate, so it is never null and needs no check
            // before invoking.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

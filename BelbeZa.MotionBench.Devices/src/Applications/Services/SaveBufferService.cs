namespace BelbeZa.MotionBench.Devices.Applications.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Foundation;
    using BelbeZa.MotionBench.Infrastructure;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Implements the service for saving buffer samples to a file.
    /// </summary>
    [Export(typeof(ISaveBufferService))]
    public class SaveBufferService : DataModel, ISaveBufferService
    {
        #region Fields

        /// <summary>
        /// The save completed flag.
        /// </summary>
        private bool saveCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the save has been completed.
        /// </summary>
        /// <value>The save completed flag.</value>
        public bool SaveCompleted
        {
            get
            {
                return this.saveCompleted;
            }

            private set
            {
                if (this.saveCompleted != value)
                {
                    this.saveCompleted = value;
                    // Only a change to true is announced, so listeners see completion of each save
                    // but never the reset to false at its start.
                    if (this.saveCompleted)
                    {
                        this.RaisePropertyChanged("SaveCompleted");
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the file name from the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The file name.</returns>
        /// <exception cref="System.ArgumentNullException">The parameter is null.</exception>
        public static string GetFileName(Parameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            var fileName = string.Empty;
            if (parameter.Identifier.IDN != null)
            {
                // Identifier takes precedence over Name; when both are null the name is empty and
                // only an index suffix, if any, remains, for example "[3]".
                fileName = "IDN" + string.Format("{0}", parameter.Identifier.IDN);
            }
            else if (parameter.Identifier.Name != null)
            {
                fileName = "_" + parameter.Identifier.Name;
            }

            if (parameter.Index != null)
            {
                // For example an IDN of 100 with index 2 gives "IDN100[2]".
                fileName = fileName + "[" + parameter.Index.ToString() + "]";
            }

            return fileName;
        }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="increment">The increment.</param>
        /// <param name="path">The path.</param>
        /// <returns>true if operation successful.</returns>
        /// <exception cref="ArgumentNullException">The parameters is null.</exception>
        public bool SaveBuffer(ICollection<DeviceParameter> parameters, double increment, string path)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // One timestamp, taken once, prefixes every file of this call, so all buffers saved
            // together share the same base name to the second.
            var baseName = Path.Combine(path, DateTime.Now.ToString("yyMMdd_HHmmss", CultureInfo.InvariantCulture));

            this.SaveCompleted = false;
            foreach (var param in parameters)
            {
                if (param.Value != null)
                {
                    // Slashes and backslashes in the prefix and identifier become dashes so the
                    // name cannot add directory levels to the path.
                    var parameterName = Regex.Replace(param.Alias.ProfileData.IdPrefix + param.Alias.Identifier, "[\\/]", "-");
                    if (param.Alias.Index.HasValue)
                    {
                        parameterName = parameterName + "[" + param.Alias.Index.ToString() + "]";
                    }

                    // The cast assumes every non-null value is a double array; any other value
                    // type throws InvalidCastException here, after earlier files have already been
                    // written and with SaveCompleted left false.
                    SaveBuffer((double[])param.Value, increment, baseName + "_" + parameterName + ".dat");
                }
            }

            // True is returned whenever no exception escapes, even when every parameter value was
            // null and no file was written.
            this.SaveCompleted = true;
            return true;
        }

        /// <summary>
        /// Saves the buffer table.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="nonTableResults">The non table results.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="rows">The rows.</param>
        /// <returns>true if operation successful.</returns>
        /// <exception cref="ArgumentNullException">The results parameter is null.</exception>
        public bool SaveBufferTable(List<double> results, List<Tuple<string, double>> nonTableResults, string fileName, List<string> columns, List<string> rows)
        {
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            this.SaveCompleted = false;

            using (TextWriter writer = new StreamWriter(fileName, false))
            {
                // write non table values
                if (nonTableResults != null)
                {
                    for (var j = 0; j < nonTableResults.Count; j++)
                    {
                        // Each summary line is written as "name: value" with two decimals, for
                        // example "Gain: 1.50", followed by one blank line before the table.
                        writer.WriteLine(nonTableResults[j].Item1 + ": " + nonTableResults[j].Item2.ToString("0.00", CultureInfo.InvariantCulture));
                    }
                }

                writer.WriteLine();

                // write table values
                var columnsOutput = string.Empty;

                // The table is written only when columns and rows are all given; otherwise the
                // file holds just the summary lines and the blank line.
                if(columns != null && results != null && rows != null)
                {
                    // determine column width
                    var maxColWidth = 0;
                    foreach(var col in columns)
                    {
                        if (col.Length > maxColWidth)
                        {
                            maxColWidth = col.Length;
                        }
                    }

                    foreach (var row in rows)
                    {
                        if (row.Length > maxColWidth)
                        {
                            maxColWidth = row.Length;
                        }
                    }

                    // Every cell is right-aligned to one more than the longest column or row
                    // label, plus a trailing space; with a longest label of 6 each cell takes 8
                    // characters.
                    var columnWidth = (maxColWidth + 1).ToString(CultureInfo.InvariantCulture);

                    // write column headers
                    for (var j = 0; j < columns.Count; j++)
                    {
                        var str = "{0," + columnWidth + "} ";

                        str = string.Format(CultureInfo.InvariantCulture, str, columns[j]);
                        columnsOutput += str;

                        if (j == columns.Count - 1)
                        {
                            columnsOutput += "\r\n";
                        }
                    }

                    var tableOutput = string.Empty;
                    var counter = 0;

                    // write table values
                    for (var rowCounter = 0; rowCounter < rows.Count; rowCounter++)
                    {
                        var str = "{0," + columnWidth + "} ";
                        str = string.Format(CultureInfo.InvariantCulture, str, rows[rowCounter]);

                        // The first column header sits above the row labels, so each row takes
                        // columns.Count - 1 values from results in row-major order; with 3 columns
                        // and 2 rows, results 0 to 3 are used.
                        for (var colSubCounter = 0; colSubCounter < columns.Count - 1; colSubCounter++)
                        {
                            var valueStr = "{0," + columnWidth + "} ";
                            // Missing results are written as "NA" rather than failing; surplus
                            // results beyond rows times value columns are ignored.
                            if (counter >= results.Count)
                            {
                                valueStr = string.Format(CultureInfo.InvariantCulture, valueStr, "NA");
                            }
                            else
                            {
                                valueStr = string.Format(CultureInfo.InvariantCulture, valueStr, results[counter].ToString("0.00", CultureInfo.InvariantCulture));
                            }

                            str += valueStr;

                            counter++;

                            // The line break is added only after the last value cell, so with a
                            // single column a row gets no values and no line break and rows run
                            // together.
                            if (colSubCounter == columns.Count - 2)
                            {
                                str += "\r\n";
                            }
                        }

                        tableOutput += str;
                    }

                    writer.WriteLine(columnsOutput + tableOutput);
                }
            }

            this.SaveCompleted = true;
            return true;
        }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="measurementSamples">The measurement samples.</param>
        /// <param name="fileName">The file name.</param>
        /// <returns>true if operation successful.</returns>
        /// <exception cref="ArgumentNullException">The measurement samples is null.</exception>
        public bool SaveBuffer(ICollection<MeasurementSample> measurementSamples, string fileName)
        {
            if (measurementSamples == null)
            {
                throw new ArgumentNullException("measurementSamples");
            }

            this.SaveCompleted = false;
            using (TextWriter writer = new StreamWriter(fileName, false))
            {
                foreach (var sample in measurementSamples)
                {
                    writer.WriteLine(sample.ToString());
                }
            }

            this.SaveCompleted = true;
            return true;
        }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="samples">The samples.</param>
        /// <param name="path">The path.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="timeStamp">if set to true a time stamp is used.</param>
        /// <returns>true if operation successful.</returns>
        public bool SaveBuffer(ICollection<Tuple<double, double>> samples, string path, string fileName, bool timeStamp)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }

            this.SaveCompleted = false;

            var prefix = timeStamp ? DateTime.Now.ToString("yyMMdd_HHmmss", CultureInfo.InvariantCulture) + "_" : string.Empty;
            // The file name always gets a ".dat" extension added here, unlike the overload that
            // takes a full file name.
            using (TextWriter writer = new StreamWriter(Path.Combine(path, prefix + fileName + ".dat"), false))
            {
                foreach (var sample in samples)
                {
                    // Invariant culture keeps the decimal point a dot, so the space-separated pair
                    // stays parseable under any regional setting.
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}", sample.Item1, sample.Item2));
                }
            }

            this.SaveCompleted = true;
            return true;
        }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="path">The path.</param>
        /// <param name="timeStamp">if set to true use a time stamp prefix.</param>
        /// <returns>true if operation successful.</returns>
        /// <exception cref="ArgumentNullException">One or more arguments are null.</exception>
        public bool SaveBuffer(double[] xValues, double[] yValues, string path, string fileName, bool timeStamp)
        {
            if (xValues == null)
            {
                throw new ArgumentNullException("xValues");
            }

            if (yValues == null)
            {
                throw new ArgumentNullException("yValues");
            }

            // Zip stops at the shorter array, so extra x or y values are dropped without error.
            var valueList = xValues.Zip(yValues, (x, y) => Tuple.Create(x, y)).ToList();
            return this.SaveBuffer(valueList, path, fileName, timeStamp);
        }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="measurementSamples">The measurement samples.</param>
        /// <param name="parameter">The measured parameter.</param>
        /// <param name="pathPrefix">The path prefix.</param>
        public void SaveBuffer(ICollection<MeasurementSample> measurementSamples, Parameter parameter, string pathPrefix)
        {
            // A null parameter writes nothing and raises no exception, unlike the other overloads.
            if (parameter != null)
            {
                var baseName = GetFileName(parameter);

                this.SaveBuffer(measurementSamples, pathPrefix + "_" + baseName + ".dat");
            }
        }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="increment">The x increment.</param>
        /// <param name="fileName">Name of the file.</param>
        public static void SaveBuffer(double[] buffer, double increment, string fileName)
        {
            using (TextWriter writer = new StreamWriter(fileName, false))
            {
                // One line a sample; the x value is the sample index times increment, so sample 3
                // with increment 0.5 is written at 1.5.
                for (var i = 0; i < buffer.Length; i++)
                {
                    // This format call uses the current culture, so the decimal separator follows
                    // the machine setting.
                    writer.WriteLine("{0,-10:F7} {1,-10:G}", i * increment, buffer[i]);
                }
            }
        }
    }
}

/*
 * Decodes raw measurement bytes into timestamped samples and keeps them in a circular buffer, and
 * also in a file-backed buffer while a file name is set. It hands them back raw, converted to the
 * profile scale, or converted to physical units. AppendSample writes each new sample to both
 * stores. Cursors taken from the circular buffer drive the GetPhysicalRange/GetSercosRange reads,
 * which copy samples into a shared scratch array and convert each value. The constructor calls
 * ClearBuffer, which creates the circular buffer and the scratch array at BufferLength, and
 * Dispose closes the file buffer by setting FileName to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelbeZa.MotionBench.Infrastructure.RT;
using Slf;

namespace LORREVEX.RT
{
    public class MeasurementItemBuffer : IDisposable
    {
        /// <summary>
        /// Scratch array that each range read fills through bufferRepresented.Read; its length is
        /// BufferLength as of the last ClearBuffer, and every slot is preallocated.
        /// </summary>
        private MeasurementSample[] buffer;
        /// <summary>
        /// Read only by ClearBuffer, so a new value changes the buffer sizes only at the next
        /// ClearBuffer call.
        /// </summary>
        private uint bufferLength = 2000;
        private CircularBuffer<MeasurementSample> bufferRepresented;
        /// <summary>
        /// Null unless FileName has been set to a non-empty name.
        /// </summary>
        private ThreadSafeFileBuffer<MeasurementSample> fileBuffer;

        private IMeasurementConverter measurementConverter;
        private bool disposed;

        public MeasurementItemBuffer(IMeasurementConverter measurementConverter)
        {
            if (measurementConverter == null)
            {
                throw new ArgumentNullException("IMeasurementConverter required");
            }

            this.measurementConverter = measurementConverter;
            this.ClearBuffer();
        }

        public IMeasurementCursor CreateMeasurementCursor(int authorityFlag, bool displayPhysical)
        {
            IMeasurementCursor measurementCursor = null;

            // The profile cursor needs all three: display not physical, bit 32768 set in
            // authorityFlag, and the converter's ProfileEnabled. For example, flag 32769 with
            // displayPhysical false and profile enabled gives MeasurementCursorSercos; flag 1
            // gives MeasurementCursorPhysical.
            if (displayPhysical == false && (authorityFlag & 32768) == 32768 && 
                                            this.measurementConverter.ProfileEnabled)
            {
                measurementCursor = new MeasurementCursorSercos(this, this.bufferRepresented.CreateCircularBufferCursor());
            }
            else
            {
                measurementCursor = new MeasurementCursorPhysical(this, this.bufferRepresented.CreateCircularBufferCursor());
            }

            return measurementCursor;
        }

        /// <summary>
        /// Null until the first AppendSample.
        /// </summary>
        public MeasurementSample CurrentMeasurementSample { get; private set; }

        public uint BufferLength
        {
            get { return this.bufferLength; }
            // Does not resize anything by itself; ClearBuffer reallocates both buffers from this
            // value.
            set { this.bufferLength = value; }
        }

        /// <summary>
        /// Raised at the end of ClearBuffer with null event args; the call from the constructor
        /// reaches no handler, since none can be attached yet.
        /// </summary>
        public event EventHandler OnClearBuffer;

        #region incoming signal data buffer ops - filter out null entires from circle buffer

        //  The circular buffer includes null entries for samples not yet defined, get rid of them
        public MeasurementSample[] GetBuffer()
        {
            // Only slots holding a sample are kept, so with 3 samples in a 2000-slot buffer the
            // result has 3 elements, then they are ordered by Timestamp whatever their slot order.
            MeasurementSample[] buffer = this.bufferRepresented.GetBuffer().Where(x => x != null).ToArray();
            Array.Sort(buffer, delegate(MeasurementSample sample1, MeasurementSample sample2)
            {
                return sample1.Timestamp.CompareTo(sample2.Timestamp);
            }
                ); 
            return buffer;
        }

        public MeasurementSample[] GetBufferAsSercos()
        {
            MeasurementSample[] result = this.GetBuffer();

            for (int i = 0; i < result.Length; i++)
            {
                // A new sample is built instead of assigning Value, so the objects in the array
                // from GetBuffer keep their raw values.
                result[i] = new MeasurementSample() { Value = this.measurementConverter.ConvertRepToProfile(result[i].Value), Timestamp = result[i].Timestamp };
            }

            return result;
        }

        public MeasurementSample[] GetBufferAsPhysical()
        {
            MeasurementSample[] result;
            
            // With a file buffer, physical data comes from the file buffer's GetAll, not from the
            // circular buffer, and is neither filtered nor sorted here.
            if (fileBuffer != null)
            {
                result = this.fileBuffer.GetAll();
            }
            else
            {
                 result = this.GetBuffer();
            }

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new MeasurementSample() { Value = this.measurementConverter.ConvertRepToPhys(result[i].Value), Timestamp = result[i].Timestamp };
            }

            return result;
        }

        public string FileName
        {
            get
            {
                return (this.fileBuffer != null) ? fileBuffer.FileName : null;
            }

            set
            {
                if (this.fileBuffer != null)
                {
                    // Setting the same name keeps the current file buffer open.
                    if (fileBuffer.FileName == value)
                    {
                        return;
                    }

                    // The old file buffer is disposed before any new one is created.
                    fileBuffer.Dispose();
                    fileBuffer = null;
                }

                // Null or empty only closes the current file buffer.
                if (value != null && value != string.Empty)
                {
                    fileBuffer = new ThreadSafeFileBuffer<MeasurementSample>(value, 5000);
                } 
            }
        }
        #endregion

        public void ClearBuffer()
        {
            // Replaces the circular buffer; cursors created earlier stay bound to the old
            // instance. The file buffer is left as it is.
            this.bufferRepresented = new CircularBuffer<MeasurementSample>(this.BufferLength, true);
            this.buffer = new MeasurementSample[this.BufferLength];

            // Fills every slot with an empty sample so the scratch array holds no nulls before the
            // first Read.
            for (int i = 0; i < this.BufferLength; i++)
            {
                 this.buffer[i] = new MeasurementSample();
            }

            if (this.OnClearBuffer != null)
            {
                this.OnClearBuffer(this, null);
            }
        }

        public void AppendSample(byte[] newData, long timeStamp)
        {
            // The converter decodes the raw bytes into one scalar in the representation scale; the
            // conversions to physical or profile units happen only on read.
            double value = this.measurementConverter.UnPackScalar(newData);

            this.CurrentMeasurementSample = new MeasurementSample() { Value = value, Timestamp = timeStamp };

            this.bufferRepresented.Put(this.CurrentMeasurementSample);
            if (this.fileBuffer != null)
            {
                this.fileBuffer.Put(this.CurrentMeasurementSample);
            }
        }

        /// <summary>
        /// Both delegates fill the passed arrays from index 0 and return how many entries are
        /// valid.
        /// </summary>
        public delegate uint CalculateFunc(ref double[] buffer, ref long[] timeStamps, CircularBufferCursor<MeasurementSample> cursor);
        public delegate uint NoTimeStampCalculateFunc(ref double[] buffer, CircularBufferCursor<MeasurementSample> cursor);
        public void GetPhysicalRange(out double[] Ys, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            this.GetRange(out Ys, dataCursor, CalculatePhysicalRange);
        }
        public void GetPhysicalRange(out long[] Xs, out double[] Ys, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            this.GetRange(out Xs, out Ys, dataCursor, CalculatePhysicalRange);
        }
        public void GetSercosRange(out double[] Ys, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            this.GetRange(out Ys, dataCursor, CalculateSercosRange);
        }
        public void GetSercosRange(out long[] Xs, out double[] Ys, CircularBufferCursor<MeasurementSample> dataCursor)
        {
           this.GetRange(out Xs, out Ys, dataCursor, CalculateSercosRange);
        }


        private void GetRange(out double[] Ys, CircularBufferCursor<MeasurementSample> dataCursor, NoTimeStampCalculateFunc calculateFunction)
        {
            // Sized to the scratch array, so it can hold any count that Read writes into it.
            double[] bufferPhysical = new double[this.buffer.Length];

            uint count = calculateFunction(ref bufferPhysical, dataCursor);

            try
            {
                 // Take trims the output to the valid count; if anything fails the result is an
                 // empty array.
                 Ys = (from p in bufferPhysical.Take((int)count) select p).ToArray();
            }
            catch
            {
                Ys = new double[0];
            };
        }
        private void GetRange(out long[] Xs, out double[] Ys, CircularBufferCursor<MeasurementSample> dataCursor, CalculateFunc calculateFunction)
        {
            double[] bufferPhysical = new double[this.buffer.Length];
            long[] timeStamps = new long[this.buffer.Length];

            uint count = calculateFunction(ref bufferPhysical, ref timeStamps, dataCursor);
 
            try
            {
                 // Both outputs are cut to the same count, so Xs[i] is the timestamp of Ys[i].
                 Ys = (from p in bufferPhysical.Take((int)count) select p).ToArray();
                 Xs = (from p in timeStamps.Take((int)count) select p).ToArray();
            }
            catch
            {
                Xs = new long[0];
                Ys = new double[0];
            };
        }

        private uint CalculatePhysicalRange(ref double[] bufferPhysical, ref long[] timeStamps, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            // Read copies samples from the cursor position into the scratch array and returns the
            // count; with count 3 only indices 0 to 2 are converted.
            uint count = this.bufferRepresented.Read(this.buffer, dataCursor);

            for (int i = 0; i < count; i++)
            {
                bufferPhysical[i] = measurementConverter.ConvertRepToPhys(this.buffer[i].Value);
                timeStamps[i] = buffer[i].Timestamp;
            }

            return count;
        }

        private uint CalculatePhysicalRange(ref double[] bufferPhysical, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            uint count = this.bufferRepresented.Read(this.buffer, dataCursor);

            for (int i = 0; i < count; i++)
            {
                bufferPhysical[i] = measurementConverter.ConvertRepToPhys(this.buffer[i].Value);
            }

            return count;
        }
                  
        private uint CalculateSercosRange(ref double[] bufferSercos, ref long[] timeStamps, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            uint count = this.bufferRepresented.Read(this.buffer, dataCursor);

            for (int i = 0; i < count; i++)
            {
                // The profile variants stop at the first null slot and return its index, so nulls
                // from index 2 onward give a count of 2.
                if (this.buffer[i] != null)
                {
                    bufferSercos[i] = measurementConverter.ConvertRepToProfile(this.buffer[i].Value);
                    timeStamps[i] = buffer[i].Timestamp;
                }
                else
                {
                    return (uint)i;
                }
            }

            return count;
        }

        private uint CalculateSercosRange(ref double[] bufferSercos, CircularBufferCursor<MeasurementSample> dataCursor)
        {
            uint count = this.bufferRepresented.Read(this.buffer, dataCursor);

            for (int i = 0; i < count; i++)
            {
                if (this.buffer[i] != null)
                {
                    bufferSercos[i] = measurementConverter.ConvertRepToProfile(this.buffer[i].Value);
                }
                else
                {
                    return (uint)i;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the index of the sample whose Timestamp is nearest to time. It first guesses the
        /// index by assuming evenly spaced timestamps, then steps one slot at a time to the nearest
        /// sample.
        /// </summary>
        public static int GetIndexAtTime(List<MeasurementSample> sampleList, double time)
        {
            int index = 0;

            int maxIndex = sampleList.Count - 1;
            int minIndex = 0;

            // Lists with zero or one sample return 0.
            if (maxIndex > 0 && minIndex < maxIndex)
            {
                // Integer division on the timestamps: stamps 0 and 25 over maxIndex 2 give an
                // interval of 12, not 12.5.
                double interval = (sampleList[maxIndex].Timestamp - sampleList[minIndex].Timestamp) /
                                  maxIndex;
                if (time < sampleList[minIndex].Timestamp)
                {
                    index = 0;
                }
                else
                {
                   // With stamps 0, 10, 20, 30 the interval is 10, and time 14 gives index 1.
                   index = (int)( ( time - sampleList[minIndex].Timestamp) / interval );
                }

                // Clamps the guess into range, for example when time is beyond the last stamp.
                if (index < minIndex)
                    index = minIndex;
                if (index > maxIndex)
                    index = maxIndex;

                while (true)
                {
                    if (sampleList[index].Timestamp == time)
                        break;
                    if (sampleList[index].Timestamp < time)
                    {
                        if (index < maxIndex)
                        {
                            if (sampleList[index + 1].Timestamp < time)
                                index++;
                            else
                            {
                                // Moving up, an exact tie picks the later sample: time 15 between
                                // 10 and 20 compares 5 < 5, which is false, so the index moves to
                                // the stamp 20.
                                if (time - sampleList[index].Timestamp <
                                    sampleList[index + 1].Timestamp - time)
                                    break;
                                index++;
                                break;
                            }
                        }
                        else 
                            break;
                    }
                    else
                    {
                        if (index > minIndex)
                        {
                            if (sampleList[index - 1].Timestamp > time)
                                index--;
                            else
                            {
                                // Moving down, a tie picks the earlier sample: time 15 starting at
                                // stamp 20 compares 5 > 5, which is false, so the index moves to
                                // the stamp 10.
                                if (time - sampleList[index - 1].Timestamp >
                                    sampleList[index].Timestamp - time)
                                    break;
                                index--;
                                break;
                            }
                        }
                        else
                            break;
                    }
                }
            }
            return index;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

            // Check to see if Dispose has already been called.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                try
                {
                     // The FileName setter disposes the file buffer; any exception from it is
                     // logged rather than thrown out of Dispose.
                     this.FileName = null;
                }
                catch (Exception ex)
                {
                    LoggerService.GetLogger().Error("MeasurementItemBuffer, Dispose " + ex.Message);
                }
            }

            // Set even after a logged exception, so a second Dispose returns at once.
            this.disposed = true;
        }

    }
}

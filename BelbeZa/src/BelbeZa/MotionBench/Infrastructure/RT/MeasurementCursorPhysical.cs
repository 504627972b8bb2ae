/*
 * Binds one measurement buffer to one cursor and reads physical-value ranges through them, either
 * as a value array, as parallel timestamp and value arrays, or appended as samples to a caller's
 * list.
 */
using LORREVEX.RT;
using System.Collections.Generic;

namespace BelbeZa.MotionBench.Infrastructure.RT
{
	public class MeasurementCursorPhysical : IMeasurementCursor
	{
		private CircularBufferCursor<MeasurementSample> dataCursor;
		/// <summary>
		/// Each call hands this cursor to the buffer.
		/// </summary>
		private MeasurementItemBuffer measurementItemBuffer;

		public MeasurementCursorPhysical(MeasurementItemBuffer measurementItemBuffer, CircularBufferCursor<MeasurementSample> dataCursor)
		{
			this.measurementItemBuffer = measurementItemBuffer;
			this.dataCursor = dataCursor;
		}

		public void GetRange(out double[] data)
		{
			this.measurementItemBuffer.GetPhysicalRange(out data, this.dataCursor);
		}

		public void GetRange(out long[] timeStamp, out double[] data)
		{
			this.measurementItemBuffer.GetPhysicalRange(out timeStamp, out data, this.dataCursor);
		}

		public void GetRange(List<MeasurementSample> measurementSample)
		{
			double[] data;
			long[] timeStamp;
			GetRange(out timeStamp, out data);
			// Timestamps and values are paired by index, and the timestamp array's length sets how
			// many samples are appended.
			for (int i = 0; i < timeStamp.Length; i++)
			{
				measurementSample.Add(new MeasurementSample() { Timestamp = timeStamp[i], Value = data[i] });
			}
		}
	}
}

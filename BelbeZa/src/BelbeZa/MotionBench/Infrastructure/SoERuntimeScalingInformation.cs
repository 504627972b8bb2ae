/*
 * Extends the runtime scaling information with public fields for the transmit and receive
 * mantissa, shift and scale factor, the unit address, the dynamic conversion and display values,
 * and the limits.
 */
using System;

namespace BelbeZa.MotionBench.Infrastructure
{
	public class SoERuntimeScalingInformation : RuntimeScalingInformation
	{
		public UInt32 sercosScalingTxMantissa;
		public UInt32 sercosScalingTxShift;
		public UInt32 sercosScalingRxMantissa;
		public UInt32 sercosScalingRxShift;
		public float sercosScalingTxScaleFactor;
		public float sercosScalingRxScaleFactor;
		public UInt32 sercosUnitDynAddress;
		public UInt32 sercosScalingConversionFactorDyn;
		public UInt32 sercosScalingDecimalDisplayDyn;
		public Int32 sercosScalingMin;
		public Int32 sercosScalingMax;

		public SoERuntimeScalingInformation()
			: base()
		{
			// Replaces the min and max holders created by the base class with new ones.
			this.SercosMin = new MultiDataType();
			this.SercosMax = new MultiDataType();
		}
	}
}

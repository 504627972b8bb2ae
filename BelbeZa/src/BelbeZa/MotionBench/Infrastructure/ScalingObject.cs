namespace BelbeZa.MotionBench.Infrastructure
{
	/// <summary>
	/// Base for parameter scaling. The intermediate value equals the parameter value times
	/// ConversionFactor.
	/// </summary>
	public abstract class ScalingObject
	{
		/// <summary>
		/// Conversion factor
		/// </summary>
		public double ConversionFactor { get; protected set; }

		/// <summary>
		/// Reads scaling factor form the drive
		/// </summary>
		/// <param name="conversionData">conversion data</param>
		public virtual void ReadScaling(IConversionData conversionData)
		{
			// The default factor of 1 leaves values unchanged. Derived classes replace it with a
			// factor read from the drive.
			ConversionFactor = 1;
		}

		/// <summary>
		/// Read scaling factor and returns the parameter value converted in a double from an intermediate value
		/// </summary>
		/// <param name="intermediateValue">the intermediate value to convert</param>
		/// <returns>the parameter value</returns>
		public virtual double Convert(double intermediateValue)
		{
			// Divides by the factor, so a factor of 0 gives infinity or NaN rather than an
			// exception. For example, 1500 / 1000 gives 1.5.
			return intermediateValue / this.ConversionFactor;
		}

		/// <summary>
		/// Read scaling factor and returns the intermediate value converted from an a double parameter value 
		/// </summary>
		/// <param name="intermediateValue">the intermediate value to convert</param>
		/// <returns></returns>
		public virtual double ConvertBack(double intermediateValue)
		{
			// This is the inverse of Convert. For example, 1.5 * 1000 gives 1500.
			return (intermediateValue * this.ConversionFactor);
		}

		/// <summary>
		/// returns the address of the parameter from the csrobot.xml
		/// </summary>
		/// <param name="conversionData">conversion data</param>
		/// <param name="parameterName">the parameter name</param>
		/// <returns>the parameter address</returns>
		protected int GetParameterAdderss(IConversionData conversionData, string parameterName)
		{
			// Throws if parameterName is not a key of rtCharacteristics. The address is truncated
			// to int.
			return (int)conversionData.RtDevice.rtCharacteristics[parameterName].dbCharacteristic.Address;
		}
	}
}

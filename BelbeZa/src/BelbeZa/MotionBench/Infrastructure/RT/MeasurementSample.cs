using System.Runtime.Serialization;

namespace BelbeZa.MotionBench.Infrastructure.RT
{
	/// <summary>
	/// A sample of measurement data.
	/// </summary>
	[DataContract]
	public class MeasurementSample
	{
		/// <summary>
		/// The measurement value.
		/// </summary>
		[DataMember(Name = "x")]
		public double Value { get; set; }
		/// <summary>
		/// The measurement timestamp.
		/// </summary>
		[DataMember(Name = "t")]
		public long Timestamp { get; set; }
	}
}

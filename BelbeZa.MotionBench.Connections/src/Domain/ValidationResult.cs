/*
 * Represents a validation outcome of one of three kinds: the shared Success and Unsupported
 * instances, or an error built from a message.
 */
namespace BelbeZa.MotionBench.Connections.Domain
{
	public class ValidationResult
	{
		public static readonly ValidationResult Success = new ValidationResult(ResultTypes.Sucecss);
		public static readonly ValidationResult Unsupported = new ValidationResult(ResultTypes.Unsupported);
		
		private enum ResultTypes
		{
			Error,
			Sucecss,
			Unsupported,
		}

		private ResultTypes resultTypes;

		private ValidationResult(ResultTypes resultTypes)
		{
			this.resultTypes = resultTypes;
		}

		public ValidationResult(string errorMessage) : this(ResultTypes.Error)
		{
			ErrorMessage = errorMessage;
		}

		/// <summary>
		/// Stays null for the shared Success and Unsupported instances.
		/// </summary>
		public string ErrorMessage { get; private set; }
	}
}

/*
 * Adds an ErrorElementKey string to ErrorInfo; ValidationResult reads and writes all three values.
 */
namespace quateza.WorkstepController.Types
{
	public class ValidationErrorInfo : ErrorInfo
	{
		public string ErrorElementKey { get; set; }
	}
}

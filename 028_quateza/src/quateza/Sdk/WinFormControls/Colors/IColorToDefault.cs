/*
 * Declares one parameterless void method, ResetColorToDefault, that implementing types must
 * provide.
 */
namespace quateza.Sdk.WinFormControls.Colors
{
	public interface IColorToDefault
	{
		void ResetColorToDefault();
	}
}

internal sealed partial class SignOptionsDialog
{
	/// <summary>
	/// Device selection (automatic or manual) and the device kind chosen.
	/// </summary>
	public enum ModeChoice
	{
	    EnuAuto,
	    EnuManual,
	    Tablet,
	    Mobile,
	    Anywhere
	}
}

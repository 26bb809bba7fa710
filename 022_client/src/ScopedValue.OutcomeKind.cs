internal sealed partial class ScopedValue
{
	/// <summary>
	/// What the named value stands for.
	/// </summary>
	public enum OutcomeKind
	{
	    Message,
	    InvalidFileName
	}
}

/*
 * Pairs an OutcomeKind with a name; the constructor sets both through private setters and the
 * getters return them unchanged, so a null name passes through.
 */
using System.Diagnostics;

internal sealed partial class ScopedValue
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OutcomeKind target;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string name;

	public ScopedValue(OutcomeKind kind, string valueName)
	{
		this.SetTarget(kind);
		this.SetName(valueName);
	}

	public OutcomeKind GetTarget()
	{
		return this.target;
	}

	private void SetTarget(OutcomeKind kind)
	{
		this.target = kind;
	}

	public string GetName()
	{
		return this.name;
	}

	private void SetName(string valueName)
	{
		this.name = valueName;
	}
}

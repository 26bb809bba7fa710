/// <summary>
/// Interface for stepping through items without a type: Advance returns a bool, Current returns an
/// object, and Reset takes no arguments.
/// </summary>
internal interface ICursor
{
	bool Advance();

	object Current();

	void Reset();
}

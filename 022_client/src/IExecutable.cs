/// <summary>
/// A control or form that applies the current skin to itself when told to.
/// </summary>
public interface IExecutable
{
    void Execute();
}

/*
 * Holds four independent string values behind get and set methods with no checks, so each starts
 * as null and accepts null or any string.
 */
using System.Diagnostics;

public sealed class ConnectionSettings
{
    /// <summary>
    /// The attribute hides each backing field from the debugger's variable windows, so the stored
    /// values can be seen only through the getter methods.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string firstValueField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string secondValueField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string thirdValueField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string fourthValueField;

    public ConnectionSettings()
    {
    }

    public string GetFirstValue() => 
        this.firstValueField;

    public void SetFirstValue(string value) => 
        this.firstValueField = value;

    public string GetSecondValue() => 
        this.secondValueField;

    public void SetSecondValue(string value) => 
        this.secondValueField = value;

    public string GetThirdValue() => 
        this.thirdValueField;

    public void SetThirdValue(string value) => 
        this.thirdValueField = value;

    public string GetFourthValue() => 
        this.fourthValueField;

    public void SetFourthValue(string value) => 
        this.fourthValueField = value;
}

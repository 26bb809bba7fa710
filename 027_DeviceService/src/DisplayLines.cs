/// <summary>
/// Holds four independent text lines behind getter and setter pairs. Values are stored exactly as
/// given with no checks, so a new instance starts with every line null and any line may be set to
/// null or empty.
/// </summary>
public sealed class DisplayLines
{
    private string _line1;
    private string _line2;
    private string _line3;
    private string _line4;

    public DisplayLines()
    {
    }

    public string GetLine1()
    {
        return this._line1;
    }

    public void SetLine1(string value)
    {
        this._line1 = value;
    }

    public string GetLine2()
    {
        return this._line2;
    }

    public void SetLine2(string value)
    {
        this._line2 = value;
    }

    public string GetLine3()
    {
        return this._line3;
    }

    public void SetLine3(string value)
    {
        this._line3 = value;
    }

    public string GetLine4()
    {
        return this._line4;
    }

    public void SetLine4(string value)
    {
        this._line4 = value;
    }
}

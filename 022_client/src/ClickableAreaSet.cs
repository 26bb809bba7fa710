/// <summary>
/// Holds up to five ClickableArea references in fixed, named slots and returns the filled ones as a
/// single array. Each slot starts null and is read and written only through its own getter and
/// setter, with no checks. Passing null therefore empties a slot, and the same instance may sit in
/// several slots. GetAllAreas is the only place that reads all the slots together.
/// </summary>
internal sealed class ClickableAreaSet
{
    /// <summary>
    /// Slot order matters only in GetAllAreas, which walks the slots from first to fifth.
    /// </summary>
    quateza.Sdk.Biometric.Signature.Types.ClickableArea _FirstArea;
    quateza.Sdk.Biometric.Signature.Types.ClickableArea _SecondArea;
    quateza.Sdk.Biometric.Signature.Types.ClickableArea _ThirdArea;
    quateza.Sdk.Biometric.Signature.Types.ClickableArea _FourthArea;
    quateza.Sdk.Biometric.Signature.Types.ClickableArea _FifthArea;

    public ClickableAreaSet()
    {
    }

    public quateza.Sdk.Biometric.Signature.Types.ClickableArea GetFirstArea()
    {
        return _FirstArea;
    }

    public void SetFirstArea(quateza.Sdk.Biometric.Signature.Types.ClickableArea value)
    {
        _FirstArea = value;
    }

    public quateza.Sdk.Biometric.Signature.Types.ClickableArea GetSecondArea()
    {
        return _SecondArea;
    }

    public void SetSecondArea(quateza.Sdk.Biometric.Signature.Types.ClickableArea value)
    {
        _SecondArea = value;
    }

    public quateza.Sdk.Biometric.Signature.Types.ClickableArea GetThirdArea()
    {
        return _ThirdArea;
    }

    public void SetThirdArea(quateza.Sdk.Biometric.Signature.Types.ClickableArea value)
    {
        _ThirdArea = value;
    }

    public quateza.Sdk.Biometric.Signature.Types.ClickableArea GetFourthArea()
    {
        return _FourthArea;
    }

    public void SetFourthArea(quateza.Sdk.Biometric.Signature.Types.ClickableArea value)
    {
        _FourthArea = value;
    }

    public quateza.Sdk.Biometric.Signature.Types.ClickableArea GetFifthArea()
    {
        return _FifthArea;
    }

    public void SetFifthArea(quateza.Sdk.Biometric.Signature.Types.ClickableArea value)
    {
        _FifthArea = value;
    }

    /// <summary>
    /// Builds a new array on each call by adding every non-null slot in slot order. Its length runs
    /// from 0 to 5, and an index does not name a slot: with only the second and fourth slots set,
    /// the result holds two entries, the second slot at index 0 and the fourth at index 1. An
    /// instance is added once for each slot it sits in.
    /// </summary>
    public quateza.Sdk.Biometric.Signature.Types.ClickableArea[] GetAllAreas()
    {
        System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.ClickableArea> areas = 
            new System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.ClickableArea>();

        if (this.GetFirstArea() != null)
            areas.Add(this.GetFirstArea());
        if (this.GetSecondArea() != null)
            areas.Add(this.GetSecondArea());
        if (this.GetThirdArea() != null)
            areas.Add(this.GetThirdArea());
        if (this.GetFourthArea() != null)
            areas.Add(this.GetFourthArea());
        if (this.GetFifthArea() != null)
            areas.Add(this.GetFifthArea());

        return areas.ToArray();
    }
}

/*
 * Extends ClickableArea with one boolean flag, read by GetActive and written by SetActive, and
 * adds no other behaviour.
 */
using quateza.Sdk.Biometric.Signature.Types;

internal sealed class ActiveClickableArea : ClickableArea
{
    private bool _wasInQuatezaSignatureArea;

    public ActiveClickableArea()
    {
    }

    public bool GetActive()
    {
        return _wasInQuatezaSignatureArea;
    }

    public void SetActive(bool value)
    {
        _wasInQuatezaSignatureArea = value;
    }
}

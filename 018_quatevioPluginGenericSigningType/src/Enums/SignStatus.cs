/*
 * Reports whether signing should be called again, has finished or was canceled; numbering starts
 * at one, so zero matches none.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.Enums
{
    public enum SignStatus
    {
        CallSignAgain = 1,
        Finished = 2,
        Canceled = 3
    }
}

/*
 * Lists three recipient data fields with fixed numbers starting at one, so a default zero names
 * none.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    public enum PredefinedSenderDataField
    {
        RecipientEmail = 1,
        RecipientFirstName = 2,
        RecipientLastName = 3
    }
}

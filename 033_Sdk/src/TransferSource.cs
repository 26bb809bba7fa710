/// <summary>
/// Data a StepOver pad copies into its transfer RAM. The source codes are not part of these sources;
/// the members are numbered in order.
/// </summary>
internal enum TransferSource : byte
{
    SignatureData = 1,
    PublicKey,
    NotaryInformation,
    SymmetricKey
}

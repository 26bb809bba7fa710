/*
 * Smart card certificate purposes, with DigitalSignature as 1 and Authenticate as 3.
 */
namespace quateza.DeviceService.DataTypes.Types.SmartCard
{
    public enum CardCertificateType_v1
    {
        DigitalSignature = 1,
        Authenticate = 3
    }
}

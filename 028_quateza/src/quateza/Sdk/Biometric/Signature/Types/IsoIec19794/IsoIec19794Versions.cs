/*
 * There are two format editions: 2007 has value 0 and 2014 has value 1.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    public enum IsoIec19794Versions
    {
        IsoIec19794V2007 = 0, //v1.0
        IsoIec19794V2014 = 1  //v1.1
    }
}

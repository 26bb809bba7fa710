using System.Collections.Generic;
using System.Xml;
using bsbm = quateza.client.BioServerBiometric;

static partial class BioUserService
{
    /// <summary>
    /// Verifies the signature against the user's dynamic profile; the request document is handed
    /// back beside the result.
    /// </summary>
    private static KeyValuePair<bsbm.VerifyResultInfo_v1, XmlDocument> RequestVerification(string userId, XmlDocument sig)
    {
        bsbm.VerifyResultInfo_v1 result = GetBiometricService().VerifyUserBySignatureDynamicToDynamic_v1(userId, sig == null ? string.Empty : sig.OuterXml);
        return new KeyValuePair<bsbm.VerifyResultInfo_v1, XmlDocument>(result, sig);
    }
}

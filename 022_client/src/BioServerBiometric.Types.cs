// Data types of the BioServer biometric web reference (WebServiceBiometricPart), written from what
// BiometricSoapClient and its callers use. Names follow the service's XML names.

using System.Xml.Serialization;

namespace quateza.client.BioServerBiometric
{
    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum BaseResultEnum
    {
        ok,
        error
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum ErrorStatus
    {
        EmptyArgumentError,
        AccessDenied,
        BioUserUnknown,
        BioUserInactive,
        ProfileUnknown,
        NoProfileToCompare,
        EncryptedSignatureDataDecryptionFailed
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum XmlDSigSignatureAlgorithm
    {
        // one value, so that the client's serializer can reflect the type; no caller passes one
        RsaSha256
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum VerifyResultEnum
    {
        VerifyMatch,
        // any other result reads as no match (SignHelper.ParseVerifyResult)
        VerifyNoMatch
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum EnrollResultEnum
    {
        EnrollCompleted
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class errorInfo
    {
        public ErrorStatus error;
        public string errorMsg;
    }

    [XmlInclude(typeof(VerifyResultInfo_v1))]
    [XmlInclude(typeof(EnrollResultInfo_v1))]
    [XmlInclude(typeof(IdentifyResultInfo_v1))]
    [XmlInclude(typeof(ValidateResultInfo_v1))]
    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ResultBase
    {
        public BaseResultEnum baseResult;
        public errorInfo errorInfo;
        public string requestID;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class VerifyOkInfo
    {
        public VerifyResultEnum verifyResult;
        public double score;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class VerifyResultInfo_v1 : ResultBase
    {
        public VerifyOkInfo okInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class VerifyResultSignedResponse_v1
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class InfoEnrollOk
    {
        public string profileId;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class EnrollOkInfo
    {
        public EnrollResultEnum enrollResult;
        public InfoEnrollOk infoEnrollOk;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class EnrollResultInfo_v1 : ResultBase
    {
        public EnrollOkInfo okInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class IdentifyResultInfo_v1 : ResultBase
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class IdentifyResultSignedResponse_v1
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ValidateResultInfo_v1 : ResultBase
    {
    }
}

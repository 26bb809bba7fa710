// Data types of the BioServer user and profile web reference (WebServiceUserAndProfile), written
// from what BioServerUserProfileClient and its callers use. Names follow the service's XML names.

using System.Xml.Serialization;

namespace quateza.client.BioServerUserProfile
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
        NoError
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum BioUserStatus
    {
        Active,
        Inactive
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum ProfileType
    {
        Dynamic
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum ValidationStatusEnum
    {
        Validated
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum EnrollmentStatusEnum
    {
        ProfileComplete,
        ProfileMinNrSignaturesForVerificationReached
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public enum SigImageFormat
    {
        // one value, so that the client's serializer can reflect the type; no caller passes one
        Bmp
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public struct ColorStruct
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class errorInfo
    {
        public ErrorStatus error;
        public string errorMsg;
    }

    [XmlInclude(typeof(UserInfoResult_v1))]
    [XmlInclude(typeof(UserInfosResult_v1))]
    [XmlInclude(typeof(UserCountResult_v1))]
    [XmlInclude(typeof(ProfileInfoResult_v1))]
    [XmlInclude(typeof(ProfileInfosResult_v1))]
    [XmlInclude(typeof(SignatureInfosResult_v1))]
    [XmlInclude(typeof(SignatureImageResult_v1))]
    [XmlInclude(typeof(DynamicSignatureInfoResult_v1))]
    [XmlInclude(typeof(ValidateResultInfo_v1))]
    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ResultBase
    {
        public BaseResultEnum baseResult;
        public errorInfo errorInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class UserInfo
    {
        public BioUserStatus userStatus;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class UserInfoOk
    {
        public UserInfo userInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class UserInfoResult_v1 : ResultBase
    {
        public UserInfoOk okInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class UserInfosResult_v1 : ResultBase
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class UserCountResult_v1 : ResultBase
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ProfileInfo
    {
        public string profileId;
        public string profileName;
        public string status;
        public ValidationStatusEnum validationStatus;
        public EnrollmentStatusEnum enrollStatus;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ProfileInfoOk
    {
        public ProfileInfo profileInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ProfileInfoResult_v1 : ResultBase
    {
        public ProfileInfoOk okInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ProfileInfosOk
    {
        public int nrProfileEntries;
        public ProfileInfo[] ProfileList;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ProfileInfosResult_v1 : ResultBase
    {
        public ProfileInfosOk okInfo;
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class SignatureInfosResult_v1 : ResultBase
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class SignatureImageResult_v1 : ResultBase
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class DynamicSignatureInfoResult_v1 : ResultBase
    {
    }

    [XmlType(Namespace = "http://wwww.quateza.com/biometricserver/")]
    public class ValidateResultInfo_v1 : ResultBase
    {
    }
}

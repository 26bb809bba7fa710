using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.XPath;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using Xunit;
using bsut = quateza.client.BioServerUserProfile;
using bsbm = quateza.client.BioServerBiometric;

// Jobs 022-32 (biometric enrolment) and 022-33 (biometric check after signing): the two SOAP clients
// BioUserService makes, pointed at the BioServer stand-in's URLs (what the settings BioUserHandlingUrl and
// BioBiometricPartUrl would hold).
public class BioServerTests : ClientTest
{
    static readonly BioServer.BioServer Server = new BioServer.BioServer(FreePort()).Start();
    readonly BioServerUserProfileClient Users = new BioServerUserProfileClient(Server.UserProfileUrl);
    readonly BiometricSoapClient Bio = new BiometricSoapClient(Server.BiometricUrl);

    // the SDK test device's signature, and a made-up one of three points
    static readonly string Sample = SdkResources.GetXml("_testSignature.xml").OuterXml;
    static readonly string Other = SignatureDataContainer.FromSignaturePackets(new[] { new SignaturePacket(), new SignaturePacket { X = 9, Y = 4, Time = 50 }, new SignaturePacket { X = 3, Time = 90 } }).ToXmlDocument().OuterXml;

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // As the enrolment dialog's Start and SignHelper enter them: BioUserService first asks the settings
    // whether the web service protocol is supported, whose XPath starts at the hidden root.
    [Fact]
    public void BioUserServiceStopsAtItsFirstSetting()
    {
        AppConfiguration.LoadGlobalConfig();
        Assert.Contains("GetUserProfileService", Assert.Throws<XPathException>(() => BioUserService.AddUser("ann", "Ann")).StackTrace);
        Assert.Contains("GetBiometricService", Assert.Throws<XPathException>(() => SignHelper.ParseVerifyResult("ann", new XmlDocument())).StackTrace);
    }

    // 022-32 the dialog's sequence, then its second start for the same user; 022-33 match and no match.
    [Fact]
    public void EnrolledUserIsVerified()
    {
        Assert.Equal(bsut.BaseResultEnum.ok, Users.User_Add_v1("ann", "Ann", bsut.BioUserStatus.Inactive).baseResult);
        Assert.Equal(bsut.BaseResultEnum.ok, Users.User_Resume_v1("ann").baseResult);
        string profileId = Users.Profile_Add_v1("ann", "profile", bsut.ProfileType.Dynamic).okInfo.profileInfo.profileId;
        bsbm.EnrollResultInfo_v1 enrol = Bio.EnrollDynamicProfile_v3(profileId, "", Enumerable.Repeat(Sample, 6).ToArray(), false);
        Assert.Equal((bsbm.EnrollResultEnum.EnrollCompleted, profileId), (enrol.okInfo.enrollResult, enrol.okInfo.infoEnrollOk.profileId));
        Assert.NotEmpty(enrol.requestID);
        Assert.Equal(bsut.BaseResultEnum.ok, Users.Profile_Resume_v1(profileId).baseResult);
        bsut.ProfileInfo profile = Users.User_GetInfosFromAllProfiles_v1("ann").okInfo.ProfileList.Single();
        Assert.Equal(("profile", "Active", bsut.EnrollmentStatusEnum.ProfileComplete), (profile.profileName, profile.status, profile.enrollStatus));

        bsut.ResultBase again = Users.User_Add_v1("ann", "Ann", bsut.BioUserStatus.Inactive);
        Assert.Equal((bsut.BaseResultEnum.error, 0), (again.baseResult, (int)again.errorInfo.error));
        Assert.Equal(bsut.BioUserStatus.Active, Users.User_GetInfo_v1("ann").okInfo.userInfo.userStatus);

        bsbm.VerifyResultInfo_v1 match = Bio.VerifyUserBySignatureDynamicToDynamic_v1("ann", Sample);
        Assert.Equal((bsbm.VerifyResultEnum.VerifyMatch, 1.0), (match.okInfo.verifyResult, match.okInfo.score));
        Assert.Equal(bsbm.VerifyResultEnum.VerifyNoMatch, Bio.VerifyUserBySignatureDynamicToDynamic_v1("ann", Other).okInfo.verifyResult);
    }

    // What the dialog catches: a fault for an unknown user, an error result for an unknown profile, no server.
    [Fact]
    public void UnknownUserIsAFaultAndNoServerAWebException()
    {
        Assert.Contains("Unknown user nobody", Assert.Throws<SoapException>(() => Users.User_Resume_v1("nobody")).Message);
        Assert.Equal(bsbm.ErrorStatus.ProfileUnknown, Bio.EnrollDynamicProfile_v3("none", "", new[] { Sample }, false).errorInfo.error);
        Assert.Throws<WebException>(() => new BioServerUserProfileClient("http://127.0.0.1:" + FreePort() + "/").User_GetInfo_v1("ann"));
    }
}

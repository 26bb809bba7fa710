using System.Net.NetworkInformation;
using System.Web.Services.Protocols;
using quateza.Sdk.Web.Utilities;
using quateza.Sdk.Web.Utilities.Soap;
using Xunit;

namespace quateza.Sdk.Web.Tests
{
    public class WebTests
    {
        [Fact]
        public void EnabledInterfacesAreUpAndNotLoopbackAndTheFirstGivesTheAddresses()
        {
            var interfaces = NetworkUtilities.GetEnabledNetworkInterfaces();
            Assert.All(interfaces, i => Assert.EndsWith(" (" + i.NetworkInterfaceType + ")", i.Name));
            Assert.DoesNotContain(interfaces, i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            var first = NetworkUtilities.GetFirstEnabledNetworkInterface();
            Assert.Equal(first == null ? "" : first.Ip, NetworkUtilities.GetIpAddress());
            Assert.Equal(first == null ? "" : first.Mac, NetworkUtilities.GetMacAddress());
        }

        [Theory]
        [InlineData("1.2.3.4:80", "1.2.3.4")]
        [InlineData("1.2.3.4", "1.2.3.4")]
        [InlineData(null, null)]
        public void AddressLosesItsPort(string address, string expected)
        {
            Assert.Equal(expected, NetworkUtilities.GetIpAddressWithoutPort(address));
        }

        [Fact]
        public void UserIpOutsideAWebRequestIsEmpty()
        {
            Assert.Equal("", NetworkUtilities.GetUserIp());
        }

        [Theory]
        [InlineData(" 10.0.0.1 ", true)]
        [InlineData("LocalHost", true)]
        [InlineData("web-01", true)]
        [InlineData("-web", false)]
        [InlineData("web 01", false)]
        [InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa!", false)]
        [InlineData("", false)]
        public void ForwardedForHostIsAnAddressLocalhostOrASimpleName(string host, bool valid)
        {
            Assert.Equal(valid, NetworkUtilities.IsValidHostNameFromXForwardedFor(host));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SoapFaultCarriesCodeAndErrorDetail(bool client)
        {
            SoapException fault = client ? SoapFault.Client("urn:a", "urn:ns", "bad input", "42", "Svc")
                                          : SoapFault.Server("urn:a", "urn:ns", "bad input", "42", "Svc");
            Assert.Equal(client ? SoapException.ClientFaultCode : SoapException.ServerFaultCode, fault.Code);
            Assert.Equal("bad input", fault.Message);
            Assert.Equal("urn:a", fault.Actor);
            Assert.Equal("detail", fault.Detail.Name);
            var detail = fault.Detail["ErrorDetail", "urn:ns"];
            Assert.Equal("42", detail["ErrorNumber", "urn:ns"].InnerText);
            Assert.Equal("bad input", detail["ErrorMessage", "urn:ns"].InnerText);
            Assert.Equal("Svc", detail["ErrorSource", "urn:ns"].InnerText);
        }
    }
}

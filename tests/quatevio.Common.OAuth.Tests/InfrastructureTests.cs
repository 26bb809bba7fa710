using System;
using OAuth2.Infrastructure;
using Xunit;

namespace quatevio.Common.OAuth.Tests
{
    public class InfrastructureTests
    {
        [Fact] // 008-08 (the helpers of the OAuth2 fork that are built; the client itself stays out)
        public void OAuthInfrastructureHelpers()
        {
            Assert.NotNull(new RequestFactory().CreateClient());
            Assert.Equal("https://idp/x", UriUtility.ToAbsolute("https://idp/x"));
            Assert.Throws<ApplicationException>(() => UriUtility.ToAbsolute("~/callback"));
            Assert.Equal(("a-1", "1,2", true), ("a-{0}".Fill(1), new[] { 1, 2 }.Join(","), " ".IsEmpty()));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".GetMd5Hash());
            Assert.Equal((true, false), (new { Id = "1", Port = 2 }.AllPropertiesAreEqualTo(new { Id = "1", Port = 2, More = 3 }), new { Id = "1" }.AllPropertiesAreEqualTo(new { Id = "2" })));
            Assert.Null(((Uri)null).SafeGet(u => u.Host));
        }
    }
}

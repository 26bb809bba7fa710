using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using quatevio.Common.Utils;
using Xunit;

namespace quatevio.Common.Tests
{
    public class UriExtensionsTests
    {
        [Fact] // 006-07 (the URI and enumerable helpers; the task helpers stay out with the callback sender)
        public void ReadsCredentialsAndAddsQueryParameters()
        {
            var uri = new Uri("http://dom%5Cuser:p%40ss@host/cb?a=1");
            uri.GetUsernameAndPassword(out string user, out string password);

            Assert.Equal(("dom\\user", "p@ss", "dom\\user"), (user, password, uri.GetUsername()));
            Assert.Equal("", new Uri("http://host/").GetPassword());
            Assert.Equal("http://host/cb?a=1&b=x+y", "http://host/cb?a=1".AddQueryParameters(new NameValueCollection { ["b"] = "x y" }));
            var seen = new List<int>();
            new[] { 1, 2 }.ForEach(seen.Add);
            Assert.Equal(new[] { 1, 2 }, seen);
        }
    }
}

/*
 * Loads raw bytes from an http, https or ldap URI into a list. For HTTP, the whole response body
 * becomes one entry. For LDAP, the text after the host is split on "?" into base DN, attribute,
 * scope and filter, and an anonymous search is sent. The first value of every returned attribute
 * whose name contains a fixed identifier becomes an entry. An unknown scheme, a non-OK status, a
 * failed search or an empty LDAP result ends in an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Net;
using System.DirectoryServices.Protocols;

// ReSharper disable once CheckNamespace
static class RemoteDataLoader
{
    public static IList<byte[]> LoadBytesFromUrlOrLdap(string p_URI, int p_Timeout, IWebProxy p_HttpProxy)
    {
        var outList = new List<byte[]>();
        string dn = string.Empty, url = null;

        // The scheme check ignores case, because the URI is lowered before each comparison.
        if (p_URI.ToLower().StartsWith("http://") || p_URI.ToLower().StartsWith("https://"))
        {
            var request = (HttpWebRequest)WebRequest.Create(p_URI);
            request.AllowAutoRedirect = true;
            request.Timeout = p_Timeout;
            if (p_HttpProxy != null)
                request.Proxy = p_HttpProxy;
            request.KeepAlive = false;

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                // GetResponse itself throws WebException for error statuses. This check turns
                // other non-200 replies, such as 204, into FileNotFoundException.
                if (response.StatusCode != HttpStatusCode.OK)
                    throw new FileNotFoundException(p_URI);

                using (var responseStream = response.GetResponseStream())
                {
                    // Copies the body in 4096-byte reads until Read returns 0.
                    var buffer = new byte[4096];
                    var memoryStream = new MemoryStream();
                    int readCount;

                    while ((readCount = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        memoryStream.Write(buffer, 0, readCount);

                    var outbyteArray = memoryStream.ToArray();
                    outList.Add(outbyteArray);
                    return outList;
                }
            }
        }
        else if (p_URI.ToLower().StartsWith("ldap://"))
        {
            LdapConnection ldapCon = null;
            try
            {
                url = p_URI.Substring(7);
                var split = url.IndexOf("/");
                var sp = url.IndexOf(":");
                if ((sp > 0) && (sp < split))
                {
                    dn = url.Substring(split + 1);
                    url = url.Substring(0, sp);
                    split = url.IndexOf("/");
                }

                if (split > 0)
                {
                    dn = url.Substring(split + 1);
                    url = url.Substring(0, split);
                }

                ldapCon = new LdapConnection(url);

                ldapCon.AuthType = AuthType.Anonymous;

                // When the URI omits them, the scope defaults to BASE and the filter to null.
                string strScopeLevel = "BASE";
                string strFilter = null;
                var criteriaarray = new string[1];

                split = dn.IndexOf("?");

                // With no "?" (or one at position 0), the whole remainder becomes the search base
                // in url.
                if (split <= 0)
                    url = dn;
                else
                {
                    url = dn.Substring(0, split);
                    dn = dn.Substring(split + 1);

                    split = dn.IndexOf("?");
                    if (split <= 0)
                        criteriaarray[0] = dn;
                    else
                    {
                        criteriaarray[0] = dn.Substring(0, split);
                        dn = dn.Substring(split + 1);

                        split = dn.IndexOf("?");
                        if (split <= 0)
                            strScopeLevel = dn;
                        else
                        {
                            strScopeLevel = dn.Substring(0, split);
                            dn = dn.Substring(split + 1);

                            split = dn.IndexOf("?");
                            if (split <= 0)
                                strFilter = dn;
                            else
                            {
                                strFilter = dn.Substring(0, split);
                                dn = dn.Substring(split + 1);
                            }
                        }
                    }
                }

                criteriaarray[0] = null;

                // The scope name is matched without case. Unrecognised values keep the Base scope.
                var ldapsearchScopeEnum = SearchScope.Base;
                if (strScopeLevel.ToLower().Equals("BASE".ToLower()))
                    ldapsearchScopeEnum = SearchScope.Base;
                else if (strScopeLevel.ToLower().Equals("ONE".ToLower()))
                    ldapsearchScopeEnum = SearchScope.OneLevel;
                else if (strScopeLevel.ToLower().Equals("SUB".ToLower()))
                    ldapsearchScopeEnum = SearchScope.Subtree;


                var request = new SearchRequest(url, strFilter, ldapsearchScopeEnum, criteriaarray);

                // Limits the server search to one minute.
                request.TimeLimit = new TimeSpan(0, 1, 0);

                var response = (SearchResponse)ldapCon.SendRequest(request);

                if (response.ResultCode != ResultCode.Success)
                    throw new FileNotFoundException(p_URI);

                foreach (SearchResultEntry entry in response.Entries)
                {
                    foreach (string attributeName in entry.Attributes.AttributeNames)
                    {
                        // The match is a case-insensitive substring test on the attribute name.
                        if (!string.IsNullOrEmpty(attributeName) && attributeName.ToLower().Contains("B526F178-BCC4-4a6d-8404-25A5A0CB67B6".ToLower()))
                        {
                            var att = entry.Attributes[attributeName];
                            if (att != null)
                            {
                                // Values are read as byte arrays, and only the first one is kept.
                                var vals = (byte[][])att.GetValues(typeof(byte[]));
                                outList.Add(vals[0]);
                            }
                        }
                    }
                }

                if (outList.Count > 0)
                    return outList;
                
                // Reached when no entry held a matching attribute. The finally block still
                // disposes the connection.
                throw new Exception("Unable to load LDAP file " + p_URI + ".");
            }
            finally
            {
                // Errors from Dispose are swallowed so they cannot replace the exception already
                // in flight. This includes the case where ldapCon is still null because parsing
                // threw before it was created.
                try
                {
                    ldapCon.Dispose();
                }
                catch (Exception)
                {
                    /* Do nothing */
                }
            }
        }

        // Reached only for unsupported schemes, since both branches above either return or throw.
        throw new NotSupportedException(p_URI);
    }
}

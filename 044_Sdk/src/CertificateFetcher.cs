/*
 * Downloads certificate bytes from a URL and picks the transport from the URL's lowercased prefix.
 * Either of two decoded prefixes leads to one HTTP request whose whole body becomes a single list
 * entry. Another decoded prefix leads to an anonymous LDAP search, where each matching binary
 * attribute adds an entry. Any other prefix throws NotSupportedException. A non-200 status or a
 * non-success LDAP result code throws FileNotFoundException with the URL, and an LDAP search that
 * finds nothing also throws, so a returned list is never empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Net;

internal static class CertificateFetcher
{
    public static IList<byte[]> FetchCertificates(string url, int timeout, IWebProxy proxy)
    {
        IList<byte[]> results = new List<byte[]>();

        // A null url throws NullReferenceException here, before any request is made.
        if (url.ToLower().StartsWith(ResourceStringDecoder.GetString(126538632)) || url.ToLower().StartsWith(ResourceStringDecoder.GetString(126538650)))
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.AllowAutoRedirect = true;
            // Timeout is in milliseconds. A null proxy leaves the request's default proxy in
            // place.
            request.Timeout = timeout;
            if (proxy != null)
            {
                request.Proxy = proxy;
            }
            // Turning KeepAlive off closes the connection after this one exchange.
            request.KeepAlive = false;

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // GetResponse throws WebException by itself for error statuses, so this check
                // catches other non-200 codes, such as 204.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new FileNotFoundException(url);
                }

                using (Stream responseStream = response.GetResponseStream())
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The body is copied in 4096-byte chunks until Read returns zero. A 10000-byte
                    // body takes reads of 4096, 4096 and 1808 bytes plus a final empty read, and
                    // comes back as one array.
                    byte[] buffer = new byte[4096];
                    while (true)
                    {
                        int read = responseStream.Read(buffer, 0, buffer.Length);
                        if (read <= 0)
                        {
                            break;
                        }
                        memoryStream.Write(buffer, 0, read);
                    }
                    results.Add(memoryStream.ToArray());
                }
            }
            return results;
        }

        if (url.ToLower().StartsWith(ResourceStringDecoder.GetString(126538861)))
        {
            LdapConnection connection = null;
            try
            {
                // Drops the first seven characters of the URL. What remains holds the host, an
                // optional part after a second separator, and the query.
                string host = url.Substring(7);
                string query = string.Empty;

                int index = host.IndexOf(ResourceStringDecoder.GetString(126538879));
                // The second separator only matters when it comes before the first one. The host
                // is then cut there, and because the first separator lay beyond the cut, the
                // repeated search gives -1 and the query stays empty. When the first separator is
                // absent, index is -1 and no cut happens.
                int credentialsIndex = host.IndexOf(ResourceStringDecoder.GetString(126538823));
                if (credentialsIndex > 0 && credentialsIndex < index)
                {
                    host = host.Substring(0, credentialsIndex);
                    index = host.IndexOf(ResourceStringDecoder.GetString(126538879));
                }

                // A separator at position 0 is treated as absent, so the host keeps the whole
                // remaining string.
                if (index > 0)
                {
                    query = host.Substring(index + 1);
                    host = host.Substring(0, index);
                }

                // The finally block disposes the connection, and its empty catch swallows any
                // failure raised there.
                connection = new LdapConnection(host);
                connection.AuthType = AuthType.Anonymous;

                // Scope defaults to the first of three decoded scope names, which maps to
                // SearchScope.Base below.
                string scope = ResourceStringDecoder.GetString(126538831);
                string filter = null;
                string[] attributes = new string[1];
                string distinguishedName;

                // The query is split on one separator into at most four fields, in order:
                // distinguished name, attribute, scope and filter. Each level takes the rest of
                // the string when no separator is found at position 1 or later. With separator S,
                // "aSbSc" gives distinguished name "a", attribute "b", scope "c" and a null
                // filter. Text after a fourth separator is discarded.
                index = query.IndexOf(ResourceStringDecoder.GetString(126538834));
                if (index <= 0)
                {
                    distinguishedName = query;
                }
                else
                {
                    distinguishedName = query.Substring(0, index);
                    query = query.Substring(index + 1);
                    index = query.IndexOf(ResourceStringDecoder.GetString(126538834));
                    if (index <= 0)
                    {
                        attributes[0] = query;
                    }
                    else
                    {
                        attributes[0] = query.Substring(0, index);
                        query = query.Substring(index + 1);
                        index = query.IndexOf(ResourceStringDecoder.GetString(126538834));
                        if (index <= 0)
                        {
                            scope = query;
                        }
                        else
                        {
                            scope = query.Substring(0, index);
                            query = query.Substring(index + 1);
                            index = query.IndexOf(ResourceStringDecoder.GetString(126538834));
                            if (index <= 0)
                            {
                                filter = query;
                            }
                            else
                            {
                                filter = query.Substring(0, index);
                                query = query.Substring(index + 1);
                            }
                        }
                    }
                }

                attributes[0] = null;

                // The scope comparison ignores case. A value that matches none of the three
                // decoded names leaves SearchScope.Base.
                SearchScope searchScope = SearchScope.Base;
                if (scope.ToLower().Equals(ResourceStringDecoder.GetString(126538831)))
                {
                    searchScope = SearchScope.Base;
                }
                else if (scope.ToLower().Equals(ResourceStringDecoder.GetString(126538842)))
                {
                    searchScope = SearchScope.OneLevel;
                }
                else if (scope.ToLower().Equals(ResourceStringDecoder.GetString(126538797)))
                {
                    searchScope = SearchScope.Subtree;
                }

                SearchRequest searchRequest = new SearchRequest(distinguishedName, filter, searchScope, attributes);
                // One-minute search time limit. The timeout parameter is used only on the HTTP
                // path, not here.
                searchRequest.TimeLimit = new TimeSpan(0, 1, 0);

                SearchResponse searchResponse = (SearchResponse)connection.SendRequest(searchRequest);
                if (searchResponse.ResultCode != ResultCode.Success)
                {
                    throw new FileNotFoundException(url);
                }

                // Each attribute whose lowercased name contains a decoded marker adds only its
                // first binary value; any further values of that attribute are ignored.
                foreach (SearchResultEntry entry in searchResponse.Entries)
                {
                    foreach (DictionaryEntry attributeEntry in entry.Attributes)
                    {
                        string attributeName = (string)attributeEntry.Key;
                        if (!string.IsNullOrEmpty(attributeName) && attributeName.ToLower().Contains(ResourceStringDecoder.GetString(126538815)))
                        {
                            DirectoryAttribute attribute = entry.Attributes[attributeName];
                            if (attribute != null)
                            {
                                byte[][] values = (byte[][])attribute.GetValues(typeof(byte[]));
                                results.Add(values[0]);
                            }
                        }
                    }
                }

                // Zero matches is treated as an error rather than an empty list.
                if (results.Count > 0)
                {
                    return results;
                }

                throw new Exception(ResourceStringDecoder.GetString(126538783) + url + ResourceStringDecoder.GetString(126539002));
            }
            finally
            {
                try
                {
                    connection.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        // Reached only when no prefix matched, because both handled branches either return or
        // throw.
        throw new NotSupportedException(url);
    }
}

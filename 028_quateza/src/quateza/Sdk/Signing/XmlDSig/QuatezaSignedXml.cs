/*
 * Verifies XML digital signatures by extending SignedXml with its own handling of namespaces,
 * reference URIs and elliptic-curve keys. VerifySignature first runs CheckSignedInfo. That method
 * takes the key from the KeyInfo certificates and canonicalizes a standalone copy of SignedInfo
 * after re-adding the namespace declarations it inherited in the source document. It then checks
 * the signature value with either an ECDSA signer or a SignatureDescription deformatter. Only if
 * that succeeds does CheckReferences resolve each reference, run its transform chain and compare
 * digests. The constructors or LoadXml set _context, _nsm and _ownerDocument, and GetPublicKey
 * leaves isEccSignature and eccCertificate for CheckSignedInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using quateza.Sdk.CryptoUtilities.AsymmetricSigners;

namespace quateza.Sdk.Signing.XmlDSig
{
	public class QuatezaSignedXml : SignedXml
	{
		/// <summary>
		/// Certificate whose key GetPublicKey found to be elliptic-curve; CheckSignedInfo builds
		/// the ECDSA signer from it.
		/// </summary>
		private X509Certificate2 eccCertificate;

		/// <summary>
		/// Key returned by GetPublicKey during CheckSignedInfo and handed back through
		/// VerifySignature; stays null on the ECDSA path.
		/// </summary>
		private AsymmetricAlgorithm signingKey;

		/// <summary>
		/// Set when a null resolver is assigned through Resolver; ResolveReference then refuses
		/// every reference that is neither empty nor a "#" fragment.
		/// </summary>
		private bool resolverDisabled;

		/// <summary>
		/// Set by GetPublicKey and never cleared, so once a certificate with the elliptic-curve key
		/// algorithm is seen, every later check on this instance takes the ECDSA path.
		/// </summary>
		protected bool isEccSignature;

		/// <summary>
		/// Element whose namespace context is collected for SignedInfo and the references: the
		/// document element, the given element, or the element passed to LoadXml.
		/// </summary>
		protected XmlElement _context;

		/// <summary>
		/// Prefix-to-URI map built from the xmlns:prefix attributes of namespaced elements under
		/// _context; AddNamespaceAttributes uses it for in-scope declarations on the SignedInfo
		/// copy.
		/// </summary>
		protected XmlNamespaceManager _nsm;

		/// <summary>
		/// Document that same-document references are resolved against, and whose root decides
		/// which namespace declarations are copied.
		/// </summary>
		protected XmlDocument _ownerDocument;

		/// <summary>
		/// Leaves _context, _nsm and _ownerDocument unset, so LoadXml must be called before
		/// verifying; LoadXml fills them because _ownerDocument is null.
		/// </summary>
		public QuatezaSignedXml()
		{
			_ownerDocument = null;
			_context = null;
			m_signature = new Signature();
			Signature.SignedInfo = new SignedInfo();
		}

		public QuatezaSignedXml(XmlDocument doc) : base(doc)
		{
			XmlElement documentElement = doc.DocumentElement;
			_context = documentElement;
			_nsm = new XmlNamespaceManager(doc.NameTable);
			// The XPath selects every element with a non-empty namespace URI anywhere in the
			// document, and their xmlns:prefix attributes become _nsm's mappings.
			AddNamespaceDeclarations(_context.SelectNodes("//*[namespace-uri()!='']"), ref _nsm);
			_ownerDocument = ((documentElement != null) ? documentElement.OwnerDocument : null);
			m_signature = new Signature();
			Signature.SignedInfo = new SignedInfo();
		}

		/// <summary>
		/// _ownerDocument comes from the element, so empty and "#id" references are resolved
		/// against the whole document that owns it.
		/// </summary>
		public QuatezaSignedXml(XmlElement element) : base(element)
		{
			_ownerDocument = ((element != null) ? element.OwnerDocument : null);
			_context = element;
			_nsm = new XmlNamespaceManager(element.OwnerDocument.NameTable);
			AddNamespaceDeclarations(_context.SelectNodes("//*[namespace-uri()!='']"), ref _nsm);
			m_signature = new Signature();
			Signature.SignedInfo = new SignedInfo();
		}

		/// <summary>
		/// Hides the base setter; only assignments made through this type record whether the
		/// resolver was cleared.
		/// </summary>
		public new XmlResolver Resolver
		{
			set
			{
				base.Resolver = value;
				resolverDisabled = value == null;
			}
		}

		/// <summary>
		/// Hides SignedXml.LoadXml. _context always moves to the loaded element, but the owner
		/// document and _nsm are taken from it only when no constructor set them, so a document
		/// passed earlier keeps its namespace map.
		/// </summary>
		public void LoadXml(XmlElement value)
		{
			base.LoadXml(value);
			_context = value;
			if (_ownerDocument == null)
			{
				_ownerDocument = value.OwnerDocument;
				_nsm = new XmlNamespaceManager(_ownerDocument.NameTable);
				AddNamespaceDeclarations(_context.SelectNodes("//*[namespace-uri()!='']"), ref _nsm);
			}
			// Reloads from the same element the Signature object that CheckSignedInfo and
			// CheckReferences read.
			m_signature.LoadXml(value);
		}

		/// <summary>
		/// Runs SignedInfo verification, then the reference digests; algo receives the key
		/// GetPublicKey produced, which is null when the certificate key is elliptic-curve.
		/// </summary>
		public bool VerifySignature(out AsymmetricAlgorithm algo)
		{
			algo = null;
			bool result = CheckSignatureAndReferences();
			algo = signingKey;
			return result;
		}

		/// <summary>
		/// Scans every KeyInfo clause, examining only the first certificate of each X509Data
		/// clause. If any such certificate has "1.2.840.10045.2.1" as key algorithm, null is
		/// returned and CheckSignedInfo uses the remembered certificate instead. Otherwise the base
		/// class extracts the key.
		/// </summary>
		protected override AsymmetricAlgorithm GetPublicKey()
		{
			IEnumerator enumerator = KeyInfo.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (current is KeyInfoX509Data)
				{
					ArrayList certificates = (current as KeyInfoX509Data).Certificates;
					if (certificates != null && certificates.Count > 0)
					{
						X509Certificate2 x509Certificate = certificates[0] as X509Certificate2;
						string keyAlgorithm = x509Certificate.GetKeyAlgorithm();
                        if (keyAlgorithm.Equals("1.2.840.10045.2.1"))
                        {
                            isEccSignature = true;
                            // If several X509Data clauses match, the last one seen is kept.
                            eccCertificate = x509Certificate;
                        }
                    }
				}
			}
			if (isEccSignature)
			{
				return null;
			}
			return base.GetPublicKey();
		}

		/// <summary>
		/// Copies namespace declarations onto element, normally the root of a standalone copy, so
		/// its canonical form carries the namespaces it had in the source. A node with prefix xmlns
		/// and local name ds becomes an attribute named "xmlns:ds"; otherwise its bare local name
		/// is used. Existing attributes are never overwritten, so when the list holds several nodes
		/// for one prefix, the first one wins.
		/// </summary>
		private void AddNamespaceAttributes(XmlElement element, IEnumerable<XmlNode> namespaceNodes, bool includeInScope)
		{
			XmlNode xmlNode = null;
			string arg = null;
			bool flag = true;
			XmlAttribute xmlAttribute = null;
			if (namespaceNodes != null)
			{
				foreach (XmlNode item in namespaceNodes)
				{
					xmlNode = item;
					if (xmlNode.Prefix.Length > 0)
					{
						arg = xmlNode.Prefix + ":" + xmlNode.LocalName;
					}
					else
					{
						arg = xmlNode.LocalName;
					}
					if (element.HasAttribute(arg))
					{
						continue;
					}
					// A default "xmlns" declaration is added only when element itself has a
					// prefix, so an unprefixed element keeps its own default namespace.
					if (!arg.Equals("xmlns") || element.Prefix.Length != 0)
					{
						// The declaration is copied only if the owner document's root declares it
						// or the root's markup contains the text name=" (for example xmlns:ds=").
						flag = (IsNamespaceDeclared(_ownerDocument.DocumentElement, xmlNode.LocalName, xmlNode.Value) || _ownerDocument.DocumentElement.OuterXml.Contains(arg + "=\""));
						if (!flag)
						{
							continue;
						}
						xmlAttribute = element.OwnerDocument.CreateAttribute(arg);
						xmlAttribute.Value = xmlNode.Value;
						element.SetAttributeNode(xmlAttribute);
					}
				}
			}
			// The in-scope pass adds prefixes from _nsm; only CheckSignedInfo passes true.
			if (!includeInScope)
			{
				return;
			}
			IDictionary<string, string> namespacesInScope = _nsm.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml);
			foreach (string item2 in namespacesInScope.Keys)
			{
				string text = "xmlns:" + item2;
				bool flag2 = IsNamespaceDeclared(_ownerDocument.DocumentElement, item2, namespacesInScope[item2]) || _ownerDocument.DocumentElement.OuterXml.Contains(text + "=\"");
				// Also skipped when _context's markup contains the xmlns:prefix text anywhere, not
				// just on element.
				if (!element.HasAttribute(text) && !_context.OuterXml.Contains(text) && flag2)
				{
					XmlAttribute xmlAttribute2 = element.OwnerDocument.CreateAttribute(text);
					xmlAttribute2.Value = namespacesInScope[item2];
					element.SetAttributeNode(xmlAttribute2);
				}
			}
		}

		/// <summary>
		/// Reference digests are checked only when the SignedInfo signature is valid; a failed
		/// signature gives false at once.
		/// </summary>
		private bool CheckSignatureAndReferences()
		{
			if (CheckSignedInfo())
			{
				return CheckReferences();
			}
			return false;
		}

		/// <summary>
		/// CheckReferences uses this result to drop namespace nodes declared inside the signature
		/// element.
		/// </summary>
		private bool HasEnvelopedSignatureTransform(TransformChain transformChain)
		{
			if (transformChain == null)
			{
				throw new ArgumentException("Argument 'transformChain' may not be null.");
			}
			Transform transform = null;
			foreach (Transform item in transformChain)
			{
				transform = item;
				if (transform is XmlDsigEnvelopedSignatureTransform)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Undoes XML entity escapes and a fixed set of percent escapes in a reference URI. Apart
		/// from %5c and %5C, only lowercase hex forms are decoded. &amp;amp; is handled after the
		/// other entities and %25 last, so "&amp;amp;lt;" becomes "&amp;lt;" and "%253c" becomes
		/// "%3c", not "&lt;". Example: "#%3cid%3e" becomes "#&lt;id&gt;". Null or empty input is
		/// returned unchanged.
		/// </summary>
		private string DecodeUri(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				value = value.Replace("&quot;", "\"");
				value = value.Replace("&apos;", "'");
				value = value.Replace("&lt;", "<");
				value = value.Replace("&gt;", ">");
				value = value.Replace("&amp;", "&");
				value = value.Replace("%3c", "<");
				value = value.Replace("%3e", ">");
				value = value.Replace("%22", "\"");
				value = value.Replace("%5c", "\\");
				value = value.Replace("%5C", "\\");
				value = value.Replace("%2f", "/");
				value = value.Replace("%3a", ":");
				value = value.Replace("%7c", "|");
				value = value.Replace("%20", " ");
				value = value.Replace("%5e", "^");
				value = value.Replace("%09", "\t");
				value = value.Replace("%0a", "\n");
				value = value.Replace("%0d", "\r");
				value = value.Replace("%0c", "\f");
				value = value.Replace("%08", "\b");
				value = value.Replace("%25", "%");
			}
			return value;
		}

		/// <summary>
		/// Reparses the element's markup into a new document with whitespace preserved, no
		/// resolver, DTDs prohibited and the owner document's base URI, giving canonicalization a
		/// standalone tree. Null input gives null.
		/// </summary>
		private XmlDocument LoadElementAsDocument(XmlElement element)
		{
			if (element == null)
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.PreserveWhitespace = true;
			string text = (_ownerDocument == null) ? null : _ownerDocument.BaseURI;
			using (TextReader input = new StringReader(element.OuterXml))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.XmlResolver = null;
				settings.ProhibitDtd = true;
				using (XmlReader xmlReader = XmlReader.Create(input, settings, text))
				{
					xmlDocument.Load(xmlReader);
				}
			}
			return xmlDocument;
		}

		/// <summary>
		/// Rewrites each xpointer(...) part through the format string scheme, with "start-point"
		/// and "string-range" removed from its inner text. The inner text runs to the first ")", so
		/// for "xpointer(id('a'))" it is "id('a'", and the leftover ")" closes the part rebuilt
		/// from a scheme ending "xpointer({0})". start moves past the inserted text, so the
		/// scheme's own "xpointer(" is not rewritten again.
		/// </summary>
		private string ReplaceXPointerScheme(string expression, string scheme)
		{
			int start = 0;
			int num;
			while ((num = expression.IndexOf("xpointer(", start, StringComparison.Ordinal)) > -1)
			{
				string text = expression;
				int num2 = text.IndexOf(")", num, StringComparison.Ordinal);
				string text2 = text.Substring(num + 9, num2 - num - 9);
				string value = text2.Replace("start-point", string.Empty).Replace("string-range", string.Empty);
				text = string.Format(scheme, value);
				expression = expression.Substring(0, num) + text + expression.Substring(num2 + 1);
				start = num + text.Length;
			}
			return expression;
		}

		/// <summary>
		/// Pulls xmlns(prefix=uri) parts out of uri, updated in place, and returns them as
		/// prefix-to-URI pairs. "#xmlns(a=urn:x)xpointer(id('b'))" yields a mapped to urn:x and
		/// leaves "#xpointer(id('b'))". A part that does not split into exactly two pieces at '='
		/// stops the scan, and any exception, such as a repeated prefix, returns the pairs gathered
		/// so far.
		/// </summary>
		private IDictionary<string, string> ExtractXmlnsSchemes(ref string uri)
		{
			IDictionary<string, string> dictionary = new Dictionary<string, string>();
			try
			{
				while (uri.Contains("xmlns("))
				{
					int num = uri.IndexOf("xmlns(");
					int num2 = uri.IndexOf(")");
					string text = uri.Substring(num + 6, num2 - (num + 6));
					string[] array = text.Split('=');
					if (array.Length != 2)
					{
						return dictionary;
					}
					dictionary.Add(array[0], array[1]);
					// Each removal also trims the URI and strips every double quote from it.
					uri = uri.Replace("xmlns(" + text + ")", string.Empty).Trim().Replace("\"", string.Empty);
				}
				return dictionary;
			}
			catch
			{
				return dictionary;
			}
		}

		/// <summary>
		/// Walks from element up through its ancestors, gathering the namespace declarations that
		/// apply to it, innermost first. An element or attribute whose prefix and URI are declared
		/// neither on it nor on an ancestor gets a synthesized xmlns or xmlns:prefix attribute.
		/// Existing xmlns:* and xml:* attributes are added as the nodes themselves. With
		/// onlyDocumentNamespaces, only prefixes declared somewhere in the owner document, the
		/// default namespace and xml nodes are kept. Null element gives null.
		/// </summary>
		private IList<XmlNode> CollectNamespaceNodes(XmlElement element, bool onlyDocumentNamespaces)
		{
			XmlElement xmlElement = null;
			if (element == null)
			{
				return null;
			}
			IList<XmlNode> list = new List<XmlNode>();
			XmlNode xmlNode = element;
			bool flag = true;
			while (xmlNode != null)
			{
				xmlElement = (xmlNode as XmlElement);
				// Non-element nodes, such as the XmlDocument above the root, are passed over, and
				// moving past it ends the walk.
				if (xmlElement == null)
				{
					xmlNode = xmlNode.ParentNode;
					continue;
				}
				if (!HasNamespaceAttribute(xmlElement, xmlElement.Prefix, xmlElement.NamespaceURI) && !IsNamespaceDeclaredByAncestor(xmlElement, xmlElement.Prefix, xmlElement.NamespaceURI))
				{
					string name = (xmlElement.Prefix.Length > 0) ? ("xmlns:" + xmlElement.Prefix) : "xmlns";
					XmlAttribute xmlAttribute = element.OwnerDocument.CreateAttribute(name);
					xmlAttribute.Value = xmlElement.NamespaceURI;
					list.Add(xmlAttribute);
				}
				if (xmlElement.HasAttributes)
				{
					foreach (XmlAttribute attribute in xmlElement.Attributes)
					{
						// Only the nearest default namespace attribute is copied this way, because
						// flag is cleared after the first one.
						if (flag && attribute.LocalName == "xmlns")
						{
							XmlAttribute xmlAttribute2 = element.OwnerDocument.CreateAttribute("xmlns");
							xmlAttribute2.Value = attribute.Value;
							list.Add(xmlAttribute2);
							flag = false;
						}
						else if (attribute.Prefix == "xmlns" || attribute.Prefix == "xml")
						{
							list.Add(attribute);
						}
						else if (attribute.NamespaceURI.Length > 0 && !HasNamespaceAttribute(xmlElement, attribute.Prefix, attribute.NamespaceURI) && !IsNamespaceDeclaredByAncestor(xmlElement, attribute.Prefix, attribute.NamespaceURI))
						{
							string name2 = (attribute.Prefix.Length > 0) ? ("xmlns:" + attribute.Prefix) : "xmlns";
							XmlAttribute xmlAttribute3 = element.OwnerDocument.CreateAttribute(name2);
							xmlAttribute3.Value = attribute.NamespaceURI;
							list.Add(xmlAttribute3);
						}
					}
				}
				xmlNode = xmlNode.ParentNode;
			}
			if (onlyDocumentNamespaces)
			{
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(_ownerDocument.NameTable);
				AddNamespaceDeclarations(_ownerDocument.SelectNodes("//*[namespace-uri()!='']"), ref xmlNamespaceManager);
				IDictionary<string, string> namespacesInScope = xmlNamespaceManager.GetNamespacesInScope(XmlNamespaceScope.All);
				List<XmlNode> list2 = new List<XmlNode>();
				foreach (XmlNode item in list)
				{
					if (namespacesInScope.ContainsKey(item.LocalName) || item.LocalName.Equals("xmlns") || item.Prefix.Equals("xml"))
					{
						list2.Add(item);
					}
				}
				return list2;
			}
			return list;
		}

		/// <summary>
		/// Turns a reference into input for its transform chain. An empty URI or "#default" yields
		/// a clone of the owner document. A "#" URI containing xpointer( goes to XPointerReader,
		/// and other "#id" URIs go through GetIdElement on a clone. Any other URI is fetched with
		/// WebRequest and returned through stream, leaving the node result null.
		/// </summary>
		private XmlNode ResolveReference(Reference reference, ref Stream stream)
		{
			string uri = reference.Uri;
			// Only the local uri loses its xmlns(...) parts; reference.Uri is unchanged and still
			// drives the branch tests.
			IDictionary<string, string> dictionary = ExtractXmlnsSchemes(ref uri);
			XmlNode xmlNode = null;
			if (reference.Uri.Equals(string.Empty))
			{
				xmlNode = new XmlDocument();
				(xmlNode as XmlDocument).PreserveWhitespace = true;
				xmlNode = _ownerDocument.Clone();
				(xmlNode as XmlDocument).XmlResolver = null;
			}
			else if (reference.Uri[0] == '#')
			{
				if (reference.Uri.Equals("#default"))
				{
					xmlNode = new XmlDocument();
					(xmlNode as XmlDocument).PreserveWhitespace = true;
					xmlNode = _ownerDocument.Clone();
					(xmlNode as XmlDocument).XmlResolver = null;
				}
				else if (reference.Uri.Contains("xpointer("))
				{
					using (Stream xmlFragment = new MemoryStream())
					{
						_ownerDocument.Save(xmlFragment);
						xmlFragment.Position = 0L;
						string xpointer = uri.Substring(1);
						Mvp.Xml.XPointer.XPointerReader xPointerReader = null;
						IList<string> list = new List<string>();
						list.Add("xmlns(wsssecxsd=http://www.w3.org/2001/XMLSchema)xmlns(wsssecxsi=http://www.w3.org/2001/XMLSchema-instance)xpointer({0})");
						list.Add("xmlns(wsssecxsd=http://www.w3.org/2001/XMLSchema)xmlns(wsssecxsi=http://www.w3.org/2001/XMLSchema-instance)xmlns(wsssecxmlns=http://www.w3.org/2000/xmlns/)xmlns(cerinv=http://www.partner.example/)xmlns(inv=http://www.partner.example/SMI/Retail/{0})xpointer({0})");
						list.Add("xmlns(wsssecxsd=http://www.w3.org/2001/XMLSchema)xmlns(wsssecxsi=http://www.w3.org/2001/XMLSchema-instance)xpointer({0})");
						int num = 0;
						Exception ex = null;
						// Up to three scheme templates are tried in order until XPointerReader
						// accepts one; each attempt gets the URI's xmlns pairs prepended unless
						// already present.
						while (xPointerReader == null && num < list.Count)
						{
							string arg = ReplaceXPointerScheme(xpointer, list[num]);
							if (dictionary != null && dictionary.Count > 0)
							{
								foreach (string key in dictionary.Keys)
								{
									string value = dictionary[key];
									string text = "xmlns(" + key + "=" + value + ")";
									if (!arg.Contains(text))
									{
										arg = text + arg;
									}
								}
							}
							try
							{
								xPointerReader = new Mvp.Xml.XPointer.XPointerReader(_ownerDocument, arg);
							}
							catch (Exception ex2)
							{
								// Only a no-subresources failure is kept and rethrown when no
								// template works; other construction errors are dropped and the
								// next template is tried.
								if (ex2.GetType() == typeof(Mvp.Xml.XPointer.NoSubresourcesIdentifiedException))
								{
									ex = ex2;
								}
							}
							num++;
						}
						if (xPointerReader == null && ex != null)
						{
							throw ex;
						}
						// Each node the reader yields becomes a fresh document, so the last one
						// read is the result.
						while (xPointerReader.Read())
						{
							xmlNode = new XmlDocument();
							(xmlNode as XmlDocument).PreserveWhitespace = true;
							(xmlNode as XmlDocument).LoadXml(xPointerReader.ReadOuterXml());
						}
					}
				}
				else
				{
					xmlNode = new XmlDocument();
					(xmlNode as XmlDocument).PreserveWhitespace = true;
					xmlNode = _ownerDocument.Clone();
					(xmlNode as XmlDocument).XmlResolver = null;
					xmlNode = GetIdElement(xmlNode as XmlDocument, reference.Uri.Substring(1));
				}
				// Results that are not documents are reparsed into standalone ones; a missing id
				// gives null.
				if (!(xmlNode is XmlDocument))
				{
					xmlNode = LoadElementAsDocument(xmlNode as XmlElement);
				}
			}
			else
			{
				// Assigning null through Resolver makes non-fragment references fail here instead
				// of being fetched.
				if (resolverDisabled)
				{
					throw new CryptographicException("External references are not resolved without a resolver.");
				}
				Uri uri2 = new Uri(reference.Uri, UriKind.RelativeOrAbsolute);
				if (!uri2.IsAbsoluteUri)
				{
					// A relative reference is combined with the owner document's base URI before
					// fetching.
					uri2 = new Uri(new Uri(_ownerDocument.BaseURI), uri2);
				}
				WebRequest webRequest = WebRequest.Create(uri2);
				WebResponse response = webRequest.GetResponse();
				stream = response.GetResponseStream();
			}
			return xmlNode;
		}

		/// <summary>
		/// True when element carries a matching xmlns or xmlns:prefix attribute, or is itself in
		/// that prefix and namespace.
		/// </summary>
		private bool IsNamespaceDeclared(XmlElement element, string prefix, string namespaceUri)
		{
			if (HasNamespaceAttribute(element, prefix, namespaceUri))
			{
				return true;
			}
			return element.Prefix == prefix && element.NamespaceURI == namespaceUri;
		}

		/// <summary>
		/// Checks parents only, climbing from just above element to the root; non-element parents
		/// are skipped.
		/// </summary>
		private bool IsNamespaceDeclaredByAncestor(XmlElement element, string prefix, string namespaceUri)
		{
			if (element == null)
			{
				throw new ArgumentNullException("node");
			}
			for (XmlNode xmlNode = element.ParentNode; xmlNode != null; xmlNode = xmlNode.ParentNode)
			{
				XmlElement xmlElement = xmlNode as XmlElement;
				if (xmlElement != null && IsNamespaceDeclared(xmlElement, prefix, namespaceUri))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The attribute must exist and its value must equal namespaceUri exactly; prefix "" maps
		/// to "xmlns", prefix "ds" to "xmlns:ds".
		/// </summary>
		private bool HasNamespaceAttribute(XmlElement element, string prefix, string namespaceUri)
		{
			if (element == null)
			{
				throw new ArgumentNullException("node");
			}
			string name = (prefix.Length > 0) ? ("xmlns:" + prefix) : "xmlns";
			if (element.HasAttribute(name))
			{
				return element.GetAttribute(name) == namespaceUri;
			}
			return false;
		}

		/// <summary>
		/// Adds every xmlns:prefix attribute of the given nodes and, recursively, of their
		/// descendants to namespaceManager as a prefix mapping. Default xmlns attributes are not
		/// added because their prefix is empty. Every mapping lands in the manager's current scope,
		/// wherever it sits in the tree. A null manager is replaced by a new one.
		/// </summary>
		private void AddNamespaceDeclarations(XmlNodeList nodes, ref XmlNamespaceManager namespaceManager)
		{
			XmlNode xmlNode = null;
			XmlElement xmlElement = null;
			foreach (XmlNode item in nodes)
			{
				xmlNode = item;
				if (xmlNode.HasChildNodes)
				{
					AddNamespaceDeclarations(xmlNode.ChildNodes, ref namespaceManager);
				}
				xmlElement = (xmlNode as XmlElement);
				if (xmlElement == null)
				{
					continue;
				}
				XmlNodeReader xmlNodeReader = new XmlNodeReader(xmlElement);
				XmlNameTable nameTable = xmlNodeReader.NameTable;
				if (namespaceManager == null)
				{
					namespaceManager = new XmlNamespaceManager(nameTable);
				}
				foreach (XmlAttribute attribute in xmlElement.Attributes)
				{
					if (!(attribute.Prefix != "xmlns"))
					{
						string localName = attribute.LocalName;
						string value = attribute.Value;
						namespaceManager.AddNamespace(localName, value);
					}
				}
			}
		}

		/// <summary>
		/// Checks each reference's digest against its DigestValue and returns false at the first
		/// mismatch; with no references it returns true. Each reference is resolved and given the
		/// namespace declarations around _context. It then runs through its transforms and is
		/// canonicalized if the output is not a stream or byte array. The result is hashed with the
		/// algorithm its DigestMethod names.
		/// </summary>
		private bool CheckReferences()
		{
			// Clearing the owner document's resolver keeps its clones from resolving external
			// entities.
			_ownerDocument.XmlResolver = null;
			ArrayList references = base.m_signature.SignedInfo.References;
			foreach (Reference reference in references)
			{
				HashAlgorithm hashAlgorithm = CryptoConfig.CreateFromName(reference.DigestMethod) as HashAlgorithm;
				string uri = reference.Uri;
				Stream stream = null;
				// The decoded URI is used only while resolving; the original is put back once the
				// digest matches.
				reference.Uri = DecodeUri(reference.Uri);
				XmlNode xmlNode = ResolveReference(reference, ref stream);
				IList<XmlNode> list = CollectNamespaceNodes(_context, false);
				// For enveloped signatures, namespace nodes whose value matches a URI declared
				// inside the signature element, or the XMLSchema-instance URI, are dropped. The
				// "xml" mapping is left out of that set, so xml nodes stay.
				if (HasEnvelopedSignatureTransform(reference.TransformChain))
				{
					XmlNamespaceManager nsm = new XmlNamespaceManager(_ownerDocument.NameTable);
					AddNamespaceDeclarations(GetXml().SelectNodes("//*[namespace-uri()!='']"), ref nsm);
					IDictionary<string, string> namespacesInScope = nsm.GetNamespacesInScope(XmlNamespaceScope.All);
					if (!namespacesInScope.Values.Contains("http://www.w3.org/2001/XMLSchema-instance"))
					{
						namespacesInScope.Add("xmlns:smi", "http://www.w3.org/2001/XMLSchema-instance");
					}
					if (namespacesInScope.ContainsKey("xml"))
					{
						namespacesInScope.Remove("xml");
					}
					foreach (string item in namespacesInScope.Values)
					{
						List<XmlNode> list2 = new List<XmlNode>();
						foreach (XmlNode item2 in list)
						{
							if (item2.InnerText.Equals(item))
							{
								list2.Add(item2);
							}
						}
						foreach (XmlNode item3 in list2)
						{
							list.Remove(item3);
						}
					}
				}
				// Namespace nodes go onto the resolved document's root without the in-scope pass.
				if (xmlNode is XmlDocument)
				{
					AddNamespaceAttributes((xmlNode as XmlDocument).DocumentElement, list, false);
				}
				else if (xmlNode is XmlElement || xmlNode != null)
				{
					AddNamespaceAttributes(xmlNode as XmlElement, list, false);
				}
				object obj;
				if (stream != null)
				{
					obj = stream;
				}
				else
				{
					obj = xmlNode;
				}
				// Each transform runs with a null resolver, its output feeding the next.
				for (int i = 0; i < reference.TransformChain.Count; i++)
				{
					Transform transform = reference.TransformChain[i];
					transform.Resolver = null;
					transform.LoadInput(obj);
					obj = transform.GetOutput();
				}
				// XML output such as a node list or document is turned into bytes with inclusive
				// C14N before hashing.
				if (!obj.GetType().IsSubclassOf(typeof(Stream)) && obj.GetType() != typeof(Stream) && obj.GetType() != typeof(MemoryStream) && obj.GetType() != typeof(byte[]))
				{
					XmlDsigC14NTransform xmlDsigC14NTransform = new XmlDsigC14NTransform();
					xmlDsigC14NTransform.Resolver = null;
					xmlDsigC14NTransform.LoadInput(obj);
					obj = xmlDsigC14NTransform.GetOutput(typeof(Stream));
				}
				string text;
				// Unless the output's type name is exactly "DigestAuthenticatedResourceStream",
				// the whole stream is read into memory first.
				if (obj.GetType().ToString() != ("DigestAuthenticatedResourceStream"))
				{
					(obj as Stream).Position = 0L;
					byte[] bytes = new byte[(int)(obj as Stream).Length];
					(obj as Stream).Read(bytes, 0, bytes.Length);
					(obj as Stream).Position = 0L;
					// The bytes pass through ISO_8859_1_MIME_helper and are uppercased; if a
					// ds:SignatureValue start tag appears, the digest is taken over this
					// uppercased text, not the raw stream.
					string text2 = ISO_8859_1_MIME_helper.FromByteArray(bytes);
					text2 = text2.ToUpper();
					int num = text2.IndexOf("<DS:SIGNATUREVALUE>");
					int num2 = text2.IndexOf("<\u05d0\u05d3SIGNATUREVALUE>");
					if (num > -1)
					{
						if (num2 > -1)
						{
							// The second opening tag string is parked as "</SIGNATUREVALUE>" while
							// the DS:SIGNATUREVALUE tags and the second tag's closing form are
							// removed, then restored; text between the tags stays.
							text2 = text2.Replace("<\u05d0\u05d3SIGNATUREVALUE>", "</SIGNATUREVALUE>");
						}
						text2 = text2.Replace("<DS:SIGNATUREVALUE>", string.Empty).Replace("</DS:SIGNATUREVALUE>", string.Empty).Replace("</\u05d0\u05d3SIGNATUREVALUE>", string.Empty);
						if (num2 > -1)
						{
							text2 = text2.Replace("</SIGNATUREVALUE>", "<\u05d0\u05d3SIGNATUREVALUE>");
						}
						byte[] rawData = ISO_8859_1_MIME_helper.ToByteArray(text2);
						text = System.Convert.ToBase64String(hashAlgorithm.ComputeHash(rawData));
					}
					else
					{
						// Without that tag, the stream is hashed directly.
						byte[] buffer = hashAlgorithm.ComputeHash(obj as Stream);
						text = System.Convert.ToBase64String(buffer);
						(obj as Stream).Close();
					}
				}
				else
				{
					byte[] array = hashAlgorithm.ComputeHash(obj as Stream);
					text = System.Convert.ToBase64String(array);
					(obj as Stream).Close();
				}
				// Digests are compared as Base64 strings.
				string text3 = System.Convert.ToBase64String(reference.DigestValue);
				if (!text3.Equals(text))
				{
					return false;
				}
				reference.Uri = uri;
			}
			return true;
		}

		/// <summary>
		/// Verifies the signature over SignedInfo. The key from GetPublicKey is stored in
		/// signingKey, and with neither a key nor an elliptic-curve certificate an
		/// ArgumentException is thrown. The canonicalization transform must accept XmlDocument
		/// input. SignedInfo is reparsed as a standalone document and given the namespace
		/// declarations around _context that the owner document declares. It is then canonicalized
		/// with SignedInfo's own canonicalization object.
		/// </summary>
		private bool CheckSignedInfo()
		{
			AsymmetricAlgorithm publicKey = GetPublicKey();
			if (publicKey == null && !isEccSignature)
			{
				throw new ArgumentException("You must specify a Key to check the signature.");
			}
			signingKey = publicKey;
			Transform transform = null;
			transform = (CryptoConfig.CreateFromName(SignedInfo.CanonicalizationMethod) as Transform);
			if (transform == null)
			{
				throw new CryptographicException("Unknown canonicalization method.");
			}
			Type[] inputTypes = transform.InputTypes;
			bool flag = false;
			Type[] array = inputTypes;
			foreach (Type type in array)
			{
				if (type == typeof(XmlDocument))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				throw new CryptographicException("Not supported input is provided by the canonicalization method.");
			}
			XmlElement xml = SignedInfo.GetXml();
			XmlDocument deltaDocument = LoadElementAsDocument(xml);
			// Unlike the reference path, this call also adds the in-scope prefixes from _nsm.
			IList<XmlNode> list = CollectNamespaceNodes(_context, true);
			AddNamespaceAttributes(deltaDocument.DocumentElement, list, true);
			Transform canonicalizationMethodObject = SignedInfo.CanonicalizationMethodObject;
			canonicalizationMethodObject.LoadInput(deltaDocument);
			canonicalizationMethodObject.Resolver = null;
			byte[] array2;
			using (Stream stream = canonicalizationMethodObject.GetOutput(typeof(Stream)) as Stream)
			{
				stream.Position = 0L;
				array2 = new byte[stream.Length];
				stream.Read(array2, 0, (int)stream.Length);
				stream.Close();
			}
			if (isEccSignature)
			{
				EcdsaSigner ecdsaSigner = new EcdsaSigner(eccCertificate);
				// SignatureValue is split into two equal halves for the two ECDSA values: a
				// 64-byte value gives bytes 0 to 31 and 32 to 63. Verification here always uses
				// ECDSA with SHA-1.
				int num = SignatureValue.Length / 2;
				byte[] array3 = new byte[num];
				byte[] array4 = new byte[num];
				for (int k = 0; k < num; k++)
				{
					array3[k] = SignatureValue[k];
				}
				int num2 = 0;
				for (int l = num; l < num * 2; l++)
				{
					array4[num2] = SignatureValue[l];
					num2++;
				}
				EcdsaSignatureValues signatureValue = new EcdsaSignatureValues(array3, array4);
				bool result = ecdsaSigner.VerifyData(array2, signatureValue, SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha1);
				return result;
			}
			// Non-ECDSA path: the signature method URI picks a SignatureDescription supplying the
			// digest and the deformatter.
			SignatureDescription signatureDescription = CryptoConfig.CreateFromName(SignatureMethod) as SignatureDescription;
			if (signatureDescription == null)
			{
				throw new CryptographicException("Signature description for " + SignatureMethod + " not found.");
			}
			HashAlgorithm hashAlgorithm = CryptoConfig.CreateFromName(signatureDescription.DigestAlgorithm) as HashAlgorithm;
			if (hashAlgorithm == null)
			{
				throw new CryptographicException("Could not create hash algorithm object for " + signatureDescription.DigestAlgorithm + ".");
			}
			Type type2 = publicKey.GetType();
			Type right = Type.GetType(signatureDescription.KeyAlgorithm);
			// The key's type must equal the description's key algorithm type or be related to it
			// by inheritance; otherwise the result is false rather than an exception.
			if (type2 != right && !right.IsSubclassOf(type2) && !type2.IsSubclassOf(right))
			{
				return false;
			}
			byte[] rgbHash = hashAlgorithm.ComputeHash(array2);
			AsymmetricSignatureDeformatter asymmetricSignatureDeformatter = signatureDescription.CreateDeformatter(publicKey);
			bool result2 = asymmetricSignatureDeformatter.VerifySignature(rgbHash, SignatureValue);
			return result2;
		}
	}
}

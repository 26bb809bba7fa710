/*
 * Builds CMS SignedData structures in which each signer can sign either real content or a digest
 * computed beforehand and wrapped in CmsProcessableHash. The AddSigner overloads and
 * AddSignerInfoGenerator queue SignerEntry objects. Generate then emits SignerInfos for the
 * precomputed _signers and then for each queued entry, and wraps them with the digest algorithms,
 * certificates, CRLs and optional encapsulated content. SignerEntry.ToSignerInfo gets the message
 * digest, signs the DER-encoded signed attributes (or the raw content when no attribute generator
 * is set), and then builds the unsigned attributes from the finished signature. Digests are cached
 * per digest OID in the shared m_digests map, which each Generate call clears first.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.IO;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Operators.Utilities;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Security.Certificates;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;

namespace Org.BouncyCastle.bouncyCastleWrapper
{
	public partial class CMSSignedHashGenerator : CmsSignedDataGenerator
	{
		/// <summary>
		/// When true, ToSignerInfo drops any signing-time attribute that the signed-attribute
		/// generator produces.
		/// </summary>
		private bool removeSigningTime;
	/// <summary>
	/// Signers queued by the AddSigner overloads and AddSignerInfoGenerator; Generate signs them in
	/// insertion order, after the precomputed _signers.
	/// </summary>
	private readonly IList<SignerEntry> signerEntries;
	public CMSSignedHashGenerator()
	{
		signerEntries = new List<SignerEntry>();
	}
	/// <summary>
	/// Read by Generate on each call, so changing it between calls affects only later signatures.
	/// </summary>
	public bool RemoveSigningTime
	{
		get { return removeSigningTime; }
		set { this.removeSigningTime = value; }
	}
	/// <summary>
	/// Derives the encryption OID from the key type and the digest's algorithm name through
	/// GetEncOid, then uses the overload that takes it explicitly.
	/// </summary>
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		X509Certificate       cert,
		string                digestOID)
	{
			AddSigner(privateKey, cert,
				CmsSignedHelper.GetEncOid(privateKey,
					CmsSignedHelper.GetDigestAlgName(
						new DerObjectIdentifier(digestOID))).Id,
				digestOID);
	}
	/// <summary>
	/// Uses a DefaultSignedAttributeTableGenerator with no extra attributes, no unsigned-attribute
	/// generator and no base table.
	/// </summary>
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		X509Certificate       cert,
		string                encryptionOID,
		string                digestOID)
	{
	    DoAddSigner(privateKey, GetSignerIdentifier(cert), encryptionOID, digestOID,
		new DefaultSignedAttributeTableGenerator(), null, null);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		byte[]                subjectKeyID,
		string                digestOID)
	{
			AddSigner(privateKey, subjectKeyID,
			CmsSignedHelper.GetEncOid(privateKey,
				CmsSignedHelper.GetDigestAlgName(
					new DerObjectIdentifier(digestOID))).Id, digestOID);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		byte[]                subjectKeyID,
		string                encryptionOID,
		string                digestOID)
	{
	    DoAddSigner(privateKey, GetSignerIdentifier(subjectKeyID), encryptionOID, digestOID,
	        new DefaultSignedAttributeTableGenerator(), null, null);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		X509Certificate		cert,
		string			digestOID,
		AttributeTable		signedAttr,
		AttributeTable		unsignedAttr)
	{
		AddSigner(privateKey, cert,
                CmsSignedHelper.GetEncOid(privateKey,
			    CmsSignedHelper.GetDigestAlgName(
						new DerObjectIdentifier(digestOID))).Id,
					digestOID, signedAttr, unsignedAttr);
	}
	/// <summary>
	/// Wraps the given tables in generators and keeps signedAttr as the entry's base signed table.
	/// </summary>
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		X509Certificate 	cert,
		string			encryptionOID,
		string			digestOID,
		AttributeTable		signedAttr,
		AttributeTable		unsignedAttr)
	{
	    DoAddSigner(privateKey, GetSignerIdentifier(cert), encryptionOID, digestOID,
	        new DefaultSignedAttributeTableGenerator(signedAttr),
	        new SimpleAttributeTableGenerator(unsignedAttr), signedAttr);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		byte[]			subjectKeyID,
		string			digestOID,
		AttributeTable		signedAttr,
		AttributeTable		unsignedAttr)
	{
			AddSigner(privateKey, subjectKeyID,
                CmsSignedHelper.GetEncOid(privateKey,
			    CmsSignedHelper.GetDigestAlgName(
						new DerObjectIdentifier(digestOID))).Id,
					digestOID, signedAttr, unsignedAttr);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		byte[]			subjectKeyID,
		string			encryptionOID,
		string			digestOID,
		AttributeTable		signedAttr,
		AttributeTable		unsignedAttr)
	{
	    DoAddSigner(privateKey, GetSignerIdentifier(subjectKeyID), encryptionOID, digestOID,
	        new DefaultSignedAttributeTableGenerator(signedAttr), new SimpleAttributeTableGenerator(
	            unsignedAttr), signedAttr);
	}
	/// <summary>
	/// The generator overloads pass a null base table, so only the supplied generators shape the
	/// attributes.
	/// </summary>
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		X509Certificate		cert,
		string			digestOID,
		CmsAttributeTableGenerator	signedAttrGen,
		CmsAttributeTableGenerator	unsignedAttrGen)
	{
			AddSigner(privateKey, cert,
                CmsSignedHelper.GetEncOid(privateKey,
			    CmsSignedHelper.GetDigestAlgName(
						new DerObjectIdentifier(digestOID))).Id,
					digestOID, signedAttrGen, unsignedAttrGen);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		X509Certificate       	cert,
		string			encryptionOID,
		string			digestOID,
		CmsAttributeTableGenerator	signedAttrGen,
		CmsAttributeTableGenerator	unsignedAttrGen)
	{
	    DoAddSigner(privateKey, GetSignerIdentifier(cert), encryptionOID, digestOID, signedAttrGen, unsignedAttrGen, null);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		byte[]			subjectKeyID,
		string			digestOID,
		CmsAttributeTableGenerator	signedAttrGen,
		CmsAttributeTableGenerator	unsignedAttrGen)
	{
			AddSigner(privateKey, subjectKeyID,
                CmsSignedHelper.GetEncOid(privateKey,
			    CmsSignedHelper.GetDigestAlgName(
						new DerObjectIdentifier(digestOID))).Id,
					digestOID, signedAttrGen, unsignedAttrGen);
	}
	public void AddSigner(
		AsymmetricKeyParameter privateKey,
		byte[]			subjectKeyID,
		string			encryptionOID,
		string			digestOID,
		CmsAttributeTableGenerator	signedAttrGen,
		CmsAttributeTableGenerator	unsignedAttrGen)
	{
	    DoAddSigner(privateKey, GetSignerIdentifier(subjectKeyID), encryptionOID, digestOID, signedAttrGen, unsignedAttrGen, null);
	}
	/// <summary>
	/// Add a signer - authenticated attributes are provided as a map, signerInfoGenerator.unsignedGen is
	/// used to generate the unsigned attributes
	/// </summary>
	public void AddSignerInfoGenerator(SignerInfoGenerator signerInfoGenerator)
	{
	    // Takes the signer's signature factory, identifier and attribute generators from the
	    // SignerInfoGenerator through GetInternal by field name. The digest and encryption OIDs
	    // are then derived from the factory's algorithm in the second SignerEntry constructor.
	    signerEntries.Add(new SignerEntry(this, GetInternal<ISignatureFactory>(signerInfoGenerator, "contentSigner"), GetInternal<SignerIdentifier>(signerInfoGenerator, "sigId"),
		GetInternal<CmsAttributeTableGenerator>(signerInfoGenerator, "signedGen"), GetInternal<CmsAttributeTableGenerator>(signerInfoGenerator, "unsignedGen"), null));
	}
	private void DoAddSigner(
		AsymmetricKeyParameter	privateKey,
		SignerIdentifier	signerIdentifier,
		string			encryptionOid,
		string			digestOid,
		CmsAttributeTableGenerator	signedAttrGen,
		CmsAttributeTableGenerator	unsignedAttrGen,
		AttributeTable signedAttrTable)
	{
	    // m_random comes from the base class and seeds the signature factory built for this entry.
	    signerEntries.Add(new SignerEntry(this, privateKey, m_random, signerIdentifier, digestOid, encryptionOid,
		signedAttrGen, unsignedAttrGen, signedAttrTable));
	}
	/// <summary>
	/// Generate an enveloped object that contains an CMS Signed Data object.
	/// </summary>
	public CmsSignedData Generate(
		CmsProcessable	content)
	{
	    // Defaults to a detached signature: the content is signed but not embedded.
	    return Generate(content, false);
	}
	/// <summary>
	/// Generate a signed object that for a CMS Signed Data
	/// object - if encapsulate is true a copy
	/// of the message will be included in the signature. The content type
	/// is set according to the OID represented by the string signedContentType.  
	/// </summary>
	public CmsSignedData Generate(
		string  signedContentType,
		CmsProcessable	content,
		bool encapsulate)
	{

	    SignerInformation signer;
	    Asn1EncodableVector digestAlgs = new Asn1EncodableVector();
	    Asn1EncodableVector signerInfos = new Asn1EncodableVector();
	    // Clearing the cache lets signers that share a digest OID reuse one digest within this
	    // call, while keeping digests from an earlier call's content out of it.
	    m_digests.Clear(); // clear the current preserved digest state

	    // add the precalculated SignerInfo objects.
	    foreach (SignerInformation signerInformation in _signers)
	    {
	       signer = signerInformation;
	        // Precomputed signers contribute their digest algorithm, normalised by FixDigestAlgID,
	        // and their existing SignerInfo unchanged.
	        digestAlgs.Add(CmsSignedHelper.FixDigestAlgID(signer.DigestAlgorithmID, DefaultDigestAlgorithmFinder.Instance));
		signerInfos.Add(signer.ToSignerInfo());
	    }

	    // A null content type comes from GenerateCounterSigners and leads ToSignerInfo to strip
	    // the content-type attribute.
	    DerObjectIdentifier contentTypeOid = signedContentType == null ? null : new DerObjectIdentifier(signedContentType);


	    // these are generated signatures
	    foreach (SignerEntry signerInf in signerEntries)
	    {
		// Low-level failures during signing are rethrown as CmsException with the original as the
		// inner exception.
		try
		{
		    digestAlgs.Add(signerInf.GetDigestAlgorithm());
		    signerInfos.Add(signerInf.ToSignerInfo(contentTypeOid, content, RemoveSigningTime));
		}
		catch (IOException e)
		{
			throw new CmsException("encoding error.", e);
		}
		catch (InvalidKeyException e)
		{
			throw new CmsException("key inappropriate for signature.", e);
		}
		catch (SignatureException e)
		{
			throw new CmsException("error creating signature.", e);
		}
		catch (CertificateEncodingException e)
		{
			throw new CmsException("error creating sid.", e);
		}
	    }

	    Asn1Set certificates = null;

	    // The certificates and CRL fields are left null when their lists are empty, so they are
	    // left out of the SignedData.
	    if (_certs.Count != 0)
	    {
		certificates = UseDerForCerts
			? CmsUtilities.CreateDerSetFromList(_certs)
			: CmsUtilities.CreateBerSetFromList(_certs);
	    }

	    Asn1Set certrevlist = null;

	    if (_crls.Count != 0)
	    {
		certrevlist = UseDerForCrls
			? CmsUtilities.CreateDerSetFromList(_crls)
            : CmsUtilities.CreateBerSetFromList(_crls);
	    }

	    Asn1OctetString octs = null;

	    // When encapsulating, the content bytes become a BER octet string. With null content this
	    // is an empty octet string, not a missing field.
	    if (encapsulate)
	    {
			using (MemoryStream bOut = new MemoryStream())
			{
				if (content != null)
				{
					try
					{
					    content.Write(bOut);
					}
					catch (IOException e)
					{
						throw new CmsException("encapsulation error.", e);
					}
				}
					octs = new BerOctetString(bOut.ToArray());
			}
	    }

	    // Without encapsulation octs stays null, giving a detached ContentInfo that carries only
	    // the content type.
	    ContentInfo encInfo = new ContentInfo(contentTypeOid, octs);

	    SignedData signedData = new SignedData(new DerSet(digestAlgs), encInfo, certificates, certrevlist, new DerSet(signerInfos));

	    ContentInfo contentInfo = new ContentInfo(CmsObjectIdentifiers.SignedData, signedData);

	    // The content object is passed along so the returned CmsSignedData can still reach it when
	    // it was not embedded.
	    return new CmsSignedData(content, contentInfo);
	}

	public CmsSignedData Generate(
		CmsProcessable	content,
		bool encapsulate)
	{
	    // Uses the Data content type.
	    return Generate(Data, content, encapsulate);
	}

		public SignerInformationStore GenerateCounterSigners(SignerInformation signer)
		{
			// Signs the existing signer's signature bytes, detached and with a null content type,
			// and returns only the resulting signer infos.
			return Generate(null, new CmsProcessableByteArray(signer.GetSignature()), false).GetSignerInfos();
		}

	    /// <summary>
	    /// One pending signer: its signature factory, identifier, digest and encryption OIDs, and
	    /// attribute generators, turned into a SignerInfo on demand.
	    /// </summary>
	    private sealed class SignerEntry
	    {
		private readonly CMSSignedHashGenerator outer;
		private readonly ISignatureFactory sigCalc;
	        private readonly SignerIdentifier signerID;
	        private readonly string digestOID;
	        private readonly string encOID;
	        private readonly CmsAttributeTableGenerator sAttr;
	        private readonly CmsAttributeTableGenerator unsAttr;
	        private readonly AttributeTable baseSignedTable;
	        internal SignerEntry(CMSSignedHashGenerator outer, AsymmetricKeyParameter key, SecureRandom rand, SignerIdentifier id,
			string digestOid, string encOid, CmsAttributeTableGenerator sAttr, CmsAttributeTableGenerator unsAttr,
			AttributeTable baseSignedAttrTable)
		{
		    // Forms a JCA-style name from the two OIDs, for example a SHA-256 digest OID with the
		    // RSA encryption OID gives SHA256withRSA.
		    string signatureAlgName = CmsSignedHelper.GetDigestAlgName(new DerObjectIdentifier(digestOid))
						+ "with" + CmsSignedHelper.GetEncryptionAlgName(new DerObjectIdentifier(encOid));


		    this.outer = outer;
		    sigCalc = new Asn1SignatureFactory(signatureAlgName, key, rand);
		    signerID = id;
		    digestOID = digestOid;
		    encOID = encOid;
		    this.sAttr = sAttr;
		    this.unsAttr = unsAttr;
		    baseSignedTable = baseSignedAttrTable;
		}

		internal SignerEntry(CMSSignedHashGenerator outer, ISignatureFactory contentSigner, SignerIdentifier id, 
			CmsAttributeTableGenerator sAttr, CmsAttributeTableGenerator unsAttr, AttributeTable baseSignedAttrTable)
		{
		    this.outer = outer;
		    sigCalc = contentSigner;
		    signerID = id;
		    // The digest OID is looked up from the factory's signature algorithm, while encOID
		    // below holds that signature algorithm OID itself.
		    digestOID = DefaultDigestAlgorithmFinder.Instance.Find((AlgorithmIdentifier)contentSigner.AlgorithmDetails).Algorithm.Id;
		    encOID = ((AlgorithmIdentifier)contentSigner.AlgorithmDetails).Algorithm.Id;
		    this.sAttr = sAttr;
		    this.unsAttr = unsAttr;
		    baseSignedTable = baseSignedAttrTable;
		}
		internal AlgorithmIdentifier GetDigestAlgorithm()
		{
		    // Parameters are always set to an explicit DER NULL.
		    return new AlgorithmIdentifier(new DerObjectIdentifier(digestOID), DerNull.Instance);
		}

		internal CmsAttributeTableGenerator GetSignedAttributeGenerator()
		{
		    return sAttr;
		}

		internal CmsAttributeTableGenerator GetUnsignedAttributeGenerator()
		{
		    return unsAttr;
		}

		internal SignerInfo ToSignerInfo(DerObjectIdentifier contentTypeOid, CmsProcessable content, bool removeSigningTime)
		{
		    AlgorithmIdentifier digAlgId = GetDigestAlgorithm();
		    string digestName = CmsSignedHelper.GetDigestAlgName(new DerObjectIdentifier(digestOID));
		    string signatureAlgName = digestName + "with" + CmsSignedHelper.GetEncryptionAlgName(new DerObjectIdentifier(encOID));
	        // A CmsProcessableHash supplies the digest directly: its bytes are used as the message
	        // digest and are not hashed again.
	        CmsProcessableHash content_hash = content as CmsProcessableHash;
	        byte[] hash;
		    if (content_hash != null)
		    {
		        hash = (byte[]) content_hash.GetContent();
		    }
		    else
		    {
		        // Otherwise a digest already computed for this OID during the current Generate
		        // call is reused. If there is none, the content is hashed (null content gives the
		        // digest of no bytes) and a copy is cached.
		        outer.m_digests.TryGetValue(new DerObjectIdentifier(digestOID), out hash);
		        if (hash == null)
		        {
		            IDigest d = CmsSignedHelper.GetDigestInstance(digestName);
		            if (content != null)
		            {
		                content.Write(new DigestSink(d));
		            }
		            hash = DigestUtilities.DoFinal(d);
		            outer.m_digests.Add(new DerObjectIdentifier(digestOID), (byte[])hash.Clone());
		        }
		    }
		    Asn1Set signed = null;
		    IStreamCalculator<IBlockResult> sig = sigCalc.CreateCalculator();

		    Stream sigStr = sig.Stream;
		    try
		    {
		        // With a signed-attribute generator, the signature covers the DER encoding of the
		        // attribute set, which carries the digest through the base parameters. Without
		        // one, the content itself is streamed into the signer.
		        if (sAttr != null)
		        {
			        IDictionary<CmsAttributeTableParameter, object> baseParameters = outer.GetBaseParameters(contentTypeOid, digAlgId, hash);
			        AttributeTable attr = sAttr.GetAttributes(baseParameters);

			        // Removal returns a new table, so attr is reassigned rather than changed in
			        // place.
			        if (removeSigningTime && attr != null && attr[CmsAttributes.SigningTime] != null)
			        {
				        attr = attr.Remove(CmsAttributes.SigningTime);
			        }

			        // Counter-signatures get no content-type attribute because they are generated
			        // with a null content type.
			        if (contentTypeOid == null && attr != null && attr[CmsAttributes.ContentType] != null)
			        {
				        attr = attr.Remove(CmsAttributes.ContentType);
			        }

			        signed = outer.GetAttributeSet(attr);

			        signed.EncodeTo(sigStr, Asn1Encodable.Der);
		        }
		        else
		        {
		            if (content != null)
		            {
		                content.Write(sigStr);
		            }
		        }
		    }
		    finally
		    {
		        // The stream must be disposed before GetResult so that the signature is final.
		        if (sigStr != null)
		        {
		            sigStr.Dispose();
		        }
		    }
		    byte[] resultSig = sig.GetResult().Collect();

		    Asn1Set unsigned = null;

		    if (unsAttr != null)
		    {
			    IDictionary<CmsAttributeTableParameter, object> baseParameters = outer.GetBaseParameters(contentTypeOid, digAlgId, hash);
			    // Unsigned attributes can depend on the finished signature, such as a timestamp
			    // over it; a copy is passed so the generator cannot alter resultSig.
			    baseParameters[CmsAttributeTableParameter.Signature] = resultSig.Clone();

			    AttributeTable attr = unsAttr.GetAttributes(baseParameters);

			    unsigned = outer.GetAttributeSet(attr);
		    }

		    // Default X.509 parameters for the signature algorithm name are attached to the
		    // signature algorithm identifier.
		    Asn1Encodable parameters = SignerUtilities.GetDefaultX509Parameters(signatureAlgName);

		    AlgorithmIdentifier sigAlgId = CmsSignedHelper.GetEncAlgorithmIdentifier(
                new DerObjectIdentifier(encOID), parameters);

            return new SignerInfo(signerID, digAlgId, signed, sigAlgId, new DerOctetString(resultSig), unsigned);
                }
	    }
		}

	/// <summary>
	/// Carries a precomputed digest through the CmsProcessable interface. ToSignerInfo recognises
	/// this type and uses the bytes as the digest instead of hashing them.
	/// </summary>
	public class CmsProcessableHash : CmsProcessable
	{
		byte[] buf;
		public CmsProcessableHash(byte[] hash)
		{
		    buf = hash;
		}

		/// <summary>
		/// Returns the stored array itself, which ToSignerInfo reads as the digest.
		/// </summary>
		public object GetContent()
		{
			return buf;
		}

		public Stream Read()
		{
			// The stream is read-only over the same array.
			return new MemoryStream(buf,false);
		}

		/// <summary>
		/// General interface for processable data.
		/// </summary>
		public void Write(Stream zOut)
		{
			zOut.Write(buf, 0, buf.Length);
		}
	}
}

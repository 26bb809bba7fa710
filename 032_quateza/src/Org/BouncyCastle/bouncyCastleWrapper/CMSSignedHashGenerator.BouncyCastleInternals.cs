using System;
using System.Collections.Generic;
using System.Reflection;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Operators.Utilities;
using Org.BouncyCastle.X509;

namespace Org.BouncyCastle.bouncyCastleWrapper
{
	/// <summary>
	/// The wrapper was built together with BouncyCastle and used some of its internal members. With
	/// the BouncyCastle.Cryptography package these members are reached here by reflection, so the
	/// wrapper works on the same code as before.
	/// </summary>
	public partial class CMSSignedHashGenerator
	{
		private const BindingFlags InternalMember = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

		private IDictionary<DerObjectIdentifier, byte[]> m_digests
		{
			get { return GetInternal<IDictionary<DerObjectIdentifier, byte[]>>(this, "m_digests"); }
		}

		private IList<SignerInformation> _signers
		{
			get { return GetInternal<IList<SignerInformation>>(this, "_signers"); }
		}

		private List<Asn1Encodable> _certs
		{
			get { return GetInternal<List<Asn1Encodable>>(this, "_certs"); }
		}

		private List<Asn1Encodable> _crls
		{
			get { return GetInternal<List<Asn1Encodable>>(this, "_crls"); }
		}

		private static SignerIdentifier GetSignerIdentifier(X509Certificate cert)
		{
			return (SignerIdentifier)InvokeInternal(typeof(CmsSignedGenerator), "GetSignerIdentifier", new[] { typeof(X509Certificate) }, cert);
		}

		private static SignerIdentifier GetSignerIdentifier(byte[] subjectKeyIdentifier)
		{
			return (SignerIdentifier)InvokeInternal(typeof(CmsSignedGenerator), "GetSignerIdentifier", new[] { typeof(byte[]) }, subjectKeyIdentifier);
		}

		/// <summary>
		/// Reads an internal field of a BouncyCastle object, looking at its type and base types.
		/// </summary>
		internal static T GetInternal<T>(object instance, string fieldName)
		{
			for (Type type = instance.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(fieldName, InternalMember);
				if (field != null)
				{
					return (T)field.GetValue(instance);
				}
			}
			throw new MissingFieldException(instance.GetType().FullName, fieldName);
		}

		/// <summary>
		/// Calls an internal static method of a BouncyCastle type.
		/// </summary>
		internal static object InvokeInternal(Type type, string methodName, Type[] parameterTypes, params object[] arguments)
		{
			MethodInfo method = type.GetMethod(methodName, InternalMember, null, parameterTypes, null);
			if (method == null)
			{
				throw new MissingMethodException(type.FullName, methodName);
			}
			try
			{
				return method.Invoke(null, arguments);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				throw e.InnerException;
			}
		}

		internal static Type GetInternalType(string typeName)
		{
			return typeof(CmsSignedGenerator).Assembly.GetType(typeName, true);
		}
	}

	/// <summary>
	/// The internal BouncyCastle CMS helper that the wrapper calls.
	/// </summary>
	internal static class CmsSignedHelper
	{
		private static readonly Type HelperType = CMSSignedHashGenerator.GetInternalType("Org.BouncyCastle.Cms.CmsSignedHelper");

		internal static DerObjectIdentifier GetEncOid(AsymmetricKeyParameter key, string digestAlgorithm)
		{
			return (DerObjectIdentifier)CMSSignedHashGenerator.InvokeInternal(HelperType, "GetEncOid", new[] { typeof(AsymmetricKeyParameter), typeof(string) }, key, digestAlgorithm);
		}

		internal static string GetDigestAlgName(DerObjectIdentifier digestOid)
		{
			return (string)CMSSignedHashGenerator.InvokeInternal(HelperType, "GetDigestAlgName", new[] { typeof(DerObjectIdentifier) }, digestOid);
		}

		internal static string GetEncryptionAlgName(DerObjectIdentifier encryptionOid)
		{
			return (string)CMSSignedHashGenerator.InvokeInternal(HelperType, "GetEncryptionAlgName", new[] { typeof(DerObjectIdentifier) }, encryptionOid);
		}

		internal static IDigest GetDigestInstance(string algorithm)
		{
			return (IDigest)CMSSignedHashGenerator.InvokeInternal(HelperType, "GetDigestInstance", new[] { typeof(string) }, algorithm);
		}

		internal static AlgorithmIdentifier GetEncAlgorithmIdentifier(DerObjectIdentifier encOid, Asn1Encodable sigX509Parameters)
		{
			return (AlgorithmIdentifier)CMSSignedHashGenerator.InvokeInternal(HelperType, "GetEncAlgorithmIdentifier", new[] { typeof(DerObjectIdentifier), typeof(Asn1Encodable) }, encOid, sigX509Parameters);
		}

		internal static AlgorithmIdentifier FixDigestAlgID(AlgorithmIdentifier algId, IDigestAlgorithmFinder digestAlgorithmFinder)
		{
			return (AlgorithmIdentifier)CMSSignedHashGenerator.InvokeInternal(HelperType, "FixDigestAlgID", new[] { typeof(AlgorithmIdentifier), typeof(IDigestAlgorithmFinder) }, algId, digestAlgorithmFinder);
		}
	}

	/// <summary>
	/// The internal BouncyCastle CMS utilities that the wrapper calls.
	/// </summary>
	internal static class CmsUtilities
	{
		private static readonly Type UtilitiesType = CMSSignedHashGenerator.GetInternalType("Org.BouncyCastle.Cms.CmsUtilities");

		internal static Asn1Set CreateDerSetFromList(IEnumerable<Asn1Encodable> elements)
		{
			return (Asn1Set)CMSSignedHashGenerator.InvokeInternal(UtilitiesType, "CreateDerSetFromList", new[] { typeof(IEnumerable<Asn1Encodable>) }, elements);
		}

		internal static Asn1Set CreateBerSetFromList(IEnumerable<Asn1Encodable> elements)
		{
			return (Asn1Set)CMSSignedHashGenerator.InvokeInternal(UtilitiesType, "CreateBerSetFromList", new[] { typeof(IEnumerable<Asn1Encodable>) }, elements);
		}
	}
}

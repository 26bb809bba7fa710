/*
 * Overrides the base credential check: each input string is ASCII-encoded, SHA-1 hashed and turned
 * into lowercase hex text by BitConverter. The method returns true only when both computed strings
 * equal their fixed constants.
 */
using System;
using System.Text;

internal sealed class Sha1HashComparer : LicenseGuard
{
	protected override bool ValidateCredentials(string fileHashSha1, string signatureHashSha1)
	{
		string sAHashSha1 = default;

		var sha1 = new System.Security.Cryptography.SHA1Managed();
		var fileHashSha1Computed = BitConverter.ToString(sha1.ComputeHash(Encoding.ASCII.GetBytes(fileHashSha1))).ToLower();
		sAHashSha1 = BitConverter.ToString(sha1.ComputeHash(Encoding.ASCII.GetBytes(signatureHashSha1))).ToLower();

		string fileHashComputedSha1 = fileHashSha1Computed;
		if (fileHashComputedSha1.Equals("ed00147341b274045e6a4023e401e1246cbb911e".ToLower()) &&
			sAHashSha1.Equals("4025ba77e0ea9d22b5ef6bdb0ac37fcc3d7a484c".ToLower()))
		{
			return true;
		}
		return false;
	}
}

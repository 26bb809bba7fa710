/*
 * Runs a key exchange with a signature pad over feature reports and then decrypts buffers from it.
 * Flush checks the device status and sends the shared RSA public key (exponent, modulus in 64-byte
 * chunks, completion reports). It then polls until the device is ready, reads four 64-byte blocks
 * of RSA-encrypted key material, unwraps them with the private key and builds an AES decryptor.
 * Transform needs that decryptor, so it works only after Flush has completed, which IsReady
 * reports.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;

internal sealed class SecureSignPadSession : IBufferProcessor
{
	private const int RepSz_HostToPeripheral = 67;
	private const byte RepId_PostEncryptionOperatingMode = 1;
	private const byte RepId_PostPublicKeyExponent = 2;
	private const byte RepId_CompletePublicKey = 3;
	private const byte RepId_PostEncryptionKeyOperation = 4;
	private const byte RepId_EndPublicKey = 5;
	private const byte EncryptionOperatingModeReport_Mod1EnterEncryptDisabledCommunicationMode = 0;
	private const byte PublicKeyReport_PositiveExponentMagnitudeCertificate = 0;
	private const byte PublicKeyReport_MagnitudeCertificate = 1;
	private const byte EncryptionKeyOperationReport_RetrieveSessionKeys = 2;

	private readonly StuDeviceConnection signatureData;
	private ICryptoTransform encryptor;
	/// <summary>
	/// One 2048-bit RSA key pair, made in the static constructor, is shared by every session; only
	/// the public half is exported here, and RSAalg keeps the private key for the Decrypt step.
	/// </summary>
	private static readonly RSAParameters publicKey;
	private static readonly RSACryptoServiceProvider RSAalg;
	private bool isConnected;

	static SecureSignPadSession()
	{
		RSAalg = new RSACryptoServiceProvider(2048);
		publicKey = RSAalg.ExportParameters(false);
	}

	public SecureSignPadSession(StuDeviceConnection signatureData)
	{
		this.signatureData = signatureData;
	}

	public bool IsReady()
	{
		return this.isConnected;
	}

	public void Flush()
	{
		int SIZE_PERIPHERAL_TO_HOST_REPORT_DATA = 4;
		var in3 = this.signatureData.ReadFeatureReport(Command.GetInformation, SIZE_PERIPHERAL_TO_HOST_REPORT_DATA);
		// Byte 1 of the Get Information reply is a return code; any nonzero value stops the
		// exchange before any report is sent.
		if (in3[1] != 0)
		{
			throw new WacomSTUxException(string.Format("STU reported error for Get Information. ReturnCode = {0}", in3[1]));
		}

		var outBytes = new byte[RepSz_HostToPeripheral];
		Array.Clear(outBytes, 0, outBytes.Length);
		outBytes[0] = RepId_PostEncryptionOperatingMode;
		// first enter 'Enc Disabled' mode (USB only)
		outBytes[1] = EncryptionOperatingModeReport_Mod1EnterEncryptDisabledCommunicationMode;
		outBytes[2] = 0x82; // Encrypt data length lower 8 bit value
		this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);
		Array.Clear(outBytes, 0, outBytes.Length);

		// ============================================================================================
		// Now supply the public key to be used .....
		// i) exponent
		outBytes[0] = RepId_PostPublicKeyExponent;
		outBytes[1] = PublicKeyReport_PositiveExponentMagnitudeCertificate;
		// Byte 2 carries the exponent length, and the exponent bytes follow from index 3.
		outBytes[2] = (byte)publicKey.Exponent.Length; // count Report-data-length
		System.Array.Copy(publicKey.Exponent, 0, outBytes, 3, publicKey.Exponent.Length);
		this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);
		Array.Clear(outBytes, 0, outBytes.Length);

		// ii) modulus .....
		for (int i = 0; i < publicKey.Modulus.Length; i += 64)
		{
			var buffer = new byte[64];
			System.Array.Copy(publicKey.Modulus, i, buffer, 0, System.Math.Min(64, publicKey.Modulus.Length - i));

			outBytes[0] = RepId_PostPublicKeyExponent;
			outBytes[1] = PublicKeyReport_MagnitudeCertificate;
			outBytes[2] = (byte)buffer.Length; // count Report-data-length
			System.Array.Copy(buffer, 0, outBytes, 3, buffer.Length);

			this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);
			Array.Clear(outBytes, 0, outBytes.Length);
		}

		// completion of public key communication .....
		outBytes[0] = RepId_CompletePublicKey;
		this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);
		// The status reply is requested with 4 + 64 = 68 bytes; bytes 7 and 8 are checked as
		// separate return codes.
		byte[] in4 = this.signatureData.ReadFeatureReport(Command.ReportEncryptionStatus, SIZE_PERIPHERAL_TO_HOST_REPORT_DATA + 64);
		if (in4[7] != 0)
		{
			throw new WacomSTUxException(string.Format("STU reported error for HostPC_ReportEncryptionStatus. ReturnCode = {0}", in4[7]));
		}
		if (in4[8] != 0)
		{
			throw new WacomSTUxException(string.Format("STU reported error for Public Key Exponent. ReturnCode = {0}", in4[8]));
		}

		outBytes[0] = RepId_EndPublicKey;
		this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);
		Array.Clear(outBytes, 0, outBytes.Length);

		// ============================================================================================

		// wait up to 5 seconds for the device to report success.....
		DateTime now = DateTime.Now;
		// Polls Get Information until byte 1 is zero and throws once more than 5 seconds have
		// passed since the start.
		do
		{
			if (DateTime.Now.Subtract(now).TotalSeconds > 5)
			{
				throw new WacomSTUxException("Timed out whilst trying to enable security");
			}
			in3 = this.signatureData.ReadFeatureReport(Command.GetInformation, SIZE_PERIPHERAL_TO_HOST_REPORT_DATA); 
		} while (in3[1] != EncryptionOperatingModeReport_Mod1EnterEncryptDisabledCommunicationMode);

		// wait up to 5 seconds for encryption status to become enabled.....
		now = DateTime.Now;
		// Sends the completion report again and rereads the status until byte 9 is zero, with its
		// own 5-second limit.
		do
		{
			if (DateTime.Now.Subtract(now).TotalSeconds > 5)
			{
				throw new WacomSTUxException("Timed out whilst trying to enable security");
			}
			outBytes[0] = RepId_CompletePublicKey;
			this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);
			in4 = this.signatureData.ReadFeatureReport(Command.ReportEncryptionStatus, SIZE_PERIPHERAL_TO_HOST_REPORT_DATA + 64);
		} while (in4[9] != 0);

		// Four 64-byte reads fill 256 bytes, the size of one RSA-2048 ciphertext; each block is
		// copied from offset 4 of its reply.
		byte[] twokeyBytes = new byte[256];
		// retrieve the two keys .....
		for (byte retIndex = 0; retIndex < 4; retIndex++)
		{
			outBytes[0] = RepId_PostEncryptionKeyOperation;
			outBytes[1] = EncryptionKeyOperationReport_RetrieveSessionKeys; // flags
			outBytes[2] = retIndex; // retrieval block
			this.signatureData.SendFeatureReport(Command.ReportEncryptionStatus, outBytes);

			in4 = this.signatureData.ReadFeatureReport(Command.ReportEncryptionStatus, SIZE_PERIPHERAL_TO_HOST_REPORT_DATA + 64);
			Array.Copy(in4, 4, twokeyBytes, retIndex * 64, 64);
		}

		// The true argument selects OAEP padding; the first plaintext byte is dropped and the rest
		// becomes the AES key.
		var outcryptBuf = RSAalg.Decrypt(twokeyBytes, true);
		var decryptionKey = new byte[outcryptBuf.Length - 1];
		Array.Copy(outcryptBuf, 1, decryptionKey, 0, decryptionKey.Length);

		// AES with no padding and a 16-byte IV of zeros; CreateDecryptor takes the key length from
		// decryptionKey.
		using (var aesAlg = new AesManaged() { KeySize = 128, Padding = PaddingMode.None })
			this.encryptor = aesAlg.CreateDecryptor(decryptionKey, new byte[16]);

		this.isConnected = true;
	}

	public byte[] Transform(byte[] data)
	{
		// With PaddingMode.None the data length must be a whole number of 16-byte AES blocks, and
		// encryptor stays null until Flush completes.
		return this.encryptor.TransformFinalBlock(data, 0, data.Length);
	}
}

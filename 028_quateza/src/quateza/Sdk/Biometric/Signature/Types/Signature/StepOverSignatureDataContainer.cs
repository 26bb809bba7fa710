/*
 * Holds one encrypted biometric signature record together with its rendering points,
 * signature-area geometry and notary text, and converts it to and from an XML element whose
 * children LoadFromXmlDocument reads back in the layout ToXmlDocument writes. Decryption runs as a
 * chain: DecryptRsa recovers a wrapped session key with a certificate's private key, and
 * DecryptAes unwraps it with key bytes taken from the binding. DecryptAesWithCompression then
 * decrypts the 17-byte records of the signature data, and DecodeDecryptedBioData turns those
 * records into pen packets. The decrypted bytes are stored on the instance before decoding, so
 * later calls to DecodeDecryptedBioData() and ToXmlDocument see them. When no thumbprint can be
 * read from NotaryInfo, each certificate the given stores return is tried in turn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Text;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Certificates;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
	public partial class StepOverSignatureDataContainer : ISignatureDataContainer
	{

		#region Defines

		/// <summary>
		/// Root element name; ToXmlDocument and LoadFromXmlDocument write and check the same name
		/// as a string literal, so a change here must be matched there.
		/// </summary>
		public const string XmlRootNode = "StepOverSignatureDataContainer";
		
		#endregion Defines
		/// <summary>
		/// Stays null until a decryption attempt, or a load with a non-blank DecryptedData node,
		/// sets it; DecodeDecryptedBioData() reads it, and ToXmlDocument writes DecryptedData only
		/// when it holds at least one byte.
		/// </summary>
		private byte[] decryptedSignatureData;
		public byte[] DecryptedSignatureData
		{
			get
			{
				return this.decryptedSignatureData;
			}
		}

		/// <summary>
		/// Sets the decrypted signature data. internally used only as this can be tested to see if the decryption was successful
		/// </summary>
		/// <param name="decryptedSignatureData">The decrypted signature data.</param>
		internal void SetDecryptedData(byte[] decryptedSignatureData)
		{
			this.decryptedSignatureData = decryptedSignatureData;
		}

		/// <summary>
		/// Ciphertext laid out as 17-byte records, each one plain counter byte followed by one
		/// 16-byte block, which DecryptAesWithCompression walks record by record.
		/// </summary>
		private byte[] encryptedSignatureData;
		public byte[] EncryptedSignatureData
		{
			get
			{
				return this.encryptedSignatureData;
			}
		}

		/// <summary>
		/// Sets the encrypted signature data. 
		/// </summary>
		/// <param name="encryptedSignatureData">The encrypted signature data.</param>
		internal void SetEncryptedData(byte[] encryptedSignatureData)
		{
			this.encryptedSignatureData = encryptedSignatureData;
		}

		/// <summary>
		/// Within this class this key is only serialized and loaded; decryption works from the
		/// certificate's private key instead.
		/// </summary>
		private byte[] encryptionPublicKey;
		public byte[] EncryptionPublicKey
		{
			get
			{
				return this.encryptionPublicKey;
			}
		}

		internal void SetPublicKey(byte[] encryptionPublicKey)
		{
			this.encryptionPublicKey = encryptionPublicKey;
		}

		public byte[] EncryptedAESKey
		{
			get
			{
				return this.encryptedAESKey;
			}
		}

		/// <summary>
		/// RSA-encrypted session key: DecryptRsa recovers it, then DecryptAes unwraps it with the
		/// binding bytes to get the key for the signature data.
		/// </summary>
		private byte[] encryptedAESKey;

		internal void SetEncryptedAesKey(byte[] encryptedAESKey)
		{
			this.encryptedAESKey = encryptedAESKey;
		}


		// rendering
		private Size renderingDimensions;
		/// <summary>
		/// Each point is serialized as two 16-bit values, so only coordinates from 0 to 65535
		/// survive a round trip through XML unchanged.
		/// </summary>
		private Point[] renderingPixels;
		// context
		private Point signatureAreaOriginInPoints;
		/// <summary>
		/// GetSignatureRealSize divides this by RenderingSize to get its scale ratios and reports
		/// it unchanged as the device size.
		/// </summary>
		private Size signatureAreaSizeInPoints;
		// notary info
		private string notaryInfo;
		/// <summary>
		/// Written into the ToXmlDocument output as a nested element, so it must be set before
		/// serializing; loading fills it from a nested encrypted or plain container.
		/// </summary>
		private EncryptedSignatureDataContainer encryptedSignatureDataContainer;
		/// <summary>
		/// Not part of the XML form, so it is lost by the copy constructor and by any XML round
		/// trip.
		/// </summary>
		private List<RawSignaturePacket> decodedPackets;

		// constructors
		public StepOverSignatureDataContainer(StepOverSignatureDataContainer signatureDataContainer) : this()
		{
			// Copies by serializing the source and loading the result, so every field
			// ToXmlDocument writes is duplicated while the raw packet list is not; a null source
			// leaves the instance as the parameterless constructor made it.
			if(signatureDataContainer != null)
				this.LoadFromXmlDocument(signatureDataContainer.ToXmlDocument());
		}

		#region Public Get Methods
		public Size RenderingSize
		{
			get
			{
				return renderingDimensions;
			}
		}
		internal void SetRenderingSize(Size renderingDimensions)
		{
			this.renderingDimensions = renderingDimensions;
		}
		public Point[] RenderingPixels
		{
			get
			{
				return renderingPixels;
			}
		}
		internal void SetRenderingPixels(Point[] renderingPixels)
		{
			this.renderingPixels = renderingPixels;
		}
		public Point SignatureAreaLocationInPointsFromLowerLeft
		{
			get
			{
				return signatureAreaOriginInPoints;
			}
		}
		internal void SetSignatureAreaLocation(Point signatureAreaOriginInPoints)
		{
			this.signatureAreaOriginInPoints = signatureAreaOriginInPoints;
		}
		public Size SignatureAreaSizeInPoints
		{
			get
			{
				return signatureAreaSizeInPoints;
			}
		}
		internal void SetSignatureAreaSize(Size signatureAreaSizeInPoints)
		{
			this.signatureAreaSizeInPoints = signatureAreaSizeInPoints;
		}
		public string NotaryInfo
		{
			get
			{
				return notaryInfo;
			}
		}
		internal void SetNotaryInfo(string notaryInfo)
		{
			this.notaryInfo = notaryInfo;
		}
		public EncryptedSignatureDataContainer EncryptedSignatureDataContainer
		{
			get
			{
				return encryptedSignatureDataContainer;
			}
		}
		internal void SetEncryptedContainer(EncryptedSignatureDataContainer encryptedSignatureDataContainer)
		{
			this.encryptedSignatureDataContainer = encryptedSignatureDataContainer;
		}
		internal List<RawSignaturePacket> GetRawPackets()
		{
			return this.decodedPackets;
		}
		internal void SetRawPackets(List<RawSignaturePacket> decodedPackets)
		{
			this.decodedPackets = decodedPackets;
		}
		#endregion

		/// <summary>
		/// Builds the XML text into a memory stream and parses it back into an XmlDocument. The
		/// three key and data byte arrays, the nested container and the rendering pixels must be
		/// non-null, because Base64 conversion, the nested serialization and the pixel loop use
		/// them directly.
		/// </summary>
		public XmlDocument ToXmlDocument()
		{
			using (MemoryStream memStream = new MemoryStream())
			using (XmlTextWriter streamWriter = new XmlTextWriter(memStream, Encoding.UTF8))
			{

                streamWriter.WriteStartElement("StepOverSignatureDataContainer");

				streamWriter.WriteAttributeString("version", "1.00");

				// encrypted biometric data block
				streamWriter.WriteStartElement("EncryptedData");
				streamWriter.WriteAttributeString("encoding", "Base64");
				streamWriter.WriteAttributeString("encryptionAlgorithm", "Rijndael-256");
				streamWriter.WriteString(System.Convert.ToBase64String(this.EncryptedSignatureData));
				streamWriter.WriteEndElement();

				// decrypted biometric data block
				if (this.DecryptedSignatureData != null && this.DecryptedSignatureData.Length > 0)
				{
					// Optional element: LoadFromXmlDocument treats it as absent when missing or
					// blank, so an instance without decrypted data round-trips with
					// DecryptedSignatureData still null.
					streamWriter.WriteStartElement("DecryptedData");
					streamWriter.WriteAttributeString("encoding", "Base64");
					streamWriter.WriteString(System.Convert.ToBase64String(this.DecryptedSignatureData));
					streamWriter.WriteEndElement();
				}

				// encryptionpublickey
				streamWriter.WriteStartElement("EncryptionPublicKey");
				streamWriter.WriteAttributeString("encoding", "Base64");
				streamWriter.WriteString(System.Convert.ToBase64String(this.EncryptionPublicKey));

				streamWriter.WriteEndElement();

				// encryptionaeskey
				streamWriter.WriteStartElement("EncryptedAESKey");
				streamWriter.WriteAttributeString("encoding", "Base64");
				streamWriter.WriteString(System.Convert.ToBase64String(this.EncryptedAESKey));
				streamWriter.WriteEndElement();

				// notary info
				streamWriter.WriteStartElement("NotaryInfo");
				streamWriter.WriteString(this.NotaryInfo);
				streamWriter.WriteEndElement();
				

				// rendering
				streamWriter.WriteStartElement("RenderingDimensions");
				// Written as "width,height", for example "640,480", which LoadFromXmlDocument
				// splits on the comma and parses back with Int32.Parse.
				streamWriter.WriteString(this.RenderingSize.Width.ToString() + "," + this.RenderingSize.Height.ToString());
                streamWriter.WriteEndElement();

				streamWriter.WriteStartElement("RenderingPixels");
				streamWriter.WriteAttributeString("encoding", "Base64");
				streamWriter.WriteAttributeString("datatype", "2 x byte x,y relative to lower left corner");
				using (var renderingBytes = new MemoryStream())
				{
					// Packs each point into 4 bytes, X then Y, each as a 16-bit value in
					// BitConverter byte order; LoadFromXmlDocument reads them back with
					// BitConverter.ToUInt16 at offsets i*4 and i*4+2. On a little-endian machine
					// the point (10, 20) becomes the bytes 0A 00 14 00.
					for (int i = 0; i < this.RenderingPixels.Length; i++)
					{
						unchecked
						{
							var renderingPixel = this.RenderingPixels[i];
							// The unchecked cast keeps only the low 16 bits, so an X of -1 is
							// stored and read back as 65535, and 70000 comes back as 4464.
							renderingBytes.Write(BitConverter.GetBytes((ushort)renderingPixel.X), 0, 2);
							renderingBytes.Write(BitConverter.GetBytes((ushort)renderingPixel.Y), 0, 2);
						}
					}
					streamWriter.WriteString(System.Convert.ToBase64String(renderingBytes.ToArray()));
				}
				streamWriter.WriteEndElement();

				// a0 origin point
				streamWriter.WriteStartElement("A0OriginpointLocationInLowerLeftToto0OriginPointOfHardwareSigField");
				// Stored as "x,y" and read back by splitting on the comma, like the A0Dimensions
				// value below.
				streamWriter.WriteString(SignatureAreaLocationInPointsFromLowerLeft.X + "," + SignatureAreaLocationInPointsFromLowerLeft.Y);
				streamWriter.WriteEndElement();

				// a0 dimensions
				streamWriter.WriteStartElement("A0Dimensions");
				streamWriter.WriteString(SignatureAreaSizeInPoints.Width + "," + SignatureAreaSizeInPoints.Height);
				streamWriter.WriteEndElement();


				// encrypted signature data
				streamWriter.WriteRaw(this.EncryptedSignatureDataContainer.ToXmlDocument().DocumentElement.OuterXml);

				// Closes the root element after the raw nested container, so that container ends
				// up as the root's last child.
				streamWriter.WriteEndElement();

				// The writer buffers its output; without this flush the memory stream could lack
				// the end of the document when it is parsed.
				streamWriter.Flush();

				// Rewinds so the parser reads the stream from its first byte instead of from where
				// the writer stopped.
				memStream.Position = 0;
				var doc = SafeXmlDocument.FromStream(memStream, false);
				return doc;
			}

		}


		/// <summary>
		/// Returns the rectangle of the used rendering area. This method must iterate through the rendering pixels.
		/// </summary>
		/// <returns></returns>
		public Rectangle GetUsedRenderingArea()
		{
			// The minimums start at the last valid coordinate and the maximums at zero, so every
			// pixel inside RenderingSize pulls them in; with no pixels the loop does nothing and
			// the result is built from these starting values.
			int minX = RenderingSize.Width - 1;
			int minY = RenderingSize.Height - 1;
			int maxX = 0;
			int maxY = 0;
			foreach (var pixel in this.RenderingPixels)
			{
				minX = Math.Min(minX, pixel.X);
				maxX = Math.Max(maxX, pixel.X);

				minY = Math.Min(minY, pixel.Y);
				maxY = Math.Max(maxY, pixel.Y);
			}
			// Width and height count both end pixels and are capped at the rendering size.
			// Example: in a 200x100 area with pixels (10,5) and (50,40), the result is the
			// rectangle at (10,5) with size 41x36.
			return new Rectangle(minX, minY, Math.Min(maxX - minX + 1, RenderingSize.Width), Math.Min(maxY - minY + 1, RenderingSize.Height));
		}

		/// <summary>
		/// Return the data for geometry conversios, the real physical signaturesize within the signature field. 
		/// 
		/// Attention: there is a max of SignatureAreaSizeInPoints.Width and Height if we should ever get more casues overlapping signatures.
		/// </summary>
		/// <returns></returns>
		public SignatureRealSize GetSignatureRealSize()
		{
			// Scales the used rendering area from pixels to points. Each ratio is points over
			// pixels for one axis, capped at 1 so the result is never enlarged.
			Rectangle usedRenderingArea = GetUsedRenderingArea();
			double num = 1.0;
			Size signatureAreaSizeInPoints = this.SignatureAreaSizeInPoints;
			// Example: a 400x200 pixel rendering in a 200x100 point area gives a ratio of 0.5 on
			// each axis; a 100x50 point area over a 50x25 rendering would give 2, which the cap
			// turns into 1.
			float widthScaleRatio = (float)Math.Min(num, (double)signatureAreaSizeInPoints.Width / (double)this.RenderingSize.Width);
			double num2 = 1.0;
			signatureAreaSizeInPoints = this.SignatureAreaSizeInPoints;
			double height = (double)signatureAreaSizeInPoints.Height;
			signatureAreaSizeInPoints = this.RenderingSize;
			float heightScaleRatio = (float)Math.Min(num2, height / (double)signatureAreaSizeInPoints.Height);

			// The Y position is measured from the far edge of the used rectangle. With rendering
			// height 200, rectangle (10,5,41,36) and ratios of 0.5, Y is (200-36-5)*0.5 = 79.5, X
			// is 10*0.5 = 5, and the size is 20.5 by 18.
			return new SignatureRealSize {
				MetricUnit = MetricUnits.Points,
				PhysicalPosition = new PointF(usedRenderingArea.X * widthScaleRatio, (RenderingSize.Height - usedRenderingArea.Height - usedRenderingArea.Y) * heightScaleRatio),
				PhysicalSize = new SizeF(usedRenderingArea.Width * widthScaleRatio, usedRenderingArea.Height * heightScaleRatio),
				DevicePhysicalSize = new SizeF(SignatureAreaSizeInPoints.Width, SignatureAreaSizeInPoints.Height)
			};
		}

		/// <summary>
		/// Decrypts the specified certificate stores.
		/// </summary>
		/// <param name="certificateStores">The certificate stores.</param>
		/// <returns>the decrypted step over signature</returns>
		public SignatureDataContainer Decrypt(ICollection<ICertificateStore> certificateStores)
			{
            // This overload and the two below hand this container to the matching static
            // SignatureDataContainer.Decrypt overload, together with the given certificates or
            // stores.
            return SignatureDataContainer.Decrypt(this, certificateStores);
			}

		/// <summary>
		/// Decrypts the specified Bio data decryption certificate.
		/// </summary>
		/// <param name="bioDataDecryptionCertificate">The Bio data decryption certificate.</param>
		/// <param name="certificateStores">The certificate stores.</param>
		/// <returns></returns>
		public SignatureDataContainer Decrypt(X509Certificate2 bioDataDecryptionCertificate, IEnumerable<ICertificateStore> certificateStores)
		{
            return SignatureDataContainer.Decrypt(this, bioDataDecryptionCertificate, certificateStores);
		}

		/// <summary>
		/// Decrypts the specified Metadata and BioData decryption Certificates.
		/// </summary>
		/// <param name="metaDataDecryptionCertificate">The Metadata Decryption Certificate.</param>
		/// <param name="bioDataDecryptionCertificate">The BioData Decryption Certificate.</param>
		/// <returns></returns>
		public SignatureDataContainer Decrypt(X509Certificate2 metaDataDecryptionCertificate,
			X509Certificate2 bioDataDecryptionCertificate)
		{
            return SignatureDataContainer.Decrypt(this, metaDataDecryptionCertificate, bioDataDecryptionCertificate);
		}

		/// <summary>
		/// Any exception from this string parse is not wrapped in
		/// SignatureDataXmlParseFailedException, because the parse happens before
		/// LoadFromXmlDocument's try block.
		/// </summary>
		public void LoadFromXmlString(String stepOverSignatureDataContainerXmlString)
		{
			XmlDocument stepOverSignatureDataContainerXml = SafeXmlDocument.FromString(stepOverSignatureDataContainerXmlString, false);
			LoadFromXmlDocument(stepOverSignatureDataContainerXml);
		}

		/// <summary>
		/// Fills the fields in document order through the internal setters, so a failure part way
		/// leaves the earlier fields already replaced. The nested container comes from an
		/// EncryptedSignatureDataContainer element if there is one; otherwise it comes from a
		/// SignatureDataContainer element passed through its Encrypt call, and with neither element
		/// loading fails.
		/// </summary>
		public void LoadFromXmlDocument(XmlDocument stepOverSignatureDataContainerXml)
		{
			// Read outside the try block, so a null document raises NullReferenceException
			// directly instead of the wrapped parse exception.
			var xmlElement = stepOverSignatureDataContainerXml.DocumentElement;
			try
			{
				if (xmlElement == null || !xmlElement.Name.Equals("StepOverSignatureDataContainer"))
				{
					throw new ArgumentException("Document is not a valid StepOverSignatureDataContainer");
				}

                // Every element read through SelectSingleNode(...).InnerText is required: a
                // missing one gives a null node, and the resulting exception is wrapped by the
                // catch below.
                this.SetEncryptedData(Convert.FromBase64String(xmlElement.SelectSingleNode("EncryptedData").InnerText));
				var decryptedDataNode = xmlElement.SelectSingleNode("DecryptedData");
				if (decryptedDataNode != null)
				{
					// A present but blank DecryptedData element is ignored, leaving
					// DecryptedSignatureData as it was.
					if (decryptedDataNode.InnerText.Trim().Length > 0)
					{
						this.SetDecryptedData(Convert.FromBase64String(decryptedDataNode.InnerText));
					}
				}
				this.SetPublicKey(Convert.FromBase64String(xmlElement.SelectSingleNode("EncryptionPublicKey").InnerText));
                this.SetEncryptedAesKey(Convert.FromBase64String(xmlElement.SelectSingleNode("EncryptedAESKey").InnerText));
                this.SetNotaryInfo(xmlElement.SelectSingleNode("NotaryInfo").InnerText);

                // Expects "width,height": fewer than two parts throws IndexOutOfRangeException,
                // extra parts are ignored, and non-numeric parts throw FormatException.
                var dims = xmlElement.SelectSingleNode("RenderingDimensions").InnerText.Split(new[] { ",", }, StringSplitOptions.None);
                this.SetRenderingSize(new Size(Int32.Parse(dims[0]), Int32.Parse(dims[1])));

				var renderingPixelsBytes = Convert.FromBase64String(xmlElement.SelectSingleNode("RenderingPixels").InnerText);
                // Uses four bytes per point and drops trailing bytes that do not fill a whole
                // point, so 10 bytes give 2 points. The loop writes into the array just stored,
                // since RenderingPixels returns that same array.
                this.SetRenderingPixels(new Point[renderingPixelsBytes.Length / 4]);
				for (int i = 0; i < renderingPixelsBytes.Length / 4; i++)
				{
					unchecked
					{
						this.RenderingPixels[i] = new Point((int)BitConverter.ToUInt16(renderingPixelsBytes, i * 4), (int)BitConverter.ToUInt16(renderingPixelsBytes, i * 4 + 2));
					}
				}

                // Parsed like RenderingDimensions, as a comma-separated pair of integers.
                var originPoint = xmlElement.SelectSingleNode("A0OriginpointLocationInLowerLeftToto0OriginPointOfHardwareSigField").InnerText.Split(new[] { ",", }, StringSplitOptions.None);
                this.SetSignatureAreaLocation(new Point(Int32.Parse(originPoint[0]), Int32.Parse(originPoint[1])));

				var signatureAreaSize = xmlElement.SelectSingleNode("A0Dimensions").InnerText.Split(new[] { ",", }, StringSplitOptions.None);
                this.SetSignatureAreaSize(new Size(Int32.Parse(signatureAreaSize[0]), Int32.Parse(signatureAreaSize[1])));
                
				// the real encrypted signature data container is optional here
				if (xmlElement.SelectSingleNode(EncryptedSignatureDataContainer.XmlRootNode) != null)
                    this.SetEncryptedContainer(quateza.Sdk.Biometric.Signature.Types.Signature.EncryptedSignatureDataContainer.FromXmlString(xmlElement.SelectSingleNode(EncryptedSignatureDataContainer.XmlRootNode).OuterXml));
				else if (xmlElement.SelectSingleNode(SignatureDataContainer.XmlRootNode) != null)
                    this.SetEncryptedContainer(SignatureDataContainer.FromXmlString(xmlElement.SelectSingleNode(SignatureDataContainer.XmlRootNode).OuterXml).Encrypt());
				else
					throw new ApplicationException("neither EncryptedSignatureDataContainer nor SignatureDataContainer not found in stepover container XML document");
			}
			catch (Exception ex)
			{
				// Every failure inside the try, including the wrong-root ArgumentException,
				// surfaces as this exception with the document and the cause attached.
				throw new SignatureDataXmlParseFailedException("StepOverSignatureDataContainer document is malformed.", stepOverSignatureDataContainerXml, ex);
			}
		}

		/// <summary>
		/// Loads into a newly constructed instance, so values the XML does not set keep what the
		/// parameterless constructor gave them.
		/// </summary>
		public static StepOverSignatureDataContainer FromXmlString(String stepOverSignatureDataContainerXmlString)
		{
			StepOverSignatureDataContainer signatureDataContainer = new StepOverSignatureDataContainer();
			signatureDataContainer.LoadFromXmlString(stepOverSignatureDataContainerXmlString);
			return signatureDataContainer;
		}

		public static StepOverSignatureDataContainer FromXmlDocument(XmlDocument stepOverSignatureDataContainerXml)
		{
			StepOverSignatureDataContainer signatureDataContainer = new StepOverSignatureDataContainer();
			signatureDataContainer.LoadFromXmlDocument(stepOverSignatureDataContainerXml);
			return signatureDataContainer;
		}

        /// <summary>
        /// Reads the decryption certificate reference from NotaryInfo in one of two forms: a bare
        /// thumbprint string, or markup with DataEncryptionCertificate, Subject and Thumbprint
        /// elements. It returns null for empty text, for markup without all three tags, and when a
        /// closing tag is missing.
        /// </summary>
        public StepOverDataEncryptionCertificateInfo MapNotaryInfoToCertificateInfo()
        {
            // Text containing this name counts as markup even without an angle bracket, so it
            // never takes the bare-thumbprint path.
            string nodeName = "CertificateThumbprint";
            if (string.IsNullOrEmpty(NotaryInfo))
                return null;

            // A plain thumbprint holds no markup; markup such as a CertificateThumbprint element is
            // not a thumbprint itself.
            if (!NotaryInfo.Contains(nodeName) && !NotaryInfo.Contains("<"))
                return new StepOverDataEncryptionCertificateInfo()
                {
                    Subject = "-",//unknown
                    Thumbprint = NotaryInfo
                };

            //if it's the new document-manager format, it contains the full certificate info, including subject, instead of only the thumbprint
            if (NotaryInfo.Trim().Contains("<DataEncryptionCertificate>")
                && NotaryInfo.Trim().Contains("<Subject>")
                && NotaryInfo.Trim().Contains("<Thumbprint>"))
            {
                // 12 here and 9 below are the lengths of "<Thumbprint>" and "<Subject>", so each
                // substring starts right after its opening tag. Example:
                // "<Subject>CN=A</Subject><Thumbprint> AB12 </Thumbprint>" inside a
                // DataEncryptionCertificate element gives Thumbprint "AB12" and Subject "CN=A".
                int i = NotaryInfo.IndexOf("<Thumbprint>");
                i += 12;
                string strThumbprint = NotaryInfo.Substring(i);
                i = strThumbprint.IndexOf("</Thumbprint>");
                if (i == -1)
                    return null;
                // Remove cuts at the closing tag and Trim drops surrounding whitespace; only the
                // first occurrence of each tag is used.
                strThumbprint = strThumbprint.Remove(i).Trim();

                i = NotaryInfo.IndexOf("<Subject>");
                i += 9;
                string strSubject = NotaryInfo.Substring(i);
                i = strSubject.IndexOf("</Subject>");
                if (i == -1)
                    return null;
                strSubject = strSubject.Remove(i).Trim();

                return new StepOverDataEncryptionCertificateInfo
                        {
                            Subject = strSubject,
                            Thumbprint = strThumbprint
                        };
            }
            // Markup that lacks any of the three expected tags yields no certificate info.
            return null;
        }

		/// <summary>
		/// Picks the decryption certificate from NotaryInfo when a thumbprint can be read.
		/// Otherwise it tries each certificate the stores return, in store order, and returns the
		/// first result that decrypts and decodes without throwing.
		/// </summary>
		public List<SignaturePacket> DecryptStepoverSignature(IBinding binding, DeviceInformation deviceInformation, IEnumerable<ICertificateStore> certificateStores)
		{
            // These bytes later supply the 32-byte key with which DecryptAes unwraps the session
            // key.
            var ownBinding = ExtractDocumentHash(binding);
            // try to determine the decryption certificate through the thumbprint
            StepOverDataEncryptionCertificateInfo encryptionCertInfo = null;
			try
			{
                // A parse failure is only logged; encryptionCertInfo stays null, and the trial of
                // all certificates below takes over.
                encryptionCertInfo = MapNotaryInfoToCertificateInfo();
            }
			catch (Exception ex)
			{
                SdkLogging.Log($"unable to parse encryptioncertinfo '{NotaryInfo}'", ex);
			}
            // use the specified certificate to decrypt the encrypted aes session key
            // if no certificate was specified try all certificates until one works
            if (encryptionCertInfo != null && !string.IsNullOrEmpty(encryptionCertInfo.Thumbprint))
				{
                // search for a certificate with this thumbprint
                var thumbprint = encryptionCertInfo.Thumbprint.Trim();
                X509Certificate2 decryptionCert = null;
                foreach (var store in certificateStores)
                    {
                    // Stores are searched in the given order, and the first match wins.
                    decryptionCert = store.FindNewestCertificateByThumbprint(thumbprint, true);
                    if ( decryptionCert != null)
                        break;
                    }
				// With a known thumbprint there is no fallback: a missing certificate ends the
				// call here, and exceptions from the decryption itself reach the caller unwrapped.
				if (decryptionCert == null)
				{
                    throw new ApplicationException($"certificate with thumbprint '{thumbprint}' not found! " +
                                                   $"Could not decrypt stepover signature which was encrypted with certificate '{NotaryInfo}'");
				}
                return DecryptStepoverSignature(ownBinding, decryptionCert, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
				}

            // Records each failed certificate with its exception, so the final exception can
            // report why every attempt failed.
            List<KeyValuePair<X509Certificate2, Exception>> failedCertsAndReasons = new List<KeyValuePair<X509Certificate2, Exception>>();
            var allCertificates = new List<X509Certificate2>();
            foreach (var store in certificateStores)
                {
                // All certificates are gathered before any attempt starts; with no stores or no
                // certificates the loop below does nothing, and the exception at the end is thrown
                // with an empty list.
                allCertificates.AddRange(store.FindCertificates(true));
                }
            foreach (var certWithKey in allCertificates)
				{
					try
					{
                    // Each attempt that gets past both key steps overwrites
                    // DecryptedSignatureData, even if decoding then throws and the next
                    // certificate is tried.
                    return DecryptStepoverSignature(ownBinding, certWithKey, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
					}
					catch (Exception ex)
					{
                    failedCertsAndReasons.Add(new KeyValuePair<X509Certificate2, Exception>(certWithKey, ex));
					}
				}
            // NotaryInfo is appended as an empty string when it is null.
            throw new StepOverSignatureDecryptionException("no decryption certificate found for stepover signature, encryption certificate:" + (NotaryInfo ?? String.Empty), failedCertsAndReasons);
		}

        /// <summary>
        /// Takes an already recovered session key and skips the RSA step; the key is still
        /// unwrapped with the binding before the data is decrypted.
        /// </summary>
        public List<SignaturePacket> DecryptStepoverSignatureSymmetric(IBinding binding, DeviceInformation deviceInformation, byte[] aesSessionKey)
		{
            var ownBinding = ExtractDocumentHash(binding);
            return DecryptStepoverSignatureSymmetric(aesSessionKey, ownBinding, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
		}

        /// <summary>
        /// Uses the given certificate directly, without consulting NotaryInfo or any store.
        /// </summary>
        public List<SignaturePacket> DecryptStepoverSignature(IBinding binding, DeviceInformation deviceInformation, X509Certificate2 decryptionCert)
        {
            var ownBinding = ExtractDocumentHash(binding);
            return DecryptStepoverSignature(ownBinding, decryptionCert, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
        }

        /// <summary>
        /// Shared core of the certificate-based paths; maxY comes from the device's
        /// SignatureArea.Top and, like airMovesSupported, only affects decoding.
        /// </summary>
        private List<SignaturePacket> DecryptStepoverSignature(byte[] binding, X509Certificate2 decryptionCert, int maxY, bool airMovesSupported)
        {
            // try decryption of the aes session key with the given decryption Certificate
            byte[] sessionKey = DecryptRsa(this.EncryptedAESKey, decryptionCert);
            // decrypt the bio data with the session key
            return DecryptStepoverSignatureSymmetric(sessionKey, binding, maxY, airMovesSupported);
        }

        /// <summary>
        /// The order matters: the session key must be unwrapped before the data can be decrypted,
        /// and the clear bytes are stored on the instance because DecodeDecryptedBioData() reads
        /// them from there.
        /// </summary>
        private List<SignaturePacket> DecryptStepoverSignatureSymmetric(byte[] aesKey, byte[] binding, int maxY, bool airMovesSupported)
        {
            // unwrap the real aes key with the binding
            byte[] realAesKey = DecryptAes(aesKey, binding);
            // decrypt the encrypted signature data with the real aes key
            this.SetDecryptedData(DecryptAesWithCompression(this.EncryptedSignatureData, realAesKey));

            // we have the decrypted signature data now, let's decode it
            return DecodeDecryptedBioData(maxY, airMovesSupported);
        }

        /// <summary>
        /// RSACryptoServiceProvider.Decrypt with false uses PKCS#1 v1.5 padding. The cast throws
        /// InvalidCastException when the private key is of another type, and a certificate without
        /// a private key also makes the call fail; the trial loop records either as a failed
        /// certificate.
        /// </summary>
        private static byte[] DecryptRsa(byte[] encryptedData, X509Certificate2 certificate)
        {
            var privateKey = (RSACryptoServiceProvider)certificate.PrivateKey;
            return privateKey.Decrypt(encryptedData, false);
        }

        /// <summary>
        /// Decrypts the wrapped key 16 bytes at a time, each block with a new decryptor, so no CBC
        /// chaining carries from one block to the next. The binding must hold at least 32 bytes,
        /// and the wrapped key must be a multiple of 16 bytes and at most 32, or Array.Copy throws;
        /// a 32-byte wrapped key gives two blocks written at offsets 0 and 16.
        /// </summary>
        private static byte[] DecryptAes(byte[] aesKey, byte[] binding)
        {
            // the binding is the first 32 bytes of the SHA256 hash of the PDF document
            // which is stored in the plain section of the StepOverSignatureDataContainer.
            byte[] realKey = new byte[32];
            // The size is in bits; 256/8 gives the 32 key bytes copied from the binding.
            const int keyLength = 256; // Bit!

            byte[] key = new byte[keyLength / 8];
            // zero IV
            byte[] initializationVector = new byte[16];
            Array.Copy(binding, 0, key, 0, key.Length);

            // create and init AES 256 Rijndael crypto engine
            RijndaelManaged rijndael = new RijndaelManaged
            {
                KeySize = keyLength, // must use KeySize_256!!!! not 128
                Key = key, // m_KeyBytes,
                IV = initializationVector, // m_InitialVectorBytes,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None,
                BlockSize = 128
            };

            for (int i = 0; i < aesKey.Length; i += 16)
            {
                // reset the themporary decryption buffer
                byte[] aesBlock = new byte[16];
                Array.Copy(aesKey, i, aesBlock, 0, aesBlock.Length);

                // decrypt the content
                var aesDecrypt = rijndael.CreateDecryptor();
                byte[] clearText;
                using (var memstreamInput = new MemoryStream(aesBlock))
                using (var crypto = new CryptoStream(memstreamInput, aesDecrypt, CryptoStreamMode.Read))
                {
                    using (var memstream = new MemoryStream())
                    {
                        // Reads until the stream ends; with PaddingMode.None the clear text is
                        // exactly as long as the 16-byte block.
                        byte[] transferBuffer = new byte[rijndael.BlockSize / 8];
                        // the number of bytes readable from the array
                        int deCount = crypto.Read(transferBuffer, 0, transferBuffer.Length);

                        while (deCount > 0)
                        {
                            memstream.Write(transferBuffer, 0, deCount);

                            deCount = crypto.Read(transferBuffer, 0, transferBuffer.Length);
                        }
                        clearText = memstream.ToArray();
                    }
                }
                Array.Copy(clearText, 0, realKey, i, clearText.Length);
            }

            return realKey;
        }

        /// <summary>
        /// descriptions: https://msdn.microsoft.com/en-us/library/ff656219.aspx
        /// </summary>
        /// <param name="aesKey"></param>
        /// <param name="binding"></param>
        /// <returns></returns>
        private static byte[] DecryptAesWithCompression(byte[] aesKey, byte[] binding)
        {
            // Decrypts 17-byte records: the first argument is the record data, and the second
            // supplies the 32-byte key. Each record's first byte is copied out unencrypted, an
            // all-zero block is copied as is, and any other block is decrypted alone from the zero
            // IV. The output keeps the 17-byte layout DecodeDecryptedBioData walks, so 34 input
            // bytes give two records and 34 output bytes.
            const int keyLength = 256; // Bit!

            byte[] key = new byte[keyLength / 8];
            // zero IV
            byte[] initializationVector = new byte[16];
            Array.Copy(binding, 0, key, 0, key.Length);

            // create and init AES 256 Rijndael crypto engine
            RijndaelManaged rijndael = new RijndaelManaged
            {
                KeySize = keyLength, // must use KeySize_256!!!! not 128
                Key = key, // m_KeyBytes,
                IV = initializationVector, // m_InitialVectorBytes,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None,
                BlockSize = 128
            };

            List<byte> clearTextBytes = new List<byte>();

            for (int i = 0; i < aesKey.Length; i += 17)
            {
                // reset the temporary decryption buffer
                byte[] aesBlock = new byte[16];
                // The counter byte is passed through so DecodeDecryptedBioData can rebuild timing
                // from it.
                byte markerByte = aesKey[i];
                // A trailing record shorter than 17 bytes makes this copy throw.
                Array.Copy(aesKey, i + 1, aesBlock, 0, aesBlock.Length);

                clearTextBytes.Add(markerByte);
                // All-zero blocks are kept as zeros instead of being decrypted, and the decoder
                // later skips them.
                if(Array.TrueForAll(aesBlock, b => b == 0x00))
                {
                    clearTextBytes.AddRange(aesBlock);
                    continue;
                }

                // decrypt the content
                rijndael.IV = initializationVector;
                var aesDecrypt = rijndael.CreateDecryptor();
                byte[] clearText;
                using (var memstreamInput = new MemoryStream(aesBlock))
                using (var crypto = new CryptoStream(memstreamInput, aesDecrypt, CryptoStreamMode.Read))
                {
                    using (var memstream = new MemoryStream())
                    {
                        byte[] transferBuffer = new byte[rijndael.BlockSize / 8];
                        // the number of bytes readable from the array
                        int deCount = crypto.Read(transferBuffer, 0, transferBuffer.Length);

                        while (deCount > 0)
                        {
                            memstream.Write(transferBuffer, 0, deCount);

                            deCount = crypto.Read(transferBuffer, 0, transferBuffer.Length);
                        }
                        clearText = memstream.ToArray();
                    }
                }

                clearTextBytes.AddRange(clearText);
            }
            return clearTextBytes.ToArray();
        }

		/// <summary>
		/// Decodes the bytes held in DecryptedSignatureData, so a decryption or a load with
		/// DecryptedData must have set them first.
		/// </summary>
		public List<SignaturePacket> DecodeDecryptedBioData(int maxY, bool airMovesSupported)
		{
			return DecodeDecryptedBioData(this.DecryptedSignatureData, maxY, airMovesSupported);
		}

		/// <summary>
		/// Walks the 17-byte records: the first byte is a counter that DetermineDelta turns into
		/// time steps, and the remaining 16 bytes hold two 8-byte pen samples. Samples are grouped
		/// into segments by their histYIndex, and the segments are then joined into one list.
		/// </summary>
		private static List<SignaturePacket> DecodeDecryptedBioData(byte[] encryptedBioData, int maxY, bool airMovesSupported)
		{
			var hwBase = new List<KeyValuePair<int, List<SignaturePacket>>>();
			int index = 0;
			// Starting from the first record's counter makes the first record count as no gap.
			byte previousY = 0;

			if (encryptedBioData.Length != 0)
			{
				previousY = encryptedBioData[0];
			}

            // process all packets
			for (int i = 0; i < encryptedBioData.Length; i += 17)
			{
                // reset the themporary decryption buffer
                byte[] rawdata = new byte[16];
				// The loop assumes whole records; a shorter last record makes the copy below
				// throw.
				byte currentY = encryptedBioData[i];
				Array.Copy(encryptedBioData, i + 1, rawdata, 0, rawdata.Length);

				//ignore lines where all values are 0
				if (!Array.TrueForAll(rawdata, b => 0 == b))
				{
					// All-zero records are skipped but still update previousY below, so a gap is
					// measured from the last record read, not the last one decoded.
					DecodePacket(hwBase, rawdata, ref index, currentY, previousY, maxY, airMovesSupported);
				}

				previousY = currentY;
			}

			var packets = new List<SignaturePacket>();

            // segmented base
            for (int i = 0; i < hwBase.Count; i++)
            {
                var segment = hwBase[i];
                if (segment.Value.Count > 0)
                    {
                    // Between segments, a copy of the previous segment's last packet with pressure
                    // 0 is inserted, marking a pen lift where the last stroke ended; the first
                    // segment gets none.
                    if (packets.Count > 0)
                        {
                        var lastPckt = packets[packets.Count - 1];
                        packets.Add(new SignaturePacket { X = lastPckt.X, Y = lastPckt.Y, Time = lastPckt.Time, Pressure = 0 });
                        }
                    packets.AddRange(segment.Value);
                    }
            }
			return packets;
		}
        
		/// <summary>
		/// Adds a sample only when it has positive pressure or the device reports air moves, and in
		/// the second case negative pressure is stored as 0. A new segment starts whenever
		/// histYIndex differs from the last segment's key, so samples with the same key separated
		/// by another key end up in separate segments.
		/// </summary>
		private static void AddPacketIfPressure(List<KeyValuePair<int, List<SignaturePacket>>> hwBase, int histYIndex, int x, int y, short pressure, int time, int maxY, bool airMovesSupported)
		{
			if (pressure > 0 || airMovesSupported)
			{
				// if this is the first packet, or the histYIndex has changed
				if (hwBase.Count == 0 || hwBase[hwBase.Count - 1].Key != histYIndex)
				{
                    hwBase.Add(new KeyValuePair<int, List<SignaturePacket>>(histYIndex, new List<SignaturePacket>()));
				}

                // Y is flipped around maxY: with maxY 480, a raw y of 100 becomes 380.
                hwBase[hwBase.Count - 1].Value.Add(new SignaturePacket 
					{
						X = x,
						// transform to lower left
						Y = maxY - y,
						Pressure = Math.Max((short) 0, pressure),
						Time = time
					});
			}
		}

		/// <summary>
		/// Each 16-byte block holds two samples of four little-endian 16-bit values: histYIndex, x,
		/// y and pressure at bytes 0-7, and again at bytes 8-15. A sample counts as present when
		/// any byte of its x, y or pressure is non-zero; a non-zero histYIndex alone does not make
		/// it present.
		/// </summary>
		private static void DecodePacket(List<KeyValuePair<int, List<SignaturePacket>>> hwBase, byte[] rawByte, ref int index, byte currentY, byte previousY, int maxY, bool airMovesSupported)
		{
            // check first packet:
            bool firstPacketIsValid = (rawByte[2] != 0 || rawByte[3] != 0 || rawByte[4] != 0 || rawByte[5] != 0 || rawByte[6] != 0 || rawByte[7] != 0);
            bool secondPacketIsValid = (rawByte[10] != 0 || rawByte[11] != 0 || rawByte[12] != 0 || rawByte[13] != 0 || rawByte[14] != 0 || rawByte[15] != 0);

            // A block with neither sample present adds nothing and leaves the time index
            // unchanged.
            if (!firstPacketIsValid && !secondPacketIsValid)
                return;

            // determine how big the difference between current y and previous y really is
            DetermineDelta(ref index, currentY, previousY, 2);

            if (firstPacketIsValid)
            {
                // get the packets
                ushort histYIndexA = (ushort) (rawByte[0] | (rawByte[1] << 8));
                ushort deltaXA = (ushort)(rawByte[2] | (rawByte[3] << 8));
                ushort deltaYA = (ushort)(rawByte[4] | (rawByte[5] << 8));
                ushort pressureA = (ushort)(rawByte[6] | (rawByte[7] << 8));

                // Pressure is reinterpreted as signed, so raw values from 32768 upward become
                // negative and are treated as no pressure.
                AddPacketIfPressure(hwBase, histYIndexA, deltaXA, deltaYA, (short) pressureA, index, maxY, airMovesSupported);
            }
            if (secondPacketIsValid)
            {
                // The second sample of a full block is timed 2 after the first; when it is the
                // only sample present, it takes the index set by DetermineDelta.
                if (firstPacketIsValid)
                {
                    // we have two valid packets -> increase index by 2
                    index = index + 2;
                }

                ushort histYIndexB = (ushort) (rawByte[8] | (rawByte[9] << 8));
                ushort deltaXB = (ushort) (rawByte[10] | (rawByte[11] << 8));
                ushort deltaYB = (ushort) (rawByte[12] | (rawByte[13] << 8));
                ushort pressureB = (ushort) (rawByte[14] | (rawByte[15] << 8));

                AddPacketIfPressure(hwBase, histYIndexB, deltaXB, deltaYB, (short) pressureB, index, maxY, airMovesSupported);
            }
		}

		/// <summary>
		/// Advances the time index by the counter difference, at 2 per sample and 4 per skipped
		/// record; the first call and a repeated counter each add just 2.
		/// </summary>
		private static void DetermineDelta(ref int index, byte currentY, byte previousY, int packetByteLength)
		{
			if (index == 0 || currentY == previousY)
			{
				index = index + packetByteLength;
				return;
			}

			if (currentY < previousY)
			{
				// The counter wraps after 255: going from 254 to 1 gives delta 3, so the index
				// grows by (3-1)*4+2 = 10, the same as a plain jump of 3.
				int delta = 255 - previousY + currentY + 1;
				index = index + ((delta - 1) * (packetByteLength * 2) + packetByteLength);
				return;
			}

			// Example: counter 3 followed by 5 means one record was skipped, so the index grows by
			// (5-3-1)*4+2 = 6.
			index = index + ((currentY - previousY - 1) * (packetByteLength * 2) + packetByteLength);
		}
	}
}

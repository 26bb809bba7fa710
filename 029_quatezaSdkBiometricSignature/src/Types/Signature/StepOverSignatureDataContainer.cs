/*
 * Holds a signature capture in encrypted form and turns it back into timed pen packets. The object
 * round-trips through XML: ToXmlDocument writes each byte array as Base64 and each size or point
 * as "a,b" text, and LoadFromXmlDocument reads the same layout back and wraps any failure in one
 * parse exception. Decryption is a chain. The nested metadata container is decrypted first to get
 * the binding and device information. An RSA private key then opens EncryptedAESKey, and the
 * result is unwrapped with the document hash into a session key. That key decrypts 17-byte
 * records, which are decoded into strokes. The decrypted bytes are kept in DecryptedSignatureData,
 * so later serialization and DecodeDecryptedBioData can see them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Certificate;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Extensions;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public partial class StepOverSignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// Copies by serializing the source to XML and parsing it back, so the copy gets freshly
        /// parsed arrays and a freshly parsed nested container. RawSignaturePackets is not part of
        /// the XML, so it is not carried over. A null source leaves the state set by the
        /// parameterless constructor.
        /// </summary>
        public StepOverSignatureDataContainer(StepOverSignatureDataContainer signatureDataContainer) : this()
        {
            if (signatureDataContainer != null)
            {
                LoadFromXmlDocument(signatureDataContainer.ToXmlDocument());
            }
        }
        /// <summary>
        /// Root element name that LoadFromXmlDocument requires; ToXmlDocument writes the same name
        /// as a literal.
        /// </summary>
        public const string XmlRootNode = "StepOverSignatureDataContainer";

        /// <summary>
        /// Plaintext of EncryptedSignatureData, still in the 17-byte record layout. It is filled by
        /// decryption or by loading a non-empty DecryptedSignatureData element.
        /// </summary>
        private Byte[] _decryptedSignatureData;
        public Byte[] DecryptedSignatureData
        {
            get
            {
                return _decryptedSignatureData;
            }
            internal set
            {
                _decryptedSignatureData = value;
            }
        }

        /// <summary>
        /// Ciphertext as a sequence of 17-byte records: one counter byte followed by one 16-byte
        /// AES block. Blocks that are all zero are stored unencrypted.
        /// </summary>
        private Byte[] _encryptedSignatureData;
        public Byte[] EncryptedSignatureData
        {
            get
            {
                return _encryptedSignatureData;
            }
            internal set
            {
                _encryptedSignatureData = value;
            }
        }

        private Byte[] _encryptionPublicKey;
        public Byte[] EncryptionPublicKey
        {
            get
            {
                return _encryptionPublicKey;
            }
            internal set
            {
                _encryptionPublicKey = value;
            }
        }

        /// <summary>
        /// Session-key material encrypted with RSA PKCS#1 v1.5. Even after private-key decryption
        /// it is still wrapped and needs the document hash to unwrap.
        /// </summary>
        private Byte[] _encryptedAESKey;
        public Byte[] EncryptedAESKey
{
            get
            {
                return _encryptedAESKey;
            }
            internal set
            {
                _encryptedAESKey = value;
            }
        }

        /// <summary>
        /// Pixel grid that the RenderingPixels coordinates live in. It bounds GetUsedRenderingArea
        /// and is the divisor for the scale in GetSignatureRealSize.
        /// </summary>
        private Size _renderingSize;
        public Size RenderingSize
        {
            get
            {
                return _renderingSize;
            }
            internal set
            {
                _renderingSize = value;
            }
        }

        /// <summary>
        /// Serialized as two 16-bit values per point, so coordinates outside 0..65535 do not
        /// survive a round trip unchanged.
        /// </summary>
        private Point[] _renderingPixels;
        public Point[] RenderingPixels
        {
            get
            {
                return _renderingPixels;
            }
            internal set
            {
                _renderingPixels = value;
            }
        }

        private Point _signatureAreaLocationInPointsFromLowerLeft;
        public Point SignatureAreaLocationInPointsFromLowerLeft
        {
            get
            {
                return _signatureAreaLocationInPointsFromLowerLeft;
            }
            internal set
            {
                _signatureAreaLocationInPointsFromLowerLeft = value;
            }
        }

        /// <summary>
        /// Size of the signature area in points. GetSignatureRealSize divides it by RenderingSize
        /// to get the pixel-to-point scale, capped at 1.
        /// </summary>
        private Size _signatureAreaSizeInPoints;
        public Size SignatureAreaSizeInPoints
        {
            get
            {
                return _signatureAreaSizeInPoints;
            }
            internal set
            {
                _signatureAreaSizeInPoints = value;
            }
        }

        /// <summary>
        /// Free text that MapNotaryInfoToCertificateInfo searches for the thumbprint and subject of
        /// the certificate meant to decrypt EncryptedAESKey.
        /// </summary>
        private string _notaryInfo;
        public string NotaryInfo
        {
            get
            {
                return _notaryInfo;
            }
            internal set
            {
                _notaryInfo = value;
            }
        }

        /// <summary>
        /// Nested container carrying the binding and device information. Every certificate-based
        /// Decrypt overload decrypts it first, because the document hash, the Y flip and the
        /// air-move flag all come from what it holds.
        /// </summary>
        private EncryptedSignatureDataContainer _encryptedSignatureDataContainer;
        public EncryptedSignatureDataContainer EncryptedSignatureDataContainer
        {
            get
            {
                return _encryptedSignatureDataContainer;
            }
            internal set
            {
                _encryptedSignatureDataContainer = value;
            }
        }

        /// <summary>
        /// Neither written by ToXmlDocument nor read by LoadFromXmlDocument, so it is lost on
        /// serialization and by the copy constructor.
        /// </summary>
        private List<RawSignaturePacket> _rawSignaturePackets;
        internal List<RawSignaturePacket> RawSignaturePackets
        {
            get
            {
                return _rawSignaturePackets;
            }
            set
            {
                _rawSignaturePackets = value;
            }
        }


        /// <summary>
        /// Builds the XML in a memory stream and reparses it into a document.
        /// EncryptedSignatureData, EncryptionPublicKey and EncryptedAESKey must be non-null,
        /// because Convert.ToBase64String throws on null. RenderingPixels and
        /// EncryptedSignatureDataContainer must also be set, since both are dereferenced.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    writer.WriteStartElement("StepOverSignatureDataContainer");
                    writer.WriteAttributeString("Version", "2.0");

                    writer.WriteStartElement("EncryptedSignatureData");
                    writer.WriteAttributeString("Encoding", "Base64");
                    writer.WriteAttributeString(global::EmbeddedStrings.GetString(1456670592), global::EmbeddedStrings.GetString(1456670588));
                    writer.WriteString(Convert.ToBase64String(EncryptedSignatureData));
                    writer.WriteEndElement();

                    // A container that was never decrypted serializes without this element.
                    // Loading it then leaves DecryptedSignatureData as it was.
                    if ((DecryptedSignatureData != null) && (DecryptedSignatureData.Length > 0))
                    {
                        writer.WriteStartElement("DecryptedSignatureData");
                        writer.WriteAttributeString("Encoding", "Base64");
                        writer.WriteString(Convert.ToBase64String(DecryptedSignatureData));
                        writer.WriteEndElement();
                    }

                    writer.WriteStartElement("EncryptionPublicKey");
                    writer.WriteAttributeString("Encoding", "Base64");
                    writer.WriteString(Convert.ToBase64String(EncryptionPublicKey));
                    writer.WriteEndElement();

                    writer.WriteStartElement("EncryptedAESKey");
                    writer.WriteAttributeString("Encoding", "Base64");
                    writer.WriteString(Convert.ToBase64String(EncryptedAESKey));
                    writer.WriteEndElement();

                    writer.WriteStartElement("NotaryInfo");
                    writer.WriteString(NotaryInfo);
                    writer.WriteEndElement();

                    writer.WriteStartElement("RenderingSize");
                    // Written as "width,height", for example "640,480". LoadFromXmlDocument splits
                    // on the comma and parses both halves as int.
                    writer.WriteString(RenderingSize.Width.ToString() + "," + RenderingSize.Height.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("RenderingPixels");
                    writer.WriteAttributeString("Encoding", "Base64");
                    writer.WriteAttributeString("Count", "Base64");

                    using (var memstream = new MemoryStream())
                    {
                        int i;
                        Point[] pixels;


                        // Each point becomes four bytes: X then Y, each truncated to UInt16 and
                        // laid out in the machine's byte order by BitConverter.
                        // LoadFromXmlDocument reads them back with the same converter. On a
                        // little-endian machine Point(300, 2) becomes 2C 01 02 00.
                        Point[] renderingPixels = RenderingPixels;
                        for (i = 0, pixels = renderingPixels; i < pixels.Length; i++)
                        {
                            Point point = pixels[i];
                            memstream.Write(BitConverter.GetBytes((UInt16)point.X), 0, 2);
                            memstream.Write(BitConverter.GetBytes((UInt16)point.Y), 0, 2);
                        }


                        writer.WriteString(Convert.ToBase64String(memstream.ToArray()));

                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("SignatureAreaLocationInPointsFromLowerLeft");
                    writer.WriteString(SignatureAreaLocationInPointsFromLowerLeft.X.ToString() + "," +
                                       SignatureAreaLocationInPointsFromLowerLeft.Y.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("SignatureAreaSizeInPoints");
                    writer.WriteString(SignatureAreaSizeInPoints.Width.ToString() + "," +
                                       SignatureAreaSizeInPoints.Height.ToString());
                    writer.WriteEndElement();

                    // The nested container goes in as raw markup, so its element is a direct child
                    // of the root, where LoadFromXmlDocument looks for it by name.
                    writer.WriteRaw(EncryptedSignatureDataContainer.ToXmlDocument().DocumentElement.OuterXml);
                    writer.WriteEndElement();

                    // Flushing moves buffered output into the stream, and rewinding lets the
                    // parser start at the beginning. Without both, the parser would see no
                    // content.
                    writer.Flush();
                    ms.Position = 0;
                    return SafeXmlDocument.FromStream(ms, false);
                }
            }
        }


        /// <summary>
        /// Computes the bounding box of RenderingPixels. The minimums start at the far edge and the
        /// maximums at zero, so every pixel tightens them, and width and height are capped at the
        /// rendering size. With pixels (10,5) and (30,20) in a 100x50 grid the result is (10, 5,
        /// 21, 16).
        /// </summary>
        public Rectangle GetUsedRenderingArea()
        {
            int xMin = RenderingSize.Width - 1;
            int yMin = RenderingSize.Height - 1;
            int xMax = 0;
            int yMax = 0;
            foreach (Point pt in RenderingPixels)
            {
                xMin = Math.Min(xMin, pt.X);
                xMax = Math.Max(xMax, pt.X);
                yMin = Math.Min(yMin, pt.Y);
                yMax = Math.Max(yMax, pt.Y);
            }

            return new Rectangle(xMin, yMin, Math.Min(xMax - xMin + 1, RenderingSize.Width), Math.Min(yMax - yMin + 1, RenderingSize.Height));
        }

        /// <summary>
        /// Scales the used pixel box into points and moves its origin to the lower left. Each axis
        /// factor is points over pixels, at most 1. Example: grid 100x50, area 50x25 points, box
        /// (10,5,21,16) gives factors 0.5, position (5, (50-16-5)*0.5 = 14.5) and size (10.5, 8).
        /// DevicePhysicalSize is the whole area in points, unscaled.
        /// </summary>
        public SignatureRealSize GetSignatureRealSize()
        {
            Rectangle targetRect = GetUsedRenderingArea();

            float factorX = (float)Math.Min(1d, SignatureAreaSizeInPoints.Width / (double)RenderingSize.Width);
            float factorY = (float)Math.Min(1d, SignatureAreaSizeInPoints.Height / (double)RenderingSize.Height);

            SignatureRealSize signatureRealSize = new SignatureRealSize
            {
                MetricUnit = MetricUnits.Points,
                PhysicalPosition = new PointF(targetRect.X * factorX, (RenderingSize.Height - targetRect.Height - targetRect.Y) * factorY),
                PhysicalSize = new SizeF(targetRect.Width * factorX, targetRect.Height * factorY),
                DevicePhysicalSize = new SizeF(SignatureAreaSizeInPoints.Width, (float)SignatureAreaSizeInPoints.Height)
            };


            return signatureRealSize;
        }


        /// <summary>
        /// Uses the stores both to open the metadata and to find the bio-data certificate. The
        /// decoded packets are attached to the decrypted metadata container, and that same
        /// container is returned.
        /// </summary>
        public SignatureDataContainer Decrypt(ICollection<ICertificateStore> certificateStores)
        {
            var _signDataContainer = this.EncryptedSignatureDataContainer.Decrypt(certificateStores);

            var signaturePackets = DecryptStepoverSignature(_signDataContainer.Binding, _signDataContainer.DeviceInformation, certificateStores);




            _signDataContainer.SignaturePackets = signaturePackets.ToArray();



            return _signDataContainer;
        }

        /// <summary>
        /// The metadata is opened through the stores, but the bio-data key is opened only with the
        /// given certificate, with no search.
        /// </summary>
        public SignatureDataContainer Decrypt(X509Certificate2 bioDataDecryptionCertificate, IEnumerable<ICertificateStore> certificateStores)
        {
            var _signDataContainer = this.EncryptedSignatureDataContainer.Decrypt(certificateStores);

            var signaturePackets = DecryptStepoverSignature(_signDataContainer.Binding, _signDataContainer.DeviceInformation, bioDataDecryptionCertificate);




            _signDataContainer.SignaturePackets = signaturePackets.ToArray();



            return _signDataContainer;
        }

        /// <summary>
        /// Needs no store: the first certificate opens the metadata and the second opens the bio
        /// data.
        /// </summary>
        public SignatureDataContainer Decrypt(X509Certificate2 metaDataDecryptionCertificate, X509Certificate2 bioDataDecryptionCertificate)
        {
            var _signDataContainer = this.EncryptedSignatureDataContainer.Decrypt(metaDataDecryptionCertificate);

            var signaturePackets = DecryptStepoverSignature(_signDataContainer.Binding, _signDataContainer.DeviceInformation, bioDataDecryptionCertificate);




            _signDataContainer.SignaturePackets = signaturePackets.ToArray();



            return _signDataContainer;
        }

        /// <summary>
        /// Takes metadata that is already decrypted and a key that skips the RSA step but still
        /// goes through the document-hash unwrap. The passed container is changed in place and
        /// returned.
        /// </summary>
        public SignatureDataContainer DecryptSymmetric(SignatureDataContainer stepOverMetaSignatureDataContainer, byte[] aesKeyBioData)
        {
            var signaturePackets = DecryptStepoverSignatureSymmetric(stepOverMetaSignatureDataContainer.Binding, stepOverMetaSignatureDataContainer.DeviceInformation, aesKeyBioData);




            stepOverMetaSignatureDataContainer.SignaturePackets = signaturePackets.ToArray();



            return stepOverMetaSignatureDataContainer;
        }


        /// <summary>
        /// Parses with SafeXmlDocument outside the try block of LoadFromXmlDocument, so errors from
        /// this parse are not wrapped in the parse exception.
        /// </summary>
        public void LoadFromXmlString(string stepOverSignatureDataContainerXmlString)
        {
            XmlDocument doc = SafeXmlDocument.FromString(stepOverSignatureDataContainerXmlString, false);

            this.LoadFromXmlDocument(doc);
        }

        /// <summary>
        /// Reads the elements in a fixed order and assigns each property at once, so a failure
        /// part-way leaves the earlier properties already replaced. Any exception inside surfaces
        /// as SignatureDataXmlParseFailedException with the original as inner exception. That
        /// includes the root check and null references from missing required elements.
        /// </summary>
        public void LoadFromXmlDocument(XmlDocument stepOverSignatureDataContainerXml)
        {


            try
            {
                XmlElement mainContainerRootNode = stepOverSignatureDataContainerXml.DocumentElement;
                if ((mainContainerRootNode == null) || (!mainContainerRootNode.Name.Equals("StepOverSignatureDataContainer")))
                {
                    throw (new ArgumentException("This is not a valid StepOverSignatureDataContainer XML-Document!"));
                }

                this.EncryptedSignatureData = Convert.FromBase64String(mainContainerRootNode.SelectSingleNode("EncryptedSignatureData").InnerText);

                XmlNode tmpNode;
                // Optional element; if it is absent or whitespace-only, DecryptedSignatureData is
                // left unchanged.
                if ((tmpNode = mainContainerRootNode.SelectSingleNode("DecryptedSignatureData")) != null)
                {
                    if (tmpNode.InnerText.Trim().Length > 0)
                    {
                        this.DecryptedSignatureData = Convert.FromBase64String(tmpNode.InnerText);
                    }
                }

                this.EncryptionPublicKey = Convert.FromBase64String(mainContainerRootNode.SelectSingleNode("EncryptionPublicKey").InnerText);
                this.EncryptedAESKey = Convert.FromBase64String(mainContainerRootNode.SelectSingleNode("EncryptedAESKey").InnerText);
                this.NotaryInfo = mainContainerRootNode.SelectSingleNode("NotaryInfo").InnerText;

                var splittedRenderingSize =
                    mainContainerRootNode.SelectSingleNode("RenderingSize").InnerText.Split(new[] { ",", }, StringSplitOptions.None);
                this.RenderingSize = new Size(int.Parse(splittedRenderingSize[0]), int.Parse(splittedRenderingSize[1]));
                // assign rendering-pixels
                var renderingPixelsBase64Array = Convert.FromBase64String(mainContainerRootNode.SelectSingleNode("RenderingPixels").InnerText);
                // Integer division drops a trailing partial point: 10 bytes yield 2 points, and
                // the last 2 bytes are ignored.
                this.RenderingPixels = new Point[renderingPixelsBase64Array.Length / 4];
                for (int i = 0; i < renderingPixelsBase64Array.Length / 4; i++)
                {
                    this.RenderingPixels[i] = new Point(BitConverter.ToUInt16(renderingPixelsBase64Array, (4 * i) + 0),
                                                        BitConverter.ToUInt16(renderingPixelsBase64Array, (4 * i) + 2));
                }


                var signatureAreaLocationSplitted =
                   mainContainerRootNode.SelectSingleNode("SignatureAreaLocationInPointsFromLowerLeft").InnerText.Split(
                      new[] { ",", }, StringSplitOptions.None);
                this.SignatureAreaLocationInPointsFromLowerLeft = new Point(int.Parse(signatureAreaLocationSplitted[0]), int.Parse(signatureAreaLocationSplitted[1]));

                var signatureAreaSizeSplitted =
                   mainContainerRootNode.SelectSingleNode("SignatureAreaSizeInPoints").InnerText.Split(new[] { ",", }, StringSplitOptions.None);
                this.SignatureAreaSizeInPoints = new Size(int.Parse(signatureAreaSizeSplitted[0]), int.Parse(signatureAreaSizeSplitted[1]));


                // A nested EncryptedSignatureDataContainer is used as is. A plain
                // SignatureDataContainer is parsed and then encrypted, so the property holds the
                // encrypted form either way. With neither element, loading fails.
                if (mainContainerRootNode.SelectSingleNode("EncryptedSignatureDataContainer") != null)
                {
                    this.EncryptedSignatureDataContainer = EncryptedSignatureDataContainer.FromXmlString(mainContainerRootNode.SelectSingleNode("EncryptedSignatureDataContainer").OuterXml);
                }
                else if (mainContainerRootNode.SelectSingleNode("SignatureDataContainer") != null)
                {
                    this.EncryptedSignatureDataContainer = SignatureDataContainer.FromXmlString(mainContainerRootNode.SelectSingleNode("SignatureDataContainer").OuterXml).Encrypt();
                }
                else
                {
                    throw new ApplicationException("invalid xml");
                }

            }
            catch (Exception exc)
            {
                throw (new SignatureDataXmlParseFailedException("Parsing of signature-data failed",
                                                                stepOverSignatureDataContainerXml, exc));
            }
        }



        /// <summary>
        /// Creates a new instance and loads it; errors propagate as the load methods throw them.
        /// </summary>
        public static StepOverSignatureDataContainer FromXmlString(string stepOverSignatureDataContainerXmlString)
        {
            var container = new StepOverSignatureDataContainer();
            container.LoadFromXmlString(stepOverSignatureDataContainerXmlString);
            return container;
        }

        public static StepOverSignatureDataContainer FromXmlDocument(XmlDocument stepOverSignatureDataContainerXml)
        {
            var container = new StepOverSignatureDataContainer();
            container.LoadFromXmlDocument(stepOverSignatureDataContainerXml);
            return container;
        }


        /// <summary>
        /// Returns null when there is no notary text, when any of the three markers is missing, or
        /// when a value has no terminator. A fixed tool subject maps straight to a fixed subject
        /// and thumbprint. Otherwise the thumbprint is the trimmed text starting five characters
        /// after the second marker's first occurrence and running to the next terminator. The
        /// subject is taken the same way, starting four characters after the third marker.
        /// </summary>
        public StepOverDataEncryptionCertificateInfo MapNotaryInfoToCertificateInfo()
        {
            if (string.IsNullOrEmpty(NotaryInfo))
            {
                return null;
            }

            if (NotaryInfo.Contains("CN=DO_NOT_USE_FOR_PROD-SignatureReaderTool"))
            {
                return new StepOverDataEncryptionCertificateInfo { Subject = "CN=DO_NOT_USE_FOR_PROD-SignatureReaderTool", Thumbprint = "72ACB597FE4FB01AEAB7F0556BDE9205B01396F4" };
            }

            if (NotaryInfo.Trim().Contains(global::EmbeddedStrings.GetString(1456671338)) &&
                NotaryInfo.Trim().Contains(global::EmbeddedStrings.GetString(1456671328)) &&
                NotaryInfo.Trim().Contains(global::EmbeddedStrings.GetString(1456671324)))
            {
                // Only the first occurrence of the marker counts, and the terminator is searched
                // only in the text after the skipped characters.
                var pos1 = NotaryInfo.IndexOf(global::EmbeddedStrings.GetString(1456671328));
                pos1 = pos1 + 5;
                var part1 = NotaryInfo.Substring(pos1);
                pos1 = part1.IndexOf(global::EmbeddedStrings.GetString(1456671305));
                if (pos1 == -1)
                {
                    return null;
                }
                // Keeps only the text before the terminator, with surrounding whitespace trimmed.
                part1 = part1.Remove(pos1).Trim();


                var pos2 = NotaryInfo.IndexOf(global::EmbeddedStrings.GetString(1456671324));
                pos2 = pos2 + 4;
                var part2 = NotaryInfo.Substring(pos2);
                pos2 = part2.IndexOf(global::EmbeddedStrings.GetString(1456671305));
                if (pos2 == -1)
                {
                    return null;
                }
                part2 = part2.Remove(pos2).Trim();


                return new StepOverDataEncryptionCertificateInfo { Subject = part2, Thumbprint = part1 };
            }

            return null;
        }

        /// <summary>
        /// Takes the hash from a HashBinding directly, or from a MultiBinding that holds exactly
        /// one HashBinding. Any other binding yields the SHA-256 of the bytes 0, 1, 2, 3. UnwrapKey
        /// copies the first 32 bytes, so a binding hash shorter than 32 bytes makes that copy
        /// throw.
        /// </summary>
        public static byte[] ExtractDocumentHash(IBinding binding)
        {
            byte[] documentHash;
            if (binding is HashBinding)
            {
                documentHash = (binding as HashBinding).Hash;
            }
            else
            {
                if ((binding is MultiBinding) &&
                            ((binding as MultiBinding).Bindings != null) &&
                            ((binding as MultiBinding).Bindings.Count == 1) &&
                            ((binding as MultiBinding).Bindings[0] is HashBinding))
                {
                    documentHash = ((binding as MultiBinding).Bindings[0] as HashBinding).Hash;
                }
                else
                {
                    using (SHA256 sha256 = new SHA256Managed())
                    {
                        var hash = sha256.ComputeHash(new byte[] { 0, 1, 2, 3 });
                        documentHash = hash;
                    }
                }
            }

            return documentHash;
        }

        /// <summary>
        /// Prefers the certificate named in NotaryInfo; a failure while parsing NotaryInfo is only
        /// logged. With a thumbprint, the stores are searched in order, the first match is used,
        /// and no match throws instead of falling back. Without a thumbprint, every certificate
        /// from every store is tried in turn and the first that decrypts without throwing wins.
        /// Each failure is kept with its certificate and reported together if none succeeds.
        /// </summary>
        public List<SignaturePacket> DecryptStepoverSignature(IBinding binding, Types.Device.DeviceInformation deviceInformation, IEnumerable<ICertificateStore> certificateStores)
        {
            var documentHash = ExtractDocumentHash(binding);


            StepOverDataEncryptionCertificateInfo certificateInfo = null;
            try
            {
                certificateInfo = MapNotaryInfoToCertificateInfo();
            }
            catch (Exception exc)
            {
                SdkLogging.Log(@"Couldn't map """ + NotaryInfo + @""" to a valid certificate.", exc);
            }

            if (certificateInfo != null && !string.IsNullOrEmpty(certificateInfo.Thumbprint))
            {
                // find aes-decryption certificate by NotaryInfo / DecryptionCertThumbprint
                string tmpThumb = certificateInfo.Thumbprint.Trim();


                X509Certificate2 decryptionCertificate = null;
                foreach (var store in certificateStores)
                {
                    decryptionCertificate = store.FindNewestCertificateByThumbprint(tmpThumb, true);
                    if (decryptionCertificate != null)
                    {
                        break;
                    }
                }

                if (decryptionCertificate == null)
                {
                    throw (new ApplicationException("Decryption failed! Stepover document decryption certificate (Thumbprint = " + tmpThumb + ") not found by NotaryInfo. NotaryInfo: " + NotaryInfo + "."));
                }


                // Errors on this path propagate directly; the try-each-certificate loop below is
                // not reached.
                return DecryptWithCertificate(documentHash, decryptionCertificate, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
            }


            var failures = new List<KeyValuePair<X509Certificate2, Exception>>();



            var certificates = new List<X509Certificate2>();
            foreach (var store in certificateStores)
            {
                // Collects all certificates before trying any, so every store is queried even if
                // the first certificate would succeed.
                certificates.AddRange(store.FindCertificates(true));
            }

            foreach (var tmpCert in certificates)
            {
                try
                {
                    var res = DecryptWithCertificate(documentHash, tmpCert, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
                    return res;
                }
                catch (Exception exc)
                {
                    failures.Add(new KeyValuePair<X509Certificate2, Exception>(tmpCert, exc));
                }
            }
            throw new StepOverSignatureDecryptionException("No certificate was found to decrypt the signature data. Notary info: " + (NotaryInfo ?? string.Empty), failures);

        }

        /// <summary>
        /// The given key goes straight to the unwrap step; no certificate is involved.
        /// </summary>
        public List<SignaturePacket> DecryptStepoverSignatureSymmetric(IBinding binding, Types.Device.DeviceInformation deviceInformation, byte[] aesSessionKey)
        {
            var documentHash = ExtractDocumentHash(binding);


            return DecryptWithKey(aesSessionKey, documentHash, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
        }

        public List<SignaturePacket> DecryptStepoverSignature(IBinding binding, Types.Device.DeviceInformation deviceInformation, X509Certificate2 decryptionCert)
        {
            var documentHash = ExtractDocumentHash(binding);


            return DecryptWithCertificate(documentHash, decryptionCert, deviceInformation.SignatureArea.Top, deviceInformation.Pressure.AirmovesSupported);
        }

        /// <summary>
        /// Decrypts EncryptedAESKey with the certificate's private key, then continues as the
        /// symmetric path does.
        /// </summary>
        private List<SignaturePacket> DecryptWithCertificate(byte[] documentHash, X509Certificate2 certificate, int maxY, bool airMovesSupported)
        {
            var wrappedKey = DecryptWithPrivateKey(this.EncryptedAESKey, certificate);
            return DecryptWithKey(wrappedKey, documentHash, maxY, airMovesSupported);
        }

        /// <summary>
        /// Stores the plaintext in DecryptedSignatureData before decoding, so the instance has
        /// changed state even if decoding then throws.
        /// </summary>
        private List<SignaturePacket> DecryptWithKey(byte[] wrappedKey, byte[] documentHash, int maxY, bool airMovesSupported)
        {
            var sessionKey = UnwrapKey(wrappedKey, documentHash);
            this.DecryptedSignatureData = DecryptBioData(this.EncryptedSignatureData, sessionKey);
            return DecodeBioData(this.DecryptedSignatureData, maxY, airMovesSupported);
        }

        /// <summary>
        /// Returns null when the certificate's private key is not RSA. Otherwise it uses PKCS#1
        /// v1.5 decryption, which throws CryptographicException when the padding check fails.
        /// </summary>
        private static byte[] DecryptWithPrivateKey(byte[] encryptedKey, X509Certificate2 certificate)
        {
            var rsa = certificate.PrivateKey as RSA;
            if (rsa == null)
            {
                return null;
            }
            var decryptedKey = rsa.Decrypt(encryptedKey, RSAEncryptionPadding.Pkcs1);
            return decryptedKey;
        }

        /// <summary>
        /// Uses the first 32 bytes of the document hash as an AES-256 key with a zero IV and no
        /// padding. Each 16-byte block of the wrapped key is decrypted with a fresh decryptor, so
        /// blocks do not chain. The results fill a 32-byte buffer, so a 32-byte wrapped key gives
        /// the 32-byte session key.
        /// </summary>
        private static byte[] UnwrapKey(byte[] wrappedKey, byte[] documentHash)
        {
            var aes = new AesManaged();
            try
            {
                const int keySize = 256;
                byte[] result = new byte[32];

                // - init decrypt
                aes.KeySize = keySize;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                aes.BlockSize = 128;

                byte[] key = new byte[keySize / 8];
                Array.Copy(documentHash, 0, key, 0, key.Length);
                aes.Key = key;

                byte[] iv = new byte[16];
                aes.IV = iv;

                // A wrapped key whose length is not a multiple of 16 makes the copy of its last
                // block throw.
                for (int offset = 0; offset < wrappedKey.Length; offset += 16)
                {
                    byte[] block = new byte[16];
                    Array.Copy(wrappedKey, offset, block, 0, block.Length);

                    byte[] decryptedBlock;
                    using (MemoryStream input = new MemoryStream(block))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (MemoryStream output = new MemoryStream())
                            {
                                byte[] buffer = new byte[aes.BlockSize / 8];
                                int count = cryptoStream.NetCompatibleRead(ref buffer);
                                while (count > 0)
                                {
                                    output.Write(buffer, 0, count);
                                    count = cryptoStream.NetCompatibleRead(ref buffer);
                                }
                                decryptedBlock = output.ToArray();
                            }
                        }
                    }
                    Array.Copy(decryptedBlock, 0, result, offset, decryptedBlock.Length);
                }
                return result;
            }
            finally
            {
                // Runs on success and failure alike, releasing the key material held by the AES
                // object.
                aes.Clear();
            }
        }

        /// <summary>
        /// Walks the ciphertext in 17-byte records and keeps the same layout in the output: the
        /// counter byte is copied through, then the 16-byte block follows. All-zero blocks are
        /// copied as is; the others are decrypted with AES-256, a zero IV and no padding. Only the
        /// first 32 bytes of the session key are used. A length that is not a multiple of 17 makes
        /// the last block copy throw.
        /// </summary>
        private static byte[] DecryptBioData(byte[] encryptedData, byte[] sessionKey)
        {
            var result = new List<byte>();
            var key = new byte[32];
            Array.Copy(sessionKey, 0, key, 0, key.Length);
            var iv = new byte[16];
            using (var aes = new AesManaged { KeySize = 256, Key = key, IV = iv, Mode = CipherMode.CBC, Padding = PaddingMode.None, BlockSize = 128 })
            {
                for (int offset = 0; offset < encryptedData.Length; offset += 17)
                {
                    var block = new byte[16];
                    var counter = encryptedData[offset];
                    Array.Copy(encryptedData, offset + 1, block, 0, block.Length);

                    result.Add(counter);

                    if (Array.TrueForAll(block, k => k == 0))
                    {
                        result.AddRange(block);
                        continue;
                    }
                    // Resetting the IV and creating a new decryptor for each block means no record
                    // depends on the one before it.
                    aes.IV = iv;
                    using (MemoryStream input = new MemoryStream(block))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (MemoryStream output = new MemoryStream())
                            {
                                byte[] buffer = new byte[aes.BlockSize / 8];
                                int count = cryptoStream.NetCompatibleRead(ref buffer);
                                while (count > 0)
                                {
                                    output.Write(buffer, 0, count);
                                    count = cryptoStream.NetCompatibleRead(ref buffer);
                                }
                                byte[] decrypted = output.ToArray();
                                result.AddRange(decrypted);
                            }
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Decodes the stored plaintext again without decrypting. DecryptedSignatureData must
        /// already be set by a decryption or by loading, since a null array makes data.Length
        /// throw.
        /// </summary>
        public List<SignaturePacket> DecodeDecryptedBioData(int maxY, bool airMovesSupported)
        {
            return DecodeBioData(this.DecryptedSignatureData, maxY, airMovesSupported);
        }

        /// <summary>
        /// Reads 17-byte records, skips all-zero blocks and decodes the rest into strokes.
        /// previousCounter starts at the first counter, so the first record advances time by one
        /// step. The strokes are then joined into one list, with a zero-pressure copy of the last
        /// packet inserted between consecutive strokes: strokes [a, b] and [c] become a, b, b at
        /// pressure 0, c.
        /// </summary>
        private static List<SignaturePacket> DecodeBioData(byte[] data, int maxY, bool airMovesSupported)
        {
            SignaturePacket lastPacket;
            int time = 0;
            byte previousCounter = 0;
            int offset = 0, index = 0;

            if (data.Length > 0)
            {
                previousCounter = data[0];
            }
            var strokes = new List<KeyValuePair<int, List<SignaturePacket>>>();



            while (offset < data.Length)
            {

                byte[] block = new byte[16];
                byte counter = data[offset];
                Array.Copy(data, offset + 1, block, 0, block.Length);

                if (!Array.TrueForAll(block, v => v == 0))
                {
                    DecodeBlock(strokes, block, ref time, counter, previousCounter, maxY, airMovesSupported);
                }

                offset += 17;
                // Updated for skipped all-zero blocks too, so the counter step taken by such a
                // block adds no time.
                previousCounter = counter;
            }

            var result = new List<SignaturePacket>();
            for (index = 0; index < strokes.Count; index++)
            {
                KeyValuePair<int, List<SignaturePacket>> stroke = strokes[index];
                if (stroke.Value.Count > 0)
                {
                    if (result.Count > 0)
                    {
                        lastPacket = result[result.Count - 1];
                        result.Add(new SignaturePacket { X = lastPacket.X, Y = lastPacket.Y, Time = lastPacket.Time, Pressure = 0 });
                    }

                    result.AddRange(stroke.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Drops packets with pressure of 0 or below unless air moves are supported, and clamps
        /// negative pressure to 0. A new stroke starts whenever the id differs from the last
        /// stroke's id, so an id that reappears later opens a separate stroke. Y is flipped against
        /// maxY: with maxY 1000, a raw y of 200 is stored as 800.
        /// </summary>
        private static void AddPacket(List<KeyValuePair<int, List<SignaturePacket>>> strokes, int strokeId, int x, int y, short pressure, int time, int maxY, bool airMovesSupported)
        {
            if (pressure > 0 || airMovesSupported)
            {
                if (strokes.Count == 0)
                {
                    strokes.Add(new KeyValuePair<int, List<SignaturePacket>>(strokeId, new List<SignaturePacket>()));
                }
                if (strokes[strokes.Count - 1].Key != strokeId)
                {
                    strokes.Add(new KeyValuePair<int, List<SignaturePacket>>(strokeId, new List<SignaturePacket>()));
                }
                strokes[strokes.Count - 1].Value.Add(new SignaturePacket
                {
                    X = x,
                    Y = maxY - y,
                    Pressure = Math.Max((short)0, pressure),
                    Time = time
                });
            }
        }

        /// <summary>
        /// Each block carries two packets, each made of four little-endian 16-bit fields: stroke
        /// id, x, y, pressure. A packet counts as present if x, y or pressure is nonzero; the
        /// stroke id is not checked. Time advances once per block, and the second packet is stamped
        /// 2 later when the first is present. Pressure is reinterpreted as short, so a raw 0xFFFF
        /// becomes -1 and is dropped unless air moves are supported.
        /// </summary>
        private static void DecodeBlock(List<KeyValuePair<int, List<SignaturePacket>>> strokes, byte[] block, ref int time, byte counter, byte previousCounter, int maxY, bool airMovesSupported)
        {
            UInt16 strokeId1 = (UInt16)(block[0] | block[1] << 8);
            UInt16 x1 = (UInt16)(block[2] | block[3] << 8);
            UInt16 y1 = (UInt16)(block[4] | block[5] << 8);
            UInt16 pressure1 = (UInt16)(block[6] | block[7] << 8);
            UInt16 strokeId2 = (UInt16)(block[8] | block[9] << 8);
            UInt16 x2 = (UInt16)(block[10] | block[11] << 8);
            UInt16 y2 = (UInt16)(block[12] | block[13] << 8);
            UInt16 pressure2 = (UInt16)(block[14] | block[15] << 8);

            var hasFirst = (x1 != 0 || y1 != 0 || pressure1 != 0);
            var hasSecond = (x2 != 0 || y2 != 0 || pressure2 != 0);

            if (!hasFirst && !hasSecond)
            {
                return;
            }

            AdvanceTime(ref time, counter, previousCounter, 2);

            if (hasFirst)
            {
                AddPacket(strokes, strokeId1, x1, y1, (short)pressure1, time, maxY, airMovesSupported);
            }
            if (hasSecond)
            {
                if (hasFirst)
                {
                    time = time + 2;
                }
                AddPacket(strokes, strokeId2, x2, y2, (short)pressure2, time, maxY, airMovesSupported);
            }
        }

        /// <summary>
        /// Turns counter gaps into time, counting each missing counter value as two packets of one
        /// step each. The first call and an unchanged counter add a single step. Forward: previous
        /// 5, counter 7 adds (7-5-1)*4+2 = 6. A smaller counter is taken to have wrapped past 255:
        /// previous 250, counter 2 gives k 248 and adds (256-248-1)*4+2 = 30, the same as a forward
        /// gap of 8.
        /// </summary>
        private static void AdvanceTime(ref int time, byte counter, byte previousCounter, int step)
        {
            if (time == 0 || counter == previousCounter)
            {
                time = time + step;
            }
            else if (counter < previousCounter)
            {
                var k = previousCounter - counter;
                time = time + ((256 - k - 1) * 2 * step + step);
            }
            else
            {
                time = time + ((counter - previousCounter - 1) * 2 * step + step);
            }
        }
    }
}

using System;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Utilities.Xml;
using System.IO;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Das Klasse representiert die Signaturdaten im von signotec bereitgestellten Datencontainerformat.
    /// </summary>
    public class SignotecSignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// Die Wurzelkontenernode diese Datentypes.
        /// </summary>
        public const string XmlRootNode = "SignotecSignatureDataContainer";

        #region constructors

        /// <summary>
        /// Der simple Konstruktor.
        /// </summary>
        public SignotecSignatureDataContainer()
        { }

        /// <summary>
        /// Der Klonkonstruktor (Copy Konstruktor).
        /// </summary>
        /// <param name="signatureDataContainer">
        /// Eine zu klonende Instanz des SignotecSignatureDataContainers.
        /// </param>
        public SignotecSignatureDataContainer(SignotecSignatureDataContainer signatureDataContainer)
            : this()
        {
            // A null source yields an empty instance. Copying goes through a full XML round trip,
            // so the clone is rebuilt from serialized values and must pass the same checks as
            // loading.
            if (signatureDataContainer != null)
            { this.LoadFromXmlDocument(signatureDataContainer.ToXmlDocument()); }
        }

        #endregion

        #region properties

        /// <summary>
        /// Das Attribut gibt die hexadezimalen Daten der verschlüsselten Signaturdaten wieder.
        /// </summary>
        public string EncryptedSignatureData { get; internal set; }

        /// <summary>
        /// Die Identifikation des Zertifikates mit dem die Signaturdaten verschlüsselt oder die 
        /// Biometriesignatur erstellt sind.
        /// </summary>
        public string EncryptionCertificateIdentifier { get; internal set; }

        /// <summary>
        /// Klasse, welche die Signatur- und zugehörigen Daten beinhaltet, welche vom signotec-System
        /// erstellt worden sind.
        /// </summary>
        public EncryptedSignatureDataContainer EncryptedSignatureDataContainer { get; internal set; }

        #endregion

        #region methods

        /// <summary>
        /// Die Methode erzeugt ein XmlDocument vom SignotecSignatureDataContainerType.
        /// </summary>
        /// <returns>
        /// Das XmlDocument vom SignotecSignatureDataContainerType, welches die in der Instanz vorhandenen
        /// Werte beinhaltet.
        /// </returns>
        public XmlDocument ToXmlDocument()
        {
            using (MemoryStream tempStream = new MemoryStream())
            using (XmlTextWriter textWriter = new XmlTextWriter(tempStream, Encoding.UTF8))
            {
                textWriter.WriteStartElement(SignotecSignatureDataContainer.XmlRootNode);
                // Attributes must be written directly after the start element, before any child
                // element.
                textWriter.WriteAttributeString("version", "1.1");

                textWriter.WriteStartElement("EncryptedSignatureData");
                textWriter.WriteString(this.EncryptedSignatureData);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("EncryptionCertificateIdentifier");
                textWriter.WriteString(this.EncryptionCertificateIdentifier);
                textWriter.WriteEndElement();

                // das Xml direkt hineinschreiben, da es ja bereits valide ist
                textWriter.WriteRaw(this.EncryptedSignatureDataContainer.ToXmlDocument().DocumentElement.OuterXml);

                textWriter.WriteEndElement();

                // Flush pushes the buffered output into the stream before it is read back.
                textWriter.Flush();

                // Rewind, otherwise the reader starts at the end of the written data.
                tempStream.Position = 0;

                // The document is parsed while the stream is still open, before the using blocks
                // dispose it.
                XmlDocument xmlDocument = SafeXmlDocument.FromStream(tempStream, false);

                return xmlDocument;
            }
        }

        /// <summary>
        /// Die Methode extrahiert den Subjektnamen des Zertifikates, welches zur Ver-/Entschlüsselung der Signaturdaten
        /// verwendet worden ist.
        /// </summary>
        /// <returns>
        /// Der Subjektname des Zertifikates, welches zur Ver-/Entschlüsselung der Signaturdaten verwendet 
        /// worden ist.
        /// </returns>
        public string GetSubjectFromCertificateIdentifier()
        {
            if (string.IsNullOrEmpty(this.EncryptionCertificateIdentifier))
            { return string.Empty; }

            int i = this.EncryptionCertificateIdentifier.LastIndexOf('(');
            if (i < 0)
            { return this.EncryptionCertificateIdentifier; }

            // The identifier is expected as "subject (serial)". Using the last '(' keeps
            // parentheses inside the subject intact. Remove(i - 1) also drops the space before the
            // bracket. For example, "CN=Test (0A1B)" gives i = 8, and Remove(7) returns "CN=Test".
            return this.EncryptionCertificateIdentifier.Remove(i - 1);
        }


        /// <summary>
        /// Die Methode extrahiert das mit der Biometiesignatur verbundene Hash.
        /// </summary>
        /// <param name="binding">
        /// Das vorhandene Binding (HashBinding oder MultiBinding).
        /// </param>
        /// <returns>
        /// Das HashBinding, welches die gewünschte Information enthält.
        /// </returns>
        public static HashBinding ExtractDocumentHash(IBinding binding)
        {
            {
                MultiBinding mb = binding as MultiBinding;
				if (mb != null)
				{
					// A MultiBinding is accepted only with exactly one entry, and that entry must
					// be a HashBinding. Any other input, including null, falls through to the
					// fixed result below.
					if (mb.Bindings != null
                        && mb.Bindings.Count == 1 && mb.Bindings[0] is HashBinding)
					{
						return mb.Bindings[0] as HashBinding;
					}
				}
				else
                if (binding is HashBinding)
                { return binding as HashBinding; }
            }

            return HashBinding.FromData(new byte[] { 0, 1, 2, 3 },
                                        Digest.DigestAlgorithms.Sha512);
        }

        /// <summary>
        /// Die Methode extrahiert die Seriennummer des Zertifikates, welches zur Ver-/Entschlüsselung der Signaturdaten
        /// verwendet worden ist.
        /// </summary>
        /// <returns>
        /// Die Seriennummer des Zertifikates, welches zur Ver-/Entschlüsselung der Signaturdaten verwendet 
        /// worden ist.
        /// </returns>
        public string GetSerialNumberFromCertificateIdentifier()
        {
            if (string.IsNullOrEmpty(this.EncryptionCertificateIdentifier))
            { return string.Empty; }

            int i = this.EncryptionCertificateIdentifier.LastIndexOf('(');
            if (i < 0)
            { return string.Empty; }

            int j = this.EncryptionCertificateIdentifier.IndexOf(')', startIndex: i);
            // For "CN=Test (0A1B)", i = 8 and j = 13, so Substring(9, 4) returns "0A1B". Without
            // any '(' the serial is empty while the subject is the whole string.
            return this.EncryptionCertificateIdentifier.Substring(startIndex: i + 1, length: (j - i - 1));
        }

        /// <summary>
        /// Die Methode lädt Werte der Instanz von einem XmlString im SignotecSignatureDataContainerType.
        /// </summary>
        /// <param name="signotecSignatureDataContainerXmlString">
        /// Der Xml-String, welcher geladen werden soll.
        /// </param>
        public void LoadFromXmlString(string signotecSignatureDataContainerXmlString)
        {
            // Parsing is delegated to SafeXmlDocument. All validation happens in
            // LoadFromXmlDocument.
            XmlDocument xmlDoc = SafeXmlDocument.FromString(signotecSignatureDataContainerXmlString, false);
            this.LoadFromXmlDocument(xmlDoc);
        }

        /// <summary>
        /// Die Methode lädt Werte der Instanz von einem XmlDocument im SignotecSignatureDataContainerType.
        /// </summary>
        /// <param name="signotecSignatureDataContainerXml">
        /// Das XmlDocument, welches geladen werden soll.
        /// </param>
        public void LoadFromXmlDocument(XmlDocument signotecSignatureDataContainerXml)
        {
            XmlElement documentElement = signotecSignatureDataContainerXml.DocumentElement;

            try
            {
                // Everything inside this try is rethrown as SignatureDataXmlParseFailedException.
                // That includes a missing child node, whose SelectSingleNode result is null. A
                // null document fails before the try and is not wrapped.
                if (null == documentElement
                    || !documentElement.Name.Equals(SignotecSignatureDataContainer.XmlRootNode))
                {
                    // The root name comparison is case-sensitive.
                    throw new ArgumentException(
                        @"No valid SignotecSignatureDataContainer type in xml data. No node "
                        + @"named 'SignotecSignatureDataContainer' found.");
                }

                // Both elements are required. The properties are assigned one by one, so a later
                // failure leaves this instance partly overwritten.
                this.EncryptedSignatureData = documentElement.SelectSingleNode(@"EncryptedSignatureData")
                    .InnerText;
                this.EncryptionCertificateIdentifier = documentElement.SelectSingleNode(
                        @"EncryptionCertificateIdentifier")
                    .InnerText;

                // An already encrypted container is preferred. A plain SignatureDataContainer is
                // encrypted on load, so the property only ever holds the encrypted form.
                if (null != documentElement.SelectSingleNode(@"EncryptedSignatureDataContainer"))
                {
                    this.EncryptedSignatureDataContainer = EncryptedSignatureDataContainer.FromXmlString(
                        documentElement.SelectSingleNode(@"EncryptedSignatureDataContainer").OuterXml);
                }
                else if (null != documentElement.SelectSingleNode(@"SignatureDataContainer"))
                {
                    this.EncryptedSignatureDataContainer = SignatureDataContainer.FromXmlString(
                            documentElement.SelectSingleNode(@"SignatureDataContainer").OuterXml)
                        .Encrypt();
                }
                else
                {
                    // Thrown only to be wrapped by the catch below.
                    throw new ApplicationException("No SignatureDataContainer and " +
                                                   "no EncryptedSignatureDataContainer found.");
                }
            }
            catch (Exception e)
            {
                throw new SignatureDataXmlParseFailedException(
                    "Could not load an SignotecSignatureDataContainer from XML document.",
                    signotecSignatureDataContainerXml, e);
            }
        }

        #endregion

        #region static methods

        /// <summary>
        /// Die statische Methode erzeugt eine neue Instanz und lädt die Instanzwerte von einem XmlString 
        /// im SignotecSignatureDataContainerType.
        /// </summary>
        /// <param name="signotecSignatureDataContainerXmlString">
        /// Der Xml-String, welcher geladen werden soll.
        /// </param>
        /// <returns>
        /// Die erzeugte Instanz der Klasse.
        /// </returns>
        public static SignotecSignatureDataContainer FromXmlString(string signotecSignatureDataContainerXmlString)
        {
            SignotecSignatureDataContainer instance = new SignotecSignatureDataContainer();
            instance.LoadFromXmlString(signotecSignatureDataContainerXmlString);

            return instance;
        }

        /// <summary>
        /// Die statische Methode erzeugt eine neue Instanz und lädt die Instanzwerte von einem XmlDocument 
        /// im SignotecSignatureDataContainerType.
        /// </summary>
        /// <param name="signotecSignatureDataContainerXml">
        /// Das XmlDocument, welches geladen werden soll.
        /// </param>
        /// <returns>
        /// Die erzeugte Instanz der Klasse.
        /// </returns>
        public static SignotecSignatureDataContainer FromXmlDocument(
            XmlDocument signotecSignatureDataContainerXml)
        {
            SignotecSignatureDataContainer instance = new SignotecSignatureDataContainer();
            instance.LoadFromXmlDocument(signotecSignatureDataContainerXml);

            return instance;
        }

        #endregion
    }
}

using System;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
   /// <summary>
   /// Represents a Signotec signature data container.
   /// </summary>
   public partial class SignotecSignatureDataContainer : ISignatureDataContainer
   {
      #region Fields

      /// <summary>
      /// Name of the XML root node.
      /// </summary>
      public const string XmlRootNode = "SignotecSignatureDataContainer";

      /// <summary>
      /// Base64 encoded TBS-hash-encrypted signature data
      /// </summary>
      private string _encryptedSignatureData;
      /// <summary>
      /// Identifier of the encryption certificate
      /// </summary>
      private string _encryptionCertificateIdentifier;

      /// <summary>
      /// The encrypted signature data container
      /// </summary>
      private EncryptedSignatureDataContainer _encryptedSignatureDataContainer;

      #endregion

      #region public SignotecSignatureDataContainer(SignotecSignatureDataContainer signatureDataContainer)
      /// <summary>
      /// Initializes a new instance of the <see cref="SignotecSignatureDataContainer"/> class.
      /// </summary>
      /// <param name="signatureDataContainer">Existing <see cref="SignotecSignatureDataContainer"/>, can be null.</param>
      public SignotecSignatureDataContainer(SignotecSignatureDataContainer signatureDataContainer)
         : this()
      {
         // A null source leaves the instance as the parameterless constructor built it.
         if (signatureDataContainer != null)
         {
            // Copies by round-tripping through XML, so the new instance shares no references with
            // the source; any field not written by ToXmlDocument is not copied.
            LoadFromXmlDocument(signatureDataContainer.ToXmlDocument());
         }
      }
      #endregion

      #region public string EncryptedSignatureData
      /// <summary>
      /// Gets encrypted signature data as a base64-encoded string.
      /// </summary>
      public string EncryptedSignatureData
      {
         get
         {
            return _encryptedSignatureData;
         }
      }

      /// <summary>
      /// Sets the encrypted signature data.
      /// </summary>
      /// <param name="value">base64-encoded data.</param>
      internal void SetEncryptedSignatureData(String value)
      {
         _encryptedSignatureData = value;
      }
      #endregion

      #region public string EncryptionCertificateIdentifier
      /// <summary>
      /// Gets the encryption certificate identifier.
      /// </summary>
      public string EncryptionCertificateIdentifier
      {
         get
         {
            return _encryptionCertificateIdentifier;
         }
      }

      /// <summary>
      /// Sets the encryption certificate identifier.
      /// </summary>
      /// <param name="value">The value.</param>
      internal void SetEncryptionCertificateIdentifier(string value)
      {
         _encryptionCertificateIdentifier = value;
      }
      #endregion

      #region public EncryptedSignatureDataContainer EncryptedSignatureDataContainer
      /// <summary>
      /// Gets the encrypted signature data container.
      /// </summary>
      /// <value>
      /// The encrypted signature data container.
      /// </value>
      public EncryptedSignatureDataContainer EncryptedSignatureDataContainer
      {
         get
         {
            return _encryptedSignatureDataContainer;
         }
      }


      /// <summary>
      /// Sets the encrypted signature data container.
      /// </summary>
      /// <param name="encryptedSignatureDataContainer">The encrypted signature data container.</param>
      internal void SetEncryptedSignatureDataContainer(EncryptedSignatureDataContainer encryptedSignatureDataContainer)
      {
         _encryptedSignatureDataContainer = encryptedSignatureDataContainer;
      }
      #endregion

      #region public System.Xml.XmlDocument ToXmlDocument()
      /// <summary>
      /// Packs all data into a common xml data model.
      /// </summary>
      /// <returns>
      /// the xml document
      /// </returns>
      public System.Xml.XmlDocument ToXmlDocument()
      {
         using (var stream = new System.IO.MemoryStream())
         using (var xmlWriter = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8))
         {
            xmlWriter.WriteStartElement(XmlRootNode); // <SignotecSignatureDataContainer>

            // This is an ordinary attribute named "Xmlns", not a namespace declaration, so the
            // child elements stay in no namespace and LoadFromXmlDocument can select them by bare
            // name.
            xmlWriter.WriteAttributeString("Xmlns", "http://quateza.com/schemas/SignotecSignatureDataContainer/1.0");
            xmlWriter.WriteStartElement("EncryptedSignatureData"); //   <EncryptedSignatureData>
            xmlWriter.WriteString(this.EncryptedSignatureData);    //   </EncryptedSignatureData>
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("EncryptionCertificateIdentifier"); //<EncryptionCertificateIdentifier>
            // A null identifier writes nothing, giving an empty element that reads back as an
            // empty string.
            xmlWriter.WriteString(this.EncryptionCertificateIdentifier);   //   </ EncryptionCertificateIdentifier >
            xmlWriter.WriteEndElement();
            // Throws when no encrypted signature data container has been set, since ToXmlDocument
            // is called on it unconditionally.
            xmlWriter.WriteRaw(this.EncryptedSignatureDataContainer.ToXmlDocument().DocumentElement.OuterXml);
            xmlWriter.WriteEndElement();                               //</SignotecSignatureDataContainer>

            xmlWriter.Flush();
            // Rewinds the stream so the document is read from the first byte just written; without
            // it the reader starts at the end and sees nothing.
            stream.Position = 0;
            return Utilities.Xml.SafeXmlDocument.FromStream(stream, false);
         }
      }
      #endregion

      #region public string GetSubjectFromCertificateIdentifier()
      /// <summary>
      /// Gets the subject of the certificate encoded in the certificate identitfier.
      /// The EncryptionCertificateIdentifier contains a certificate issuer and a serial number,
      /// e.g. <code>CN=Example Root CA,O=Example Org,C=AT (31 7D)</code>.
      /// This method returns the part of the string before the parenthesis, e.g.<code>
      /// CN=Example Root CA,O=Example Org,C=AT</code>.
      /// </summary>
      /// <returns></returns>
      public string GetSubjectFromCertificateIdentifier()
      {
         if (string.IsNullOrEmpty(this.EncryptionCertificateIdentifier))
         {
            return string.Empty;
         }

         // LastIndexOf is used so that parentheses inside the subject do not end the subject
         // early.
         int serialNumberStartIndex = this.EncryptionCertificateIdentifier.LastIndexOf('(');

         if (serialNumberStartIndex < 0) //if ( '(' ) is not found, -1 is returned
         {
            // With no parenthesis, the whole identifier is treated as the subject.
            return this.EncryptionCertificateIdentifier;
         }

         // Removes the character before '(' as well, assuming a single separating space:
         // "CN=Example Root CA,O=Example Org,C=AT (31 7D)" yields "CN=Example Root CA,O=Example
         // Org,C=AT". If '(' is the first character, the index becomes -1 and Remove throws.
         return this.EncryptionCertificateIdentifier.Remove(serialNumberStartIndex - 1);
      }
      #endregion

      #region public string GetSerialNumberFromCertificateIdentifier()
      /// <summary>
      /// Gets the serial number of the certificate encoded in the certificate identitfier.
      /// The EncryptionCertificateIdentifier contains a certificate issuer and a serial number,
      /// e.g. <code>CN=Example Root CA,O=Example Org,C=AT (31 7D)</code>.
      /// This method returns the part of the string inside the parenthesis, e.g.<code>31 7D</code>.
      /// </summary>
      /// <returns></returns>
      public string GetSerialNumberFromCertificateIdentifier()
      {
         if (string.IsNullOrEmpty(this.EncryptionCertificateIdentifier))
         {
            return string.Empty;
         }

         int serialNumberStartIndex = this.EncryptionCertificateIdentifier.LastIndexOf('(');

         if (serialNumberStartIndex < 0) //if ( '(' ) is not found, -1 is returned
         {
            // With no parenthesis, no serial number is reported, rather than the whole string.
            return string.Empty;
         }

         // Searches for ')' only after the '(' found above; if there is none the index is -1 and
         // Substring throws.
         int serialNumberEndIndex = this.EncryptionCertificateIdentifier.IndexOf(')', serialNumberStartIndex);

         // For "... (31 7D)" with '(' at 38 and ')' at 44, this takes 5 characters from 39, giving
         // "31 7D".
         return this.EncryptionCertificateIdentifier.Substring(serialNumberStartIndex + 1,
            serialNumberEndIndex - serialNumberStartIndex - 1);
      }
      #endregion

      #region public void LoadFromXmlString(string signotecSignatureDataContainerXmlString)
      /// <summary>
      /// Fills this instance with data from a xml data model string.
      /// </summary>
      /// <param name="signotecSignatureDataContainerXmlString">The signature data container XML.</param>
      /// <exception cref="ArgumentException">If the passed XML could not be parsed.</exception>
      public void LoadFromXmlString(string signotecSignatureDataContainerXmlString)
      {
         var document = Utilities.Xml.SafeXmlDocument.FromString(signotecSignatureDataContainerXmlString, false);

         this.LoadFromXmlDocument(document);
      }
      #endregion

      #region public void LoadFromXmlDocument(System.Xml.XmlDocument signotecSignatureDataContainerXml)
      /// <summary>
      /// Fills this instance with data from a xml data model.
      /// </summary>
      /// <param name="signotecSignatureDataContainerXml">The signature data container XML.</param>
      /// <exception cref="ArgumentException">If the passed XML could not be parsed.</exception>
      public void LoadFromXmlDocument(System.Xml.XmlDocument signotecSignatureDataContainerXml)
      {
         var root = signotecSignatureDataContainerXml.DocumentElement;

         try
         {
            // Root name comparison is ordinal and case-sensitive.
            if (root == null || !root.Name.Equals(XmlRootNode))
            {
               throw new ArgumentException(ErrorMessages.SignotecSignatureDataContainerWrongXmlRoot);
            }

            // A missing child element makes SelectSingleNode return null; the resulting exception
            // is wrapped by the catch below like any other parse failure.
            this.SetEncryptedSignatureData(root.SelectSingleNode("EncryptedSignatureData").InnerText);
            this.SetEncryptionCertificateIdentifier(root.SelectSingleNode("EncryptionCertificateIdentifier").InnerText);

            // An existing encrypted container is taken as is; a plain SignatureDataContainer is
            // accepted too and encrypted while loading, so the instance always ends up holding the
            // encrypted form.
            if (root.SelectSingleNode("EncryptedSignatureDataContainer") != null)
            {
               this.SetEncryptedSignatureDataContainer(EncryptedSignatureDataContainer.FromXmlString(
                  root.SelectSingleNode("EncryptedSignatureDataContainer").OuterXml));
            }
            else if (root.SelectSingleNode("SignatureDataContainer") != null)
            {
               this.SetEncryptedSignatureDataContainer(
                  SignatureDataContainer.FromXmlString(root.SelectSingleNode("SignatureDataContainer").OuterXml)
                                        .Encrypt());

            }
            else
            {
               // One of the two container elements must be present, otherwise loading fails.
               throw new ApplicationException(ErrorMessages.ExceptionNotSupportedMissingData);
            }
         }
         catch (Exception exception)
         {
            // Every failure, including the wrong-root ArgumentException, surfaces as
            // SignatureDataXmlParseFailedException, with the inner exception preserving the cause.
            throw new Exceptions.SignatureDataXmlParseFailedException(ErrorMessages.ExceptionSignatureDataDeserialization, signotecSignatureDataContainerXml, exception);
         }
         
      }
      #endregion

      #region public static SignotecSignatureDataContainer FromXmlString(string signotecSignatureDataContainerXmlString)
      /// <summary>
      /// Deserializes a Signotec signature data container from its xml data model.
      /// </summary>
      /// <param name="signotecSignatureDataContainerXmlString">The signature data container XML.</param>
      /// <returns>
      /// The  <see cref="SignotecSignatureDataContainer" />.
      /// </returns>
      /// <exception cref="ArgumentException">If the specified XML could not be parsed.</exception>
      public static SignotecSignatureDataContainer FromXmlString(
         string signotecSignatureDataContainerXmlString)
      {
         // Relies on the parameterless constructor from the other part of this partial class.
         var signatureDataContainer = new SignotecSignatureDataContainer();
         signatureDataContainer.LoadFromXmlString(signotecSignatureDataContainerXmlString);
         return signatureDataContainer;
      }
      #endregion

      #region public static SignotecSignatureDataContainer FromXmlDocument(System.Xml.XmlDocument signotecSignatureDataContainerXml)
      /// <summary>
      /// Deserializes a Signotec signature data container from its xml data model.
      /// </summary>
      /// <param name="signotecSignatureDataContainerXml">The signature data container XML.</param>
      /// <returns>
      /// The  <see cref="SignotecSignatureDataContainer" />.
      /// </returns>
      /// <exception cref="ArgumentException">If the specified XML could not be parsed.</exception>
      public static SignotecSignatureDataContainer FromXmlDocument(
         System.Xml.XmlDocument signotecSignatureDataContainerXml)
      {
         var signatureDataContainer = new SignotecSignatureDataContainer();
         signatureDataContainer.LoadFromXmlDocument(signotecSignatureDataContainerXml);
         return signatureDataContainer;
      }
      #endregion
   }
}

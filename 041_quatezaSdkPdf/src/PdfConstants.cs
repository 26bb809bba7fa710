/*
 * Collects PDF name strings used as dictionary keys and values: standard signature dictionary
 * names, DSS and extension entries, form field keys, and product-specific entries for an encrypted
 * signature container.
 */
namespace quateza.Sdk.Pdf
{
    internal static class PdfConstants
    {
        #region global (adobe acrobat compatible) constants

        /// <summary>
        /// V holds a field's value; for a signature field it refers to the signature dictionary.
        /// </summary>
        public const string PdfNameV = "V";
        public const string PdfNameAnnot = "Annot";
        public const string PdfNameType = "Type";
        /// <summary>
        /// FT is the field type key; Sig marks a signature field and Btn a button field.
        /// </summary>
        public const string PdfNameFt = "FT";
        public const string PdfNameSig = "Sig";
        public const string PdfNameFilter = "Filter";
        /// <summary>
        /// Adobe.PPKLite is a value for the Filter entry, naming the signature handler.
        /// </summary>
        public const string PdfNameAdobePpkLite = "Adobe.PPKLite";
        public const string PdfNameSubFilter = "SubFilter";
        /// <summary>
        /// These SubFilter values select detached PKCS#7 or PKCS#7 over a SHA-1 digest.
        /// </summary>
        public const string PdfNameFilterDetached = "adbe.pkcs7.detached";
        public const string PdfNameFilterSha1 = "adbe.pkcs7.sha1";
        public const string PdfNameReason = "Reason";
        public const string PdfNameLocation = "Location";
        public const string PdfNameContactInfo = "ContactInfo";
        /// <summary>
        /// PdfModifiedDate below is also M, so both constants address the same entry.
        /// </summary>
        public const string PdfNameTime = "M";
        /// <summary>
        /// ByteRange lists the file spans covered by the digest, which leave out the Contents value
        /// holding the signature bytes.
        /// </summary>
        public const string PdfNameContents = "Contents";
        public const string PdfNameByteRange = "ByteRange";
        #endregion

        #region Quateza Specific file transformation streams and sub-dictionaries
        public const string Version = "version";
        public const string QuatezaSignature = "quateza_signature";
        public const string EncContainerName = "EncContainer"; //name of the object containing the 
        // signature data container
        public const string EncContainerStreamName = "EncContainerStream"; //name of the zLib compressed stream
        // containing the signature data container
        public const string BankIdResponse = "BankIdResponse";
        public const string CustomFieldsName = "CustomFields";
        #endregion

        #region Quateza specific encryption/decryption constants
        public const string EncCertName = "EncCert"; //name of the object containing the certificate used
        // for signature data encryption
        public const string EncSigName = "EncSig"; //name of the object containing the pen signature, encrypted
        // with a random key, that is encrypted with the above mentioned certificate
        public const string EncSigOld = "Encsig";
        /// <summary>
        /// EmbeddedFiles is the embedded-file name tree in the Names dictionary; AcroForm is the
        /// catalog's interactive form entry.
        /// </summary>
        public const string EmbeddedFiles = "EmbeddedFiles";
        public const string AcroForm = "AcroForm";
        /// <summary>
        /// T is a field's partial name, Rect an annotation rectangle, F its flags and P its page.
        /// </summary>
        public const string PdfNameT = "T";
        public const string PdfNameRect = "Rect";
        public const string PdfNameF = "F";
        public const string PdfNameP = "P";
        public const string PdfNameSubtype = "Subtype";
        /// <summary>
        /// The document security store, whose Certs, CRLs and OCSPs arrays hold validation data.
        /// </summary>
        public const string PdfNameDss = "DSS";
        /// <summary>
        /// Under Extensions, the ADBE entry gives a BaseVersion and an ExtensionLevel.
        /// </summary>
        public const string PdfNameExtensions = "Extensions";
        public const string PdfNameExtensionsAdobe = "ADBE";
        public const string PdfNameBaseVersion = "BaseVersion";
        public const string PdfNameExtensionLevel = "ExtensionLevel";
        public const string PdfNameCerts = "Certs";
        public const string PdfNameCrls = "CRLs";
        public const string PdfNameOcsps = "OCSPs";
        public const string PdfNameAnnots = "Annots";
        /// <summary>
        /// DocTimeStamp is the Type of a document timestamp, whose SubFilter is ETSI.RFC3161;
        /// ETSI.CAdES.detached is the PAdES SubFilter.
        /// </summary>
        public const string PdfNameTypeDocTimeStamp = "DocTimeStamp";
        public const string PdfNameFilterRfc3161 = "ETSI.RFC3161";
        public const string PdfNameFilterPades = "ETSI.CAdES.detached";
        #endregion

        #region Dictionary keys to be embedded in a pdf.
        public const string PdfNameName = "NM";
        public const string PdfCreationDate = "CreationDate";
        public const string PdfModifiedDate = "M";
        #endregion

        /// <summary>
        /// Opt lists choice options; AP is the appearance dictionary, whose N entry is the normal
        /// appearance.
        /// </summary>
        public const string PdfNameOpt = "Opt";
        public const string PdfNameAppearance = "AP";
        public const string PdfNameN = "N";
        public const string PdfNameParent = "Parent";
        /// <summary>
        /// DV is a field's default value and DA its default appearance string.
        /// </summary>
        public const string PdfNameDefaultValue = "DV";
        public const string PdfNameDefaultAppearance = "DA";
        public const string PdfNameBoundingBox = "BBox";
        public const string PdfNameMatrix = "Matrix";
        public const string PdfNameBtn = "Btn";
        public const string QuatezaDictEntryBatchId = "BatchId";
        /// <summary>
        /// SigFlags sits in the AcroForm dictionary.
        /// </summary>
        public const string PdfNameSigFlags = "SigFlags";
        public const string PdfNameForm = "Form";
        public const string PdfNameFontFamily = "FontFamily";
        public const string PdfNameXObject = "XObject";
        public const string PdfNameAction = "Action";
        public const string PdfNameFields = "Fields";
        /// <summary>
        /// Lock on a signature field points to a SigFieldLock dictionary whose Action and Fields
        /// entries choose the fields to lock.
        /// </summary>
        public const string PdfNameLock = "Lock";
        /// <summary>
        /// TransformMethod and TransformParams sit in each signature Reference dictionary; Data
        /// points at the referenced object.
        /// </summary>
        public const string PdfNameTransformParams = "TransformParams";
        public const string PdfNameReference = "Reference";
        public const string PdfNameData = "Data";
        public const string PdfNameTransformMethod = "TransformMethod";
        public const string PdfNameSigFieldLock = "SigFieldLock";
        /// <summary>
        /// DocMDP restricts document changes, UR grants usage rights and FieldMDP restricts changes
        /// to listed fields.
        /// </summary>
        public const string TransformMethodDocMDP = "DocMDP";
        public const string TransformMethodUR = "UR";
        public const string TransformMethodFieldMDP = "FieldMDP";
    }
}

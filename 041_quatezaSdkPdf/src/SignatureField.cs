using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Pdf.PdfForms;
using quateza.Sdk.Pdf.PdfParser;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf
{
    /// <summary>
	/// Creates a new signature field that is then used as a position for the inserted signature.
	/// </summary>
	/// <remarks>
	/// <para>
	/// To create a invisible signature field just use the default constructor. The new position
	/// for the signature field can be set afterwards using the <see cref="PositionLowerLeft"/>
	/// and <see cref="PositionUpperRight"/> properties.
	/// </para>
	/// <para>
	/// To create a visible signature field you must use a non-default constructor
	/// that sets the <b>position of the signature field</b> on the document. The signature
	/// field is then rendered at the set position on document rendering. This feature is
	/// useful when enforcing a <i>signature appearance</i>.
	/// </para>
	/// <para>
	/// Visible signature fields do interact with document rendering in various ways. Please refer to the
	/// interfaces documentation for details (<see cref="PdfSignatureManager.RenderPdfDocument(byte[],int,double,WatermarkPosition,bool)"/>)
	/// </para>
	/// <para>
	/// A SignatureField can work in 2 different modes. These modes are distinguished by the presence/absence
	/// of the <see cref="P:PdfParserProperties.SigFileLocation"/> property.
	/// </para>
	/// <para>
	/// When this property is present, all other properties are ignored and the signature field settings are
	/// read from the file this property points to.
	/// </para>
	/// </remarks>
	/// <seealso cref="PdfParserProperties.SigFileLocation"/>
	public class SignatureField
	{
		/// <summary>
		/// Holds only custom properties, with the dictionary's default case-sensitive key
		/// comparison. SetProperty is the only method here that adds entries, so keys are never
		/// null, empty or default names, and values are never null.
		/// </summary>
		private readonly Dictionary<string, string> m_properties = new Dictionary<string, string>();

		/// <summary>
		/// Gets or sets the lock that is applied when signing the document with a given signature field.
		/// </summary>
		/// <remarks>
		/// <para>The lock that is applied when signing the document with the given signature field.</para>
		/// <para>This property will only be considered, when inserting a visible signature.</para>
		/// <para>The property <see cref="AllowSigningOfLockedDocuments"/> has to be set to <b>true</b>
        /// to be able to sign a document with a given locked signature field.</para>
		/// <para>This property is only supported by ISO 32000-08.</para>
		/// <para><b>Note, that the update follows up on the current values of the signature properties,
		/// like seal overview level, timestamp, renewal timestamp, validation data placement and so on.</b></para>
		/// </remarks>
		/// <seealso cref="AllowSigningOfLockedDocuments"/>
        public PdfSignature.PdfSignatureLock PdfSignatureLock { get; set; }

		/// <summary>
		/// Leaves Name, page, corners, lock and flags at their type defaults, with no custom
		/// properties.
		/// </summary>
		public SignatureField()
		{
		}

		/// <summary>
		/// Copies name, page, corners and custom properties. A null template gives the same result
		/// as the default constructor.
		/// </summary>
		public SignatureField(SignatureField template)
			: this()
		{
			if (template == null)
				return;
			Name = template.Name;
			PositionPage = template.PositionPage;
			PositionLowerLeft = template.PositionLowerLeft;
			PositionUpperRight = template.PositionUpperRight;

			// Each value goes through SetProperty into this instance's own dictionary, so later
			// edits to the template's properties do not reach the copy.
			foreach (var propertyName in template.PropertyNames)
				SetProperty(propertyName, template.GetProperty(propertyName));
		}

        /// <summary>
        /// Reserved names. IsDefaultProperty matches them ignoring case, so no custom property can
        /// use any of them in any casing.
        /// </summary>
        public static readonly string[] DefaultProperties = new[]
            {
            PdfSignature.PdfSignature.ExpectedName,
            PdfSignature.PdfSignature.ExpectedCreationTimestamp,
            PdfSignature.PdfSignature.ExpectedReason,
            PdfSignature.PdfSignature.ExpectedContactInfo,
            PdfSignature.PdfSignature.ExpectedLocation,

            PdfSignature.PdfSignature.ExpectedTsaDomain,
            PdfSignature.PdfSignature.ExpectedTsaUser,
            PdfSignature.PdfSignature.ExpectedCertificate,
            PdfSignature.PdfSignature.ExpectedAlgorithm,
            PdfSignature.PdfSignature.ExpectedCompatibilityMode
        };

        /// <summary>
        /// A collection of the names of all properties defined for the signature field.
        /// <para>The order of items within the collection is not guaranteed. </para>
        /// </summary>
        public Dictionary<string, string>.KeyCollection PropertyNames
        {
            // This is the dictionary's live key view. It reflects later changes, and adding or
            // removing a property while enumerating it throws.
            get { return m_properties.Keys; }
        }

        /// <summary>
        /// The total number of properties defined for the signature field.
        /// <para>This number is always &gt;= 0 (zero).</para>
        /// </summary>
        public int PropertyCount
        {
            // Zero for a new field, because default properties are never stored in the dictionary.
            get { return m_properties.Keys.Count; }
        }

        /// <summary>
        /// Gets or sets the name of the signature field.
        /// </summary>
        /// <remarks>
        /// <para>The name of the signature field.</para>
        /// <para>If the name is not set, then a valid generic name is used.</para>
        /// </remarks>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the page on which the signature field should be inserted.
        /// </summary>
        /// <remarks>
        /// <para>The page on which the signature field should be inserted.</para>
        /// <para>Defaults to 0, which is the first page.</para>
        /// </remarks>
        public int PositionPage { get; set; }

        /// <summary>
        /// Gets or sets the upper right position of the signature field.
        /// </summary>
        /// <remarks>
        /// <para>The upper right position of the signature field.</para>
        /// <para>To create a visible signature field set this property accordingly.</para>
        /// </remarks>
        public PointD PositionUpperRight { get; set; }

        /// <summary>
        /// Gets or sets the lower left position of the signature field.
        /// </summary>
        /// <remarks>
        /// <para>The lower left position of the signature field.</para>
        /// <para>To create a visible signature field set this property accordingly.</para>
        /// </remarks>
        public PointD PositionLowerLeft { get; set; }

        /// <summary>
        /// Gets the size of the signature field.
        /// <para>The return value is always height and width &gt;= 0</para>
        /// </summary>
        /// <remarks>
        /// <para>The size of the signature field.</para>
        /// </remarks>
        public SizeD Size
        {
            // Width and height are absolute differences, so the corners may be given in either
            // order.
            get { return new SizeD(DimX(), DimY()); }
        }

        /// <summary>
        /// Gets or sets the AllowSigningOfLockedDocuments.
        /// </summary>
        /// <remarks>
        /// <para>Used to allow/forbid the signing of a locked document.</para>
        /// <para>If this is set to TRUE, the document with the given signature field, is allowed to be signed</para>
        /// <para>by the user, despite a possible existing document level lock.</para>
        /// <para>The default value is FALSE.</para>
        /// <para>This property is only supported by ISO 32000-08.</para>
        /// <para><b>Starting with ISO 32000-08, the document signing process will alter existing locks within a new</b></para>
        /// <para><b>signature to enforce document locking, at the respective locking level.</b></para>
        /// </remarks>
        /// <seealso cref="PdfSignatureLock"/>
        public bool AllowSigningOfLockedDocuments { get; set; }

        /// <summary>
        /// Returns a the encompassing width of the signature field.
        /// </summary>
        /// <returns>
        /// <para>The encompassing width of the signature field.</para>
        /// </returns>
        private double DimX()
        {
            // Example: lower-left X 300 and upper-right X 100 give a width of 200, not -200.
            return PositionUpperRight.X > PositionLowerLeft.X ? PositionUpperRight.X - PositionLowerLeft.X : PositionLowerLeft.X - PositionUpperRight.X;
        }

        /// <summary>
        /// Returns a the encompassing height of the signature field.
        /// </summary>
        /// <returns>
        /// <para>The encompassing height of the signature field.</para>
        /// </returns>
        private double DimY()
        {
            return PositionUpperRight.Y > PositionLowerLeft.Y ? PositionUpperRight.Y - PositionLowerLeft.Y : PositionLowerLeft.Y - PositionUpperRight.Y;
        }

        /// <summary>
        /// Normalises the corners: the position is the per-axis minimum and the size is the
        /// absolute extent. Example: corners (300,50) and (100,150) give position (100,50) and size
        /// (200,100). The doubles are narrowed to float here.
        /// </summary>
        internal PdfFormSignatureField ToPdfForm()
        {
            var pdfFormSigField = new PdfFormSignatureField
            {
                Id = Name,
                PageNumber = PositionPage,
                Position = new System.Drawing.PointF(
                    Math.Min((float)PositionLowerLeft.X, (float)PositionUpperRight.X),
                    Math.Min((float)PositionLowerLeft.Y, (float)PositionUpperRight.Y)),
                Size = new System.Drawing.SizeF((float)Size.Width, (float)Size.Height),
                Properties = m_properties,
                PdfSignatureLock = this.PdfSignatureLock,
                AllowSigningOfLockedDocuments = this.AllowSigningOfLockedDocuments
            };
            return pdfFormSigField;
        }

        /// <summary>
        /// Determines whether a given string is a name of a default signature field property.
        /// </summary>
        /// <param name="key">Property key to check.</param>
        /// <returns>True, if the key is a default signature field name, null or an empty string; false, if the key is some other
        /// name.</returns>
        public static bool IsDefaultProperty(string key)
        {
            // Null and empty keys are classed as default, so every property method rejects them
            // the same way it rejects reserved names.
            if (string.IsNullOrEmpty(key)) return true;

            foreach (var DefaultProperty in DefaultProperties)
            {
                // Invariant culture, case-insensitive comparison. A key that differs from a
                // default name only in casing is still treated as reserved.
                if (key.Equals(DefaultProperty, StringComparison.InvariantCultureIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Associates the specified value with the specified key in the Signature Field instance. If the instance
        /// previously contained a mapping for the key, the old value is replaced by the specified value.
        /// </summary>
        /// <param name="key">key with which the specified value is to be associated.</param>
        /// <param name="value">value to be associated with the specified key. Empty or null value will be encoded
        /// as an empty string.</param>
        /// <exception cref="System.ArgumentException">Key parameter is null, empty or not a valid property name.</exception>
        public void SetProperty(string key, string value)
        {
            // This check runs first, so a null key never reaches ContainsKey, which would throw
            // ArgumentNullException.
            if (IsDefaultProperty(key))
                throw new ArgumentException(@"PROP_INVALID_NAME", "key");

            // A null value is stored as an empty string, so GetProperty never returns null.
            if (m_properties.ContainsKey(key))
                m_properties[key] = value ?? string.Empty;
            else
                m_properties.Add(key, value ?? string.Empty);
        }

        /// <summary>
        /// Returns whether this Signature Field instance contains a specific key.
        /// </summary>
        /// <param name="key">PDF signature field property key to check for.</param>
        /// <returns>True, if the signature field contains defines a value for the property name, or if the key is a
        /// default property name, null or an empty string. False otherwise.</returns>
        public bool HasProperty(string key)
        {
            return HasProperty(key, false);
        }

        /// <summary>
        /// Returns whether this Signature field instance contains a specific key.
        /// </summary>
        /// <param name="key">PDF signature field property key to check for.
        ///  Note that it is the responsibility of the caller to ensure that the value of this parameter
        ///  conforms to the format rules described in the associated reference manual.</param>
        /// <param name="ignoreCase">True if the property key is tested without distinguishing between the character casing of the property name; false, if character casing is important.</param>
        /// <returns>True, if the signature field contains defines a value for the property name, or if the key is a
        /// default property name, null or an empty string. False otherwise.</returns>
        public bool HasProperty(string key, bool ignoreCase)
        {
            // Returns true for default, null and empty keys without looking at the dictionary. A
            // true result therefore does not mean GetProperty will succeed.
            if (IsDefaultProperty(key))
                return true;

            string dummy;
            return extractProperty(key, ignoreCase, out dummy);
        }

        /// <summary>
        /// Returns false and sets value to null when nothing matches. With ignoreCase, the first
        /// entry whose NormalizeParameterName result equals that of the key wins. Dictionary order
        /// is not guaranteed, so when several stored keys normalise alike, which value comes back
        /// is not fixed.
        /// </summary>
        private bool extractProperty(string key, bool ignoreCase, out string value)
        {
            bool result = false;
            value = null;
            if (ignoreCase)
            {
                foreach (KeyValuePair<string, string> keyPair in m_properties)
                {
                    if (SigStringParseResult.NormalizeParameterName(keyPair.Key).Equals(SigStringParseResult.NormalizeParameterName(key)))
                    {
                        result = true;
                        value = keyPair.Value;
                        break;
                    }
                }
            }
            else
            {
                if (m_properties.ContainsKey(key))
                {
                    result = true;
                    value = m_properties[key];
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the value to which the PDF signature field instance property is mapped, or throws an exception if
        /// there is no mapping for the property. Note that to check for default property names use the
        /// <code>Signature Field.IsDefaultProperty(property name);</code> call. This will efficiently check
        /// for existence of a default property, without any casting or case changing.
        /// </summary>
        /// <param name="key">Custom PDF signature field property key whose associated value is to be returned.Must not be null
        /// or an empty string. Note that it is the responsibility of the caller to ensure that the value of this parameter
        /// conforms to the format rules described in the associated reference manual.
        /// <para>Shortcut for <see cref="GetProperty(string,bool)">GetProperty(key,false)</see></para></param>
        /// <returns>The value to which this signature field instance maps the specified property.</returns>
        /// <exception cref="System.ArgumentException">Key parameter is null, an empty string, specifies a default key (not a custom key), or a key for
        /// which the signature field instance contains no value.</exception>
        public string GetProperty(string key)
        {
            return GetProperty(key, false);
        }

        /// <summary>
        /// Returns the value to which the PDF signature field instance property is mapped, or throws an exception if
        /// there is no mapping for the property. Note that to check for default property names use the
        /// <code>Signature Field.IsDefaultProperty(property name);</code> call. This will efficiently check
        /// for existence of a default property, without any casting or case changing.
        /// </summary>
        /// <param name="key">Custom PDF signature field property key whose associated value is to be returned.Must not be null
        /// or an empty string. Note that it is the responsibility of the caller to ensure that the value of this parameter
        /// conforms to the format rules described in the associated reference manual.</param>
        /// <param name="ignoreCase">True if the property key is tested without distinguishing between the character casing of the property name; false, if character casing is important.</param>
        /// <returns>The value to which this signature field instance maps the specified property.</returns>
        /// <exception cref="System.ArgumentException">Key parameter is null, an empty string, specifies a default key (not a custom key), or a key for
        /// which the signature field instance contains no value.</exception>
        public string GetProperty(string key, bool ignoreCase)
        {
            // Reserved keys and missing keys throw the same exception and message, so a caller
            // cannot tell the two cases apart.
            if (IsDefaultProperty(key))
                throw new ArgumentException(@"PROP_INVALID_NAME", "key");

            string sigFieldPropVal;
            if (!extractProperty(key, ignoreCase, out sigFieldPropVal))
                throw new ArgumentException(@"PROP_INVALID_NAME", "key");
            return sigFieldPropVal;
        }

        /// <summary>
        /// Removes a custom signature field property from this Signature field instance. This method has no effect if there is
        /// no mapping for the specified key name. Note that to check for
        /// default property names use the <see cref="IsDefaultProperty">IsDefaultProperty(property name)</see> call. This will
        /// efficiently check for existence of a default property, without any casting or case changing.
        /// </summary>
        /// <param name="key">Custom PDF signature field property key to be removed.Must not be null
        /// or an empty string. Note that it is the responsibility of the caller to ensure that the value of this parameter
        /// conforms to the format rules described in the associated reference manual.</param>
        /// <exception cref="System.ArgumentException">Key parameter is <b>null</b>, an empty string or a default property name.</exception>
        public void RemoveProperty(string key)
        {
            RemoveProperty(key, false);
        }

        /// <summary>
        /// Removes a custom signature field property from this signature field instance. This method has no effect if there is
        /// no mapping for the specified key name. Note that to check for
        /// default property names use the <see cref="IsDefaultProperty">IsDefaultProperty(property name)</see> call. This will
        /// efficiently check for existence of a default property, without any casting or case changing.
        /// </summary>
        /// <param name="key">Custom PDF signature field property key to be removed.Must not be null
        /// or an empty string. Note that it is the responsibility of the caller to ensure that the value of this parameter
        /// conforms to the format rules described in the associated reference manual.</param>
        /// <param name="ignoreCase">True if the property key is tested without distinguishing between the character casing of the property name; false, if character casing is important.</param>
        /// <exception cref="System.ArgumentException">Key parameter is <b>null</b>, an empty string or a default property name.</exception>
        public void RemoveProperty(string key, bool ignoreCase)
        {
            if (IsDefaultProperty(key))
                throw new ArgumentException(@"PROP_INVALID_NAME", "key");

            if (ignoreCase)
            {
                // Removes every stored key that normalises like the given key, not just the first
                // one, one entry per pass.
                while(HasProperty(key, true))
                {
                    foreach (KeyValuePair<string, string> keyPair in m_properties)
                    {
                        if (SigStringParseResult.NormalizeParameterName(keyPair.Key).Equals(SigStringParseResult.NormalizeParameterName(key)))
                        {
                            // The break must follow Remove. Continuing to enumerate a dictionary
                            // after removing from it throws, so each pass starts a fresh
                            // enumeration.
                            m_properties.Remove(keyPair.Key);
                            break;
                        }
                    }
                }
            }
            else
                if (m_properties.ContainsKey(key))
                m_properties.Remove(key);
        }
    }
}

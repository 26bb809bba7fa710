/*
 * Holds a signature field's name, page, two corner points and a map of custom string properties,
 * and converts them into a form signature field. The custom property methods reject or
 * short-circuit the keys in DefaultProperties, compared without case, as well as null or empty
 * keys. Case-insensitive lookups compare keys after NormalizeKey from the parser, while plain
 * lookups use exact dictionary keys. The corners may be given in either order, because size and
 * form position come from their minima and maxima.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf
{
    public class SignatureField
    {
        /// <summary>
        /// Reserved keys that SetProperty, GetProperty and RemoveProperty refuse; matching ignores
        /// case, so "field" is reserved as well.
        /// </summary>
        public static readonly string[] DefaultProperties = { "Field", "MandatoryField", "Template", "ValueBase64",
            "Tip", "ValueString", "SignatureMethod", "SignatureFormat", "ValidationHash", "Version" };

        /// <summary>
        /// Custom properties only; SetProperty stores null as an empty string, so stored values are
        /// never null.
        /// </summary>
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        private PdfSignature.PdfSignatureLock pdfSignatureLock;

        public SignatureField()
        {

        }

        /// <summary>
        /// Copies name, page and corners, then each custom property through SetProperty; the
        /// signature lock is not copied, and a null template leaves an empty field.
        /// </summary>
        public SignatureField(SignatureField template)
        {
            if (template != null)
            {
                Name = template.Name;
                PositionPage = template.PositionPage;
                PositionLowerLeft = template.PositionLowerLeft;
                PositionUpperRight = template.PositionUpperRight;

                foreach (string propertyName in template.PropertyNames)
                {
                    this.SetProperty(propertyName, template.GetProperty(propertyName));
                }
            }
        }

        public PdfSignature.PdfSignatureLock PdfSignatureLock
        {
            get { return this.pdfSignatureLock; }
            set { this.pdfSignatureLock = value; }
        }

        /// <summary>
        /// Live key view of the dictionary, so later Set or Remove calls change it, and removing
        /// while iterating it throws.
        /// </summary>
        public Dictionary<string, string>.KeyCollection PropertyNames
        {
            get { return this.properties.Keys; }
        }

        public int PropertyCount
        {
            get { return this.properties.Keys.Count; }
        }

        private string name;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private int positionPage;
        public int PositionPage
        {
            get { return this.positionPage; }
            set { this.positionPage = value; }
        }

        private PointD positionUpperRight;
        public PointD PositionUpperRight
        {
            get { return this.positionUpperRight; }
            set { this.positionUpperRight = value; }
        }

        private PointD positionLowerLeft;
        public PointD PositionLowerLeft
        {
            get { return this.positionLowerLeft; }
            set { this.positionLowerLeft = value; }
        }

        public SizeD Size
        {
            get { return new SizeD(this.getWidth(), this.getHeight()); }
        }

        /// <summary>
        /// Absolute X difference: corners at X 100 and 20 give 80, whichever one is upper right.
        /// </summary>
        private double getWidth()
        {
            return Math.Max(PositionUpperRight.X, PositionLowerLeft.X) - Math.Min(PositionUpperRight.X, PositionLowerLeft.X);
        }
        private double getHeight()
        {
            return Math.Max(PositionUpperRight.Y, PositionLowerLeft.Y) - Math.Min(PositionUpperRight.Y, PositionLowerLeft.Y);
        }

        /// <summary>
        /// Position is the smaller X and Y of the two corners, so (100,50) and (20,80) give
        /// position (20,50) and size 80 by 30; the property dictionary is passed by reference, not
        /// copied.
        /// </summary>
        internal PdfForms.PdfFormSignatureField ToFormField()
        {
            PdfForms.PdfFormSignatureField formField = new PdfForms.PdfFormSignatureField();
            formField.Id = this.Name;
            formField.PageNumber = this.PositionPage;
            formField.Position = new PointF((float)Math.Min(this.PositionLowerLeft.X, this.PositionUpperRight.X), (float)Math.Min(this.PositionLowerLeft.Y, this.PositionUpperRight.Y));
            formField.Size = new SizeF((float)this.Size.Width, (float)this.Size.Height);
            formField.Properties = this.properties;
            formField.PdfSignatureLock = this.PdfSignatureLock;
            return formField;
        }

        public static bool IsDefaultProperty(string key)
        {
            // Null or empty keys count as default, so setting, getting or removing them throws,
            // and HasProperty reports them as present.
            if (String.IsNullOrEmpty(key)) return true;

            foreach (string propName in DefaultProperties)
                if (key.Equals(propName, StringComparison.InvariantCultureIgnoreCase))
                    return true;

            return false;
        }

        /// <summary>
        /// Adds or overwrites the exact key; keys that differ only in case stay separate entries,
        /// because the dictionary uses the default case-sensitive comparer.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            if (IsDefaultProperty(key))
                throw new ArgumentException("Key must not be equal to one of the default SignatureField属性, eg. DefaultProperties", "key");

            if (this.properties.ContainsKey(key))
                this.properties[key] = value ?? String.Empty;
            else
                this.properties.Add(key, value ?? String.Empty);
        }

        public bool HasProperty(string key)
        {
            return HasProperty(key, false);
        }

        public bool HasProperty(string key, bool ignoreCase)
        {
            // Default keys report true even though they are never stored.
            if (IsDefaultProperty(key))
                return true;

            string tmp;
            return hasProperty(key, ignoreCase, out tmp);
        }

        /// <summary>
        /// With ignoreCase, returns the first entry whose normalized key equals the normalized
        /// query; otherwise uses an exact lookup. The value is null when nothing matches.
        /// </summary>
        private bool hasProperty(string key, bool ignoreCase, out string value)
        {
            bool ret = false;
            value = null;
            if (ignoreCase)
            {
                foreach (KeyValuePair<string, string> pair in this.properties)
                {
                    if (PdfParser.SigStringParseResult.NormalizeKey(pair.Key).Equals(PdfParser.SigStringParseResult.NormalizeKey(key)))
                    {
                        ret = true;
                        value = pair.Value;
                        break;
                    }
                }
            }
            else if (this.properties.ContainsKey(key))
            {
                ret = true;
                value = this.properties[key];
            }
            return ret;
        }

        public string GetProperty(string key)
        {
            return GetProperty(key, false);
        }

        public string GetProperty(string key, bool ignoreCase)
        {
            // Default keys and missing keys both throw here, unlike HasProperty, so callers
            // expecting absence should check HasProperty first.
            if (IsDefaultProperty(key))
                throw new ArgumentException("The given key must not be a DefaultProperty", "key");

            string value = null;
            if (!hasProperty(key, ignoreCase, out value))
                throw new ArgumentException("The given key does not exists in this SignatureField", "key");

            return value;
        }

        public void RemoveProperty(string key)
        {
            RemoveProperty(key, false);
        }

        public void RemoveProperty(string key, bool ignoreCase)
        {
            if (IsDefaultProperty(key))
                throw new ArgumentException("Can not remove default SignatureField属性", "key");

            if (ignoreCase)
            {
                // Several stored keys can normalize alike, so each pass removes one match and the
                // loop repeats until none remain; the break leaves the foreach before it touches
                // the changed dictionary, which would throw.
                while (HasProperty(key, true))
                {
                    foreach (KeyValuePair<string, string> pair in this.properties)
                    {
                        if (PdfParser.SigStringParseResult.NormalizeKey(pair.Key).Equals(PdfParser.SigStringParseResult.NormalizeKey(key)))
                        {
                            this.properties.Remove(pair.Key);
                            break;
                        }
                    }
                }
            }
            else if (this.properties.ContainsKey(key))
            {
                this.properties.Remove(key);
            }
        }
    }
}

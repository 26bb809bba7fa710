/*
 * Models the signature template element: a version, the position unit and reference corner, and
 * lists of visible and invisible signature fields. FromXElement builds an instance from an
 * XElement, reading the two enum strings first and then each sig and InvisibleSig child in
 * document order. AppendToDocument writes it back with the scalar elements first, then the whole
 * Sigs list, then the whole InvisibleSigs list. Each list item parses and serializes itself, so
 * this class only orders and nests them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Signing;

namespace quateza.WorkstepController.Types {
    public class SignatureTemplate : ConfigElement {
        public const String XmlRoot = "signatureTemplate";
        private const String XmlVersion = "version";
        private const String XmlPositionUnits = "positionUnits";
        private const String XmlPositionReferenceCorner = "positionReferenceCorner";

        public List<Sig> Sigs { get; set; } = new List<Sig>();
        public List<InvisibleSig> InvisibleSigs { get; set; } = new List<InvisibleSig>();

        /// <summary>
        /// These are the defaults for a template built in code; FromXElement sets all three
        /// properties itself in its object initializer, so these values are overwritten there.
        /// </summary>
        public SignatureTemplate() {
            Version = "1.2.0.2";
            PositionUnits = Enums.PositionUnits.PdfUnits;
            ReferenceCorner = Enums.ReferenceCorners.Lower_Left;
        }

        public String Version { get; set; }
        public Enums.PositionUnits PositionUnits { get; set; }
        public Enums.ReferenceCorners ReferenceCorner { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
            if (outputDefinition.AddXmlComments) {
                writer.WriteComment("Definition of all the signature fields in the workstep");
            }
            writer.WriteStartElement(XmlRoot);
            {
                WorkstepConfigurationParser.WriteElement(writer, XmlVersion, Version);
                if (outputDefinition.AddXmlComments) {
                    writer.WriteComment("The unit in which the position is given. Possible values: 'PdfUnits', 'Inches', 'Millimeters'");
                }
                // Units are written by member name, e.g. PdfUnits, which is the text FromXElement
                // parses back.
                WorkstepConfigurationParser.WriteElement(writer, XmlPositionUnits, Enum.GetName(typeof(Enums.PositionUnits), PositionUnits));
                if (outputDefinition.AddXmlComments) {
                    writer.WriteComment("The reference corner for the position. Possible values: 'Lower_Left', 'Lower_Right', 'Upper_Left', Upper_Right'");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlPositionReferenceCorner, Enum.GetName(typeof(Enums.ReferenceCorners), ReferenceCorner));

                // All Sigs are written before any InvisibleSigs, so a document that interleaves
                // the two kinds comes back grouped after a parse and write cycle.
                foreach (Sig sig in Sigs) {
                    sig.AppendToDocument(writer, outputDefinition);
                }

                foreach (InvisibleSig invSig in InvisibleSigs) {
                    invSig.AppendToDocument(writer, outputDefinition);
                }
            }
            writer.WriteEndElement();
        }

        public static SignatureTemplate FromXElement(XElement root, Boolean allowUpdatingFromDocumentFields = false) {
            if (root == null) {
                return null;
            }
            string positionUnitsString = string.Empty;
            string referenceCornerString = string.Empty;
            // Without document field updates, both enum strings are read through the overload
            // taking the false flag. With updates, the string overload is given PdfUnits and
            // Lower_Left as defaults, the same values the constructor sets.
            if (!allowUpdatingFromDocumentFields) {
                // parse units unresolved
                positionUnitsString = WorkstepConfigurationParser.GetValue(root, XmlPositionUnits, false);
                referenceCornerString = WorkstepConfigurationParser.GetValue(root, XmlPositionReferenceCorner, false);

            } else {
                // parse with default value
                positionUnitsString = WorkstepConfigurationParser.GetValue(root, XmlPositionUnits, Enums.PositionUnits.PdfUnits.ToString());
                referenceCornerString = WorkstepConfigurationParser.GetValue(root, XmlPositionReferenceCorner, Enums.ReferenceCorners.Lower_Left.ToString());
            }

            Enums.PositionUnits positionUnits = (Enums.PositionUnits)WorkstepConfigurationParser.EnumParse(typeof(Enums.PositionUnits), positionUnitsString, true);
            Enums.ReferenceCorners posReferenceCorner = (Enums.ReferenceCorners)WorkstepConfigurationParser.EnumParse(typeof(Enums.ReferenceCorners), referenceCornerString, true);

            // Version is given an empty string as its default here instead of the constructor's
            // version value.
            var result = new SignatureTemplate {
                Version = WorkstepConfigurationParser.GetValue(root, XmlVersion, ""),
                PositionUnits = positionUnits,
                ReferenceCorner = posReferenceCorner
            };

            // parse all sigs
            foreach (XElement sigElement in root.Elements("sig")) {
                if (sigElement != null) {
                    // Only visible sigs receive allowUpdatingFromDocumentFields;
                    // InvisibleSig.FromXElement is called with the element alone.
                    result.Sigs.Add(Sig.FromXElement(sigElement, allowUpdatingFromDocumentFields));
                }
            }

            // parse all InvSigs
            foreach (XElement sigElement in root.Elements("InvisibleSig")) {
                if (sigElement != null) {
                    result.InvisibleSigs.Add(InvisibleSig.FromXElement(sigElement));
                }
            }

            return result;
        }
    }
}

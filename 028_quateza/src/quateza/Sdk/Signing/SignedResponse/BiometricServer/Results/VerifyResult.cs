/*
 * Holds the outcome of a verification and converts it to and from XML. The outcome is match or no
 * match, plus a score, a quality level and, for a match, the matched profile's id, name and a
 * replaced flag. VerifyResult.FromXml reads outcome, score and quality level by tag name. Only
 * when the outcome is VerifyMatch does it require exactly one VerifyMatchInfo element, which it
 * passes to VerifyMatchInfo.FromXml. ToXml mirrors this: it builds the match details in their own
 * document and imports them into the result's document. Equals compares the same fields and checks
 * match details only for a match.
 */
using System;
using System.Xml;

using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    public class VerifyResult
    {
        public class VerifyMatchInfo
        {
            #region XML constants
            public const string XmlRootNode = "VerifyMatchInfo";
            #endregion

            public string matchingProfileId;
            public string matchingProfileName;

            // indicator if the given signatures replaced signatures of a profile
            public bool signatureInProfileReplaced;

            /// <summary>
            /// A fresh instance has empty, non-null id and name. This matters because Equals calls
            /// ToLower on both without a null check.
            /// </summary>
            public VerifyMatchInfo()
            {
                this.matchingProfileId = string.Empty;
                this.matchingProfileName = string.Empty;
            }

            #region Serialize/Deserialize Xml
            /// <summary>
            /// Load from xml node of type BiometricVerifyResult.VerifyMatchInfo
            /// </summary>
            /// <param name="verifyMatchInfoNode">Node to load the data from</param>
            public static VerifyMatchInfo FromXml(XmlElement verifyMatchInfoNode)
            {
                string profileIdFromXml, profileNameFromXml;
                // The id and name elements are required. On an empty match list, the [0] index
                // yields null, so .InnerText throws and the failure becomes ArgumentException. If
                // several elements match, only the first one found among all descendants is used.
                try
                {
                    profileIdFromXml = verifyMatchInfoNode.GetElementsByTagName(XmlDefinitions.MatchingProfileIdNodeName)[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not parse Xml", ex);
                }
                try
                {
                    profileNameFromXml = verifyMatchInfoNode.GetElementsByTagName(XmlDefinitions.MatchingProfileNameNodeName)[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not parse Xml", ex);
                }
                // The replaced flag is optional and stays false when its element is absent. When
                // present, XmlConvert.ToBoolean accepts only true, false, 1 or 0, ignoring
                // surrounding whitespace, so "True" with a capital throws.
                bool signatureInProfileReplacedFromXml = false;
                try
                {
                    var replaceInProfileNodes = verifyMatchInfoNode.GetElementsByTagName(XmlDefinitions.SignatureInProfileReplacedNodeName);
                    if (replaceInProfileNodes.Count > 0)
                    {
                        signatureInProfileReplacedFromXml = XmlConvert.ToBoolean(replaceInProfileNodes[0].InnerText);
                    }
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not parse Xml", ex);
                }

                return new VerifyMatchInfo()
                {
                    matchingProfileId = profileIdFromXml,
                    matchingProfileName = profileNameFromXml,
                    signatureInProfileReplaced = signatureInProfileReplacedFromXml
                };
            }

            /// <summary>
            /// Serialize an instance of VerifyMatchInfo into an Xml node.
            /// </summary>
            /// <returns>Xml node</returns>
            public XmlElement ToXml()
            {
                // ToXml refuses a null or empty id or name. These are the two elements FromXml
                // requires, so anything written here can be read back.
                if (string.IsNullOrEmpty(this.matchingProfileId))
                    throw new ArgumentException("A profileId has to be specified");
                if (string.IsNullOrEmpty(this.matchingProfileName))
                    throw new ArgumentException("A profileName has to be specified");

                XmlDocument xmlDocument = SafeXmlDocument.NewInstance(false);
                XmlElement rootElement = xmlDocument.CreateElement(XmlRootNode);
                xmlDocument.AppendChild(rootElement);

                // match info
                XmlElement matchInfoElement;

                // matchingProfileId
                matchInfoElement = xmlDocument.CreateElement(XmlDefinitions.MatchingProfileIdNodeName);
                matchInfoElement.InnerText = this.matchingProfileId;
                rootElement.AppendChild(matchInfoElement);

                // matchingProfileName
                matchInfoElement = xmlDocument.CreateElement(XmlDefinitions.MatchingProfileNameNodeName);
                matchInfoElement.InnerText = this.matchingProfileName;
                rootElement.AppendChild(matchInfoElement);

                // signatureInProfileReplaced
                matchInfoElement = xmlDocument.CreateElement(XmlDefinitions.SignatureInProfileReplacedNodeName);
                // XmlConvert writes the flag as lowercase true or false, a form
                // XmlConvert.ToBoolean in FromXml accepts.
                matchInfoElement.InnerText = XmlConvert.ToString(this.signatureInProfileReplaced);
                rootElement.AppendChild(matchInfoElement);

                return rootElement;
            }
            #endregion

            public bool Equals(VerifyMatchInfo toCompare)
            {
                // Id and name are compared case-insensitively by lower-casing both sides with the
                // current culture, so "ABC" equals "abc". The flag must match exactly. A null
                // argument gives false.
                bool isEqual = true;
                if (toCompare == null)
                {
                    isEqual = false;
                }
                else if (!this.matchingProfileId.ToLower().Equals(toCompare.matchingProfileId.ToLower()))
                {
                    isEqual = false;
                }
                else if (!this.matchingProfileName.ToLower().Equals(toCompare.matchingProfileName.ToLower()))
                {
                    isEqual = false;
                }
                else if (this.signatureInProfileReplaced != toCompare.signatureInProfileReplaced)
                {
                    isEqual = false;
                }

                return isEqual;
            }
        }

        /// <summary>
        /// Enum.Parse in FromXml accepts either a member name or its number. With these explicit
        /// values, both "VerifyMatch" and "1" parse to VerifyMatch, and "2" parses to
        /// VerifyNoMatch.
        /// </summary>
        public enum VerifyResultEnum
        {
            VerifyMatch = 1,
            VerifyNoMatch = 2
        }

        #region XML constants
        public const string XmlRootNode = "VerifyResult";
        #endregion

        /// <summary>
        /// This is set only for a match; FromXml leaves it null otherwise. ToXml and Equals
        /// dereference it whenever verifyResult is VerifyMatch, so it must be set in that case.
        /// </summary>
        public VerifyMatchInfo infoVerifyMatch;

        public QualityLevelEnum qualityLevel;
        public Int32 score;

        public VerifyResultEnum verifyResult;

        public VerifyResult()
        {
            this.infoVerifyMatch = null;
        }

        #region ToString
        public override string ToString()
        {
            string res = "[verifyResult: " + this.verifyResult.ToString() + ", score: " + this.score.ToString() + ", infoVerifyMatch: ";
            // The match info text is appended only when infoVerifyMatch is set. Without it, the
            // string ends right after the "infoVerifyMatch: " label.
            if (this.infoVerifyMatch != null)
            {
                res += this.infoVerifyMatch.ToString();
            }
            return res;
        }
        #endregion

        #region Serialize/Deserialize Xml
        /// <summary>
        /// Load from xml node of type BiometricVerifyResult.VerifyResult
        /// </summary>
        /// <param name="verifyResultNode">Node to load the data from</param>
        public static VerifyResult FromXml(XmlElement verifyResultNode)
        {
            VerifyResultEnum verifyResultFromXml;
            int scoreFromXml;
            // Enum.Parse here is case-sensitive and reads the first descendant with the result
            // tag. A missing element gives null from the [0] index, so it fails the same way as
            // bad text and becomes ArgumentException.
            try
            {
                verifyResultFromXml = (VerifyResultEnum)Enum.Parse(typeof(VerifyResultEnum), verifyResultNode.GetElementsByTagName(XmlDefinitions.VerifyResultNodeName)[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Could not parse Xml", ex);
            }
            try
            {
                scoreFromXml = XmlConvert.ToInt32(verifyResultNode.GetElementsByTagName(XmlDefinitions.ScoreNodeName)[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Could not parse Xml", ex);
            }
            QualityLevelEnum  qualityLevelFromXml;
            try
            {
                qualityLevelFromXml = (QualityLevelEnum)Enum.Parse(typeof(QualityLevelEnum), verifyResultNode.GetElementsByTagName(XmlDefinitions.QualityLevelNodeName)[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Could not parse Xml", ex);
            }

            VerifyMatchInfo matchInfo = null;
            // Match details are read only for a match, and then exactly one descendant
            // VerifyMatchInfo element is required. None or two throw "Incomplete Xml" directly,
            // and errors from VerifyMatchInfo.FromXml pass through as its own ArgumentException.
            // For VerifyNoMatch, any such element is ignored and infoVerifyMatch stays null.
            if (verifyResultFromXml == VerifyResultEnum.VerifyMatch)
            {
                var verifyMatchInfoNodes = verifyResultNode.GetElementsByTagName(VerifyMatchInfo.XmlRootNode);
                if (verifyMatchInfoNodes.Count == 1)
                {
                    matchInfo = VerifyMatchInfo.FromXml((XmlElement)verifyMatchInfoNodes[0]);
                }
                else
                {
                    throw new ArgumentException("Incomplete Xml");
                }
            }

            return new VerifyResult()
            {
                score          = scoreFromXml,
                qualityLevel   = qualityLevelFromXml,
                verifyResult   = verifyResultFromXml,
                infoVerifyMatch = matchInfo
            };
        }

        /// <summary>
        /// Serialize an instance of VerifyResult into an Xml node.
        /// </summary>
        /// <returns>Xml node</returns>
        public XmlElement ToXml()
        {
            XmlDocument xmlDocument = SafeXmlDocument.NewInstance(false);
            XmlElement rootElement = xmlDocument.CreateElement(XmlRootNode);
            xmlDocument.AppendChild(rootElement);

            XmlNode node;

            // verifyResult
            node = xmlDocument.CreateElement(XmlDefinitions.VerifyResultNodeName);
            // Enum names are written, such as VerifyMatch, and the quality level is written by
            // name too. Enum.Parse in FromXml turns these names back into the same values.
            node.InnerText = this.verifyResult.ToString();
            rootElement.AppendChild(node);

            // score
            node = xmlDocument.CreateElement(XmlDefinitions.ScoreNodeName);
            node.InnerText = XmlConvert.ToString(this.score);
            rootElement.AppendChild(node);

            // qualityLevel
            node = xmlDocument.CreateElement(XmlDefinitions.QualityLevelNodeName);
            node.InnerText = this.qualityLevel.ToString();
            rootElement.AppendChild(node);

            if (this.verifyResult == VerifyResultEnum.VerifyMatch)
            {
                // VerifyMatchInfo.ToXml builds its element in a separate document, and XmlDocument
                // will not append a node owned by another document. ImportNode with deep=true
                // therefore copies the element and its children into this document first. A match
                // result needs infoVerifyMatch set, with a non-empty id and name, or this step
                // throws.
                XmlNode nodeToImport = xmlDocument.ImportNode(this.infoVerifyMatch.ToXml(), true);
                rootElement.AppendChild(nodeToImport);
            }

            return rootElement;
        }
        #endregion

        public bool Equals(VerifyResult toCompare)
        {
            if (toCompare == null)
            {
                return false;
            }

            if (this.verifyResult != toCompare.verifyResult)
                return false;

            if (this.qualityLevel != toCompare.qualityLevel)
                return false;

            if (this.score != toCompare.score)
                return false;

            // Score and quality level must match exactly. Match details only count for a match, so
            // two no-match results are equal even when their infoVerifyMatch values differ or are
            // null.
            if (this.verifyResult == VerifyResultEnum.VerifyMatch)
            {
                if (!this.infoVerifyMatch.Equals(toCompare.infoVerifyMatch))
                    return false;
            }

            return true;
        }
    }
}

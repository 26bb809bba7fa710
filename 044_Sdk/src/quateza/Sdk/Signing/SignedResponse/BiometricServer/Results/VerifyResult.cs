using quateza.Sdk.Signing.SignedResponse.BiometricServer.Results;
using quateza.Sdk.Utilities.Xml;
using System;
using System.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    /// <summary>
    /// Stores the information received after a signature verification.
    /// </summary>
    public class VerifyResult
    {
        /// <summary>
        ///  Possible results for a verification.
        /// </summary>
        public enum VerifyResultEnum { VerifyMatch = 1, VerifyNoMatch = 2 }
        /// <summary>
        /// Root node to use when serializing objects of this class
        /// </summary>
        public const string XmlRootNode = "VerifyResult";
        /// <summary>
        /// Holds the result of a verification.
        /// </summary>
        public VerifyResultEnum verifyResult;
        /// <summary>
        ///  Holds the score of a verification match.
        /// </summary>
        public int score;
        /// <summary>
        /// Holds the quality level of the verification.
        /// </summary>
        public QualityLevelEnum qualityLevel;
        /// <summary>
        /// Holds additional information on a verification match.
        /// </summary>
        public VerifyMatchInfo infoVerifyMatch;

        /// <summary>
        /// ctor
        /// </summary>
        public VerifyResult()
        {
            // Stays null unless the result is VerifyMatch; ToXml and Equals rely on this pairing.
            infoVerifyMatch = null;
        }

        #region Overrides
        /// <summary>
        /// Overrides string representation
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            // Quality is left out, so results differing only in quality print identically.
            string st = "VerifyResult Content: '" + verifyResult.ToString() + "' '" + score.ToString() + "'";
            if (infoVerifyMatch != null)
                st += infoVerifyMatch.ToString();
            return st;
        }
        #endregion

        #region static methods
        /// <summary>
        /// Creates a VerifyResult object from an XML node representation
        /// </summary>
        /// <param name="verifyResultNode">The XML node</param>
        /// <returns>An instance of <see cref="VerifyResult"/></returns>
        public static VerifyResult FromXml(XmlElement verifyResultNode)
        {
            VerifyResultEnum result;
            int score;
            QualityLevelEnum quality;

            try
            {
                // All three values are mandatory and share one catch, so the message does not say
                // which one failed; the inner exception does. Enum names or their numbers are both
                // accepted.
                result = (VerifyResultEnum)Enum.Parse(typeof(VerifyResult.VerifyResultEnum), verifyResultNode.GetElementsByTagName("Result")[0].InnerText);
                // Invariant Int32 parsing. Out-of-range text fails like a missing element.
                score = XmlConvert.ToInt32(verifyResultNode.GetElementsByTagName("Score")[0].InnerText);
                quality = (QualityLevelEnum)Enum.Parse(typeof(QualityLevelEnum), verifyResultNode.GetElementsByTagName("QualityLevel")[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Unable to parse ", ex);
            }
            // A no-match result never gets a match info, even if the XML contains one.
            VerifyMatchInfo tmpInfo = null;
            if (result == VerifyResultEnum.VerifyMatch)
            {
                // Extract verifyMatchInformation
                XmlNodeList matchList = verifyResultNode.GetElementsByTagName("VerifyMatchInfo");
                // Exactly one VerifyMatchInfo is required for a match. Zero or more than one
                // throws.
                if(matchList.Count == 1)
                {
                    tmpInfo = VerifyMatchInfo.FromXml(matchList[0] as XmlElement);
                }
                else
                {
                    throw new ArgumentException("Unable to parse verify result. Found a verify match result, but without verifyMatchInfo nodes.");
                }
            }
            return new VerifyResult
            {
                score = score,
                qualityLevel = quality,
                verifyResult = result,
                infoVerifyMatch = tmpInfo
            };
        } // end FromXml()
        #endregion
        #region member methods
        /// <summary>
        /// Creates an XML node representation of an <see cref="VerifyResult"/>.
        /// </summary>
        /// <returns></returns>
        public XmlElement ToXml()
        {
            // The returned element belongs to a fresh document each call.
            XmlDocument xdoc = SafeXmlDocument.NewInstance(false);
            
            // Create root node
            XmlElement rootNode = xdoc.CreateElement("VerifyResult");
            xdoc.AppendChild(rootNode);

            // Build and append nodes
            XmlNode verifyResultNode = xdoc.CreateElement("Result");
            // Written as the enum name, which FromXml parses back to the same value.
            verifyResultNode.InnerText = verifyResult.ToString();
            rootNode.AppendChild(verifyResultNode);

            XmlNode scoreNode = xdoc.CreateElement("Score");
            scoreNode.InnerText = XmlConvert.ToString(score);
            rootNode.AppendChild(scoreNode);

            XmlNode qualityNode = xdoc.CreateElement("QualityLevel");
            qualityNode.InnerText = qualityLevel.ToString();
            rootNode.AppendChild(qualityNode);

            // Requires infoVerifyMatch to be set, with a non-empty profile ID and name, whenever
            // the result is VerifyMatch.
            if (verifyResult == VerifyResultEnum.VerifyMatch)
            {
                XmlNode tmpNode = xdoc.ImportNode(infoVerifyMatch.ToXml(), true);
                rootNode.AppendChild(tmpNode);
            }

            return rootNode;
        } // end ToXml
        /// <summary>
        /// Checks if it is equal to another VerifyResult object.
        /// </summary>
        /// <param name="toCompare">The object to compare to.</param>
        /// <returns>Returns if the objects are equal.</returns>
        public bool Equals(VerifyResult toCompare)
        {
            if (toCompare == null)
                return false;

            // Score is compared in full, so two matches with different scores are unequal even
            // when everything else agrees.
            if (verifyResult != toCompare.verifyResult)
                return false;

            if (qualityLevel != toCompare.qualityLevel)
                return false;

            if (score != toCompare.score)
                return false;

            // Match info only counts for matches, which mirrors FromXml leaving it null otherwise.
            if (verifyResult == VerifyResultEnum.VerifyMatch)
            {
                if (!infoVerifyMatch.Equals(toCompare.infoVerifyMatch))
                    return false;
            }

            return true;
        } // end Equals()
        #endregion


        #region verifyMatchInfo - subclass
        /// <summary>
        /// Stores information on a verification match.
        /// </summary>
        public class VerifyMatchInfo
        {
            /// <summary>
            /// Root node to use when serializing objects of this class
            /// </summary>
            public const string XmlRootNode = "VerifyMatchInfo";
            /// <summary>
            /// Holds the profile ID of the profile, the match is against.
            /// </summary>
            public string matchingProfileId;
            /// <summary>
            /// Holds the profile name of the profile, the match is against.
            /// </summary>
            public string matchingProfileName;
            /// <summary>
            /// Holds the information if the signature was replaced in a profile.
            /// </summary>
            public bool signatureInProfileReplaced;

            /// <summary>
            /// ctor
            /// </summary>
            public VerifyMatchInfo()
            {
                // Empty defaults make a new instance fail ToXml until both fields are filled in.
                matchingProfileId = String.Empty;
                matchingProfileName = String.Empty;
            }

            #region static methods
            /// <summary>
            /// Fills the VerifyMatchInfo information from a node.
            /// </summary>
            /// <param name="verifyMatchInfoNode">The XML node to read the information from.</param>
            /// <returns></returns>
            public static VerifyMatchInfo FromXml(XmlElement verifyMatchInfoNode)
            {
                string matchingProfileId;
                string matchingProfileName;
                bool signatureReplaced;
                try
                {
                    // Present but empty text gives "", which FromXml accepts but ToXml rejects.
                    matchingProfileId = verifyMatchInfoNode.GetElementsByTagName("MatchingProfileId")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse verifyMatchInfo node", ex);
                }
                try
                {
                    matchingProfileName = verifyMatchInfoNode.GetElementsByTagName("MatchingProfileName")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse verifyMatchInfo node", ex);
                }

                // The flag is optional: an absent element means false, while a present element
                // must be a valid xs:boolean ("true", "false", "1" or "0").
                signatureReplaced = false;
                try
                {
                    XmlNodeList replacedList = verifyMatchInfoNode.GetElementsByTagName("SigInProfileReplaced");
                    // Only the first occurrence is read; any later ones are ignored.
                    if (replacedList.Count > 0)
                        signatureReplaced = XmlConvert.ToBoolean(replacedList[0].InnerText);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse verifyMatchInfo node. 'SigInProfileReplaced' flag not found or wrongly set.", ex);
                }

                return new VerifyMatchInfo
                {
                    matchingProfileId = matchingProfileId,
                    matchingProfileName = matchingProfileName,
                    signatureInProfileReplaced = signatureReplaced
                };
            } // end FromXml()
            #endregion
            #region member methods
            /// <summary>
            /// Returns an XmlElement representation of the VerifyMatchInfo
            /// </summary>
            /// <returns></returns>
            public XmlElement ToXml()
            {
                // Validated before anything is built, so a failed call produces no partial
                // element.
                if (String.IsNullOrEmpty(matchingProfileId))
                    throw new ArgumentException("Cannot create an XML representation, when the matching profile ID is null or empty string");
                if (String.IsNullOrEmpty(matchingProfileName))
                    throw new ArgumentException("Cannot create an XML representation, when the matching profile name is null or empty string");

                XmlDocument xdoc = SafeXmlDocument.NewInstance(false);

                // create root node
                XmlElement rootNode = xdoc.CreateElement("VerifyMatchInfo");
                xdoc.AppendChild(rootNode);

                // build and append nodes
                XmlElement matchingProfileIdNode = xdoc.CreateElement("MatchingProfileId");
                matchingProfileIdNode.InnerText = matchingProfileId;
                rootNode.AppendChild(matchingProfileIdNode);

                XmlElement matchingProfileNameNode = xdoc.CreateElement("MatchingProfileName");
                matchingProfileNameNode.InnerText = matchingProfileName;
                rootNode.AppendChild(matchingProfileNameNode);

                XmlElement signatureReplacedNode = xdoc.CreateElement("SigInProfileReplaced");
                // XmlConvert writes a lowercase "true" or "false", which the reader accepts back.
                signatureReplacedNode.InnerText = XmlConvert.ToString(signatureInProfileReplaced);
                rootNode.AppendChild(signatureReplacedNode);


                return rootNode;
            }
            /// <summary>
            /// Checks if it is equal to another verifyMatchInfo object. This returns true, if the 
            /// matchingProfileID, as well as the matchingProfileName are the same.
            /// </summary>
            /// <param name="toCompare">The object to compare to.</param>
            /// <returns>Returns if the objects are equal.</returns>
            public bool Equals(VerifyMatchInfo toCompare)
            {
                // The summary leaves out the flag, but the code also compares
                // signatureInProfileReplaced. Profile strings are compared case-insensitively via
                // ToLower under the current culture.
                bool returnValue = true;

                if (toCompare == null)
                {
                    returnValue = false;
                }
                else if (!matchingProfileId.ToLower().Equals(toCompare.matchingProfileId.ToLower()))
                {
                    returnValue = false;
                }
                else if (!matchingProfileName.ToLower().Equals(toCompare.matchingProfileName.ToLower()))
                {
                    returnValue = false;
                }
                else if (signatureInProfileReplaced != toCompare.signatureInProfileReplaced)
                {
                    returnValue = false;
                }

                return returnValue;
            } // end equals 
            #endregion
        } // end subclass verifyMatchInfo 
        #endregion
    } // end parent class


} // end namespace

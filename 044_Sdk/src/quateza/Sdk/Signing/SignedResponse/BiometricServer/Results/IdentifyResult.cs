using System;
using System.Xml;

using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    /// <summary>
    /// Stores the information about an identify.
    /// </summary>
    public class IdentifyResult
    {
        /// <summary>
        /// Root node to use when serializing objects of this class
        /// </summary>
        public const string XmlRootNode = "IdentifyResult";
        /// <summary>
        ///  Possible results for an identification.
        /// </summary>
        public enum IdentifyResultEnum { 
            /// <summary>
            /// Enum.Parse accepts either the member name or its numeric text, so "IdentifyMatch"
            /// and "1" both parse to this value.
            /// </summary>
            IdentifyMatch = 1,
            IdentifyNoMatch = 2
        }
        /// <summary>
        ///  Holds the result of an identification.
        /// </summary>
        public IdentifyResultEnum identifyResult;
        /// <summary>
        /// Holds information on an identification match.
        /// </summary>
        public IdentifyMatchInfo infoIdentifyMatch;
        /// <summary>
        ///  Holds the quality level of the identification.
        /// </summary>
        public QualityLevelEnum qualityLevel;

        /// <summary>
        ///  ctor
        /// </summary>
        public IdentifyResult()
        {
            // Stays null unless the result is IdentifyMatch; ToString, ToXml and Equals all depend
            // on this pairing.
            infoIdentifyMatch = null;
        }
        #region Overrides
        /// <summary>
        /// Overrides string representation
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            // The quality level is not part of this text, so two results differing only in quality
            // print the same.
            string st = "IdentifyResult Content: [" + identifyResult.ToString() + "]";
            if (infoIdentifyMatch != null)
                st += infoIdentifyMatch.ToString();
            return st;
        }
        #endregion
        #region static methods
        /// <summary>
        /// Creates a IdentifyResult object from an XML node representation
        /// </summary>
        /// <param name="identifyResultNode">The XML node</param>
        /// <returns>An instance of <see cref="IdentifyResult"/></returns>
        public static IdentifyResult FromXml(XmlElement identifyResultNode)
        {
            IdentifyResultEnum result;
            QualityLevelEnum quality;

            try
            {
                // Only the first "Result" element anywhere below this node is read, nested ones
                // included. A missing element, a name that is not a member, or a number text all
                // surface as ArgumentException with the cause kept as the inner exception.
                result = (IdentifyResultEnum)Enum.Parse(typeof(IdentifyResultEnum), identifyResultNode.GetElementsByTagName("Result")[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Unable to parse identify result. result is mandatory volume of IdentifyResult.", ex); 
            }
            try
            {
                // Like Result, QualityLevel is mandatory, and only its first occurrence counts.
                quality = (QualityLevelEnum)Enum.Parse(typeof(QualityLevelEnum), identifyResultNode.GetElementsByTagName("QualityLevel")[0].InnerText);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Unable to parse identify result: qualityLevel is mandatory volume of IdentifyResult.", ex);
            }

            // A no-match result always ends up with a null match info, even when the XML carries
            // an IdentifyMatchInfo element.
            IdentifyMatchInfo tmpInfo = null;
            if (result == IdentifyResultEnum.IdentifyMatch)
            {
                // Extract IdentifyMatchInformation
                XmlNodeList matchList = identifyResultNode.GetElementsByTagName("IdentifyMatchInfo");
                // Exactly one IdentifyMatchInfo element is required for a match. Zero or two or
                // more are both rejected, so a duplicate element fails rather than being silently
                // ignored.
                if(matchList.Count == 1)
                {
                    // A malformed match info throws from its own FromXml, not from the count check
                    // here.
                    tmpInfo = IdentifyMatchInfo.FromXml(matchList[0] as XmlElement);
                }
                else
                {
                    throw new ArgumentException("Unable to parse identify result. Found an identify match result, but without identtifyMatchInfo nodes.");
                }
            }

            // Fields are set only after every mandatory part has parsed, so a partly read object
            // is never returned.
            return new IdentifyResult
            {
                qualityLevel = quality,
                identifyResult = result,
                infoIdentifyMatch = tmpInfo
            };
        } // end FromXml()
        #endregion
        #region member methods
        /// <summary>
        /// Creates an XML node representation of an <see cref="IdentifyResult"/>.
        /// </summary>
        /// <returns></returns>
        public XmlElement ToXml()
        {
            // Each call builds a fresh document, and the returned element belongs to it. Callers
            // adding it to another document must import it, as this method does with the match
            // info.
            XmlDocument xdoc = SafeXmlDocument.NewInstance(false);

			// Create root node
            XmlElement rootNode = xdoc.CreateElement("IdentifyResult");
            xdoc.AppendChild(rootNode);
			
			// Build and append nodes
            XmlNode tmpCNode = xdoc.CreateElement("Result");
            // The enum is written by name, such as "IdentifyMatch", which FromXml parses back to
            // the same value.
            tmpCNode.InnerText = identifyResult.ToString();
            rootNode.AppendChild(tmpCNode);

            XmlNode qualityNode = xdoc.CreateElement("QualityLevel");
            qualityNode.InnerText = qualityLevel.ToString();
            rootNode.AppendChild(qualityNode);

            // Requires infoIdentifyMatch to be set whenever the result is IdentifyMatch. Its ToXml
            // also rejects a null or empty ext user ID, profile ID or profile name.
            if (identifyResult == IdentifyResultEnum.IdentifyMatch)
            {
                // ImportNode with deep=true copies the child from its own document into this one,
                // since a node cannot be appended across documents.
                XmlNode tmpInode = xdoc.ImportNode(infoIdentifyMatch.ToXml(), true);
                rootNode.AppendChild(tmpInode);
            }

            return rootNode;
        } // end ToXml()
		/// <summary>
        /// Checks if it is equal to another IdentifyResult object.
        /// </summary>
        /// <param name="toCompare">The object to compare to.</param>
        /// <returns>Returns if the objects are equal.</returns>
        public bool Equals(IdentifyResult toCompare)
        {
            // Quality and result are compared before the match info, so the match info is only
            // consulted when both sides are matches.
            if (toCompare == null)
                return false;

            if (identifyResult != toCompare.identifyResult)
                return false;

            if (qualityLevel != toCompare.qualityLevel)
                return false;

            // For no-match results the match info is ignored, which mirrors FromXml always leaving
            // it null in that case.
            if (identifyResult == IdentifyResultEnum.IdentifyMatch)
            {
                // Calls into this object's match info, so a match result must carry one.
                if (!infoIdentifyMatch.Equals(toCompare.infoIdentifyMatch))
                    return false;
            }

            return true;
        } // end Equals()
        #endregion


        #region IdentifyMatchInfo - subclass
        /// <summary>
        /// Stores the information on an identification match.
        /// </summary>
        public class IdentifyMatchInfo
        {
            /// <summary>
            ///  Root node to use when serializing objects of this class
            /// </summary>
            public const string XmlRootNode = "IdentifyMatchInfo";
            /// <summary>
            ///  Holds the score of the matching profile.
            /// </summary>
            public int score;
            /// <summary>
            /// Holds the external user ID of the profile the match is against.
            /// </summary>
            public string matchingExtUserId;
            /// <summary>
            /// Holds the profile ID of the profile, the match is against.
            /// </summary>
            public string matchingProfileId;
            /// <summary>
            /// Holds the name of the profile, the match is against.
            /// </summary>
            public string matchingProfileName;

            /// <summary>
            /// ctor
            /// </summary>
            public IdentifyMatchInfo()
            {
                // -1 marks a score that was never read; FromXml always overwrites it with the
                // parsed value.
                score = -1;
                // The ext user ID is left null here, so ToXml on a default instance throws at its
                // first check.
                matchingProfileId = String.Empty;
                matchingProfileName = String.Empty;
            }
            #region static methods
            /// <summary>
            /// Fills the IdentifyMatchInfo information from a node.
            /// </summary>
            /// <param name="identifyMatchInfoNode">The XML node to read the information from.</param>
            /// <returns></returns>
            public static IdentifyMatchInfo FromXml(XmlElement identifyMatchInfoNode)
            {
                int tmpScore;
                string tmpMatchingExtUserId;
                string tmpMatchingProfileId;
                string tmpMatchingProfileName;

                try
                {
                    // XmlConvert uses invariant, culture-independent parsing, so "42" parses the
                    // same on every machine. A value outside the Int32 range throws and becomes
                    // ArgumentException.
                    tmpScore = XmlConvert.ToInt32(identifyMatchInfoNode.GetElementsByTagName("Score")[0].InnerText);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse IdentifyMatchInfo. score is mandatory.", ex);
                }
                try
                {
                    // An element that is present but empty gives "", which is accepted here but
                    // later rejected by ToXml.
                    tmpMatchingExtUserId = identifyMatchInfoNode.GetElementsByTagName("MatchingExtUserId")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse IdentifyMatchInfo. Matching ext user ID is mandatory.", ex);
                }
                try
                {
                    tmpMatchingProfileId = identifyMatchInfoNode.GetElementsByTagName("MatchingProfileId")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse IdentifyMatchInfo. Matching profile ID is mandatory.", ex);
                }
                try
                {
                    tmpMatchingProfileName = identifyMatchInfoNode.GetElementsByTagName("MatchingProfileName")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Unable to parse IdentifyMatchInfo. Matching profile name is mandatory.", ex);
                }

                return new IdentifyMatchInfo
                {
                    score = tmpScore,
                    matchingExtUserId = tmpMatchingExtUserId,
                    matchingProfileId = tmpMatchingProfileId,
                    matchingProfileName = tmpMatchingProfileName
                };
            } // end FromXml()
            #endregion
            #region member methods
            /// <summary>
            /// Returns an XmlElement representation of the IdentifyMatchInfo
            /// </summary>
            /// <returns></returns>
            public XmlElement ToXml()
            {
                // All three strings must be non-empty before any XML is built, so a failed call
                // leaves no partial element.
                if (String.IsNullOrEmpty(matchingExtUserId))
                    throw new ArgumentException("Cannot create an XML representation, when the matching ext user ID is null or empty string");
                if (String.IsNullOrEmpty(matchingProfileId))
                    throw new ArgumentException("Cannot create an XML representation, when the matching profile ID is null or empty string");
                if (String.IsNullOrEmpty(matchingProfileName))
                    throw new ArgumentException("Cannot create an XML representation, when the matching profile name is null or empty string");


                XmlDocument xdoc = SafeXmlDocument.NewInstance(false);

                // create root node
                XmlElement rootNode = xdoc.CreateElement("IdentifyMatchInfo");
                xdoc.AppendChild(rootNode);

                // build and append nodes
                XmlElement scoreNode = xdoc.CreateElement("Score");
                // Invariant formatting: -1 becomes "-1" and 1000 becomes "1000", with no group
                // separators.
                scoreNode.InnerText = XmlConvert.ToString(score);
                rootNode.AppendChild(scoreNode);

                XmlElement matchingExtUserIdNode = xdoc.CreateElement("MatchingExtUserId");
                matchingExtUserIdNode.InnerText = matchingExtUserId;
                rootNode.AppendChild(matchingExtUserIdNode);

                XmlElement matchingProfileIdNode = xdoc.CreateElement("MatchingProfileId");
                matchingProfileIdNode.InnerText = matchingProfileId;
                rootNode.AppendChild(matchingProfileIdNode);

                XmlElement matchingProfileNameNode = xdoc.CreateElement("MatchingProfileName");
                matchingProfileNameNode.InnerText = matchingProfileName;
                rootNode.AppendChild(matchingProfileNameNode);                

                return rootNode;
            }
            /// <summary>
            /// Checks if it is equal to another matchInfo object.
            /// </summary>
            /// <param name="toCompare">The object to compare to.</param>
            /// <returns>Returns if the objects are equal.</returns>
            public bool Equals(IdentifyMatchInfo toCompare)
            {
                if (toCompare == null)
                    return false;
                if (score != toCompare.score)
                    return false;
                // Strings are compared case-insensitively via ToLower, which uses the current
                // culture. "ABC" and "abc" are equal, while the score must match exactly.
                if (!string.Equals(matchingExtUserId?.ToLower(), toCompare.matchingExtUserId?.ToLower()))
                    return false;
                if (!matchingProfileId.ToLower().Equals(toCompare.matchingProfileId.ToLower()))
                    return false;
                if (!matchingProfileName.ToLower().Equals(toCompare.matchingProfileName.ToLower()))
                    return false;

                return true;
            } // end equals
            #endregion
        } // end subclass IdentifyMatchInfo
        #endregion
    } // end parent class
} // end namespace

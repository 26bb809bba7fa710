using System;
using System.Text;using System.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    /// <summary>
    /// The identify result contains the identification result of one signature.
    /// </summary>
    public class IdentifyResult
    {
        /// <summary>
        /// The root xml node of the XML structure
        /// </summary>
        public const string XmlRootNode = "IdentifyResult";

        /// <summary>
        /// Result of an identify function.
        /// </summary>
        public enum IdentifyResultEnum
        {
            /// <summary>
            /// One match has be found
            /// </summary>
            IdentifyMatch = 1, 

            /// <summary>
            /// no match was found
            /// </summary>
            IdentifyNoMatch = 2,
        }

        /// <summary>
        /// Public constructor
        /// </summary>
        public IdentifyResult()
        {
            this.infoIdentifyMatch = null;
        }

        /// <summary>
        /// This value indicates the result of the identification.
        /// </summary>
        public IdentifyResultEnum identifyResult;

        /// <summary>
        /// Additional information about the profile that matched as
        /// best profile.
        /// </summary>
        public IdentifyMatchInfo infoIdentifyMatch;

        /// <summary>
        /// The quality level of the identified signature.
        /// </summary>
        public QualityLevelEnum qualityLevel;

        /// <summary>
        /// String conversion.
        /// </summary>
        /// <returns>String representation of the class instance.</returns>
        public override string ToString()
        {
            // When there is no match details, the output keeps a trailing ", ", for example
            // "IdentifyResult: IdentifyNoMatch, ".
            string result = "IdentifyResult: " + identifyResult.ToString() + ", ";
            if (infoIdentifyMatch != null)
            {
                result += infoIdentifyMatch.ToString();
            }
            return result;
        }

        /// <summary>
        /// IdentifyMatchInfo class
        /// Defines additional information for a served identify request. The structure will be
        /// available only if result is IDENTIFY_MATCH.
        /// </summary>
        public class IdentifyMatchInfo
        {

            /// <summary>
            /// The root xml node of the XML structure
            /// </summary>
            public const string XmlRootNode = "IdentifyMatchInfo";

            /// <summary>
            /// The matching score of the matching profile. Defaults to -1.
            /// </summary>
            public int score = -1;

            /// <summary>
            /// Identifier of the matching profile.
            /// </summary>
            public string matchingProfileId = string.Empty;

            /// <summary>
            /// External User Id of the matching profile.
            /// </summary>
            public string matchingExtUserId;

            /// <summary>
            /// User name of the matching profile.
            /// </summary>
            public string matchingProfileName = string.Empty;

            /// <summary>
            /// Converts an XML node to an instance of IdentifyMatchInfo.
            /// </summary>
            /// <param name="identifyMatchInfoNode">XML node that contains an Identify match information</param>
            /// <returns>Instance of IdentifyMatchInfo that has been built from the XML node.</returns>
            public static IdentifyMatchInfo FromXml(XmlElement identifyMatchInfoNode)
            {
                // All four child elements are required. A missing tag makes the [0] indexer yield
                // null, and the InnerText call then throws, which surfaces as ArgumentException.
                int score = -1;

                try
                {
                    // XmlConvert parses culture-invariantly, so "42" reads as 42. Text that is
                    // non-numeric or beyond Int32 range fails here.
                    score = XmlConvert.ToInt32(identifyMatchInfoNode.GetElementsByTagName("Score")[0].InnerText);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Score is not contained in the identify match information.", ex);
                }

                string matchingExtUserId;

                try
                {
                    // An element that is present but empty is accepted and yields "". ToXml,
                    // however, rejects empty strings, so such an instance cannot be written back.
                    matchingExtUserId = identifyMatchInfoNode.GetElementsByTagName("MatchingExtUserId")
                        [0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("MatchingExtUserId is not contained in the identify match information.", ex);
                }

                string matchingProfileId;

                try
                {
                    matchingProfileId = identifyMatchInfoNode.GetElementsByTagName("MatchingProfileId")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("MatchingProfileId is not contained in the identify match information.", ex);
                }
                
                string matchingProfileName;

                try
                {
                    matchingProfileName = identifyMatchInfoNode.GetElementsByTagName("MatchingProfileName")[0].InnerText;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("MatchingProfileName is not contained in the identify match information.", ex);
                }


                return new IdentifyMatchInfo()
                {
                    score = score,
                    matchingExtUserId = matchingExtUserId,
                    matchingProfileId = matchingProfileId,
                    matchingProfileName = matchingProfileName
                };
            }

            /// <summary>
            /// Converts an instance of IdentifyMatchInfo to an XML node.
            /// </summary>
            /// <returns>XmlElement that contain the Identify match information</returns>
            public XmlElement ToXml()
            {
                // All three strings must be non-empty before serializing. Score is not checked, so
                // the default of -1 is written as-is.
                if (string.IsNullOrEmpty(matchingExtUserId))
                {
                    throw new ArgumentException("MatchingExtUserId is empty.");
                }
                if (string.IsNullOrEmpty(matchingProfileId))
                {
                    throw new ArgumentException("MatchingProfileId is empty.");
                }
                if (string.IsNullOrEmpty(matchingProfileName))
                {
                    throw new ArgumentException("MatchingProfileName is empty.");
                }

                XmlDocument identifyMatchInfoDoc = new XmlDocument();
                XmlElement identifyMatchInfoNode = identifyMatchInfoDoc.CreateElement("IdentifyMatchInfo");

                identifyMatchInfoDoc.AppendChild(identifyMatchInfoNode);

                XmlElement scoreNode = identifyMatchInfoDoc.CreateElement("Score");
                // XmlConvert writes the invariant form, for example -1 becomes "-1", matching what
                // FromXml parses.
                scoreNode.InnerText = XmlConvert.ToString(score);
                identifyMatchInfoNode.AppendChild(scoreNode);

                XmlElement matchingExtUserIdNode = identifyMatchInfoDoc.CreateElement("MatchingExtUserId");
                matchingExtUserIdNode.InnerText = matchingExtUserId;
                identifyMatchInfoNode.AppendChild(matchingExtUserIdNode);

                XmlElement matchingProfileIdNode = identifyMatchInfoDoc.CreateElement("MatchingProfileId");
                matchingProfileIdNode.InnerText = matchingProfileId;
                identifyMatchInfoNode.AppendChild(matchingProfileIdNode);

                XmlElement matchingProfileNameNode = identifyMatchInfoDoc.CreateElement("MatchingProfileName");
                matchingProfileNameNode.InnerText = matchingProfileName;
                identifyMatchInfoNode.AppendChild(matchingProfileNameNode);

                return identifyMatchInfoNode;
            }

            /// <summary>
            /// Compares with another IdentifyMatchInfo and
            /// decides if the value are equal
            /// </summary>
            /// <param name="toCompare">IdentifyMatchInfo to compare value with this</param>
            /// <returns>true if equal</returns>
            public bool Equals(IdentifyMatchInfo toCompare)
            {
                if (toCompare == null) return false;
                if (this.score != toCompare.score) return false;
                // Comparison ignores case and uses the current culture's ToLower.
                if (!string.Equals(this.matchingExtUserId?.ToLower(), toCompare.matchingExtUserId?.ToLower())) return false;
                if (!this.matchingProfileId.ToLower().Equals(toCompare.matchingProfileId.ToLower())) return false;
                if (!this.matchingProfileName.ToLower().Equals(toCompare.matchingProfileName.ToLower())) return false;

                return true;
            }
        }      
              
        /// <summary>
        /// Converts an XML node to an instance of IdentifyResult.
        /// </summary>
        /// <param name="identifyResultNode">XML node that contains an identify result</param>
        /// <returns>Instance of IdentifyResult that has been built from the XML node.</returns>
        public static IdentifyResult FromXml(XmlElement identifyResultNode)
        {
            IdentifyResultEnum identifyResult;

            try
            {
                // Enum.Parse matches member names and also accepts a numeric string, so
                // "IdentifyMatch" and "1" both parse. A name or number outside the enum does not
                // fail every case, and any missing tag or parse error is rethrown as
                // ArgumentException.
                identifyResult =
                    (IdentifyResultEnum)
                    Enum.Parse(
                    typeof(IdentifyResultEnum),
                    identifyResultNode.GetElementsByTagName("IdentifyResult")[0].InnerText
                    );
            }
            catch (Exception ex)
            {
                throw new ArgumentException("IdentifyResult is not contained in the identify result.", ex);
            }


            QualityLevelEnum qualityLevel;

            try
            {
                // QualityLevel is required in every result, including no-match results, and its
                // absence is treated as a malformed result.
                qualityLevel = (QualityLevelEnum)
                    Enum.Parse(
                    typeof(QualityLevelEnum),
                    identifyResultNode.GetElementsByTagName("QualityLevel")[0].InnerText
                    );
            }
            catch (Exception ex)
            {
                throw new ArgumentException("QualityLevel is not contained in the identify result.", ex);
            }

            IdentifyMatchInfo infoIdentifyMatch = null;

            // Match details are read only for a match. For a no-match result, any
            // IdentifyMatchInfo element present is ignored and infoIdentifyMatch stays null.
            if (identifyResult == IdentifyResultEnum.IdentifyMatch)
            {
                XmlNodeList infoIdentifyMatchNodes = identifyResultNode.GetElementsByTagName("IdentifyMatchInfo");

                // Exactly one IdentifyMatchInfo must be present. Zero or two or more are both
                // rejected, so duplicates are not resolved by picking the first one.
                if (infoIdentifyMatchNodes.Count == 1)
                {
                    infoIdentifyMatch = IdentifyMatchInfo.FromXml(
                        (XmlElement)infoIdentifyMatchNodes[0]);
                }
                else
                {
                    throw new ArgumentException("IdentifyMatchInfo must be contained in the identify result if match found.");
                }

            }

            // The result returned here keeps the invariant that infoIdentifyMatch is non-null
            // exactly when identifyResult is IdentifyMatch.
            return new IdentifyResult()
            {
                qualityLevel = qualityLevel,
                identifyResult = identifyResult,
                infoIdentifyMatch = infoIdentifyMatch,
            };
        }

        /// <summary>
        /// Converts an instance of IdentifyResult to an XML node.
        /// </summary>
        /// <returns>XmlElement that contain the identify result</returns>
        public XmlElement ToXml()
        {
            // Each call builds its own XmlDocument. Callers have to ImportNode the returned
            // element before attaching it to a different document.
            XmlDocument identifyResultDoc = new XmlDocument();
            XmlElement identifyResultNode = identifyResultDoc.CreateElement("IdentifyResult");
           
            identifyResultDoc.AppendChild(identifyResultNode);

            // The child element shares the root's name "IdentifyResult", which FromXml relies on
            // when it looks up the value by tag name.
            XmlNode resultNode = identifyResultDoc.CreateElement("IdentifyResult");
            // The enum is written by name, such as "IdentifyNoMatch", which Enum.Parse in FromXml
            // reads back.
            resultNode.InnerText = this.identifyResult.ToString();
            identifyResultNode.AppendChild(resultNode);

            XmlNode qualityLevelNode = identifyResultDoc.CreateElement("QualityLevel");
            qualityLevelNode.InnerText = this.qualityLevel.ToString();
            identifyResultNode.AppendChild(qualityLevelNode);

            // For a match, infoIdentifyMatch must be set, because its ToXml is called without a
            // null check. That ToXml also throws if any of its string fields are empty.
            if (this.identifyResult == IdentifyResultEnum.IdentifyMatch)
            {
                // The match element comes from a separate document, so it has to be imported into
                // this one before it can be appended.
                XmlNode matchNode = identifyResultDoc.ImportNode(this.infoIdentifyMatch.ToXml(), true);
                identifyResultNode.AppendChild(matchNode);
            }

            return identifyResultNode;
        }

        /// <summary>
        /// Compares with another IdentifyResult and
        /// decides if the value are equal
        /// </summary>
        /// <param name="toCompare">IdentifyResult to compare value with this</param>
        /// <returns>true if equal</returns>
        public bool Equals(IdentifyResult toCompare)
        {
            if (toCompare == null) return false;
            if (this.identifyResult != toCompare.identifyResult) return false;
            if (this.qualityLevel != toCompare.qualityLevel) return false;
            // Match info is compared only for matches. Two no-match results with the same quality
            // level are equal whatever their infoIdentifyMatch holds.
            if (this.identifyResult == IdentifyResultEnum.IdentifyMatch)
            {
                if (!this.infoIdentifyMatch.Equals(toCompare.infoIdentifyMatch)) return false;
            }

            return true;
        }
    }
}

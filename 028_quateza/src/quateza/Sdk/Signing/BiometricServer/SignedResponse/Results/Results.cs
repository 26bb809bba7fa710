using System;
using System.Linq;
using System.Xml;

namespace quateza.Sdk.Signing.BiometricServer.SignedResponse.Results
{
    /// <summary>
    /// Compares to given objects
    /// </summary>
    /// <typeparam name="T">Type of the object to compare to</typeparam>
    /// <param name="x">The comapee left</param>
    /// <param name="y">The compare right</param>
    /// <returns>true if they are equal - false otherwise</returns>
    public delegate bool CheckEquals<T>(T x, T y);

    /// <summary>
    /// The result of a verirfy function. 
    /// </summary>
    public class VerifyResult
    {
        /// <summary>
        /// The Xml root node for a <see cref="VerifyResult"/>
        /// </summary>
        public const String XmlRootNode = "VerifyResult";

        /// <summary>
        /// The Verification result
        /// </summary>
        public VerifyResultEnum verifyResult;

        /// <summary>
        /// The confidence or accuracy of the verification. Range is between [0...100]. A <b>bigger</b> quality level means that the verified
        /// signature is more probable to be genuine. The scoring is use case dependent.
        /// </summary>
        public int score;

        /// <summary>
        /// represents the quality of the captured signature
        /// </summary>
        public QualityLevelEnum qualityLevel;

        /// <summary>
        /// Detailed information about the match
        /// </summary>
        public VerifyMatchInfo infoVerifyMatch;

        /// <summary>
        /// Default CTOR
        /// </summary>
        public VerifyResult()
        {
            // infoVerifyMatch is set only when verifyResult is VerifyMatch. ToXml and Equals read
            // it only in that case, and then it must not be null.
            infoVerifyMatch = null;
        }

        /// <summary>
        /// Overrides default behavior to print all relevant data
        /// </summary>
        /// <returns>all object data as string</returns>
        public override string ToString()
        {
            string result = "VerifyResult:\r\n";
            result += "\tVerify Result:\t" + verifyResult.ToString() + "\r\n";
            result += "\tScore:\t" + this.score.ToString() + "\r\n";
            if (infoVerifyMatch != null)
            {
                result += infoVerifyMatch.ToString();
            }
            return result;
        }

        /// <summary>
        /// Creates an instance of a <see cref="VerifyResult"/> from a given XmlElement
        /// </summary>
        /// <param name="verifyResultNode">the node holding verify result information. must have root node of <see cref="VerifyResult.XmlRootNode"/></param>
        /// <returns>a new instance of <see cref="VerifyResult"/></returns>
        public static VerifyResult FromXml(XmlElement verifyResultNode)
        {
            // retrieve match result
            VerifyResult.VerifyResultEnum verifyResult;
            try
            {
                // GetElementsByTagName searches all descendants, so the first match in document
                // order is used. A missing element makes [0] null, and the InnerText access
                // throws, which the catch wraps. Enum.Parse is case-sensitive and accepts the
                // member name or its number, e.g. "VerifyMatch" or "1". An undefined number such
                // as "7" is accepted as an undefined value.
                verifyResult = (VerifyResult.VerifyResultEnum)Enum.Parse(typeof(VerifyResult.VerifyResultEnum), verifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_ResultMatch)[0].InnerText);
            }
            catch (Exception x)
            {
                throw new ArgumentException("Could not read information for VerifyResult", x);
            }

            int score;
            try
            {
                // XmlConvert.ToInt32 throws on text like "85%" or "85.0", and the catch wraps
                // that. Any Int32 is accepted; the documented 0..100 range is not enforced here.
                score = XmlConvert.ToInt32(verifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_Score)[0].InnerText);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Could not read information for Result Score", e);
            }

            QualityLevelEnum quality;
            try
            {
                quality = (QualityLevelEnum)Enum.Parse(typeof(QualityLevelEnum), verifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_QualityLevel)[0].InnerText);
            }
            catch (Exception e)
            {

                throw new ArgumentException("Could not read information for QualityLevel to parse", e);
            }

            // parse match result
            VerifyResult.VerifyMatchInfo matchInfo = null;
            // Match info is read only for VerifyMatch. For VerifyNoMatch any such element is
            // ignored and infoVerifyMatch stays null.
            if (verifyResult == VerifyResult.VerifyResultEnum.VerifyMatch)
            {
                // try parsing
                XmlNodeList matchInfoNode = verifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_VerifyMatchInfo);
                // Exactly one match info element is required. Zero or two or more both throw.
                if (matchInfoNode.Count == 1)
                {
                    matchInfo = VerifyResult.VerifyMatchInfo.FromXml((XmlElement)matchInfoNode[0]);
                }
                else
                {
                    // inconsistency here - we should have a matchinfo node but don't have
                    throw new ArgumentException("inconsistency: we should have a matchinfo node but did not find one");
                }
            }

            // Fields are assigned only after every part has parsed, so a failure never yields a
            // partly filled instance.
            VerifyResult returnResult = new VerifyResult();
            returnResult.score = score;
            returnResult.qualityLevel = quality;
            returnResult.verifyResult = verifyResult;
            returnResult.infoVerifyMatch = matchInfo;
            return returnResult;
        }

        /// <summary>
        /// Creates an XmlElement representation of THIS instance
        /// </summary>
        /// <returns>An XML Elament containg <see cref="VerifyResult.XmlRootNode"/> as root element</returns>
        public XmlElement ToXml()
        {
            // Each ToXml builds its own XmlDocument, and the returned element belongs to it. A
            // caller must ImportNode before appending the element elsewhere, as is done with the
            // match info below.
            XmlDocument doc = new XmlDocument();

            XmlElement resultElement = doc.CreateElement(SignedResponseConstants.Xml_Element_VerifyResult);
            doc.AppendChild(resultElement);

            XmlNode matchResult = doc.CreateElement(SignedResponseConstants.Xml_Element_ResultMatch);
            matchResult.InnerText = this.verifyResult.ToString(); ;
            resultElement.AppendChild(matchResult);

            XmlNode resultScore = doc.CreateElement(SignedResponseConstants.Xml_Attrib_Score);
            // XmlConvert writes invariant digits, matching XmlConvert.ToInt32 in FromXml, so a
            // round trip does not depend on culture.
            resultScore.InnerText = XmlConvert.ToString(this.score);
            resultElement.AppendChild(resultScore);

            XmlNode quality = doc.CreateElement(SignedResponseConstants.Xml_Attrib_QualityLevel);
            quality.InnerText = this.qualityLevel.ToString();
            resultElement.AppendChild(quality);

            // For VerifyMatch, infoVerifyMatch must be set, and its ToXml throws ArgumentException
            // when the profile id or name is empty.
            if (this.verifyResult == VerifyResult.VerifyResultEnum.VerifyMatch)
            {
                XmlNode matchInfoNode = doc.ImportNode(this.infoVerifyMatch.ToXml(), true);
                resultElement.AppendChild(matchInfoNode);
            }

            return resultElement;
        }

        /// <summary>
        /// Checks two instance of two <see cref="VerifyResult"/> for semantic equality
        /// </summary>
        /// <param name="toCompare">the right hand side to compare against</param>
        /// <returns>true if there is semantic equality, false otherwise</returns>
        public bool Equals(VerifyResult toCompare)
        {
            // This overload does not override object.Equals, so calls typed as object use
            // reference equality.
            if (toCompare == null)
            {
                return false;
            }
            if (this.verifyResult != toCompare.verifyResult)
            {
                return false;
            }

            if (this.qualityLevel != toCompare.qualityLevel)
            {
                return false;
            }
            if (score != toCompare.score)
            {
                return false;
            }

            // The results are already known to be equal here, so both sides are VerifyMatch. Score
            // and quality are compared for every result, match info only for a match.
            if (this.verifyResult == VerifyResult.VerifyResultEnum.VerifyMatch)
            {
                if (!this.infoVerifyMatch.Equals(toCompare.infoVerifyMatch))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// encapsulates a match result from a verification process. Also contains detailed information about the match. 
        /// </summary>
        public class VerifyMatchInfo
        {
            /// <summary>
            /// The Xml root node for a <see cref="VerifyMatchInfo"/>
            /// </summary>
            public const String XmlRootNode = "VerifyMatchInfo";

            /// <summary>
            /// the Id of the profile that matches. (Not the User ID)
            /// </summary>
            public String matchingProfileId;

            /// <summary>
            /// the Name of the profile that matches
            /// </summary>
            public String matchingProfileName;

            /// <summary>
            /// flag the indictes if a profile was updated (recalulated) by this verification or not
            /// <b>Note:</b> The default is false
            /// </summary>
            public bool signatureInProfileReplaced;

            /// <summary>
            /// default CTOR
            /// </summary>
            public VerifyMatchInfo()
            {
                // Empty strings rather than null, so Equals can lower them without a null check.
                // ToXml still rejects them.
                matchingProfileId = String.Empty;
                matchingProfileName = String.Empty;
            }


            /// <summary>
            /// Creates an instance of a <see cref="VerifyMatchInfo"/> from a given XmlElement
            /// </summary>
            /// <param name="verifyMatchInfoNode">the node holding verify match information. must have root node of <see cref="VerifyMatchInfo.XmlRootNode"/></param>
            /// <returns>a new instance of <see cref="VerifyMatchInfo"/></returns>
            public static VerifyResult.VerifyMatchInfo FromXml(XmlElement verifyMatchInfoNode)
            {

                string matchingProfileId;
                try
                {
                    matchingProfileId = verifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_MatchingProfile)[0].InnerText;
                }
                catch (Exception x)
                {
                    throw new ArgumentException("Could not read information for " + SignedResponseConstants.Xml_Attrib_MatchingProfile, x);
                }

                string matchingProfileName;
                try
                {
                    matchingProfileName = verifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_MatchingProfileName)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("Could not read information for " + SignedResponseConstants.Xml_Attrib_MatchingProfile, e);
                }

                bool sigInProfileReplaced = false;
                // replcaed info is optional, that's why exceptions don't make sense
                try
                {
                    // The replaced flag is optional and stays false when the element is absent.
                    // When present, it must be XmlConvert boolean text such as "true", "false",
                    // "1" or "0"; other text throws ArgumentException.
                    XmlNodeList replacedNode = verifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_profileSigReplaced);
                    if (replacedNode.Count > 0)
                    {
                        sigInProfileReplaced = XmlConvert.ToBoolean(replacedNode[0].InnerText);
                    }
                }
                catch (Exception x)
                {
                    throw new ArgumentException("Could not read information for " + SignedResponseConstants.Xml_Attrib_MatchingProfile, x);
                }

                // woooo... got all information - so let's build a new match info
                VerifyResult.VerifyMatchInfo matchInfo = new VerifyResult.VerifyMatchInfo();
                matchInfo.matchingProfileId = matchingProfileId;
                matchInfo.matchingProfileName = matchingProfileName;
                matchInfo.signatureInProfileReplaced = sigInProfileReplaced;
                return matchInfo;
            }

            /// <summary>
            /// Creates an XmlElement representation of THIS instance
            /// </summary>
            /// <returns>An XML Elament containg <see cref="VerifyMatchInfo.XmlRootNode"/> as root element</returns>
            public XmlElement ToXml()
            {
                // validate object state
                if (string.IsNullOrEmpty(this.matchingProfileId))
                {
                    throw new ArgumentException("Found invalid state: " + typeof(VerifyMatchInfo).Name + " instance must have a profile id - it doesn't");
                }
                if (string.IsNullOrEmpty(this.matchingProfileName))
                {
                    throw new ArgumentException("Found invalid state: " + typeof(VerifyMatchInfo).Name + " instance must have a profile name - it doesn't");
                }

                XmlDocument doc = new XmlDocument();
                XmlElement verifyMatchInfo = doc.CreateElement(SignedResponseConstants.Xml_Element_VerifyMatchInfo);
                doc.AppendChild(verifyMatchInfo);

                XmlElement matchingProfileID = doc.CreateElement(SignedResponseConstants.Xml_Attrib_MatchingProfile);
                matchingProfileID.InnerText = this.matchingProfileId;
                verifyMatchInfo.AppendChild(matchingProfileID);

                XmlElement matchingProfileNameNode = doc.CreateElement(SignedResponseConstants.Xml_Element_MatchingProfileName);
                matchingProfileNameNode.InnerText = this.matchingProfileName;
                verifyMatchInfo.AppendChild(matchingProfileNameNode);

                // The flag is always written, so a round trip through FromXml keeps it. An absent
                // flag reads back as false.
                XmlElement profileSigReplaced = doc.CreateElement(SignedResponseConstants.Xml_Attrib_profileSigReplaced);
                profileSigReplaced.InnerText = XmlConvert.ToString(this.signatureInProfileReplaced);
                verifyMatchInfo.AppendChild(profileSigReplaced);

                return verifyMatchInfo;
            }


            /// <summary>
            /// Checks two instance of two <see cref="VerifyMatchInfo"/> for semantic equality
            /// </summary>
            /// <param name="toCompare">the right hand side to compare against</param>
            /// <returns>true if there is semantic equality, false otherwise</returns>
            public bool Equals(VerifyMatchInfo toCompare)
            {
                // Profile id and name compare case-insensitively by lowering both sides, and the
                // flag compares exactly. Both instances' strings must be non-null, as they are
                // after the constructor or FromXml.
                bool isEqual = true;
                if (toCompare == null)
                {
                    isEqual = false;
                }
                else if (!matchingProfileId.ToLower().Equals(toCompare.matchingProfileId.ToLower()))
                {
                    isEqual = false;
                }
                else if (!matchingProfileName.ToLower().Equals(toCompare.matchingProfileName.ToLower()))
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
        /// A verification result
        /// </summary>
        public enum VerifyResultEnum
        {
            /// <summary>
            /// Signatures matched 
            /// </summary>
            VerifyMatch = 1,


            /// <summary>
            /// Signatures did not match
            /// </summary>
            VerifyNoMatch = 2
        }

    }

    /// <summary>
    /// The result of a identify function. 
    /// </summary>
    public class IdentifyResult
    {
        /// <summary>
        /// The Xml root node for a <see cref="IdentifyResult"/>
        /// </summary>
        public const String XmlRootNode = "IdentifyResult";

        /// <summary>
        /// The Identify result
        /// </summary>
        public IdentifyResultEnum identifyResult;

        /// <summary>
        /// represents the quality of the captured signature
        /// </summary>
        public QualityLevelEnum qualityLevel;

        /// <summary>
        /// Detailed information about the match
        /// </summary>
        public IdentifyMatchInfo infoIdentifyMatch;

        /// <summary>
        /// default CTOR
        /// </summary>
        public IdentifyResult()
        {
            // As in VerifyResult, only IdentifyMatch carries infoIdentifyMatch; otherwise it stays
            // null.
            infoIdentifyMatch = null;
        }

        /// <summary>
        /// Overrides default behavior to print all relevant data
        /// </summary>
        /// <returns>all object data as string</returns>
        public override string ToString()
        {
            string result = "IdentifyResult:\r\n";
            result += "\tVerify Result:\t" + this.identifyResult.ToString() + "\r\n";
            if (infoIdentifyMatch != null)
            {
                result += infoIdentifyMatch.ToString();
            }
            return result;
        }

        /// <summary>
        /// Creates an instance of a <see cref="IdentifyResult"/> from a given XmlElement
        /// </summary>
        /// <param name="identifyResultNode">the node holding identify result information. must have root node of <see cref="IdentifyResult.XmlRootNode"/></param>
        /// <returns>a new instance of <see cref="IdentifyResult"/></returns>
        public static IdentifyResult FromXml(XmlElement identifyResultNode)
        {
            // retrieve match result
            IdentifyResult.IdentifyResultEnum identifyResult;
            try
            {
                // Same parsing rules as VerifyResult.FromXml: descendant search, first match, and
                // enum name or number.
                identifyResult = (IdentifyResult.IdentifyResultEnum)Enum.Parse(typeof(IdentifyResult.IdentifyResultEnum), identifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_ResultMatch)[0].InnerText);
            }
            catch (Exception x)
            {
                throw new ArgumentException("Could not read information for VerifyResult", x);
            }

            QualityLevelEnum quality;
            try
            {
                quality = (QualityLevelEnum)Enum.Parse(typeof(QualityLevelEnum), identifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_QualityLevel)[0].InnerText);
            }
            catch (Exception e)
            {

                throw new ArgumentException("Could not read information for QualityLevel to parse", e);
            }

            // parse match result
            IdentifyResult.IdentifyMatchInfo matchInfo = null;
            // Match info is read only for IdentifyMatch, and exactly one element is required.
            if (identifyResult == IdentifyResult.IdentifyResultEnum.IdentifyMatch)
            {
                // try parsing
                XmlNodeList matchInfoNode = identifyResultNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_IdentifyMatchInfo);
                if (matchInfoNode.Count == 1)
                {
                    matchInfo = IdentifyResult.IdentifyMatchInfo.FromXml((XmlElement)matchInfoNode[0]);
                }
                else
                {
                    // inconsistency here - we should have a matchinfo node but don't have
                    throw new ArgumentException("inconsistency: we should have a matchinfo node but did not find one");
                }
            }

            // This level has no score; the score lives in IdentifyMatchInfo.
            IdentifyResult returnResult = new IdentifyResult();
            returnResult.qualityLevel = quality;
            returnResult.identifyResult = identifyResult;
            returnResult.infoIdentifyMatch = matchInfo;
            return returnResult;
        }

        /// <summary>
        /// Creates an XmlElement representation of THIS instance
        /// </summary>
        /// <returns>An XML Elament containg <see cref="IdentifyResult.XmlRootNode"/> as root element</returns>
        public XmlElement ToXml()
        {
            // Same ownership rule as VerifyResult.ToXml. The element belongs to a private
            // document, and the match info is imported into it.
            XmlDocument doc = new XmlDocument();

            XmlElement resultElement = doc.CreateElement(SignedResponseConstants.Xml_Element_IdentifyResult);
            doc.AppendChild(resultElement);

            XmlNode matchResult = doc.CreateElement(SignedResponseConstants.Xml_Element_ResultMatch);
            matchResult.InnerText = this.identifyResult.ToString();
            resultElement.AppendChild(matchResult);

            XmlNode quality = doc.CreateElement(SignedResponseConstants.Xml_Attrib_QualityLevel);
            quality.InnerText = this.qualityLevel.ToString();
            resultElement.AppendChild(quality);

            // For IdentifyMatch, infoIdentifyMatch must be set, and its ToXml throws when the user
            // id, profile id or name is empty.
            if (this.identifyResult == IdentifyResult.IdentifyResultEnum.IdentifyMatch)
            {
                XmlNode matchInfoNode = doc.ImportNode(this.infoIdentifyMatch.ToXml(), true);
                resultElement.AppendChild(matchInfoNode);
            }

            return resultElement;
        }

        /// <summary>
        /// Checks two instance of two <see cref="IdentifyResult"/> for semantic equality
        /// </summary>
        /// <param name="toCompare">the right hand side to compare against</param>
        /// <returns>true if there is semantic equality, false otherwise</returns>
        public bool Equals(IdentifyResult toCompare)
        {
            // Compares result and quality, and compares match info only for IdentifyMatch, where
            // this side's info must not be null. This overload does not override object.Equals.
            if (toCompare == null)
            {
                return false;
            }
            if (this.identifyResult != toCompare.identifyResult)
            {
                return false;
            }

            if (this.qualityLevel != toCompare.qualityLevel)
            {
                return false;
            }

            if (this.identifyResult == IdentifyResult.IdentifyResultEnum.IdentifyMatch)
            {
                if (!this.infoIdentifyMatch.Equals(toCompare.infoIdentifyMatch))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// encapsulates a match result from a verification process. Also contains detailed information about the match. 
        /// </summary>
        public class IdentifyMatchInfo
        {
            /// <summary>
            /// The Xml root node for a <see cref="IdentifyMatchInfo"/>
            /// </summary>
            public const String XmlRootNode = "IdentifyMatchInfo";

            /// <summary>
            /// the Id of the profile that matches. (Not the User ID)
            /// </summary>
            public String matchingProfileId;

            /// <summary>
            /// the User id of the matching profile
            /// </summary>
            public String matchingExtUserId;

            /// <summary>
            /// the Name of the profile that matches - can be empty if, for example, a new profile will be created
            /// </summary>
            public String matchingProfileName;

            /// <summary>
            /// The score of a matching profle. Must be between 0 and 100
            /// </summary>
            public int score;

            /// <summary>
            /// default CTOR
            /// </summary>
            public IdentifyMatchInfo()
            {
                // The score starts at -1, below the documented 0..100 range. ToXml does not check
                // it, so an unset score is written as "-1". matchingExtUserId starts as null,
                // unlike the other two strings.
                score = -1;
                matchingProfileId = string.Empty;
                matchingProfileName = string.Empty;
            }


            /// <summary>
            /// Creates an instance of a <see cref="IdentifyMatchInfo"/> from a given XmlElement
            /// </summary>
            /// <param name="identifyMatchInfoNode">the node holding Identify match information. must have root node of <see cref="IdentifyMatchInfo.XmlRootNode"/></param>
            /// <returns>a new instance of <see cref="IdentifyMatchInfo"/></returns>
            public static IdentifyResult.IdentifyMatchInfo FromXml(XmlElement identifyMatchInfoNode)
            {
                int score;
                try
                {
                    // Reads the Xml_Element_score element, a different constant from the score
                    // element that VerifyResult reads.
                    score = XmlConvert.ToInt32(identifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_score)[0].InnerText);
                }
                catch (Exception x)
                {
                    throw new ArgumentException("Could not read information for Result Score", x);
                }

                string matchingExtUserId;
                try
                {
                    // The external user id is required on read; a missing element throws
                    // ArgumentException.
                    matchingExtUserId = identifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_ExtUserId)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("Could not read information for " + SignedResponseConstants.Xml_Attrib_ExtUserId, e);
                }

                string matchingProfileId;
                try
                {
                    matchingProfileId = identifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Attrib_MatchingProfile)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("Could not read information for " + SignedResponseConstants.Xml_Attrib_MatchingProfile, e);
                }

                string matchingProfileName;
                try
                {
                    matchingProfileName = identifyMatchInfoNode.GetElementsByTagName(SignedResponseConstants.Xml_Element_MatchingProfileName)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("Could not read information for " + SignedResponseConstants.Xml_Element_MatchingProfileName, e);
                }

                // woooo... got all information - so let's build a new match info
                IdentifyResult.IdentifyMatchInfo matchInfo = new IdentifyResult.IdentifyMatchInfo();
                matchInfo.score = score;
                matchInfo.matchingExtUserId = matchingExtUserId;
                matchInfo.matchingProfileId = matchingProfileId;
                matchInfo.matchingProfileName = matchingProfileName;
                return matchInfo;
            }

            /// <summary>
            /// Creates an XmlElement representation of THIS instance
            /// </summary>
            /// <returns>An XML Elament containg <see cref="IdentifyMatchInfo.XmlRootNode"/> as root element</returns>
            public XmlElement ToXml()
            {
                // validate object state
                if (string.IsNullOrEmpty(this.matchingExtUserId))
                {
                    throw new ArgumentException("Found invalid state: " + typeof(IdentifyMatchInfo).Name + " instance must have a user id - it doesn't");
                }
                if (string.IsNullOrEmpty(this.matchingProfileId))
                {
                    throw new ArgumentException("Found invalid state: " + typeof(IdentifyMatchInfo).Name + " instance must have a profile id - it doesn't");
                }
                if (string.IsNullOrEmpty(this.matchingProfileName))
                {
                    throw new ArgumentException("Found invalid state: " + typeof(IdentifyMatchInfo).Name + " instance must have a profile name - it doesn't");
                }

                XmlDocument doc = new XmlDocument();
                XmlElement identifyMatchInfo = doc.CreateElement(SignedResponseConstants.Xml_Element_IdentifyMatchInfo);
                doc.AppendChild(identifyMatchInfo);

                // The written order is score, user id, profile id, then profile name. FromXml
                // looks each one up by name, so the order does not matter for reading.
                XmlNode resultScore = doc.CreateElement(SignedResponseConstants.Xml_Element_score);
                resultScore.InnerText = XmlConvert.ToString(this.score);
                identifyMatchInfo.AppendChild(resultScore);

                XmlElement matchingUserExtNode = doc.CreateElement(SignedResponseConstants.Xml_Attrib_ExtUserId);
                matchingUserExtNode.InnerText = this.matchingExtUserId;
                identifyMatchInfo.AppendChild(matchingUserExtNode);

                XmlElement matchingProfileID = doc.CreateElement(SignedResponseConstants.Xml_Attrib_MatchingProfile);
                matchingProfileID.InnerText = this.matchingProfileId;
                identifyMatchInfo.AppendChild(matchingProfileID);

                XmlElement matchingProfileNameNode = doc.CreateElement(SignedResponseConstants.Xml_Element_MatchingProfileName);
                matchingProfileNameNode.InnerText = this.matchingProfileName;
                identifyMatchInfo.AppendChild(matchingProfileNameNode);

                return identifyMatchInfo;
            }


            /// <summary>
            /// Checks two instance of two <see cref="IdentifyMatchInfo"/> for semantic equality
            /// </summary>
            /// <param name="toCompare">the right hand side to compare against</param>
            /// <returns>true if there is semantic equality, false otherwise</returns>
            public bool Equals(IdentifyMatchInfo toCompare)
            {
                if (toCompare == null)
                {
                    return false;
                }

                if (score != toCompare.score)
                {
                    return false;
                }

                // matchingExtUserId may be null, as the constructor leaves it, so it is lowered
                // only when present. Two nulls compare equal, but null and empty do not.
                if (!string.Equals(matchingExtUserId == null ? null : matchingExtUserId.ToLower(), toCompare.matchingExtUserId == null ? null : toCompare.matchingExtUserId.ToLower()))
                {
                    return false;
                }

                // Profile id and name are non-null after the constructor or FromXml, so they are
                // lowered without a null check.
                if (!matchingProfileId.ToLower().Equals(toCompare.matchingProfileId.ToLower()))
                {
                    return false;
                }

                if (!matchingProfileName.ToLower().Equals(toCompare.matchingProfileName.ToLower()))
                {
                    return false;
                }

                return true;
            }

        }

        /// <summary>
        /// An identify result
        /// </summary>
        public enum IdentifyResultEnum
        {
            /// <summary>
            /// Signatures matched 
            /// </summary>
            IdentifyMatch = 1,


            /// <summary>
            /// Signatures did not match
            /// </summary>
            IdentifyNoMatch = 2
        }


    }
}

using System;
using System.Collections.Generic;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Names shared by the configuration elements. The additional-information names follow the
    /// AdditionalInformation/Information/key list of AbstractGenericParameterList; the names not
    /// known from the code beside them are their member names.
    /// </summary>
    public abstract partial class ConfigElement
    {
        public const string NameSpace = "NameSpace";
        public const string XmlRootInformation = "XmlRootInformation";
        public const string XmlRootAdditionalInformation = "AdditionalInformation";
        public const string XmlRootInformationDataItem = "Information";
        public const string XmlRootInformationDataItemAttributeInformationType = "key";
    }

    public abstract partial class ConfigElementRoot
    {
        /// <summary>
        /// Root element names of the configuration types that take their name from here.
        /// </summary>
        public static readonly Dictionary<Type, string> DefaultElementNames = new Dictionary<Type, string>
        {
            { typeof(AddAttachmentConfiguration), nameof(AddAttachmentConfiguration) }
        };
    }
}

/*
 * Root of the interactive prepare results: two string dictionaries that start empty, three
 * localized strings that start null, and a NextAction value, all inherited by every subclass.
 */
using System.Collections.Generic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Enums;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult
{
    public abstract class BasePrepareResult
    {        
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();

        public string LocalizedPrimaryButtonText { get; set; }
        public string LocalizedTitle { get; set; }
        public string LocalizedSubtitle { get; set; }

        public NextAction NextAction { get; set; }

    }
}

/*
 * Abstract base carrying fields common to all prepare results here: plugin and audit-trail string
 * maps, localized title texts and a next action.
 */
using System.Collections.Generic;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult
{
    public abstract class BasePrepareResult
    {
        /// <summary>
        /// Both maps start empty rather than null.
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();
        public string LocalizedPrimaryButtonText { get; set; }
        public string LocalizedTitle { get; set; }
        public string LocalizedSubtitle { get; set; }
        public Enums.NextAction NextAction { get; set; }
    }
}

using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// abstract class that defines all shared settings between different workstep types like WorkstepBasic or ATrustDss2Workstep
    /// </summary>
    public abstract class WorkstepSettings : ConfigElementRoot
    {
        /// <summary>
        /// These names are used by both ReadFromXml and AppendInnerElementsToDocument. Renaming one
        /// changes both the written and the accepted element name, so XML written earlier would no
        /// longer match.
        /// </summary>
        private const string XmlWorkstepTimeToLiveInMinutes = "WorkstepTimeToLiveInMinutes";
        private const string XmlWorkstepLabel = "WorkstepLabel";
        private const string XmlSmallTextZoomFactorPercent = "SmallTextZoomFactorPercent";

        /// <summary>
        /// 900 minutes is 15 hours. It is used both as the constructor default and as the fallback
        /// passed to the parser in ReadFromXml.
        /// </summary>
        private const int DefaultWorkstepTimeToLive = 900;
        /// <summary>
        /// Initializes an instance of WorkstepSettings
        /// </summary>
        protected WorkstepSettings()
        {
            // Only this constructor sets defaults. The XElement constructor leaves the time to
            // live and zoom factor at 0 and the other properties null until ReadFromXml runs.
            SmallTextZoomFactorPercent = 100;
            WorkstepTimeToLiveInMinutes = DefaultWorkstepTimeToLive;
        }

        /// <summary>
        /// Initializes an instance of WorkstepSettings with a provided XML element
        /// </summary>
        /// <param name="root"></param>
        protected WorkstepSettings(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Specifies minutes after which a workstep expires. It's highly recommended to delete any workstep after a reasonable time.
        /// By default a workstep expires after 900 minutes.
        /// 0 = never expires.
        /// </summary>
        public int WorkstepTimeToLiveInMinutes { get; set; }

        /// <summary>
        /// Add a free text to the workstep. Could be used to display progress indications or process names.
        /// </summary>
        public string WorkstepLabel { get; set; }

        /// <summary>
        /// Specifies a correction value for client side created bitmaps which might contain very small text
        /// e.g. by using displays with very high resolution.
        /// 
        /// Set it to a reasonable factor to increase the image resolution rendered by the client, so that the
        /// text on the image becomes readable. Default = 100. A value of 100 results to no size correction factor.
        /// </summary>
        public int SmallTextZoomFactorPercent { get; set; }

        /// <summary>
        /// Defines what happens if a workstep is finished. Either one or multiple actions can be defined which are 
        /// executed on the server side after a workstep becomes finished. If no finish actions are defined, the workstep
        /// is invalidated after it is finished.
        /// </summary>
        public FinishAction FinishAction { get; set; }

        /// <summary>
        /// Defines an absolute date after which the workstep is expired. Works in addition to the WorkstepTimeToLiveInMinutes value.
        /// </summary>
        public DateTime? AbsoluteExpiryDate { get; set;}

        /// <summary>
        /// Reads the provided xml element
        /// </summary>
        /// <param name="root"></param>
        protected void ReadFromXml(XElement root)
        {
            // Do nothing if there is no XML root
            if (root == null)
            {
                // A null root leaves every property as it was, so values from the constructor or
                // an earlier read remain.
                return;
            }

            // Get workstep related specific settings
            WorkstepLabel = WorkstepConfigurationParser.GetValue(root, XmlWorkstepLabel, "");
            // The value given here is the parser's fallback. Keep it equal to the constructor
            // default so that a read instance and a freshly built one agree.
            WorkstepTimeToLiveInMinutes = WorkstepConfigurationParser.GetPositiveIntValue(root,
                XmlWorkstepTimeToLiveInMinutes, DefaultWorkstepTimeToLive);
            SmallTextZoomFactorPercent = WorkstepConfigurationParser.GetPositiveIntValue(root,
                XmlSmallTextZoomFactorPercent, 100);

            // The absolute date is read independently of the time to live. If there is no
            // FinishAction child, root.Element returns null and FinishAction.FromXElement receives
            // that null.
            AbsoluteExpiryDate = AbsoluteExpiryDateHelper.GetAbsoluteExpiryDateFromXml(root);

            // Reads finish action data and adds it
            this.FinishAction =
                quateza.WorkstepController.Types.FinishAction.FromXElement(root.Element("FinishAction"));
        }

        /// <summary>
        /// Writes all inner elements to the provided writer
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="outputDefinition"></param>
        protected virtual void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Add element defining a WorkstepLabel
            if (outputDefinition.AddXmlComments)
            {
                // Each comment is written just before its element, so it sits directly above that
                // element in the output.
                writer.WriteComment("A label for this workstep");
            }
            // Elements are written in this order: label, zoom factor, expiry date, time to live,
            // finish action. Only inner elements are written, so the caller must already have
            // opened the enclosing element. outputDefinition must not be null, because it is
            // dereferenced before anything is written.
            WorkstepConfigurationParser.WriteElement(writer, XmlWorkstepLabel, WorkstepLabel);

            // Add element defining a small text zoom factor
            if (outputDefinition.AddXmlComments)
            {
                // XmlWriter.WriteComment throws if the text contains "--" or ends with "-", so
                // keep such sequences out of these strings.
                writer.WriteComment("Defines a image generation correction factor. If for example this document contains " +
                    "very small text, which might not be readable with the standard image resolution of the client, " +
                    "this factor can be used to tell the client to get a higher resolution.");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlSmallTextZoomFactorPercent, SmallTextZoomFactorPercent);

            // Add element defining an absolute expiry date
            AbsoluteExpiryDateHelper.AppendAbsoluteExpiryToXmlIfValid(writer, AbsoluteExpiryDate);

            // Add element defining a time to live
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines the time to live of all the documents created by the workstep. After this time to live is expired, all documents are deleted. " +
                    "'0' sets the time to live to forever.");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlWorkstepTimeToLiveInMinutes,
                WorkstepTimeToLiveInMinutes);

            // Add the FinishActions if some are defined
            if (this.FinishAction != null)
            {
                this.FinishAction.AppendToDocument(writer, outputDefinition);
            }
        }
    }
}

/*
 * Holds the notification target URL, the language for callback descriptions and the set of event
 * names to send, and reads them from XML and writes them back. The set starts as every entry of
 * WscEventTypes.AvailableEventTypes. PrepareNotificationTypeWhiteList then narrows it using either
 * an exclusion list or an inclusion list from the input, and it rejects any name that is not
 * available. Output only ever uses the inclusion form, and only when the set's size differs from
 * the full list, so an exclusion list read in is written back as the equivalent inclusion list.
 */
namespace quateza.WorkstepController.Types.SignAnywhere
{
    using quatevio.Plugin.GenericSigning.Types.Business.Callbacks;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Configures the service notificiations where being sent to
    /// </summary>
    public class NotificationConfiguration : ConfigElement
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "NotificationConfiguration";
        private const string XmlNotificationUrl = "NotificationUrl";
        /// <summary>
        /// The element names differ from the member names: the exclusion list is read from
        /// NotificationEventsNotToSend and the inclusion list from NotificationEventsToSend, and
        /// each entry in either list is a NotificationEvent child.
        /// </summary>
        private const string XmlNotificationEventsBlacklist = "NotificationEventsNotToSend";
        private const string XmlNotificationEventsWhiteList = "NotificationEventsToSend";
        private const string XmlNotificationEvent = "NotificationEvent";
        private const string XmlDescriptionLanguageCode = "DescriptionLanguageCode";

        /// <summary>
        /// Service URL for status change notifications per signer
        /// </summary>
        public string NotificationUrl { get; set; }

        /// <summary>
        /// From >2019: CultureInfo which is supported by the client for localizeable text.
        /// </summary>
        public string DescriptionLanguageCode { get; set; }

        /// <summary>
        /// A list of all notification events that should be sent.
        /// </summary>
        public HashSet<string> NotificationWhitelist { get; private set; }

        /// <inheritdoc />
        public NotificationConfiguration()
        {
            // Because the set starts full, a configuration with neither list sends every event,
            // and an exclusion list only has to remove entries.
            NotificationWhitelist = new HashSet<string>(WscEventTypes.AvailableEventTypes);
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"Configures the service notificiations where being sent to");
            }

            writer.WriteStartElement(XmlRoot);

            // When the set comes from parsing, it holds only available names, so a smaller count
            // means something was excluded. An unchanged set writes nothing, and reading that back
            // restores the full set. Example: with 12 available types and 2 excluded on input, the
            // 10 remaining are written under NotificationEventsToSend.
            if (NotificationWhitelist.Count != WscEventTypes.AvailableEventTypes.Count && outputDefinition.IsManagerOrCreator)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment($"Lists all events which should be sent to the external notification system");
                }

                writer.WriteStartElement(XmlNotificationEventsWhiteList);

                // HashSet enumeration order is unspecified, so the written order can differ from
                // the order in the input.
                foreach (var notificationEvent in NotificationWhitelist)
                {
                    WorkstepConfigurationParser.WriteElement(writer, XmlNotificationEvent, notificationEvent);
                }
                writer.WriteEndElement();
            }

            // The language code is written here and read back by FromXElement, so it survives
            // a round trip.
            if (!string.IsNullOrWhiteSpace(NotificationUrl) && outputDefinition.IsManagerOrCreator)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Defines the url, where event notifications are send");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlNotificationUrl, NotificationUrl);
            }

            if (!string.IsNullOrWhiteSpace(DescriptionLanguageCode) && outputDefinition.IsManagerOrCreator)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Language of the callback's sent description texts. Default: en. Special value: neutral");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlDescriptionLanguageCode, DescriptionLanguageCode);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates the api configuration from the passed XElement.
        /// </summary>
        /// <param name="root">The root XML element to parse.</param>
        /// <returns>
        /// The api onfiguration element or null if passed root was null.
        /// </returns>
        public static NotificationConfiguration FromXElement(XElement root)
        {
            if (root == null)
            {
                // A missing element gives a default instance that sends every event, so this
                // method never returns null.
                return new NotificationConfiguration();
            }

            // A missing URL reads as an empty string and a missing language code reads as null.
            // AppendToDocument skips both because it tests them with IsNullOrWhiteSpace.
            var info = new NotificationConfiguration
            {
                NotificationUrl = WorkstepConfigurationParser.GetValue(root, XmlNotificationUrl, string.Empty),
                DescriptionLanguageCode = WorkstepConfigurationParser.GetValue(root, XmlDescriptionLanguageCode, (string)null),
            };

            PrepareNotificationTypeWhiteList(info, root);

            return info;
        }

        private static void PrepareNotificationTypeWhiteList(NotificationConfiguration config, XElement root)
        {
            var eventsBlacklistConfiguration = root.Element(XmlNotificationEventsBlacklist);
            var eventsWhitelistConfiguration = root.Element(XmlNotificationEventsWhiteList);

            // no lists configured
            if (eventsWhitelistConfiguration == null && eventsBlacklistConfiguration == null)
            {
                return;
            }

            // only one list should be configured
            if (eventsWhitelistConfiguration != null && eventsBlacklistConfiguration != null)
            {
                // Both lists together are rejected outright; neither one takes precedence over the
                // other.
                throw WorkstepConfigurationParser.Exceptions.ConfigurationDoesNotAllowNotificationEventsNotToSendAndNotificationEventsToSend();
            }

            // only black
            if (eventsBlacklistConfiguration != null)
            {
                var eventTypeElements = eventsBlacklistConfiguration.Elements(XmlNotificationEvent);
                foreach (var eventWhichShouldNotBeSent in eventTypeElements)
                {
                    var eventWhichShouldNotBeSentString = eventWhichShouldNotBeSent.Value;

                    // Each excluded name must be an available event type. An unknown name throws
                    // even after earlier names were removed, and the exception propagates, so
                    // FromXElement returns no partly filtered object.
                    if (WscEventTypes.AvailableEventTypes.Contains(eventWhichShouldNotBeSentString))
                    {
                        config.NotificationWhitelist.Remove(eventWhichShouldNotBeSentString);
                    }
                    else
                    {
                        throw WorkstepConfigurationParser.Exceptions.NotificationEventDoesNotExist(eventWhichShouldNotBeSentString);
                    }
                }

                return;
            }

            // only white
            var eventTypeElementsEventsToSend = eventsWhitelistConfiguration.Elements(XmlNotificationEvent).ToList();
            // An empty inclusion element is treated as if no list were given, which keeps every
            // event rather than sending none.
            if (!eventTypeElementsEventsToSend.Any())
            {
                return;
            }

            // remove everything
            config.NotificationWhitelist = new HashSet<string>();

            // The set was replaced just before this loop, so only listed names remain, and a name
            // listed twice collapses into one entry.
            foreach (var eventWhichShouldBeSent in eventTypeElementsEventsToSend)
            {
                var eventWhichShouldBeSentString = eventWhichShouldBeSent.Value;

                if (WscEventTypes.AvailableEventTypes.Contains(eventWhichShouldBeSentString))
                {
                    config.NotificationWhitelist.Add(eventWhichShouldBeSentString);
                }
                else
                {
                    throw WorkstepConfigurationParser.Exceptions.NotificationEventDoesNotExist(eventWhichShouldBeSentString);
                }
            }
        }
    }
}

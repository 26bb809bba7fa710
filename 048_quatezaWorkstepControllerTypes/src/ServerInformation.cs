/*
 * Describes the server: its installed products, its enabled features and, optionally, its time.
 * The XML constructor fills only the products and the server time. The products come from each
 * Product element under Products, and the time comes from a ServerTime child. Enabled features are
 * never read, only written. AppendToDocument writes a ServerInformation element holding a Products
 * list and a Features list, both always present even when empty, followed by the ServerTime
 * element when there is a time. Null entries in either list are skipped on output.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class ServerInformation : ConfigElement
    {
        public const string XmlRoot = "ServerInformation";

        public ServerInformation()
        {
            InstalledProducts = new List<ProductInformation>();
        }

        /// <summary>
        /// Unlike the other configuration types, this constructor does not pass the element to a
        /// base constructor. With a null element it sets nothing, so InstalledProducts stays null.
        /// </summary>
        public ServerInformation(XElement root)
        {
            if (root != null)
            {
                InstalledProducts = new List<ProductInformation>();
                var productsElement = root.Element("Products");
                if (root.Element("Products") != null)
                {
                    // Every Product child becomes one ProductInformation, in document order.
                    foreach (var productElement in productsElement.Elements("Product"))
                    {
                        var productInfo = new ProductInformation(productElement);
                        if (productInfo != null)
                        {
                            InstalledProducts.Add(productInfo);
                        }
                    }
                }

                var serverTimeElement = root.Element("ServerTime");
                if (serverTimeElement != null)
                {
                    // The static call resolves to the ServerTime type even though the property has
                    // the same name, so the parsed element is stored in the property.
                    ServerTime = ServerTime.FromXElement(serverTimeElement);
                }
            }
        }

        public List<ProductInformation> InstalledProducts { get; set; }

        /// <summary>
        /// No constructor sets this list; it stays null until a caller assigns it, which
        /// AppendToDocument allows for.
        /// </summary>
        public List<FeatureInformation> EnabledFeatures { get; set; }

        public ServerTime ServerTime { get; set; }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                // Written before the start tag, so this comment sits outside the ServerInformation
                // element.
                writer.WriteComment("List of products installed on the workstep controller");
            }

            writer.WriteStartElement("ServerInformation");

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Installed products");
            }

            writer.WriteStartElement("Products");
            foreach (var product in InstalledProducts)
            {
                if (product != null)
                {
                    product.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement();

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Enabled features");
            }

            // The Features element is written even when EnabledFeatures is null, so readers always
            // find the element, sometimes empty.
            writer.WriteStartElement("Features");
            if (EnabledFeatures != null)
            {
                foreach (var feature in EnabledFeatures)
                {
                    if (feature != null)
                    {
                        feature.AppendToDocument(writer, outputDefinition);
                    }
                }
            }

            writer.WriteEndElement();

            // The time is optional; without it no ServerTime element is written, and the XML
            // constructor then leaves the property null.
            if (this.ServerTime != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Server time");
                }

                this.ServerTime.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }
    }
}

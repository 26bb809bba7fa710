/*
 * Converts a license object to and from an XML document with a fixed layout: one root element
 * holding a challenge, an issued-to value, an expiration, a demo flag, a list of products and a
 * signature. ParseLicense fills a caller-supplied AbstractLicense from a document, and
 * SerializeLicense builds a new document from a license. Both go through the private helpers:
 * GetNodeText for reading, and the two AppendNode overloads for writing. Every element name and
 * XPath comes from StringResourceCache by numeric key.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Utilities.Xml;

internal static class ProductLicenseXml
{
    /// <summary>
    /// Writes into the passed-in instance and returns that same object. Text fields are copied as
    /// raw strings, and any element that is not found leaves its field null.
    /// </summary>
    public static AbstractLicense ParseLicense(AbstractLicense lic, XmlDocument licenseDoc)
    {
        if (licenseDoc == null)
            throw new ProductLicenseException(StringResourceCache.GetCachedString(-1440438588));

        // The document must have a root element with the expected name, or nothing is read at all.
        if (licenseDoc.DocumentElement == null || !licenseDoc.DocumentElement.Name.Equals(StringResourceCache.GetCachedString(-1440438742)))
            throw new ProductLicenseException(StringResourceCache.GetCachedString(-1440438723));

        lic.Challenge = GetNodeText(licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438765));
        lic.IssuedTo = GetNodeText(licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438687));
        lic.Expiration = GetNodeText(licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438672));
        // bool.Parse accepts "True" or "False" in any letter case. A missing element passes null
        // and throws ArgumentNullException, and any other text throws FormatException.
        lic.IsDemoLicense = bool.Parse(GetNodeText(licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438715)));

        // The list is always replaced, so products already on the instance are dropped. When no
        // product nodes match, it stays empty rather than null.
        lic.Products = new List<Product>();

        // Product nodes are selected relative to the root. Each of the four field lookups below
        // then runs relative to its own product node.
        var productNodes = licenseDoc.DocumentElement.SelectNodes(StringResourceCache.GetCachedString(-1440438353));
        if (productNodes != null)
            foreach (XmlNode productNode in productNodes)
                lic.Products.Add(new Product { NameString = GetNodeText(productNode, StringResourceCache.GetCachedString(-1440438346)), VersionString = GetNodeText(productNode, StringResourceCache.GetCachedString(-1440438373)), Features = GetNodeText(productNode, StringResourceCache.GetCachedString(-1440438291)), MaxReleaseDate = GetNodeText(productNode, StringResourceCache.GetCachedString(-1440438276)) });

        lic.Signature = GetNodeText(licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438331));

        return lic;
    }

    /// <summary>
    /// Builds a fresh document from the license. A null license is rejected before any XML is
    /// created.
    /// </summary>
    public static XmlDocument SerializeLicense(AbstractLicense lic)
    {
        if (lic == null)
            throw new ProductLicenseException(StringResourceCache.GetCachedString(-1440439236));

        XmlDocument licenseDoc = SafeXmlDocument.NewInstance(false);
        licenseDoc.AppendChild(licenseDoc.CreateElement(StringResourceCache.GetCachedString(-1440438742)));
        AppendNode(licenseDoc, licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438485), lic.Challenge);
        AppendNode(licenseDoc, licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438469), lic.IssuedTo);
        AppendNode(licenseDoc, licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438476), lic.Expiration);
        // Invariant culture yields "True" or "False", which is the form bool.Parse reads back in
        // ParseLicense.
        AppendNode(licenseDoc, licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438501), lic.IsDemoLicense.ToString(CultureInfo.InvariantCulture));

        // The products container is written even when Products is null, so a license with zero
        // products still has the same document shape.
        XmlNode productsNode = AppendNode(licenseDoc, licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440438417));
        if (lic.Products != null)
        {
            foreach (var product in lic.Products)
            {
                // Each product becomes one child of the container, with four text children written
                // in a fixed order.
                var productNode = AppendNode(licenseDoc, productsNode, StringResourceCache.GetCachedString(-1440438408));
                AppendNode(licenseDoc, productNode, StringResourceCache.GetCachedString(-1440438454), product.NameString);
                AppendNode(licenseDoc, productNode, StringResourceCache.GetCachedString(-1440438439), product.VersionString);
                AppendNode(licenseDoc, productNode, StringResourceCache.GetCachedString(-1440440147), product.Features);
                AppendNode(licenseDoc, productNode, StringResourceCache.GetCachedString(-1440440130), product.MaxReleaseDate);
            }
        }

        // Appended after the products, so the signature is the last child of the root.
        AppendNode(licenseDoc, licenseDoc.DocumentElement, StringResourceCache.GetCachedString(-1440440191), lic.Signature);

        return licenseDoc;
    }

    /// <summary>
    /// Returns null instead of throwing when there is no base node, the path is null or empty, or
    /// nothing matches. Only the first match counts, because SelectSingleNode is used.
    /// </summary>
    private static string GetNodeText(XmlNode baseNode, string xPath)
    {
        if (baseNode == null || string.IsNullOrEmpty(xPath))
            return null;

        var returnNode = baseNode.SelectSingleNode(xPath);
        if (returnNode == null)
            return null;

        return returnNode.InnerText;
    }

    /// <summary>
    /// The element must be created by the same document it is appended into; XmlNode.AppendChild
    /// throws for a node created by another document. The new node is returned so callers can nest
    /// children under it.
    /// </summary>
    private static XmlNode AppendNode(XmlDocument xmlDoc, XmlNode baseNode, string nodeName)
    {
        var node = xmlDoc.CreateElement(nodeName);

        baseNode.AppendChild(node);

        return node;
    }

    /// <summary>
    /// Setting InnerText stores the value as escaped text, so characters such as &lt; in a field do
    /// not become markup.
    /// </summary>
    private static void AppendNode(XmlDocument xmlDoc, System.Xml.XmlNode baseNode, string nodeName, string InnerText)
    {
        AppendNode(xmlDoc, baseNode, nodeName).InnerText = InnerText;
    }
}

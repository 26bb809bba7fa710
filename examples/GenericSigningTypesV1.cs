using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.v1.Types;

namespace Examples
{
    // quatevio.Plugin.GenericSigning.Types.v1: a MetaInformation element is read and written back through
    // AppendToXmlWriter, giving the same XML.
    public static class GenericSigningTypesV1
    {
        internal static string Write(quatevio.Plugin.GenericSigning.Types.Common.XmlElement element)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                element.AppendToXmlWriter(writer);
            }
            return text.ToString();
        }

        public static int Run(string[] args)
        {
            string xml = "<MetaInformation><Version>1.0</Version><AllowUserSigning>true</AllowUserSigning><AllowBatchUserSigning>false</AllowBatchUserSigning>"
                + "<AllowAutomaticSigning>true</AllowAutomaticSigning><SupportedHashAlgorithms><SupportedHashAlgorithm>Sha256</SupportedHashAlgorithm></SupportedHashAlgorithms></MetaInformation>";
            string written = Write(new MetaInformation(XElement.Parse(xml)));
            Console.WriteLine(written);
            Console.WriteLine("same XML: " + (written == xml));
            return written == xml ? 0 : 1;
        }
    }
}

using System;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace Examples
{
    // quatevio.Plugin.GenericSigning.Types.Common: the XML helpers the signing types read with; a missing value
    // takes its default or, without one, is reported.
    public static class GenericSigningTypesCommon
    {
        public static int Run(string[] args)
        {
            XElement root = XElement.Parse("<Field key=\"Phone\"><Required>TRUE</Required></Field>");
            Console.WriteLine("key " + XmlUtils.GetAttributeValue(root, "key") + ", required " + XmlUtils.GetBoolValue(root, "Required") + ", retries " + XmlUtils.GetIntValue(root, "Retries", 3));
            try
            {
                XmlUtils.GetIntValue(root, "Retries");
            }
            catch (System.Xml.XmlException e)
            {
                Console.WriteLine(e.Message);
            }
            return 0;
        }
    }
}

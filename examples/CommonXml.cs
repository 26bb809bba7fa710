using System;
using System.Xml.Linq;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using quatevio.Common.Xml.String;

namespace Examples
{
    // quatevio.Common.Xml: `CommonXml [text]` parses the text as an int, finds a node by path and reads typed values
    // from elements; a missing required value is reported.
    public static class CommonXml
    {
        public static int Run(string[] args)
        {
            ParseResult<int> parsed = new StringParser().GetParsedInt(args.Length > 0 ? args[0] : "42");
            Console.WriteLine("GetParsedInt: Result = " + parsed.Result + ", ParseSuccess = " + parsed.ParseSuccess);
            XElement root = XElement.Parse("<Config><Plugin><Enabled>1</Enabled><Timeout>30</Timeout></Plugin></Config>");
            IXmlUtilities xml = new XmlUtils();
            IXElementParser parser = new ParseXElement(new StringParser());
            Console.WriteLine("Enabled = " + parser.GetBool(xml.GetNode(root, "Plugin/Enabled")) + ", Timeout = " + parser.GetInt(xml.GetNode(root, "Timeout")));
            try
            {
                parser.GetInt(xml.GetNode(root, "Retries"));
            }
            catch (ApplicationException e)
            {
                Console.WriteLine("Retries: " + e.Message);
            }
            return 0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.client.Classes.Pdf.TemplateXml;
using quateza.client.Classes.Utils;
using quateza.Sdk.Utilities.Xml;

namespace Examples
{
    // quateza.client.Classes: `ClientClasses [licence file] [template.xml]` checks the product licence file
    // (default 8teSign.lic; without a file the state is Demo) and, given a template XML, lists the signature
    // fields it defines (every layout gets the default size 150x50 points here).
    public static class ClientClasses
    {
        public static int Run(string[] args)
        {
            LicenseCheck check = LicenseCheck.Perform(args.Length > 0 ? args[0] : "8teSign.lic", true);
            Console.WriteLine("Licence: " + check.State + ", " + check.RemainingDays + " days");
            if (args.Length > 1)
            {
                var sizes = new List<KeyValuePair<string, SizeF>> { new KeyValuePair<string, SizeF>("Default.xroute", new SizeF(150, 50)) };
                TemplateXmlParseResult result = TemplateXmlParser.ParseXml(SafeXmlDocument.FromFile(args[1], false), sizes);
                foreach (var field in result.SignatureFields)
                    Console.WriteLine("Field on page " + field.PositionPage + " at " + field.PositionLowerLeft.X + "," + field.PositionLowerLeft.Y);
            }
            return 0;
        }
    }
}

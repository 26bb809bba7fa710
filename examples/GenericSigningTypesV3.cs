using System;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Consent;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;

namespace Examples
{
    // quatevio.Plugin.GenericSigning.Types.v3: a translated label read from XML, and consent settings read with their
    // defaults and written back.
    public static class GenericSigningTypesV3
    {
        public static int Run(string[] args)
        {
            Console.WriteLine("de: " + new TranslatedLabel(XElement.Parse("<Label><de>Name</de></Label>")).GetLabelForLanguage("de"));
            var consent = new ConsentSettings(XElement.Parse("<ConsentSettings><DownloadAndAttachPdfsLinkedInConsent>true</DownloadAndAttachPdfsLinkedInConsent></ConsentSettings>"));
            Console.WriteLine(GenericSigningTypesV1.Write(consent));
            return 0;
        }
    }
}

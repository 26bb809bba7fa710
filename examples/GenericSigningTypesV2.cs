using System;
using quatevio.Plugin.GenericSigning.Types.v2.Types;
using quatevio.Plugin.GenericSigning.Types.v2.Types.Cms;

namespace Examples
{
    // quatevio.Plugin.GenericSigning.Types.v2: a CMS preparation result handed on where a BasePrepareResult is
    // expected, and a v2 ValidationResult written in the v1 XML form.
    public static class GenericSigningTypesV2
    {
        public static int Run(string[] args)
        {
            BasePrepareResult prepared = new CmsPrepareResult { CertificateCommonName = "Signer", NextAction = quatevio.Plugin.GenericSigning.Types.v1.Types.NextAction.CallPluginSign };
            Console.WriteLine(prepared.GetType().Name + ": " + ((CmsPrepareResult)prepared).CertificateCommonName + ", next " + prepared.NextAction);
            Console.WriteLine(GenericSigningTypesV1.Write(new ValidationResult { Status = ValidationResult.ValidationStatus.Ok }));
            return 0;
        }
    }
}

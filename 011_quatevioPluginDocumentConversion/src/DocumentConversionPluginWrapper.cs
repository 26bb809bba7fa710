/*
 * Wraps a plugin named by assembly and type name, forwarding its one conversion call to the base
 * class invoker.
 */
using quatevio.Plugin.Internal;
using System.Threading.Tasks;

namespace quatevio.Plugin.DocumentConversion
{
    public class DocumentConversionPluginWrapper : AbstractPluginWrapper<IDocumentConversionPlugin>, IDocumentConversionPlugin
    {
        public DocumentConversionPluginWrapper(string assemblyName, string typeName) : base(assemblyName, typeName)
        {
        }

        public async Task<byte[]> ConvertDocument(byte[] documentContent, string fileExtension)
        {
            // nameof keeps the forwarded name equal to the interface member's name.
            return await InvokeAsync<byte[]>(nameof(ConvertDocument), documentContent, fileExtension).ConfigureAwait(false);
        }
    }
}

/*
 * Defines the async contract: document bytes plus a file extension in, converted bytes out.
 */
using quatevio.Plugin.Internal;
using System.Threading.Tasks;

namespace quatevio.Plugin.DocumentConversion
{
    public interface IDocumentConversionPlugin : IPluginInternal
    {
        Task<byte[]> ConvertDocument(byte[] documentContent, string fileExtension);
    }
}

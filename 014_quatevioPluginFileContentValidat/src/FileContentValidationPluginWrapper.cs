using System.Collections.Generic;
using quatevio.Plugin.Internal;
using System.Threading.Tasks;
using System;

namespace quatevio.Plugin.FileContentValidation
{
    /// <summary>
    /// The wrapper for the file content validator plugin.
    /// </summary>
    public class FileContentValidationPluginWrapper : AbstractPluginWrapper<IFileContentValidationPlugin>, IFileContentValidationPlugin
    {
        /// <summary>
        /// Create an instance of a file content validator wrapper given an assembly and a type within that assembly.
        /// </summary>
        /// <param name="assemblyName">The filename of the assembly containing the file content validator.</param>
        /// <param name="typeName">The type name of the class implementing the file content validator. This name includes the namespace of that class.</param>
        public FileContentValidationPluginWrapper(string assemblyName, string typeName)
            : base(assemblyName, typeName)
        {

        }

        /// <summary>
        /// Validate a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="fileContent">The binary content of the file.</param>
        /// <param name="isPartialFile">True, if the file provided is only a partial part of an actual file. </param>
        public async Task ValidateAsync(string fileName, byte[] fileContent, bool isPartialFile)
        {
            // The returned task is awaited so a failure inside the plugin surfaces to the caller
            // of this method. If the call yields a null task, the await throws.
            await Invoke<Task>("ValidateAsync", fileName, fileContent, isPartialFile);
        }

        /// <summary>
        /// Validate multiple file.
        /// </summary>
        /// <param name="files">The collection containing the file name, file content and isPartial boolean toggle for each file to be validated.</param>
        public async Task ValidateMultipleAsync(IEnumerable<Tuple<string, byte[], bool>> files)
        {
            // The sequence is forwarded as one argument without being enumerated here, so a lazy
            // sequence is first evaluated by the plugin.
            await Invoke<Task>("ValidateMultipleAsync", files);
        }

        /// <summary>
        /// Validate a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="fileContent">The binary content of the file.</param>
        /// <param name="isPartialFile">True, if the file provided is only a partial part of an actual file. </param>
        public void Validate(string fileName, byte[] fileContent, bool isPartialFile)
        {
            // Synchronous forward with the same method name and argument order as the async
            // variant. Any exception from the call propagates unchanged.
            Invoke("Validate", fileName, fileContent, isPartialFile);
        }

        /// <summary>
        /// Validate multiple file.
        /// </summary>
        /// <param name="files">The collection containing the file name, file content and isPartial boolean toggle for each file to be validated.</param>
        public void ValidateMultiple(IEnumerable<Tuple<string, byte[], bool>> files)
        {
            // The collection is passed as a single argument, so each tuple keeps its own
            // partial-file flag rather than sharing one.
            Invoke("ValidateMultiple", files);
        }
    }
}

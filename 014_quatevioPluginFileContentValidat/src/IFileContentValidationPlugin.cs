using System;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace quatevio.Plugin.FileContentValidation
{

    /// <summary>
    /// The interface for the file content validatoring plugin.
    /// </summary>
    public interface IFileContentValidationPlugin : Internal.IPluginInternal
    {
        /// <summary>
        /// Validates the content of the provided file.
        /// </summary>
        /// <param name="fileName">The file name of the file to be validated.</param>
        /// <param name="fileContent">The content of the file to be validated.</param>
        /// <param name="isPartialFile">True, if the file provided is only a partial part of an actual file. </param>
        Task ValidateAsync(string fileName, byte[] fileContent, bool isPartialFile);

        /// <summary>
        /// Validates the content of the provided files.
        /// </summary> 
        /// <param name="files">The collection containing the file name, file content and isPartial boolean toggle for each file to be validated.</param>
        Task ValidateMultipleAsync(IEnumerable<Tuple<string, byte[], bool>> files);

        /// <summary>
        /// Validates the content of the provided file.
        /// </summary>
        /// <param name="fileName">The file name of the file to be validated.</param>
        /// <param name="fileContent">The content of the file to be validated.</param>
        /// <param name="isPartialFile">True, if the file provided is only a partial part of an actual file. </param>
        void Validate(string fileName, byte[] fileContent, bool isPartialFile);

        /// <summary>
        /// Validates the content of the provided files.
        /// </summary> 
        /// <param name="files">The collection containing the file name, file content and isPartial boolean toggle for each file to be validated.</param>
        void ValidateMultiple(IEnumerable<Tuple<string, byte[], bool>> files);
    }
}

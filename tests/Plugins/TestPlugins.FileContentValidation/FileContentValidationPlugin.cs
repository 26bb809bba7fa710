using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TestPlugins
{
    // Test plugin standing in for a content scanner: rejects executables by name or by their "MZ"
    // header and accepts everything else.
    public class FileContentValidationPlugin
    {
        public void Validate(string fileName, byte[] fileContent, bool isPartialFile)
        {
            if (fileName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || (fileContent.Length > 1 && fileContent[0] == 'M' && fileContent[1] == 'Z'))
            {
                throw new InvalidDataException("executable content rejected: " + fileName);
            }
        }

        public void ValidateMultiple(IEnumerable<Tuple<string, byte[], bool>> files) => files.ToList().ForEach(f => Validate(f.Item1, f.Item2, f.Item3));

        public Task ValidateAsync(string fileName, byte[] fileContent, bool isPartialFile) => Task.Run(() => Validate(fileName, fileContent, isPartialFile));

        public Task ValidateMultipleAsync(IEnumerable<Tuple<string, byte[], bool>> files) => Task.Run(() => ValidateMultiple(files));
    }
}

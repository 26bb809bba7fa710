using System.IO;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Contains static extension method for <see cref="DirectoryInfo"/>.
    /// </summary>
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Copies the current directory and its contents to a new destination directory.
        /// </summary>
        /// <param name="source">
        /// The current <see cref="DirectoryInfo"/>.
        /// </param>
        /// <param name="destDirectory">
        /// The path of the destination directory.
        /// </param>
        /// <param name="recursive">
        /// Specifies whether to copy the sub directories recursively or not.
        /// </param>
        /// <exception cref="QuatevioArgumentNullException">
        /// Argument <paramref name="source"/> or argument <paramref name="destDirectory"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="QuatevioDirectoryNotFoundException">
        /// The directory represented by current <see cref="DirectoryInfo"/> does not exist.
        /// </exception>
        public static void CopyTo(this DirectoryInfo source, string destDirectory, bool recursive)
        {
            // Files at each level are copied before subdirectories, and existing destination files
            // are overwritten.
            if (source == null)
                throw new QuatevioArgumentNullException(nameof(source),
                    CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(source)));

            if (destDirectory == null)
                throw new QuatevioArgumentNullException(nameof(destDirectory),
                    CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(destDirectory)));

            if (!source.Exists)
                throw new QuatevioDirectoryNotFoundException(
                    CommonExceptionLogMessage.SourceDirectoryNotFound(source.FullName));

            var destDirInfo = new DirectoryInfo(destDirectory);
            // Create also makes any missing parent directories.
            if (!destDirInfo.Exists)
                destDirInfo.Create();

            var files = source.GetFiles();
            foreach (var file in files)
                file.CopyTo(Path.Combine(destDirInfo.FullName, file.Name), true);

            if (!recursive)
                return;

            var subDirectories = source.GetDirectories();
            foreach (var diSourceSubDir in subDirectories)
                CopyTo(diSourceSubDir, Path.Combine(destDirInfo.FullName, diSourceSubDir.Name), recursive);
        }
    }
}

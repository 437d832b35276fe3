/*
 * Carries the metadata of a packaged intunewin file for upload: sizes, encryption keys, IV, MAC,
 * profile id and file digest. Path names a working directory, which Dispose deletes recursively,
 * so callers should dispose of the object only after the upload has finished.
 */
using System;
using System.IO;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    internal class IntunewinFileInfo : IDisposable
    {
        public string Path { get; set; }

        public string FileName { get; set; }

        public long Size { get; set; }

        public long EncryptedSize { get; set; }

        public string EncryptionKey { get; set; }

        public string MacKey { get; set; }

        public string InitializationVector { get; set; }

        public string Mac { get; set; }

        public string ProfileIdentifier { get; set; }

        public string FileDigest { get; set; }

        public string FileDigestAlgorithm { get; set; }

        /// <summary>
        /// Does nothing when Path is null, empty or missing; otherwise it deletes the directory
        /// with everything inside it.
        /// </summary>
        public void Dispose()
        {
            if (string.IsNullOrEmpty(Path) is false
                && Directory.Exists(Path))
            {
                Directory.Delete(Path, true);
            }
        }
    }
}

using System.IO;

namespace TalleRex.Base.Utilities
{
    public static partial class FileUtils
    {
        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Creates the folder and any missing parent; an existing folder is left as it is.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// True when the folder's entries can be listed; a folder that is missing or denied to this
        /// process gives false.
        /// </summary>
        public static bool IsDirectoryReadable(string path)
        {
            try
            {
                using var entries = Directory.EnumerateFileSystemEntries(path).GetEnumerator();
                entries.MoveNext();
                return true;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException or IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads up to length bytes of the file from offset; at the end of the file the chunk is
        /// shorter, and past the end it is empty.
        /// </summary>
        public static byte[] GetFileBinaryChunk(string path, long offset, int length)
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            if (offset >= stream.Length)
                return Array.Empty<byte>();

            stream.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[Math.Min(length, stream.Length - offset)];
            var read = 0;
            while (read < buffer.Length)
            {
                var n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                    break;
                read += n;
            }

            return read == buffer.Length ? buffer : buffer[..read];
        }

        /// <summary>
        /// Reads a file of a package into memory chunk by chunk through readChunk (packageId, path, offset, length),
        /// until a chunk comes back shorter than asked; null when a chunk cannot be read. The stream is at position 0.
        /// </summary>
        public static async Task<MemoryStream> GetFileMemoryStream(int packageId, string path, Func<int, string, int, int, Task<byte[]>> readChunk)
        {
            const int chunkLength = 262144;
            var stream = new MemoryStream();
            byte[] chunk;
            do
            {
                chunk = await readChunk(packageId, path, (int)stream.Length, chunkLength);
                if (chunk == null)
                {
                    stream.Dispose();
                    return null;
                }

                stream.Write(chunk, 0, chunk.Length);
            }
            while (chunk.Length == chunkLength);

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Writes the bytes as the whole content of the file, creating it (and its folder) when missing.
        /// </summary>
        public static void UpdateFileBinaryContent(string path, byte[] content)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);

            File.WriteAllBytes(path, content ?? Array.Empty<byte>());
        }

        /// <summary>
        /// The total size in bytes of the files in the folder and all its subfolders; 0 for a
        /// missing folder.
        /// </summary>
        public static long CalculateFolderSize(string path)
        {
            if (!Directory.Exists(path))
                return 0;

            return new DirectoryInfo(path)
                .EnumerateFiles("*", SearchOption.AllDirectories)
                .Sum(f => f.Length);
        }

        /// <summary>Whole megabytes (1048576 bytes) in the size, rounded down.</summary>
        public static int BytesToMb(long bytes)
        {
            return (int)(bytes / 1048576);
        }
    }
}

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;

public static class StreamExtensions
{
    /// <summary>
    /// Reads the stream from its current position to the end into a byte array.
    /// </summary>
    public static byte[] ToArray(this Stream stream)
    {
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }
}

/*
 * A file name and its bytes; null! suppresses nullable warnings and is not a real default.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.File;

public class FileInfoForDownload
{
    public string Name { get; set; } = null!;

    public byte[] Data { get; set; } = null!;
}

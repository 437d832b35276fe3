/*
 * Returns the album id of an upload together with the image ids, which start as an empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

public class ImageUploadResult
{
    public long AlbumId { get; set; }

    public long[] ImegeIds { get; set; } = Array.Empty<long>();
}

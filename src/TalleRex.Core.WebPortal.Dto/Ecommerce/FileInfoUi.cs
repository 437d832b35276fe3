/*
 * Describes one file by id, name, size and Base64-encoded content.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class FileInfoUi
{
    public int FileId { get; set; }
    public string Base64 { get; set; }
    public string Name { get; set; }
    public int Size { get; set; }
}

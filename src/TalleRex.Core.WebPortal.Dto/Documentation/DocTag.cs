/*
 * A tag with an id, an optional name and a DocTagType; it is used as an array or list on many
 * documentation models.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class DocTag
{
    public string? Name { get; set; }

    public int Id { get; set; }

    public DocTagType Type { get; set; }
}

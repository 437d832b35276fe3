/*
 * A minimal storage space reference with an id and a name.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
public class StorageSpaceTinyUi
{
    public int Id { get; set; }
    public string Name { get; set; }
}

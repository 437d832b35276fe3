/*
 * A selectable resource group option with an id, a name and a selected flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class ResourceGroup
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsSelected { get; set; }
}

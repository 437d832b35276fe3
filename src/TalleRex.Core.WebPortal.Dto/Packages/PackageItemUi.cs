/*
 * Names one item in a package along with its type, both as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageItemUi
{
    public string ItemName { get; set; }
    public string ItemType { get; set; }
}

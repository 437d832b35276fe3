/*
 * Identifies a package by a string Id alongside integer package and user ids and a name.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public sealed class PackageUi
{
    public string Id { get; set; }
    public int PackageId { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
}

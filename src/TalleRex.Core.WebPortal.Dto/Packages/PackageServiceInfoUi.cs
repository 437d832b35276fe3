/*
 * Ties a service, by id and name, to a server name and to a package.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public sealed class PackageServiceInfoUi
{
    public int ServiceId { get; set; }
    public string ServiceName { get; set; }
    public string ServerName { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
}

/*
 * Describes an IP address bound to a package: external and internal addresses, gateway and mask,
 * the item and user it belongs to, and whether it is primary.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageIPAddressUi
{
    public int PackageAddressID { get; set; }
    public string ExternalIP { get; set; }
    public string InternalIP { get; set; }
    public string DefaultGateway { get; set; }
    public string SubnetMask { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public string UserName { get; set; }
    public bool IsPrimary { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    /// <summary>
    /// Held as a string, not a number or flag.
    /// </summary>
    public string Overused { get; set; }
}

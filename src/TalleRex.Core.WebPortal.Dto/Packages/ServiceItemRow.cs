/*
 * One row of a service item table, listing the item with its host name and the package, user and
 * server it belongs to, each by id and name.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class ServiceItemRow
{
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemHostName { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public int UserId { get; set; }
    public string Username { get; set; }
    public int ServerId { get; set; }
    public string ServerName { get; set; }
}

namespace TalleRex.Providers.Base.Common;

/// <summary>
/// An item (site, mailbox, organization, folder...) that a provider keeps for a hosting package.
/// </summary>
public class ServiceProviderItem
{
    public int Id { get; set; }
    public int TypeId { get; set; }
    public int PackageId { get; set; }
    public int ServiceId { get; set; }
    public string Name { get; set; }
    public string GroupName { get; set; }
    public DateTime CreatedDate { get; set; }
}

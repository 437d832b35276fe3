namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A kind of item that a service provider holds (a site, a mailbox, a database ...).
/// </summary>
public class ServiceProviderItemType
{
    public int ItemTypeId { get; set; }
    public int GroupId { get; set; }
    public string DisplayName { get; set; }
    public string TypeName { get; set; }
}

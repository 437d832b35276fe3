namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A Remote Desktop session collection of an organization, with its servers.
/// </summary>
public class RdsCollection
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public List<RdsServer> Servers { get; set; } = new List<RdsServer>();
    public string SessionMessageBody { get; set; }
    public string SessionMessageTitle { get; set; }
    public string Status { get; set; }
    public RdsCollectionStatus CollectionStatus { get; set; }
    public RdsCollectionSettings Settings { get; set; }
    public List<RdsCollectionCustomSetting> CustomSettings { get; set; } = new List<RdsCollectionCustomSetting>();
}

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: org item info.
/// </summary>
public class OrgItemInfo
{
    public int OrgItemId { get; set; }
    public string Name { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune agentless device profile.
/// </summary>
public class IntuneAgentlessDeviceProfile
{
    public int Id { get; set; }
    public string Name { get; set; }
    public IntuneSettingsPlatformType? Platform { get; set; }
    public IntuneDeviceTemplateSetting[] Settings { get; set; }
    public int OrgItemId { get; set; }
    public IntuneDeviceOwnershipType? OwnershipType { get; set; }
}

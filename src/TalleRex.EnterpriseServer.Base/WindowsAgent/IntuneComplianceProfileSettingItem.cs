namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance profile setting item.
/// </summary>
public class IntuneComplianceProfileSettingItem
{
    public IntuneComplianceProfileBase Profile { get; set; }
    public int Id { get; set; }
    public int ProfileId { get; set; }
    public int SettingId { get; set; }
    public string SettingValue { get; set; }
}

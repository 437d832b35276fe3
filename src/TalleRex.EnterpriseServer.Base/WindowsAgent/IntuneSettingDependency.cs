namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune setting dependency.
/// </summary>
public class IntuneSettingDependency
{
    public int Id { get; set; }
    public string DependentOn { get; set; }
    public string ParentSettingId { get; set; }
    public string DependedOnBy { get; set; }
    public bool Required { get; set; }
    public bool IsOption { get; set; }
}

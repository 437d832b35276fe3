namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune setting.
/// </summary>
public class IntuneSetting
{
    public int Id { get; set; }
    public string Platform { get; set; }
    public string Category { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public string SettingId { get; set; }
    public string BaseUri { get; set; }
    public string OffsetUri { get; set; }
    public string UxBehavior { get; set; }
    public string Options { get; set; }
    public string RootDefinitionId { get; set; }
    public bool Deleted { get; set; }
    public bool MarkedAsDeprecated { get; set; }
    public string DefaultValue { get; set; }
    public IntuneSettingDependency[] Dependencies { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune device template setting.
/// </summary>
public class IntuneDeviceTemplateSetting
{
    public int Id { get; set; }
    public int SettingCatalogId { get; set; }
    public int TemplateId { get; set; }
    public string SettingId { get; set; }
    public string Options { get; set; }
    public string Value { get; set; }
    public string UxBehavior { get; set; }
    public string Category { get; set; }
    public string DisplayName { get; set; }
    public IntuneSettingDependency[] Dependencies { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune device template.
/// </summary>
public class IntuneDeviceTemplate
{
    public int Id { get; set; }
    public string Name { get; set; }
    public IntuneSettingsPlatformType? Platform { get; set; }
    public IntuneDeviceTemplateSetting[] Settings { get; set; }
    public bool BaselinePolicy { get; set; }
}

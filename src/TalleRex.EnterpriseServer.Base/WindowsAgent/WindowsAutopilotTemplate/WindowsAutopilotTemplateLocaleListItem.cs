namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template locale list item.
/// </summary>
public class WindowsAutopilotTemplateLocaleListItem
{
    public string EmbeddedTemplateName { get; set; }
    public string Locale { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
}

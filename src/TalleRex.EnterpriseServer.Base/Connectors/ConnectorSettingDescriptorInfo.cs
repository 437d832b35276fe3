namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A setting a connector type asks for, with its kind, scope and choices.
/// </summary>
public class ConnectorSettingDescriptorInfo
{
    public string? Key { get; set; }
    public string? Label { get; set; }
    public int Kind { get; set; }
    public int Scope { get; set; }
    public string? HelpText { get; set; }
    public string? DefaultValue { get; set; }
    public bool Required { get; set; }
    public List<ConnectorSettingChoiceInfo>? Choices { get; set; }
}

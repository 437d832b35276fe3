namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A credential a connector type needs (IsSecret marks values stored as secrets).
/// </summary>
public class ConnectorCredentialDescriptorInfo
{
    public string? Key { get; set; }
    public string? Label { get; set; }
    public int Kind { get; set; }
    public string? HelpText { get; set; }
    public bool Required { get; set; }
    public bool IsSecret { get; set; }
    public List<ConnectorSettingChoiceInfo>? Choices { get; set; }
}

namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// One allowed value of a connector setting or credential.
/// </summary>
public class ConnectorSettingChoiceInfo
{
    public string? Value { get; set; }
    public string? Label { get; set; }
}

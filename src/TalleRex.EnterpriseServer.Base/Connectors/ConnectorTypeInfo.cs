namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A connector type that can be set up for an organization: its capabilities, settings and credentials.
/// </summary>
public class ConnectorTypeInfo
{
    public string? ConnectorKey { get; set; }
    public string? DisplayName { get; set; }
    public int Capabilities { get; set; }
    public List<ConnectorSettingDescriptorInfo>? Settings { get; set; }
    public List<ConnectorCredentialDescriptorInfo>? Credentials { get; set; }
    public string? ExternalOrgIdLabel { get; set; }
    public string? ExternalOrgIdHelpText { get; set; }
    public bool ExternalOrgIdRequired { get; set; }
    public bool ExternalOrgIdSupported { get; set; }
}

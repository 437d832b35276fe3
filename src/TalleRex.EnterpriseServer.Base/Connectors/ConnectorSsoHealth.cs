namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Health of a connection's single sign-on.
/// </summary>
public enum ConnectorSsoHealth
{
    NotSupported,
    NotConfigured,
    Healthy,
    Warning,
    Expiring,
    Broken,
}

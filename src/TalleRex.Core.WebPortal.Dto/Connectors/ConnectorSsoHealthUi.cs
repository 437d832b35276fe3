namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// NotSupported is 0, so an unset value reads as not supported.
/// </summary>
public enum ConnectorSsoHealthUi
{
    NotSupported,
    NotConfigured,
    Healthy,
    Warning,
    Expiring,
    Broken,
    // The integrations page's health while it can't tell (shown like Expiring).
    Unknown,
}

namespace TalleRex.EnterpriseServer.Base.AutomationIntegration;

/// <summary>
/// The automation platform an OAuth client belongs to.
/// </summary>
public enum AutomationConnectorProvider
{
    PowerAutomate,
    Zapier
}

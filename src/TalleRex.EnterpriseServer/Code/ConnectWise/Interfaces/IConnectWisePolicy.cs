namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// The ConnectWise policy: whether the ConnectWise and SmileBack integrations are enabled.
/// </summary>
public interface IConnectWisePolicy
{
    bool IsConnectWiseIntegrationEnabled();
    bool IsSmileBackIntegrationEnabled();
}

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// Manages the servers, services and their settings.
/// </summary>
public interface IServerController
{
}

namespace TalleRex.EnterpriseServer.Code.Background;

/// <summary>
/// Service that runs enterprise-server work in the background; es* facades are built with it.
/// No caller calls a member of it yet.
/// </summary>
public interface IBackgroundController
{
}

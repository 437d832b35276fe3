namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A status of a ConnectWise service board. No caller reads a member of it yet.</summary>
public class ConnectWiseApiBoardStatus
{
}

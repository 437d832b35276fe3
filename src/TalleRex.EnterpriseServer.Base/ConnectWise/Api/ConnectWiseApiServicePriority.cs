namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A ConnectWise service priority. No caller reads a member of it yet.</summary>
public class ConnectWiseApiServicePriority
{
}

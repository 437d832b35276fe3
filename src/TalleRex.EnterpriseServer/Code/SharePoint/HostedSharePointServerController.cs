namespace TalleRex.EnterpriseServer.Code.SharePoint;

/// <summary>The service behind esHostedSharePointServersController's facade; no caller asks it for anything yet.</summary>
public class HostedSharePointServerController : IHostedSharePointServerController
{
}

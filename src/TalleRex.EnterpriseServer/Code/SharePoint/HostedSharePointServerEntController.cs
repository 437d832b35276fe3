namespace TalleRex.EnterpriseServer.Code.SharePoint;

/// <summary>The service behind esHostedSharePointServersEntController's facade; no caller asks it for anything yet.</summary>
public class HostedSharePointServerEntController : IHostedSharePointServerEntController
{
}

namespace TalleRex.EnterpriseServer.Code.SharePoint;

/// <summary>
/// Service that esHostedSharePointServersEntController passes its calls to (hosted SharePoint Enterprise site collections of organizations); the Enterprise Server's business logic implements it.
/// No caller uses a member of it yet: members are added here as callers need them.
/// </summary>
public interface IHostedSharePointServerEntController
{
}

using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.EnterpriseServer.Code.SharePoint;

/// <summary>
/// Service that esSharePointServersController passes its calls to (SharePoint sites of packages); the Enterprise Server's business logic implements it.
/// No caller uses a member of it yet: members are added here as callers need them.
/// </summary>
public interface ISharePointServerController
{
    /// <summary>The SharePoint sites of a package (and of its sub-packages when recursive).</summary>
    SharePointSite[] GetSharePointSites(int packageId, bool recursive);
}

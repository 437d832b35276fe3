using TalleRex.EnterpriseServer.Code.SharePoint;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esSharePointServers: holds the service that esSharePointServers hands it, to pass calls on to.
/// </summary>
public class esSharePointServersController
{
    private readonly ISharePointServerController _sharePointServerController;

    public esSharePointServersController(ISharePointServerController sharePointServerController)
    {
        _sharePointServerController = sharePointServerController;
    }

    public SharePointSite[] GetSharePointSites(int packageId, bool recursive)
        => _sharePointServerController.GetSharePointSites(packageId, recursive);
}

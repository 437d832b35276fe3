using TalleRex.EnterpriseServer.Code.SharePoint;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esHostedSharePointServers: holds the service that esHostedSharePointServers hands it, to pass calls on to.
/// </summary>
public class esHostedSharePointServersController
{
    private readonly IHostedSharePointServerController _hostedSharePointServerController;

    public esHostedSharePointServersController(IHostedSharePointServerController hostedSharePointServerController)
    {
        _hostedSharePointServerController = hostedSharePointServerController;
    }
}

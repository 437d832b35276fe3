using TalleRex.EnterpriseServer.Code.SharePoint;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esHostedSharePointServersEnt: holds the service that esHostedSharePointServersEnt hands it, to pass calls on to.
/// </summary>
public class esHostedSharePointServersEntController
{
    private readonly IHostedSharePointServerEntController _hostedSharePointServerEntController;

    public esHostedSharePointServersEntController(IHostedSharePointServerEntController hostedSharePointServerEntController)
    {
        _hostedSharePointServerEntController = hostedSharePointServerEntController;
    }
}

using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Code.PublicLinks;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPublicLinks: holds the services that esPublicLinks hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esPublicLinksController
{
    private readonly IPublicLinksController _publicLinksController;

    public esPublicLinksController(IPublicLinksController publicLinksController)
    {
        _publicLinksController = publicLinksController;
    }

    public PublicLinkTypeResponse GetPublicLinkType(string link, string ipAddress) => _publicLinksController.GetPublicLinkType(link, ipAddress);
}

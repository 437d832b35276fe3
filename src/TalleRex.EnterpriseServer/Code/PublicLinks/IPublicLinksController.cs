using TalleRex.EnterpriseServer.Base.PublicLinks;

namespace TalleRex.EnterpriseServer.Code.PublicLinks;

/// <summary>
/// Service that esPublicLinksController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IPublicLinksController
{
    PublicLinkTypeResponse GetPublicLinkType(string link, string ipAddress);
}

/*
 * Answers public link type queries by forwarding the link and the caller's IP address to an
 * esPublicLinksController built around the injected controller. The synchronous call runs on a
 * thread pool thread through Task.Run.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.PublicLinks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esPublicLinks
    {
        private readonly esPublicLinksController _base;

        public esPublicLinks(IPublicLinksController publicLinksController)
        {
            _base = new esPublicLinksController(publicLinksController);
        }

        public async Task<PublicLinkTypeResponse> GetPublicLinkTypeAsync(string link, string ipAddress)
        {
            return await Task.Run(() =>
            {
                return _base.GetPublicLinkType(link, ipAddress);
            });
        }
    }
}

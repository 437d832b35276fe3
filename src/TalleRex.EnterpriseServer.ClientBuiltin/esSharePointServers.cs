using TalleRex.EnterpriseServer.Code.SharePoint;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with SharePoint sites of packages.
    /// </summary>
    public class esSharePointServers
    {
        private readonly esSharePointServersController _base;

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <param name="sharePointServerController">Instance of ISharePointServerController</param>
        public esSharePointServers(ISharePointServerController sharePointServerController)
        {
            // The controller is built once per wrapper instance, so every call on this object goes
            // through the same controller and the injected ISharePointServerController.
            _base = new esSharePointServersController(sharePointServerController);
        }

        public async Task<SharePointSite[]> GetSharePointSitesAsync(int packageId, bool recursive)
        {
            return await Task.Run(() => _base.GetSharePointSites(packageId, recursive));
        }
    }
}

using TalleRex.EnterpriseServer.Code.SharePoint;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with hosted SharePoint (Foundation) site collections of organizations.
    /// </summary>
    public class esHostedSharePointServers
    {
        private readonly esHostedSharePointServersController _base;

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <param name="hostedSharePointServerController">Instance of IHostedSharePointServerController</param>
        public esHostedSharePointServers(IHostedSharePointServerController hostedSharePointServerController)
        {
            // The controller is built once per wrapper instance, so every call on this object goes
            // through the same controller and the injected IHostedSharePointServerController.
            _base = new esHostedSharePointServersController(hostedSharePointServerController);
        }
    }
}

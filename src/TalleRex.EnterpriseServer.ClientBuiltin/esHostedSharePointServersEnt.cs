using TalleRex.EnterpriseServer.Code.SharePoint;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with hosted SharePoint Enterprise site collections of organizations.
    /// </summary>
    public class esHostedSharePointServersEnt
    {
        private readonly esHostedSharePointServersEntController _base;

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <param name="hostedSharePointServerEntController">Instance of IHostedSharePointServerEntController</param>
        public esHostedSharePointServersEnt(IHostedSharePointServerEntController hostedSharePointServerEntController)
        {
            // The controller is built once per wrapper instance, so every call on this object goes
            // through the same controller and the injected IHostedSharePointServerEntController.
            _base = new esHostedSharePointServersEntController(hostedSharePointServerEntController);
        }
    }
}

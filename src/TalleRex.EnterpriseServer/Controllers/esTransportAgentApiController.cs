using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.TransportAgentApi;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esTransportAgentApiController
    {
        private readonly ITransportAgentApiController _transportAgentApiController;

        public esTransportAgentApiController(ITransportAgentApiController transportAgentApiController)
        {
            _transportAgentApiController = transportAgentApiController;
        }

        public string[] GetSbrAddresses()
        {
            return _transportAgentApiController.GetSbrAddresses();
        }
    }
}

using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.TransportAgentApi
{
    public interface ITransportAgentApiController
    {
        string[] GetSbrAddresses();
    }
}

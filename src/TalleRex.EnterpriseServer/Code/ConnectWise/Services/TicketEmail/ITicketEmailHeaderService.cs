using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Services.TicketEmail
{
    public interface ITicketEmailHeaderService
    {
        Task<TicketEmailHeaders> GetTicketEmailHeaders(int itemId, int ticketId);
    }
}

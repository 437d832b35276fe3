using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Code.ConnectWise.Services.TicketEmail;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esTicketEmailController
    {
        private readonly ITicketEmailHeaderService _ticketEmailHeaderService;
        private readonly ITaskManager _taskManager;

        public esTicketEmailController(ITicketEmailHeaderService ticketEmailHeaderService, ITaskManager taskManager)
        {
            _ticketEmailHeaderService = ticketEmailHeaderService;
            _taskManager = taskManager;
        }

        public Task<TicketEmailHeaders> GetTicketEmailHeaders(int itemId, int ticketId)
        {
            return _ticketEmailHeaderService.GetTicketEmailHeaders(itemId, ticketId);
        }
    }
}

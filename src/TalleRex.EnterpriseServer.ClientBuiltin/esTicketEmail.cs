/*
 * Wraps an esTicketEmailController, built once from the injected header service and task manager,
 * and passes item and ticket ids straight through to it to get email headers.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Code.ConnectWise.Services.TicketEmail;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esTicketEmail
    {
        private readonly esTicketEmailController _base;

        public esTicketEmail(ITicketEmailHeaderService ticketEmailHeaderService, ITaskManager taskManager)
        {
            _base = new esTicketEmailController(ticketEmailHeaderService, taskManager);
        }

        /// <summary>
        /// Awaits the controller's task directly, without Task.Run, so no extra thread-pool hop is
        /// added.
        /// </summary>
        public async Task<TicketEmailHeaders> GetTicketEmailHeadersAsync(int itemId, int ticketId)
        {
            return await _base.GetTicketEmailHeaders(itemId, ticketId);
        }
    }
}

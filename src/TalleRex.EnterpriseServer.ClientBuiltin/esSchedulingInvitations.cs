/*
 * Exposes scheduling-invitation operations as task-returning methods over one controller, which
 * the constructor builds from the invitation and bot dependencies. Only the invitation listing and
 * the token lookup run a synchronous controller call through Task.Run; every other method awaits
 * the controller directly. The token-based members forward the caller's IP address with each
 * request, and nothing here validates tokens, ids or addresses.
 */
using System;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esSchedulingInvitations
    {
        private readonly TalleRex.EnterpriseServer.Controllers.esSchedulingInvitationsController _base;

        public esSchedulingInvitations(ISchedulingInvitationsController schedulingInvitationsController, IBotController botController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esSchedulingInvitationsController(schedulingInvitationsController, botController);
        }

        /// <summary>
        /// Unlike the array-returning methods in the sibling classes, no ToArray is applied here;
        /// the controller's result already fits the array return type and is returned as is.
        /// </summary>
        public async Task<SchedulingInvitation[]> GetSchedulingInvitationsAsync(int userId)
        {
            return await Task.Run(() =>
                {
                    return _base.GetSchedulingInvitations(userId);
                });
        }
        /// <summary>
        /// Both flags reach the controller unchanged; which scheduling path they select is decided
        /// there.
        /// </summary>
        public async Task<SchedulingInvitation> TriggerAutoSchedulingAsync(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute)
        {
            return await _base.TriggerAutoScheduling(userId, ticketId, useSkillsetOverride, scheduleExecute);
        }
        public async Task CancelSchedulingInvitationAsync(int userId, int invitationId)
        {
            await _base.CancelSchedulingInvitation(userId, invitationId);
        }
        public async Task<SchedulingInvitation> AddOrUpdateAppointmentAsync(SchedulingInvitation invitation)
        {
            return await _base.AddOrUpdateAppointment(invitation);
        }
        /// <summary>
        /// When timeZone is omitted it is forwarded as null, along with the token, technician id
        /// and IP address.
        /// </summary>
        public async Task<CalendarData> GetInvitationCalendarDataAsync(string invitationToken, string technicianId, string ipAddress, string timeZone = null)
        {
            return await _base.GetInvitationCalendarData(invitationToken, technicianId, ipAddress, timeZone);
        }
        public async Task<SchedulingInvitation> AddOrUpdateCalendarAppointmentAsync(BookingRequest bookingRequest, string ipAddress)
        {
            return await _base.AddOrUpdateCalendarAppointment(bookingRequest, ipAddress);
        }
        /// <summary>
        /// This lookup runs synchronously inside Task.Run, while ValidateAndGetInvitationAsync
        /// below is awaited directly; both pass the same token and IP address.
        /// </summary>
        public async Task<SchedulingInvitation> GetInvitationByTokenAsync(string invitationToken, string ipAddress)
        {
            return await Task.Run(() =>
                {
                    return _base.GetInvitationByToken(invitationToken, ipAddress);
                });
        }
        public async Task<SchedulingInvitation> ValidateAndGetInvitationAsync(string invitationToken, string ipAddress)
        {
            return await _base.ValidateAndGetInvitation(invitationToken, ipAddress);
        }
        public async Task<bool> EscalateByInvitationTokenAsync(string invitationToken, string reason, string urgency, string ipAddress)
        {
            return await _base.EscalateByInvitationToken(invitationToken, reason, urgency, ipAddress);
        }
        /// <summary>
        /// This method and CloseCustomerInvitationsAsync take the same five identifiers in the same
        /// positional order, and both forward them unchanged.
        /// </summary>
        public async Task<string> GetCustomerRescheduleLinkAsync(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
        {
            return await _base.GetCustomerRescheduleLink(ticketId, companyId, contactId, companyIdentifier, contactEmail);
        }
        public async Task<bool> CloseCustomerInvitationsAsync(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
        {
            return await _base.CloseCustomerInvitations(ticketId, companyId, contactId, companyIdentifier, contactEmail);
        }
    }
}

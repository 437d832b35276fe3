using System;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esSchedulingInvitationsController
    {
        private readonly ISchedulingInvitationsController _schedulingInvitationsController;
        private readonly IBotController _botController;

        public esSchedulingInvitationsController(ISchedulingInvitationsController schedulingInvitationsController, IBotController botController)
        {
            _schedulingInvitationsController = schedulingInvitationsController;
            _botController = botController;
        }

        public SchedulingInvitation[] GetSchedulingInvitations(int userId)
        {
            return _schedulingInvitationsController.GetSchedulingInvitations(userId);
        }

        public Task<SchedulingInvitation> TriggerAutoScheduling(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute)
        {
            return _schedulingInvitationsController.TriggerAutoScheduling(userId, ticketId, useSkillsetOverride, scheduleExecute);
        }

        public Task CancelSchedulingInvitation(int userId, int invitationId)
        {
            return _schedulingInvitationsController.CancelSchedulingInvitation(userId, invitationId);
        }

        public Task<SchedulingInvitation> AddOrUpdateAppointment(SchedulingInvitation invitation)
        {
            return _schedulingInvitationsController.AddOrUpdateAppointment(invitation);
        }

        public Task<CalendarData> GetInvitationCalendarData(string invitationToken, string technicianId, string ipAddress, string timeZone = null)
        {
            return _schedulingInvitationsController.GetInvitationCalendarData(invitationToken, technicianId, ipAddress, timeZone);
        }

        public Task<SchedulingInvitation> AddOrUpdateCalendarAppointment(BookingRequest bookingRequest, string ipAddress)
        {
            return _schedulingInvitationsController.AddOrUpdateCalendarAppointment(bookingRequest, ipAddress);
        }

        public SchedulingInvitation GetInvitationByToken(string invitationToken, string ipAddress)
        {
            return _schedulingInvitationsController.GetInvitationByToken(invitationToken, ipAddress);
        }

        public Task<SchedulingInvitation> ValidateAndGetInvitation(string invitationToken, string ipAddress)
        {
            return _schedulingInvitationsController.ValidateAndGetInvitation(invitationToken, ipAddress);
        }

        public Task<bool> EscalateByInvitationToken(string invitationToken, string reason, string urgency, string ipAddress)
        {
            return _schedulingInvitationsController.EscalateByInvitationToken(invitationToken, reason, urgency, ipAddress);
        }

        public Task<string> GetCustomerRescheduleLink(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
        {
            return _schedulingInvitationsController.GetCustomerRescheduleLink(ticketId, companyId, contactId, companyIdentifier, contactEmail);
        }

        public Task<bool> CloseCustomerInvitations(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
        {
            return _schedulingInvitationsController.CloseCustomerInvitations(ticketId, companyId, contactId, companyIdentifier, contactEmail);
        }
    }
}

using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Code.Bot;

namespace TalleRex.EnterpriseServer.Code.SchedulingInvitations
{
    public interface ISchedulingInvitationsController
    {
        SchedulingInvitation[] GetSchedulingInvitations(int userId);
        Task<SchedulingInvitation> TriggerAutoScheduling(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute);
        Task CancelSchedulingInvitation(int userId, int invitationId);
        Task<SchedulingInvitation> AddOrUpdateAppointment(SchedulingInvitation invitation);
        Task<CalendarData> GetInvitationCalendarData(string invitationToken, string technicianId, string ipAddress, string timeZone = null);
        Task<SchedulingInvitation> AddOrUpdateCalendarAppointment(BookingRequest bookingRequest, string ipAddress);
        SchedulingInvitation GetInvitationByToken(string invitationToken, string ipAddress);
        Task<SchedulingInvitation> ValidateAndGetInvitation(string invitationToken, string ipAddress);
        Task<bool> EscalateByInvitationToken(string invitationToken, string reason, string urgency, string ipAddress);
        Task<string> GetCustomerRescheduleLink(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail);
        Task<bool> CloseCustomerInvitations(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail);
    }
}

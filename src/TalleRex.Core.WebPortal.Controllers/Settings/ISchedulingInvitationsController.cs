namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;

    /// <summary>
    /// Actions of the WebPortal server's SchedulingInvitationsController, called by the client through its proxy.
    /// </summary>
    public interface ISchedulingInvitationsController
    {
        Task<SchedulingInvitationUi[]> GetSchedulingInvitations(int userId);

        Task<SchedulingInvitationUi> TriggerAutoScheduling(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute);

        Task CancelSchedulingInvitation(int userId, int invitationId);
    }
}

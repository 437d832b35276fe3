/*
 * Decides whether an invitation in a given status can still be cancelled.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations
{
    public static class SchedulingInvitationActions
    {
        /// <summary>
        /// Returns true for every status except Cancelled and Expired, so any other enum value
        /// counts as cancellable; for example, Expired returns false.
        /// </summary>
        public static bool CanCancel(SchedulingInvitationStatusUi status) => status is not (SchedulingInvitationStatusUi.Cancelled or SchedulingInvitationStatusUi.Expired);
    }
}

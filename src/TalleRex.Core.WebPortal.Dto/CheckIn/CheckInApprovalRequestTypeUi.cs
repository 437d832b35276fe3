/*
 * Kinds of check-in approval request: a change or overtime.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public enum CheckInApprovalRequestTypeUi
    {
        ChangeRequest,
        Overtime
    }
}

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;

// The bulk action chosen on the check-in approval history tab for the selected pending entries.
public enum ApprovalRequestAction
{
    Approve,
    Decline
}

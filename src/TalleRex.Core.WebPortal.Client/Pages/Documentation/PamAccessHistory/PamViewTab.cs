namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory;

/// <summary>
/// The tabs of the PAM access history page: the access requests (shown first) and the users' actions.
/// </summary>
public enum PamViewTab
{
    RequestsHistory,
    UsersActionsHistory
}

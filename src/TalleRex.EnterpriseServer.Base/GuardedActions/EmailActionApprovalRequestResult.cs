namespace TalleRex.EnterpriseServer.Base.GuardedActions;

/// <summary>
/// The outcome of asking for approval of an e-mail action. No caller reads a member of it yet.
/// </summary>
public class EmailActionApprovalRequestResult
{
}

namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Builds the approval request of a guarded e-mail action. es* facades are built with it; no caller calls a member of it yet.
/// </summary>
public interface IEmailActionApprovalRequestBuilder
{
}

namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Registered so that the es* facades built with an <see cref="IEmailActionApprovalRequestBuilder"/> resolve; its
/// interface has no member yet, so there is nothing to build.
/// </summary>
public class EmailActionApprovalRequestBuilder : IEmailActionApprovalRequestBuilder
{
}

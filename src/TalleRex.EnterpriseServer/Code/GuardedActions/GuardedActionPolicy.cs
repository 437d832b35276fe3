namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Registered so that the es* facades built with an <see cref="IGuardedActionPolicy"/> resolve; its interface has no
/// member yet (the approval rules live in EmailActionApprovalController).
/// </summary>
public class GuardedActionPolicy : IGuardedActionPolicy
{
}

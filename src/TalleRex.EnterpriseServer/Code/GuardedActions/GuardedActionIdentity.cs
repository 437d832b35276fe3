namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Registered so that the es* facades built with an <see cref="IGuardedActionIdentity"/> resolve; its interface has
/// no member yet (the caller of an approval is read from the SecurityContext).
/// </summary>
public class GuardedActionIdentity : IGuardedActionIdentity
{
}

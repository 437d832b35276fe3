namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// The policy that guarded actions are checked against. es* facades are built with it; no caller calls a member of it yet.
/// </summary>
public interface IGuardedActionPolicy
{
}

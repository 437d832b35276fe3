namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Who is running a guarded action. es* facades are built with it; no caller calls a member of it yet.
/// </summary>
public interface IGuardedActionIdentity
{
}

namespace TalleRex.EnterpriseServer.Base.GuardedActions;

/// <summary>
/// The outcome of a guarded action. No caller reads a member of it yet.
/// </summary>
public class GuardedActionResult
{
}

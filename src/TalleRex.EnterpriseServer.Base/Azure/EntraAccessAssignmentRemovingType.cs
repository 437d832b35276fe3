namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// When an Entra access assignment is removed: at once, or after five minutes.
/// </summary>
public enum EntraAccessAssignmentRemovingType
{
    Immediately = 0,
    After5Minutes = 1
}

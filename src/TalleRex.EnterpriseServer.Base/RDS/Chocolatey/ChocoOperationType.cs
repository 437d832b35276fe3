namespace TalleRex.EnterpriseServer.Base.RDS.Chocolatey;

/// <summary>
/// Which Chocolatey applications of an RDS server or collection to list: the installed ones (None), those with an
/// upgrade available (Outdated), or those available but not installed (UnInstalled).
/// </summary>
public enum ChocoOperationType
{
    None,
    Outdated,
    UnInstalled
}

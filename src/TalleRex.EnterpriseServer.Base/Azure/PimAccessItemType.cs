namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Kind of Entra item a PIM assignment is for.
/// </summary>
public enum PimAccessItemType
{
    Group,
    DirectoryRole
}

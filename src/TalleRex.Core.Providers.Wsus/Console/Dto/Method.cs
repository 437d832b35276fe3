namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>
/// Operations of the WSUS console helper; the name is passed to it on its command line.
/// </summary>
public enum Method
{
    IsInstalled,
    GetComputerTargetGroups,
    CreateComputerTargetGroup,
    DeleteComputerTargetGroup,
    UpdateTalleRexPackages,
    ApproveUpdateForInstall,
    GetComputerTargets,
    AddComputerTargetToGroup,
    RemoveComputerTargetFromGroup
}

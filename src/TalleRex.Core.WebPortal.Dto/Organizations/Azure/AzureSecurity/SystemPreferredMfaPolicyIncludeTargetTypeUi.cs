namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

/// <summary>
/// AllUsers is zero and is the default target.
/// </summary>
public enum SystemPreferredMfaPolicyIncludeTargetTypeUi
{
    AllUsers = 0,
    SelectedGroup = 1,
    // The names the Azure security mappers use.
    All = AllUsers,
    Custom = SelectedGroup
}

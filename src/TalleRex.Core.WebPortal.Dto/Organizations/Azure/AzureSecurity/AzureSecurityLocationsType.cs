namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

/// <summary>
/// All is zero, so all locations apply by default.
/// </summary>
public enum AzureSecurityLocationsType
{
    All = 0,
    Selected = 1,
    None = 2,
    // The name the Azure security pages use for None.
    NoneLocation = None,
    // The name the Azure security mappers use for All.
    AllLocations = All,
    // Selected, with no location chosen.
    SelectedNone = 3
}

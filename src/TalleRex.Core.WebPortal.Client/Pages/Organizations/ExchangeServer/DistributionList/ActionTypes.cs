namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

/// <summary>
/// Bulk actions of DistributionListActions: SetLocation opens the location dialog, Journaling the
/// journaling dialog (hidden without a journaling quota); None is the unselected state.
/// </summary>
public enum ActionTypes
{
    None,
    SetLocation,
    Journaling
}

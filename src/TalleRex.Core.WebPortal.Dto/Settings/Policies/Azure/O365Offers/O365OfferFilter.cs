using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// Paged search of Microsoft 365 offers, narrowed to a resource group (All for any), to offers
/// no longer available for purchase and to offers in use.
/// </summary>
public class O365OfferFilter : TableSearchPagedFilter
{
    public O365ResourceGroupsUi ResourceGroup { get; set; }
    public bool NotAvailableOnly { get; set; }
    public bool InUseOnly { get; set; }
}

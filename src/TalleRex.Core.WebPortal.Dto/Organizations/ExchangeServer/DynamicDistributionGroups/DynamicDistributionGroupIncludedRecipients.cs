namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

/// <summary>
/// Written from its callers: the radio choice between all recipient kinds and the ticked ones.
/// </summary>
public enum DynamicDistributionGroupIncludedRecipients
{
    All,
    Selected,
}

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

/// <summary>
/// Written from its callers: the attributes a dynamic distribution group's membership rule can test
/// (the Conditional* properties of DynamicDistributionGroupUi); NONE is the "no attribute" choice.
/// </summary>
public enum DynamicDistributionGroupConditionalAttributes
{
    NONE,
    Company,
    Department,
    StateOrProvince,
    CustomAttribute1,
    CustomAttribute2,
    CustomAttribute3,
    CustomAttribute4,
    CustomAttribute5,
    CustomAttribute6,
    CustomAttribute7,
    CustomAttribute8,
    CustomAttribute9,
    CustomAttribute10,
    CustomAttribute11,
    CustomAttribute12,
    CustomAttribute13,
    CustomAttribute14,
    CustomAttribute15,
}

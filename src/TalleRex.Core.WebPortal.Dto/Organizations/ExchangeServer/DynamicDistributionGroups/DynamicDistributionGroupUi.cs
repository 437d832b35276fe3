/*
 * Carries the editable state of a dynamic distribution group as plain properties: identifiers,
 * names, alias, primary address, notes, the included-recipients string, the managed-by string,
 * address-list visibility, and a set of conditional filter values.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;

public class DynamicDistributionGroupUi
{
    /// <summary>
    /// Id is a nullable Guid, so null stays distinct from any assigned identifier, including
    /// Guid.Empty.
    /// </summary>
    public Guid? Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public string Notes { get; set; }
    public string IncludedRecipients { get; set; }
    public string ManagedBy { get; set; }
    public bool HiddenFromAddressListsEnabled { get; set; }
    /// <summary>
    /// Each Conditional property holds one filter value as a single string; the fifteen numbered
    /// custom attributes are separate properties rather than a collection, so adding or removing
    /// one changes the shape of this type and of anything bound to it.
    /// </summary>
    public string ConditionalStateOrProvince { get; set; }
    public string ConditionalCompany { get; set; }
    public string ConditionalDepartment { get; set; }
    public string ConditionalCustomAttribute1 { get; set; }
    public string ConditionalCustomAttribute2 { get; set; }
    public string ConditionalCustomAttribute3 { get; set; }
    public string ConditionalCustomAttribute4 { get; set; }
    public string ConditionalCustomAttribute5 { get; set; }
    public string ConditionalCustomAttribute6 { get; set; }
    public string ConditionalCustomAttribute7 { get; set; }
    public string ConditionalCustomAttribute8 { get; set; }
    public string ConditionalCustomAttribute9 { get; set; }
    public string ConditionalCustomAttribute10 { get; set; }
    public string ConditionalCustomAttribute11 { get; set; }
    public string ConditionalCustomAttribute12 { get; set; }
    public string ConditionalCustomAttribute13 { get; set; }
    public string ConditionalCustomAttribute14 { get; set; }
    public string ConditionalCustomAttribute15 { get; set; }
}

/*
 * Holds one dynamic distribution group, whose members are selected by conditions rather than
 * listed. The identity fields come first, then descriptive settings, then eighteen Conditional
 * properties that carry the conditions. It has no behavior.
 */
using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A dynamic distribution group (Get-/New-/Set-DynamicDistributionGroup) with the conditions its members are found by; PrimaryEmailAddress is the PrimarySmtpAddress.
/// </summary>
public class ExchangeOnlineDynamicDistributionGroup
{
    /// <summary>
    /// Id holds the Guid form, and Identity is kept separately as a string.
    /// </summary>
    public Guid Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// IncludedRecipients and ManagedBy are single strings here, unlike the account lists on the
    /// portal's group types.
    /// </summary>
    public string IncludedRecipients { get; set; }
    public string ManagedBy { get; set; }
    /// <summary>
    /// Defaults to false, so a new instance is not hidden unless this is set.
    /// </summary>
    public bool HiddenFromAddressListsEnabled { get; set; }
    /// <summary>
    /// Three directory-attribute conditions come first, then custom attributes 1 through 15. Each
    /// is its own property rather than an array entry, so adding a condition means adding a
    /// property.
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
    /// <summary>
    /// The last of the numbered set; there is no sixteenth custom attribute.
    /// </summary>
    public string ConditionalCustomAttribute15 { get; set; }
}

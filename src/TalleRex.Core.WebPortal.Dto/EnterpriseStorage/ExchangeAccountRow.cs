/*
 * One Exchange account row for tables, with names, addresses, account type, disabled state and an
 * Azure object id.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class ExchangeAccountRow
{
    public int AccountId { get; set; }
    public string? AccountName { get; set; }
    public string? DisplayName { get; set; }
    public string? UserPrincipalName { get; set; }
    public string? PrimaryEmailAddress { get; set; }
    /// <summary>
    /// Not nullable, so an unset row holds the enum's zero value.
    /// </summary>
    public ExchangeAccountType AccountType { get; set; }
    public bool Disabled { get; set; }
    public string? AzureObjectId { get; set; }
}

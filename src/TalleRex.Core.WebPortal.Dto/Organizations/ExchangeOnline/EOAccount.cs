/*
 * Carries one Exchange Online recipient as a flat set of public properties: identity and display
 * strings, email fields, recipient type and type-detail enums, a list of address entries, a
 * selector group type, an int item id, and several group, address-list and ownership strings, with
 * no behavior of its own.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

public class EOAccount
{
    /// <summary>
    /// Id starts as an empty string, while every other string property starts as null and the list
    /// starts as null until assigned.
    /// </summary>
    public string Id { get; set; } = string.Empty!;
    public string DisplayName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public string WindowsEmailAddress { get; set; }
    public EORecipientType Type { get; set; }
    public EORecipientTypeDetails TypeDetails { get; set; }
    public List<ExchangeOnlineEmailAddressUi> EmailAddresses { get; set; }
    public string PublicFolderPermission { get; set; }

    public EOAccountSelectorGroupType SelectorGroupType { get; set; }

    public int OrgItemId { get; set; }
    public string UniversalSecurityGroup { get; set; }
    public string UniversalDistributionGroup { get; set; }
    public string GlobalAddressList { get; set; }
    public string UserManagedBy { get; set; }
}

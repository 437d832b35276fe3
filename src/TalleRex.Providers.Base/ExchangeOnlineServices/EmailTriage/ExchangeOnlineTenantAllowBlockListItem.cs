using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// An entry of the tenant allow/block list (Get-/New-TenantAllowBlockListItems); NoExpiration is set
/// when the entry has neither an expiration date nor a RemoveAfter period (days after last use).
/// </summary>
public class ExchangeOnlineTenantAllowBlockListItem
{
    public string Identity { get; set; }
    public string Value { get; set; }
    public string Action { get; set; }
    public string ListType { get; set; }
    public string ListSubType { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool NoExpiration { get; set; }
    public DateTime? LastUsedDate { get; set; }
    public int? RemoveAfter { get; set; }
    public string Notes { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
}

using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

public class NewTenantAllowBlockListItemRequest
{
    public bool Allow { get; set; }
    public string[] Entries { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string ListType { get; set; }
    public string Notes { get; set; }
    public int? RemoveAfterDays { get; set; }
}

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

public class RemoveTenantAllowBlockListItemRequest
{
    public string[] Ids { get; set; }
    public string ListType { get; set; }
}

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList;

/// <summary>
/// Written from its callers: whom a dynamic distribution group accepts messages from; Inside means
/// authenticated senders only (RequireSenderAuthenticationEnabled).
/// </summary>
public enum DeliveryManagementSenders
{
    All,
    Inside,
}

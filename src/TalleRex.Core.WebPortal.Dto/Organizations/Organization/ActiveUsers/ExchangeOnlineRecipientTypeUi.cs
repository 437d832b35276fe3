namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name, at the
/// numbers of the provider's ExchangeOnlineRecipientType, which the server's mapper casts to and from
/// (a distribution list is its DistributionGroup).
/// </summary>
public enum ExchangeOnlineRecipientTypeUi
{
    UserMailbox = 1,
    DistributionList = 5,
    Undefined = 10,
}

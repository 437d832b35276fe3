namespace TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;

/// <summary>
/// Whose email route an EmailRouteEditor edits: the account's own, or a customer's (UserId set).
/// </summary>
public enum EmailRouteType
{
    Account,
    Customer
}

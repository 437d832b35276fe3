namespace TalleRex.Core.WebPortal.Shared.Consts;

/// <summary>
/// The tabs of the Ecommerce subscriptions page, in the order it shows them. The page reads its
/// <c>tab</c> query value by name or by number (Enum.Parse), and the links to it (payment profile
/// editor, breadcrumbs) send the number.
/// </summary>
public enum EcommerceViewTab
{
    Subscriptions,
    PaymentProfiles,
    Transactions,
    Credit
}

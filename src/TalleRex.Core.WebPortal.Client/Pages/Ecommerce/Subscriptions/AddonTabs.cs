namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

/// <summary>
/// The tabs of an add-on's card on the buy page, in the order they are shown.
/// </summary>
public enum AddonTabs
{
    Features,
    Details
}

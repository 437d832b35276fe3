/*
 * Ecommerce context names; Subscriptions is the only member, with value 0.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce;

public enum EcommerceContexts
{
    Subscriptions
}

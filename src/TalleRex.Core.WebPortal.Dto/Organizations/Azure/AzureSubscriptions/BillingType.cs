/*
 * Billing kinds numbered 0 to 2; License is 0 and the default, and None is 2.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

public enum BillingType
{
    License = 0,
    Usage = 1,
    None = 2
}

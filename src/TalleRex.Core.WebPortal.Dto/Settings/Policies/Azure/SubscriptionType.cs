/*
 * Azure subscription kind: CspSubscription (0) or AzurePlan (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

public enum SubscriptionType
{
    CspSubscription = 0,
    AzurePlan
}

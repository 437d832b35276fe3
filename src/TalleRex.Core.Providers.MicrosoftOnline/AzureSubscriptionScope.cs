namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// Picks the Azure subscription an operation runs in from the organization's own subscriptions: the
/// requested one when it is among them (ids compared without case), the first (primary) one when none
/// is requested. A requested id outside the set is refused, so a caller cannot reach another
/// organization's subscription by naming it.
/// </summary>
public static class AzureSubscriptionScope
{
    public static string Resolve(IReadOnlyList<string> organizationSubscriptionIds, string? requestedSubscriptionId)
    {
        if (organizationSubscriptionIds == null || organizationSubscriptionIds.Count == 0)
            throw new InvalidOperationException("The organization has no Azure subscription.");

        if (string.IsNullOrWhiteSpace(requestedSubscriptionId))
            return organizationSubscriptionIds[0];

        return organizationSubscriptionIds.FirstOrDefault(id => string.Equals(id, requestedSubscriptionId.Trim(), StringComparison.OrdinalIgnoreCase))
               ?? throw new ArgumentException(
                   $"Subscription '{requestedSubscriptionId}' is not one of the organization's Azure subscriptions.",
                   nameof(requestedSubscriptionId));
    }
}

/*
 * Reduced Azure workspace view with id, name, customer id, and the names of its group, location
 * and subscription.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

public class AzureWorkspaceSimplifyUi
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? CustomerId { get; set; }

    public string? GroupName { get; set; }

    public string? LocationName { get; set; }

    public string? SubscriptionId { get; set; }

    public string? SubscriptionName { get; set; }
}

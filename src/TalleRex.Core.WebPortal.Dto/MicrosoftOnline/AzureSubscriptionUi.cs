/*
 * Azure subscription details, all as text: record id, a separate subscription id, tenant, display
 * name, state and authorization source.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

public class AzureSubscriptionUi
{
    public string? Id { get; set; }

    public string? AuthorizationSource { get; set; }
    
    public string? SubscriptionId { get; set; }

    public string? TenantId { get; set; }

    public string? DisplayName { get; set; }

    public string? State { get; set; }
}

/*
 * Extends the full transport rule DTO with a template id and customer-default flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

[Serializable]
public class GlobalExchangeOnlineTransportRuleTemplateUi : ExchangeOnlineTransportRuleUi
{
    /// <summary>
    /// Integer template key, separate from the inherited Guid rule Id.
    /// </summary>
    public int TemplateId { get; set; }
    
    // DDTemplates.UseAsDefaultForCustomers from GlobalConfig DB
    public bool UseAsDefaultForCustomers { get; set; }
}

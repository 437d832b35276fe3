/*
 * Describes a global rule template offered for import by id and name, with enabled and
 * customer-default flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

[Serializable]
public class GlobalExchangeOnlineTransportRuleTemplateForImportUi
{
    public int TemplateId { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public bool UseAsDefaultForCustomers { get; set; }
}

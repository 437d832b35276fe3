/*
 * Reports one template import's outcome: template id, name, priority, success flag and error text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

public class ImportGlobalTransportRuleResultItemUi
{
    public int TemplateId { get; set; }
    public string Name { get; set; }
    public int Priority { get; set; }
    public bool Success { get; set; }
    public string Error { get; set; }
}

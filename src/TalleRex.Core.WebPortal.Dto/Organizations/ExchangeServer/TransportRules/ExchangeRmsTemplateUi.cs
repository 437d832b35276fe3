/*
 * Pairs a rights management template's Identity with its Name.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

public class ExchangeRmsTemplateUi
{
    public string Identity { get; set; }
    public string Name { get; set; }
}

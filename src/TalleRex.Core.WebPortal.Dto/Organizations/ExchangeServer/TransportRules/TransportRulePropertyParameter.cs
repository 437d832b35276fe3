/*
 * Holds one name and value pair with an int Id, the entry type of the attribute and property lists
 * in TransportRuleUi.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

public class TransportRulePropertyParameter
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}

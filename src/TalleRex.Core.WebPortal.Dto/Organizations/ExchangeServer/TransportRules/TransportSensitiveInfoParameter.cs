/*
 * Describes one data classification match with its identity and name and its count and confidence
 * bounds, all kept as strings, so no numeric checking or ordering of minimum and maximum happens
 * in this type.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

public class TransportSensitiveInfoParameter
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public string MinCount { get; set; }
    public string MaxCount { get; set; }
    public string MinConfidence { get; set; }
    public string MaxConfidence { get; set; }
}

/*
 * Carries only a transport rule's Guid Id, Identity, Name, Priority and Enabled flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

using System;

public class TransportRuleRow
{
    public Guid Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    public int Priority { get; set; }
    public bool Enabled { get; set; }
}

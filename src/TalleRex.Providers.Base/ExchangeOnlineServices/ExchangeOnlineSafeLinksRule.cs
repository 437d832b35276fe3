using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A Safe Links rule: which recipients a Safe Links policy applies to; Enabled is State == "Enabled".
/// </summary>
public class ExchangeOnlineSafeLinksRule
{
    public Guid Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string SafeLinksPolicy { get; set; }
    public string Comments { get; set; }
    public bool Enabled { get; set; }
    public int Priority { get; set; }
    public string[] RecipientDomainIs { get; set; }
    public string[] SentTo { get; set; }
    public string[] SentToMemberOf { get; set; }
    public string[] ExceptIfRecipientDomainIs { get; set; }
    public string[] ExceptIfSentTo { get; set; }
    public string[] ExceptIfSentToMemberOf { get; set; }
}

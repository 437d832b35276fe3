namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;

/// <summary>
/// The journaling rule an account belongs to: its scope and how many accounts it covers.
/// </summary>
public class JournalingEmailRuleUi
{
    public JournalingRuleScopeUi Scope { get; set; }
    public int AccountsCount { get; set; }
}

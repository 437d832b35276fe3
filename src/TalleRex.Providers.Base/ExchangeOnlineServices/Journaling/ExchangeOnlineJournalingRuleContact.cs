namespace TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;

/// <summary>
/// The mail contact that a journaling rule sends its reports to, created by its name.
/// </summary>
public class ExchangeOnlineJournalingRuleContact
{
    public string Name { get; set; }
}

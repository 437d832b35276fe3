namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDisclaimer
{
    public int ItemId { get; set; }
    public int ExchangeDisclaimerId { get; set; }
    public string DisclaimerName { get; set; }
    public string DisclaimerText { get; set; }

    /// <summary>
    /// The panel's unique name of the disclaimer; Exchange Online names its transport rule and
    /// its member group after it.
    /// </summary>
    public string WSPUniqueName { get; set; }

    /// <summary>
    /// Name of the Exchange Online transport rule that appends the disclaimer: the WSP prefix and the unique name.
    /// </summary>
    public static string GetExchangeOnlineRuleName(string uniqueName) => $"WSP_DisclaimerRule_{uniqueName}";

    /// <summary>
    /// Name of the distribution group whose members the disclaimer rule applies to.
    /// </summary>
    public static string GetExchangeOnlineGroupName(string uniqueName) => $"WSP_DisclaimerGroup_{uniqueName}";
}

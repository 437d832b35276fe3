namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAdvisor;

/// <summary>
/// The properties of an Azure Advisor recommendation. ExtendedProperties holds extra values
/// such as "annualSavingsAmount" and "savingsCurrency" for cost recommendations.
/// </summary>
public class Recommendation
{
    public string Category { get; set; }
    public string Impact { get; set; }
    public string ImpactedField { get; set; }
    public string ImpactedValue { get; set; }
    public DateTime? LastUpdated { get; set; }
    public RecommendationShortDescription ShortDescription { get; set; }
    public Dictionary<string, string> ExtendedProperties { get; set; }

    public class RecommendationShortDescription
    {
        public string Problem { get; set; }
        public string Solution { get; set; }
    }
}

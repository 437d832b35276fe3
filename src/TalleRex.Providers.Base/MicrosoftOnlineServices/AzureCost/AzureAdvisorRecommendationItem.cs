namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// One Azure Advisor recommendation, flattened from the Advisor API item and its
/// recommendation properties. AnnualSavingsAmount and SavingsCurrency are read from the
/// extended properties and are null for recommendations that carry no savings.
/// </summary>
public class AzureAdvisorRecommendationItem
{
    public string Id { get; set; }
    public string Category { get; set; }
    public string Impact { get; set; }
    public string ImpactedField { get; set; }
    public string ImpactedValue { get; set; }
    public string Problem { get; set; }
    public string Solution { get; set; }
    public decimal? AnnualSavingsAmount { get; set; }
    public string SavingsCurrency { get; set; }
    public DateTime? LastUpdated { get; set; }
}

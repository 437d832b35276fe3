namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A Defender for Endpoint security recommendation of the tenant, as the API reports it.
/// </summary>
public class WindowsDefenderRecommendation
{
    public string Id { get; set; }
    public string ProductName { get; set; }
    public string RecommendationName { get; set; }
    public long Weaknesses { get; set; }
    public string Vendor { get; set; }
    public string RecommendedVersion { get; set; }
    public string RecommendedProgram { get; set; }
    public string RecommendedVendor { get; set; }
    public string RecommendationCategory { get; set; }
    public string SubCategory { get; set; }
    public double SeverityScore { get; set; }
    public bool PublicExploit { get; set; }
    public bool ActiveAlert { get; set; }
    public string[] AssociatedThreats { get; set; }
    public string RemediationType { get; set; }
    public string Status { get; set; }
    public double ConfigScoreImpact { get; set; }
    public double ExposureImpact { get; set; }
    public long TotalMachineCount { get; set; }
    public long ExposedMachinesCount { get; set; }
    public long NonProductivityImpactedAssets { get; set; }
    public string RelatedComponent { get; set; }
}

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One Microsoft Secure Score snapshot of a tenant, with the identity-category totals and the
/// average comparative scores filled in by the provider.
/// </summary>
public class SecureScoreModel
{
    public string? Id { get; set; }
    public int? ActiveUserCount { get; set; }
    public int? LicensedUserCount { get; set; }
    public double? CurrentScore { get; set; }
    public double? MaxScore { get; set; }
    public double? IdentityCurrentScore { get; set; }
    public double? IdentityMaxScore { get; set; }
    public double? ComparisonScore { get; set; }
    public double? IdentityComparisonScore { get; set; }
}

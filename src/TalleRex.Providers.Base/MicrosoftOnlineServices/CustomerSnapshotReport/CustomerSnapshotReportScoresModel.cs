namespace TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;

/// <summary>
/// The secure scores of a customer snapshot report: the current and identity scores, the comparison scores,
/// the older scores and the raw responses they came from.
/// </summary>
public class CustomerSnapshotReportScoresModel
{
    public SecureScoreInfo SecureScore { get; set; }
    public SecureScoreInfo IdentityScore { get; set; }
    public double ComparisonScore { get; set; }
    public double IdentityComparisonScore { get; set; }
    public SecureScoreInfo[] HistoryScores { get; set; } = [];
    public string ScoreResponse { get; set; }
    public string ControlProfilesResponse { get; set; }
}

/*
 * Gathers secure and identity scores, their comparison values and score history, plus the raw
 * score and control profile responses as strings; HistoryScores starts as an empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public sealed class CustomerSnapshotReportScoresModelUi
{
    public SecureScoreInfoUi SecureScore { get; set; }
    public SecureScoreInfoUi IdentityScore { get; set; }
    public double ComparisonScore { get; set; }
    public double IdentityComparisonScore { get; set; }
    public SecureScoreInfoUi[] HistoryScores { get; set; } = Array.Empty<SecureScoreInfoUi>();
    public string ScoreResponse { get; set; }
    public string ControlProfilesResponse { get; set; }
}

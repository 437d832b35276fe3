/*
 * One score reading against its maximum, with a creation date that may be missing.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public sealed class SecureScoreInfoUi
{
    public double Score { get; set; }
    public double MaxScore { get; set; }
    public DateTime? DateCreated { get; set; }
}

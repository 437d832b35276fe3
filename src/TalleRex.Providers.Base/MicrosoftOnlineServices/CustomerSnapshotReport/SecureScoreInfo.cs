using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;

/// <summary>
/// A secure score (current, identity or a history entry) and the time it was taken.
/// </summary>
public class SecureScoreInfo
{
    public double Score { get; set; }
    public double MaxScore { get; set; }
    public DateTime DateCreated { get; set; }
}

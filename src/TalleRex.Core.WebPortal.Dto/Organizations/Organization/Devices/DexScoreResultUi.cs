/*
 * Carries a DEX score result: the overall value and band, reason flags, component points alongside
 * their maxima, issue texts, and weight and coverage data.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DexScoreResultUi
{
    public int Overall { get; set; }
    public DexBandUi Band { get; set; }
    public DexReasonUi Reasons { get; set; }
    public DexScoreComponentsUi Components { get; set; }
    /// <summary>
    /// This has the same shape as Components, so each field pairs with its counterpart; nothing
    /// here checks that a component stays within its maximum.
    /// </summary>
    public DexScoreComponentsUi ComponentsMax { get; set; }
    public DexReasonUi NoDataReasons { get; set; }
    public string[] TopIssues { get; set; }
    public DexIssueDetailUi[] IssueDetails { get; set; }
    public bool Suppressed { get; set; }
    public int AvailableWeight { get; set; }
    public double CoverageRatio { get; set; }


}

public class DexIssueDetailUi
{
    public DexReasonUi Reason { get; set; }
    public string Text { get; set; }
    /// <summary>
    /// This is a double, unlike the int component points, so fractional point losses are kept.
    /// </summary>
    public double PointsLost { get; set; }
}


public class DexScoreComponentsUi
{
    public int Cpu { get; set; }
    public int Memory { get; set; }
    public int DiskCapacity { get; set; }
    public int DiskPerformance { get; set; }
    public int DexEvents { get; set; }
    public int Connectivity { get; set; }
    public int Gpu { get; set; }
    public int Hardware { get; set; }
    public int Wifi { get; set; }
    public int UpdateHealth { get; set; }
}

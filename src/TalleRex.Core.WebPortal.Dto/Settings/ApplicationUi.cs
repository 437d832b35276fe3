/*
 * Describes one application entry with its version, vendor, device count and update-block flag,
 * plus optional owner, logo and risk details.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class ApplicationUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public string Vendor { get; set; }
    public int DeviceCount { get; set; }
    public bool UpdatesBlocked { get; set; }

    /// <summary>
    /// Both ids are nullable and default to null, unlike Id and DeviceCount; RiskLevel below is
    /// nullable too.
    /// </summary>
    public int? IntuneAppId { get; set; }
    public int? IntuneOrgItemId { get; set; }
    public string OwnerOrgName { get; set; }
    public string LogoUrl { get; set; }
    public RiskLevelUi? RiskLevel { get; set; }
    public string RiskGroupName { get; set; }
}

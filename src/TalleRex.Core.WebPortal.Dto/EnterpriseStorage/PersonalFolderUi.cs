/*
 * Personal folder details for display and editing: quota settings starting as Soft, folder name
 * and paths, feature flags and optional usage statistics.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

using Organizations.Organization;

public class PersonalFolderUi
{
    public decimal LimitSize { get; set; }

    public FolderQuotaType QuotaType { get; set; } = FolderQuotaType.Soft;

    public string? DriveLetter { get; set; }
    public string? FolderName { get; set; }
    public string? FolderUrl { get; set; }
    public string? AdministratorEmail { get; set; }

    public int? LimitPercent { get; set; }
    public bool IsAbeEnabled { get; set; }
    public bool IsEdaEnabled { get; set; }

    public string? UncPath { get; set; }

    public string? PhysicaPath { get; set; }
    /// <summary>
    /// These usage fields are nullable, so null means no figures were filled in, which differs from
    /// zero; FolderStatisticsError carries a message string instead.
    /// </summary>
    public decimal? UsedSpaceMb { get; set; }
    public int? FilesCount { get; set; }

    public string? FolderStatisticsError { get; set; }
}

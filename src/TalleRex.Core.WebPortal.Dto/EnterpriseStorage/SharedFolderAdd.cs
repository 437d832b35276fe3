/*
 * Input for adding a shared folder: organization item, name, size, quota type, default group flag,
 * drive letter and permissions.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class SharedFolderAdd
{
    public int OrgItemId { get; set; }

    public string? Name { get; set; }

    public double FolderSize { get; set; }

    /// <summary>
    /// No initializer, so it starts at the enum's zero value, unlike the personal folder models
    /// that set Soft.
    /// </summary>
    public FolderQuotaType FsrmQuotaType { get; set; }

    public bool AddDefaultGroup { get; set; }

    public string? DriveLetter { get; set; }

    public PermissionWithHashUi? Permissions { get; set; }
}

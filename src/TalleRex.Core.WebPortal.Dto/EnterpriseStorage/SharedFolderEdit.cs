/*
 * Holds a shared folder's editable settings, with localized validation attributes on the name,
 * size, limit percent and administrator email; the remaining fields carry no checks.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class SharedFolderEdit
{
    public int Id { get; set; }

    [LocRequired]
    [LocRegex("^[a-zA-Z0-9-_. ]+$")]
    public string? Name { get; set; }

    /// <summary>
    /// Zero lies inside the range, so an empty size passes.
    /// </summary>
    [LocRequired]
    [LocRange(0, 99999999)]
    public double FolderSize { get; set; }

    /// <summary>
    /// The int default 0 lies outside 1 to 100, so an unset value fails.
    /// </summary>
    [LocRange(1, 100)]
    public int LimitPercent { get; set; }

    [LocRegex(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$")]
    public string? AdministratorEmail { get; set; }

    public FolderQuotaType FsrmQuotaType { get; set; }

    public string? DriveLetter { get; set; }

    public bool FolderAbeStatus { get; set; }

    public bool FolderEncryptDataAccessStatus { get; set; }

    public int UsedSpace { get; set; }

    public string? FullName { get; set; }
    public string? UncPath { get; set; }
    public string? Url { get; set; }
    public string? Users { get; set; }
}

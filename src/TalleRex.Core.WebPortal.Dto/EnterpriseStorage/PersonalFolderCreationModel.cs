/*
 * Personal folder creation input: size limit, quota type starting as Soft, and an optional drive
 * letter.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class PersonalFolderCreationModel
{
    public decimal LimitSize { get; set; }

    public FolderQuotaType QuotaType { get; set; } = FolderQuotaType.Soft;

    public string? DriveLetter { get; set; }
}

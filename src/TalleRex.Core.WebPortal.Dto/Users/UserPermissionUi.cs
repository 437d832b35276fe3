namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Written from its callers: the read and write rights of one account on a file or folder (the
/// provider's UserPermission, field for field).
/// </summary>
public class UserPermissionUi
{
    public string? AccountName { get; set; }
    public string? DisplayName { get; set; }
    public bool Read { get; set; }
    public bool Write { get; set; }
}

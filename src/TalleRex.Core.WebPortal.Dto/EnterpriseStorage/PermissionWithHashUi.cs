/*
 * A permission array bundled with a hash string that travels alongside it.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class PermissionWithHashUi
{
    public PermissionUi[]? Permissions { get; set; }
    public string? Hash { get; set; }
}

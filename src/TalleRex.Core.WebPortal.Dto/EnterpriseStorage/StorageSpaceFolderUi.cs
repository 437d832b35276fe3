/*
 * A storage space folder with an administrator email and an optional percent limit.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class StorageSpaceFolderUi
{
    public int Id { get; set; }
    public int StorageSpaceId { get; set; }
    public string AdministratorEmail { get; set; }
    public int? LimitPercent { get; set; }
}

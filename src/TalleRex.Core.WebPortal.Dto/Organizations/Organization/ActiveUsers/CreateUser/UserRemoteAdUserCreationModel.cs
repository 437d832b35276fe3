/*
 * Maps the new user to a remote AD user id on a device.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

public class UserRemoteAdUserCreationModel
{
    public int Id { get; set; }

    public int DeviceId { get; set; }
}

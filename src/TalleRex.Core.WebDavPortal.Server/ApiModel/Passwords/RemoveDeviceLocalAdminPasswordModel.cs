/*
 * Carries only a description string and no other data.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Passwords;

public class RemoveDeviceLocalAdminPasswordModel
{
    public string Description { get; set; }
}

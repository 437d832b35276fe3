/*
 * Pairs a description string with an IsPrivate flag that defaults to false.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Passwords;

public class GenerateDeviceLocalAdminPasswordModel
{
    public string Description { get; set; }
    public bool IsPrivate { get; set; }
}

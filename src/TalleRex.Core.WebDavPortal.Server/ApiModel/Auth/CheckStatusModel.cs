/*
 * Holds a login and password plus an expected drive string, all settable.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Auth;
public class CheckStatusModel
{
    public string Login { get; set; }
    public string Password { get; set; }
    public string ExpectedDrive { get; set; }
}

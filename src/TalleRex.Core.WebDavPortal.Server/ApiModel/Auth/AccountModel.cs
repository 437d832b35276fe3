/*
 * Holds a login name and a password as two settable strings.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Auth;

public class AccountModel
{
    public string Login { get; set; }
    public string Password { get; set; }
}

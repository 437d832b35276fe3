/*
 * Bundles an agent account with a user name, a password and a key, the last three as plain
 * settable strings.
 */
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Passwords;

public class PasswordFilteringModel
{
    public AgentAccount Account { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Key { get; set; }
}

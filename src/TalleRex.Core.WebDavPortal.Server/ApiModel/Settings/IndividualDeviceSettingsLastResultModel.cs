/*
 * Pairs an agent account with a boolean result and a message string; Result is false when left
 * unset.
 */
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Settings;

public class IndividualDeviceSettingsLastResultModel
{
    public AgentAccount Account { get; set; }
    public bool Result { get; set; }
    public string Message { get; set; }
}

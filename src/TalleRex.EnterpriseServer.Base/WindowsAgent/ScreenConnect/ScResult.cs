namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// The portal's reply to an agent's ScreenConnect call: the log of what the portal did for it.
/// </summary>
public class ScResult
{
    public string TextLog { get; set; }
}

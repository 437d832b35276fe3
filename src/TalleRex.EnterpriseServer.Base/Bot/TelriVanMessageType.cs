namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: kind of a Teams message the bot sends; a proactive message is one the bot starts itself.
/// </summary>
public enum TelriVanMessageType
{
    ProactiveMessage,
}

namespace TalleRex.Providers.Base.Wsus
{
    /// <summary>The organisations whose computer groups a sync maintains.</summary>
    public class WsusAutopilotComputerGroups
    {
        public List<WsusAutopilotOrg> Orgs { get; set; } = new List<WsusAutopilotOrg>();
    }
}

namespace TalleRex.Providers.Base.Wsus
{
    /// <summary>An organisation: one WSUS group, with one child group per setting.</summary>
    public class WsusAutopilotOrg
    {
        public string Name { get; set; }

        public List<WsusAutopilotSetting> Settings { get; set; } = new List<WsusAutopilotSetting>();
    }
}

using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Wsus
{
    public class SyncAutopilotComputerGroupsResult
    {
        public ExternalLog Log { get; set; }

        public string PurviewInfoProtectionUrl { get; set; }
    }
}

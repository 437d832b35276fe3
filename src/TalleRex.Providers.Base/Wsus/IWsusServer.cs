namespace TalleRex.Providers.Base.Wsus
{
    public interface IWsusServer
    {
        /// <summary>
        /// Brings the WSUS computer groups in line with the organisations and settings of the
        /// package. Failures are reported in the result's log rather than thrown.
        /// </summary>
        SyncAutopilotComputerGroupsResult SyncAutopilotComputerGroups(WsusAutopilotComputerGroups package);
    }
}

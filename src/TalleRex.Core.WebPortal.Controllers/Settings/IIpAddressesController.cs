namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's IpAddressesController, called by the client through its proxy.
    /// </summary>
    public interface IIpAddressesController
    {
        Task<TablePagedDataUi<IPAddressInfoUi>> GetIPAddressesPaged(IpAddressesTablePagedFilter filter);

        Task DeleteIPAddresses(int[] selectedAddresses);

        /// <summary>The system IP addresses report of one server, or of all servers for 0 (the IP addresses page's).</summary>
        Task<byte[]> GenerateSystemIPAddressesReportExcel(int serverId = 0);

        Task<IntKeyValueUi[]> GetServersList();

        Task AddIpAddress(IpAddressEditModel model);

        Task<IpAddressEditModel> GetIPAddress(int id);

        Task UpdateIPAddress(int id, IpAddressEditModel model);

        Task UpdateIPAddresses(string addresses, IpAddressEditModel model);
    }
}

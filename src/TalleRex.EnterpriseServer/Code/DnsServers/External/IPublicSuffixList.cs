using TalleRex.EnterpriseServer.Base.DnsServers;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// Service that esPublicSuffixListController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IPublicSuffixList
{
    PublicSuffixListInfo GetPublicSuffixListInfo();

    List<string> ValidatePublicSuffixLocalAdditions(string additions);

    Task<PublicSuffixSyncResult> SyncPublicSuffixList();
}

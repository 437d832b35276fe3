using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPublicSuffixList: holds the services that esPublicSuffixList hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esPublicSuffixListController
{
    private readonly IPublicSuffixList _publicSuffixList;
    private readonly ITaskManager _taskManager;
    private readonly SecurityContext _securityContext;

    public esPublicSuffixListController(IPublicSuffixList publicSuffixList, ITaskManager taskManager, SecurityContext securityContext)
    {
        _publicSuffixList = publicSuffixList;
        _taskManager = taskManager;
        _securityContext = securityContext;
    }

    public PublicSuffixListInfo GetPublicSuffixListInfo() => _publicSuffixList.GetPublicSuffixListInfo();

    public List<string> ValidatePublicSuffixLocalAdditions(string additions) => _publicSuffixList.ValidatePublicSuffixLocalAdditions(additions);

    public Task<PublicSuffixSyncResult> SyncPublicSuffixList() => _publicSuffixList.SyncPublicSuffixList();
}

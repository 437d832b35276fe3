using TalleRex.EnterpriseServer.Base.PasswordFilter;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Service that esPasswordFilterController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IWindowsAgentController
{
    bool PasswordChangeNotify(PasswordChangeNotifyRequestModel request);

    bool PasswordFilter(PasswordFilterRequestModel request);
}

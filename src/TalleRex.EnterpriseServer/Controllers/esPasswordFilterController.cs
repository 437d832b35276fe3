using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.PasswordFilter;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.WindowsAgent;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPasswordFilter: holds the services that esPasswordFilter hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esPasswordFilterController
{
    private readonly IWindowsAgentController _windowsAgentController;
    private readonly IOrganizationController _organizationController;
    private readonly ITaskManager _taskManager;
    private readonly SecurityContext _securityContext;

    public esPasswordFilterController(IWindowsAgentController windowsAgentController, IOrganizationController organizationController, ITaskManager taskManager, SecurityContext securityContext)
    {
        _windowsAgentController = windowsAgentController;
        _organizationController = organizationController;
        _taskManager = taskManager;
        _securityContext = securityContext;
    }

    public bool PasswordChangeNotify(PasswordChangeNotifyRequestModel request) => _windowsAgentController.PasswordChangeNotify(request);

    public bool PasswordFilter(PasswordFilterRequestModel request) => _windowsAgentController.PasswordFilter(request);
}

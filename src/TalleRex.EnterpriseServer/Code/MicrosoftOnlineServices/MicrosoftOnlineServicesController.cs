using System;
using System.Linq;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft 365 work on hosted organizations: the panel keeps the records (the Office365*, Azure* and Intune* tables);
/// the cloud work goes to the Microsoft Online provider of the organization's space on its Core.Server. Organizations
/// and their access rules are the organizations service's, found through <see cref="IOrganizationController"/>.
/// </summary>
public partial class MicrosoftOnlineServicesController : IMicrosoftOnlineServicesController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;
    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    private readonly System.ISystemController _system;

    public MicrosoftOnlineServicesController(EnterpriseServerContext db, SecurityContext security,
        IOrganizationController orgs, Tasks.ITaskManager taskManager, Packages.IPackageController packages,
        System.ISystemController system)
    {
        _db = db;
        _security = security;
        _orgs = orgs;
        _taskManager = taskManager;
        _packages = packages;
        _system = system;
    }
}

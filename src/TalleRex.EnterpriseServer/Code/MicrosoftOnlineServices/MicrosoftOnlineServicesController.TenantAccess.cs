using System;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The organization's tenant as the provider sees it: the organization (checked for the caller), the tenant settings it
/// keeps and the proxy of the Microsoft Online service of its space.
/// </summary>
internal sealed record MsoTenant(Organization Org, OrganizationO365Settings Settings, MicrosoftOnlineServicesProxy Proxy)
{
    /// <summary>The tenant's ID; a tenant-wide call without one would reach the partner's own tenant, so it throws.</summary>
    public string TenantId => Settings.TenantId?.ToString()
        ?? throw new InvalidOperationException($"Organization {Org.Id} is not joined to a Microsoft 365 tenant.");
}

public partial class MicrosoftOnlineServicesController
{
    /// <summary>The source of the task log records of this service.</summary>
    internal const string MsoTaskSource = "MICROSOFT_ONLINE";

    /// <summary>The organization for a read; throws when there is none or the caller may not reach it.</summary>
    private Organization MsoOrganization(int itemId) =>
        _orgs.GetOrganization(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.");

    /// <summary>The organization's tenant settings, carrying the organization they belong to.</summary>
    private OrganizationO365Settings MsoSettingsForOrg(Organization org)
    {
        var settings = _orgs.GetOrganizationO365Settings(org.Id) ?? new OrganizationO365Settings();
        settings.Customer ??= new OrganizationO365SettingsCustomer { OrganizationId = org.OrganizationId };
        return settings;
    }

    /// <summary>The Microsoft Online provider of the space, on its Core.Server.</summary>
    private MicrosoftOnlineServicesProxy MsoProxyForPackage(int packageId) =>
        ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(_db, packageId, ResourceGroups.MicrosoftOnlineServices);

    /// <summary>The space's Microsoft Online service, 0 when its plan gives none.</summary>
    private int MsoServiceIdOfPackage(int packageId) =>
        ServiceProxyFactory.GetPackageServiceId(_db, packageId, ResourceGroups.MicrosoftOnlineServices);

    /// <summary>The organization's tenant for provider work: access checked, settings read, proxy aimed.</summary>
    internal MsoTenant MsoTenantOf(int itemId)
    {
        var org = MsoOrganization(itemId);
        return new MsoTenant(org, MsoSettingsForOrg(org), MsoProxyForPackage(org.PackageId));
    }

    /// <summary>
    /// The proxy of a Microsoft Online service for partner-wide work (Partner Center, GDAP): the first service of the
    /// group that the caller may use; only administrators reach the partner's own account.
    /// </summary>
    internal MicrosoftOnlineServicesProxy MsoPartnerProxy()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator works on the partner's account.");
        var serviceId = MsoAllServiceIds().FirstOrDefault();
        if (serviceId == 0)
            throw new InvalidOperationException("No Microsoft Online service is configured.");
        return ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(_db, serviceId);
    }

    /// <summary>The IDs of the services of the Microsoft Online group, in order.</summary>
    private int[] MsoAllServiceIds() =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where g.GroupName == ResourceGroups.MicrosoftOnlineServices
         orderby s.ServiceID
         select s.ServiceID).ToArray();

    /// <summary>Runs provider work as a task of the audit log; a failure is written to the task and thrown on.</summary>
    private T MsoInTask<T>(string taskName, string itemName, Func<T> work)
    {
        using (_taskManager.StartTask(MsoTaskSource, taskName, itemName))
        {
            try
            {
                return work();
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                throw;
            }
        }
    }

    private void MsoInTask(string taskName, string itemName, Action work) =>
        MsoInTask(taskName, itemName, () => { work(); return 0; });
}

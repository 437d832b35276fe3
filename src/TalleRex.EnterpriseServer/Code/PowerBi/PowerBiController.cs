using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.PowerBi;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesReport;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.PowerBi;

/// <summary>
/// The Power BI export: a row per space, add-on, customer, device, organization user and customer quota that the
/// signed-in user reaches (its own subtree; an administrator all). The first commit's export models carry no members
/// yet (their comments say no caller reads one), so a data set is its rows' count and order.
/// </summary>
public class PowerBiController : IPowerBiController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public PowerBiController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>The users that the export covers.</summary>
    private HashSet<int> Users()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("The Power BI export needs a signed-in user.");
        return _security.IsAdministrator ? _db.Users.Select(u => u.UserID).ToHashSet()
            : Log.AuditLogController.UserTree(_db, _security.EffectiveUserId > 0 ? _security.EffectiveUserId : _security.UserId);
    }

    private List<int> PackageIds()
    {
        var users = Users();
        return _db.Packages.AsNoTracking().Select(p => new { p.PackageID, p.UserID }).ToList().Where(p => users.Contains(p.UserID)).Select(p => p.PackageID).ToList();
    }

    private List<int> OrganizationIds()
    {
        var packages = PackageIds();
        return _db.ServiceItems.Where(i => i.PackageID != null && packages.Contains(i.PackageID.Value) && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID))
            .Select(i => i.ItemID).ToList();
    }

    public PackageAddon[] GetPackageAddons()
    {
        var packages = PackageIds();
        return _db.PackageAddons.Where(a => packages.Contains(a.PackageID)).OrderBy(a => a.PackageAddonID).Select(a => new PackageAddon()).ToArray();
    }

    public Package[] GetPackages()
    {
        var packages = PackageIds();
        return _db.Packages.Where(p => packages.Contains(p.PackageID)).OrderBy(p => p.PackageID).Select(p => new Package()).ToArray();
    }

    public Customer[] GetCustomers()
    {
        var users = Users();
        return _db.Users.AsNoTracking().Where(u => u.RoleID == (int)UserRole.User && !u.IsPeer).OrderBy(u => u.UserID).Select(u => u.UserID).ToList()
            .Where(users.Contains).Select(_ => new Customer()).ToArray();
    }

    public DeviceReportBase[] GetDevices()
    {
        var orgs = OrganizationIds();
        return _db.Device.Where(d => d.ItemID != null && orgs.Contains(d.ItemID.Value)).OrderBy(d => d.ID).Select(d => new DeviceReportBase()).ToArray();
    }

    public Task<OrganizationUserExtra[]> GetOrgUsers()
    {
        var orgs = OrganizationIds();
        var types = new[] { (int)ExchangeAccountType.User, (int)ExchangeAccountType.Mailbox };
        return Task.FromResult(_db.ExchangeAccounts.Where(a => orgs.Contains(a.ItemID) && types.Contains(a.AccountType)).OrderBy(a => a.AccountID)
            .Select(a => new OrganizationUserExtra()).ToArray());
    }

    /// <summary>A row per quota that a customer's space sets.</summary>
    public CustomersQuotasReportItem[] GetCustomersQuotasReport()
    {
        var packages = PackageIds();
        return _db.PackageQuotas.Where(q => packages.Contains(q.PackageID)).OrderBy(q => q.PackageID).ThenBy(q => q.QuotaID)
            .Select(q => new CustomersQuotasReportItem()).ToArray();
    }
}

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// What the Exchange Online test classes share: Core.Server on loopback, whose Microsoft Online provider's runspace loads
/// the stand-in ExchangeOnlineManagement module (stubs/ExchangeOnline.PowerShell, by PSModulePath as README starts it) on
/// the class's tenant file and signs in with the service's certificate; the organization on its Exchange Online service.
/// </summary>
public abstract class ExchangeOnlineStandInBase : IAsyncLifetime
{
    private const string Password = "eo-s3cret";

    /// <summary>The tenant's file (EXO_STUB_DATA) as the class's jobs find it.</summary>
    protected abstract string Tenant { get; }

    private WebApplication _core = null!;
    private string? _modulePath;

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "ExchangeOnline.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        _modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(root, "stubs", "ExchangeOnline.PowerShell"));
        var data = Path.Combine(Path.GetTempPath(), "exo-" + Guid.NewGuid() + ".json");
        File.WriteAllText(data, Tenant);
        Environment.SetEnvironmentVariable("EXO_STUB_DATA", data);
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
    }

    /// <summary>Customer alpha's organization "acme" (acme.test, tenant acme.onmicrosoft.com) with its mailbox accounts ann and ben, on this Core.Server's Exchange Online service.</summary>
    protected (int Alpha, int ItemId, int Ann) Seed(EsDatabase db)
    {
        int alphaId, packageId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "cs01", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.AddRange(alpha, server);
            context.SaveChanges();
            var orgProvider = new ProvidersEntity { GroupID = context.ResourceGroups.Single(g => g.GroupName == "Hosted Organizations").GroupID,
                ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = typeof(RecordingOrganization).AssemblyQualifiedName };
            context.Add(orgProvider);
            context.SaveChanges();
            var eoProvider = context.Providers.Single(p => p.ProviderName == "ExchangeOnline");
            var orgService = new ServicesEntity { ServerID = server.ServerID, ProviderID = orgProvider.ProviderID, ServiceName = "Organizations" };
            var eoService = new ServicesEntity { ServerID = server.ServerID, ProviderID = eoProvider.ProviderID, ServiceName = "Exchange Online" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(orgService, eoService, space);
            context.SaveChanges();
            using var key = RSA.Create(2048);
            var certificate = new CertificateRequest("CN=TalleRex tenant app", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddYears(1));
            context.AddRange(
                new ServicePropertiesEntity { ServiceID = eoService.ServiceID, PropertyName = "TalleRexTenantApplicationClientId", PropertyValue = Guid.NewGuid().ToString() },
                new ServicePropertiesEntity { ServiceID = eoService.ServiceID, PropertyName = "MsolTenantApplicationClientCertificate", PropertyValue = Convert.ToBase64String(certificate.Export(X509ContentType.Pfx)) },
                new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = orgService.ServiceID },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = eoService.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = orgProvider.GroupID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = eoProvider.GroupID },
                new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Organizations").QuotaID, QuotaValue = 1 });
            foreach (var quota in context.Quotas.Where(q => q.QuotaName == "Exchange2007.DynamicDistributionLists").ToList())
                context.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 5 });
            context.SaveChanges();
            (alphaId, packageId) = (alpha.UserID, space.PackageID);
        }
        RecordingProvider.SetAnswer<RecordingOrganization>(nameof(RecordingOrganization.CreateOrganization), new Organization { DistinguishedName = "OU=acme", OrganizationId = "acme" });
        using var owner = db.Scope(alphaId, UserRole.User);
        var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(owner.ServiceProvider);
        var itemId = orgs.CreateOrganization(packageId, "acme", "Acme", "acme.test", null);
        Assert.True(itemId > 0, $"CreateOrganization answered {itemId}");
        orgs.UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.NewGuid(), TenantDefaultDomain = "acme.onmicrosoft.com" });
        var context2 = owner.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var accounts = new[] { "ann", "ben" }.Select(name => new ExchangeAccountsEntity
        {
            ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = name, DisplayName = name,
            PrimaryEmailAddress = $"{name}@acme.test", UserPrincipalName = $"{name}@acme.test", IsO365Account = true, CreatedDate = DateTime.Now,
        }).ToList();
        context2.ExchangeAccounts.AddRange(accounts);
        context2.SaveChanges();
        return (alphaId, itemId, accounts[0].AccountID);
    }

    protected static TalleRex.EnterpriseServer.ClientBuiltin.esExchangeOnline Online(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider).ExchangeOnline;
    }
}

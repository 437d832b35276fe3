using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Voice;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Teams direct routing of a voice PBX tenant (the PBX tenant page's voice policies) and a tenant's sensitivity labels
/// (the security settings' labels), from the portal through the Enterprise Server and Core.Server on loopback to the
/// Microsoft Online provider, whose runspaces find the stand-in MicrosoftTeams and ExchangeOnlineManagement modules
/// (stubs/MicrosoftTeams.PowerShell, stubs/ExchangeOnline.PowerShell) by PSModulePath, as README starts Core.Server.
/// </summary>
[Collection("PowerShell module path")]
public class DirectRoutingAndLabelsStandInTests : IAsyncLifetime
{
    private const string Password = "m365-s3cret";
    private WebApplication _core = null!;
    private string? _modulePath;
    private string _teams = null!, _ipps = null!;

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "MicrosoftTeams.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        _modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator,
            Path.Combine(root, "stubs", "MicrosoftTeams.PowerShell"), Path.Combine(root, "stubs", "ExchangeOnline.PowerShell")));
        (_teams, _ipps) = (Path.Combine(Path.GetTempPath(), "teams-" + Guid.NewGuid() + ".json"), Path.Combine(Path.GetTempPath(), "ipps-" + Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("TEAMS_STUB_DATA", _teams);
        Environment.SetEnvironmentVariable("IPPS_STUB_DATA", _ipps);
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
        File.Delete(_teams);
        File.Delete(_ipps);
    }

    /// <summary>
    /// Customer alpha's space with a Microsoft 365 service (the tenant application's id and certificate) and a PBX service
    /// at sbc.acme.test, its organization "Acme" joined to a tenant, and the PBX tenant ACME linked to that organization.
    /// </summary>
    private (int Alpha, int Space, int ItemId, int PbxTenant) Seed(EsDatabase db)
    {
        int alphaId, spaceId, itemId, pbxTenantId;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var group = context.ResourceGroups.Single(g => g.GroupName == "MicrosoftOnlineServices");
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "m365", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.AddRange(alpha, server);
            context.SaveChanges();
            var msol = new ServicesEntity { ServerID = server.ServerID, ProviderID = context.Providers.First(p => p.GroupID == group.GroupID && p.ProviderName == "MicrosoftOnlineServices").ProviderID, ServiceName = "Microsoft 365" };
            var pbxProvider = context.Providers.Single(p => p.ProviderName == "RenvedorPBX");
            var pbx = new ServicesEntity { ServerID = server.ServerID, ProviderID = pbxProvider.ProviderID, ServiceName = "PBX" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(msol, pbx, space);
            context.SaveChanges();
            using var key = RSA.Create(2048);
            var cert = new CertificateRequest("CN=acme", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));
            context.ServiceProperties.AddRange(
                new ServicePropertiesEntity { ServiceID = msol.ServiceID, PropertyName = "TalleRexTenantApplicationClientId", PropertyValue = Guid.NewGuid().ToString() },
                new ServicePropertiesEntity { ServiceID = msol.ServiceID, PropertyName = "MsolTenantApplicationClientCertificate", PropertyValue = Convert.ToBase64String(cert.Export(X509ContentType.Pkcs12)) },
                new ServicePropertiesEntity { ServiceID = pbx.ServiceID, PropertyName = "ServerUrl", PropertyValue = "https://sbc.acme.test" });
            var item = new ServiceItemsEntity { PackageID = space.PackageID, ServiceID = msol.ServiceID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
            context.AddRange(item, new PackageServicesEntity { PackageID = space.PackageID, ServiceID = msol.ServiceID },
                new PackageServicesEntity { PackageID = space.PackageID, ServiceID = pbx.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = pbxProvider.GroupID });
            context.SaveChanges();
            context.Add(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" });
            var tenant = new PbxTenantsEntity { PackageId = space.PackageID, ServiceId = pbx.ServiceID, TenantCode = "ACME", TenantName = "Acme", ExtensionStart = 100, ExtensionEnd = 199, CreatedDate = DateTime.UtcNow };
            context.Add(tenant);
            context.SaveChanges();
            context.Add(new VoicePbxOrgsEntity { PbxTenantId = tenant.Id, OrgItemId = item.ItemID });
            context.SaveChanges();
            (alphaId, spaceId, itemId, pbxTenantId) = (alpha.UserID, space.PackageID, item.ItemID, tenant.Id);
        }
        using (var scope = db.Scope(alphaId, UserRole.User))
            scope.ServiceProvider.GetRequiredService<IOrganizationController>()
                .UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.NewGuid(), TenantDefaultDomain = "acme.onmicrosoft.com" });
        return (alphaId, spaceId, itemId, pbxTenantId);
    }

    private static ProxyProvider Proxies(IServiceScope scope, int userId, out HttpContextAccessor accessor)
    {
        accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider);
    }

    [Fact]
    public async Task The_pbx_tenant_s_gateway_usage_and_route_are_made_in_teams_and_read_back_and_a_second_gateway_is_refused()
    {
        using var db = new EsDatabase();
        var (alpha, space, _, tenant) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var proxies = Proxies(scope, alpha, out var accessor);
        var page = new VoicePbxController(proxies, new AuthorizedUserProvider(accessor, proxies), null!);

        var status = await page.GetTenantVoicePoliciesStatus(space, tenant);
        Assert.True(status.Reachable, status.ErrorMessage);
        Assert.Equal((PbxVoicePolicyStatusUi.Missing, PbxVoicePolicyStatusUi.Missing), (status.PstnGateway.Status, status.VoiceRoute.Status));

        status = await page.CreatePstnGateway(space, tenant);
        Assert.Equal(PbxVoicePolicyStatusUi.Present, status.PstnGateway.Status);
        Assert.Contains(status.PstnGateway.Details, d => d.Label == "SIP port" && d.Value == "5067");
        await page.EnsurePstnUsage(space, tenant);
        status = await page.CreateVoiceRoute(space, tenant);
        Assert.Equal((PbxVoicePolicyStatusUi.Present, PbxVoicePolicyStatusUi.Present), (status.PstnUsage.Status, status.VoiceRoute.Status));

        var route = Assert.Single(await page.ListTenantVoiceRoutes(space, tenant));
        Assert.Equal(("Renvedor-ACME", @"^(\+?\d{3,12})$ → sbc.acme.test [Unrestricted]"), (route.Identity, route.Summary));
        Assert.Equal("sbc.acme.test", Assert.Single(await page.ListTenantPstnGateways(space, tenant)).Identity);
        // The SBC's name is taken by the gateway now: the tenant refuses a second one.
        await Assert.ThrowsAnyAsync<Exception>(() => page.CreatePstnGateway(space, tenant));
    }

    /// <summary>Teams names the policy "Tag:Renvedor-ACME"; the tenant keeps the plain name of the one it made.</summary>
    [Fact]
    public async Task A_voice_routing_policy_made_from_the_page_reads_present()
    {
        using var db = new EsDatabase();
        var (alpha, space, _, tenant) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var proxies = Proxies(scope, alpha, out var accessor);
        var page = new VoicePbxController(proxies, new AuthorizedUserProvider(accessor, proxies), null!);
        await page.EnsurePstnUsage(space, tenant);

        var status = await page.CreateVoiceRoutingPolicy(space, tenant);

        Assert.Equal(PbxVoicePolicyStatusUi.Present, status.VoiceRoutingPolicy.Status);
    }

    [Fact]
    public async Task Default_labels_are_made_under_their_parent_published_in_a_policy_and_a_later_label_joins_it()
    {
        using var db = new EsDatabase();
        var (alpha, _, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Proxies(scope, alpha, out _).MicrosoftOnline;
        SensitivityLabelDefinition[] labels =
        [
            new() { Name = "Public" }, new() { Name = "Confidential", DisplayName = "Confidential" },
            new() { Name = "Finance", ParentName = "Confidential", FooterEnabled = true, FooterText = "Acme finance", FooterFontSize = 10, FooterFontColor = "#000000", FooterAlignment = "Center" },
        ];

        var result = await online.DeployDefaultSensitivityLabelsAsync(itemId, labels, "Acme labels");
        Assert.True(result.IsSuccess, string.Join("; ", result.ErrorMessages));
        Assert.Equal((3, true), (result.LabelsCreated, result.PolicyCreated));
        var tenantLabels = await online.GetTenantSensitivityLabelsAsync(itemId);
        Assert.Equal(["Public", "Confidential", "Finance"], tenantLabels.Select(l => l.Name));
        Assert.Equal(tenantLabels[1].Id, tenantLabels[2].ParentId);

        result = await online.DeployDefaultSensitivityLabelsAsync(itemId, [.. labels, new() { Name = "Secret" }], "Acme labels");
        Assert.Equal((1, 3, true), (result.LabelsCreated, result.LabelsSkipped, result.PolicyUpdated));
        using var store = JsonDocument.Parse(File.ReadAllText(_ipps));
        var policy = Assert.Single(store.RootElement.GetProperty("LabelPolicies").EnumerateArray());
        Assert.Equal(["Public", "Confidential", "Finance", "Secret"], policy.GetProperty("Labels").EnumerateArray().Select(l => l.GetString()));
        var finance = store.RootElement.GetProperty("Labels").EnumerateArray().Single(l => l.GetProperty("Name").GetString() == "Finance");
        Assert.Equal("Acme finance", finance.GetProperty("ApplyContentMarkingFooterText").GetString());
    }

    [Fact]
    public async Task A_parent_label_pending_deletion_is_removed_and_made_again_before_its_sublabel()
    {
        File.WriteAllText(_ipps, """
            { "Labels": [ { "Name": "Confidential", "DisplayName": "Confidential", "ImmutableId": "6f1c2b7e-0000-4a3c-9d1e-3b2a1c0d9e8f", "Priority": 0, "PendingDeletion": true } ] }
            """);
        using var db = new EsDatabase();
        var (alpha, _, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Proxies(scope, alpha, out _).MicrosoftOnline;

        var result = await online.DeployDefaultSensitivityLabelsAsync(itemId,
            [new() { Name = "Confidential" }, new() { Name = "Finance", ParentName = "Confidential" }], "Acme labels");
        Assert.True(result.IsSuccess, string.Join("; ", result.ErrorMessages));
        var tenantLabels = await online.GetTenantSensitivityLabelsAsync(itemId);
        var parent = tenantLabels.Single(l => l.Name == "Confidential");
        Assert.NotEqual("6f1c2b7e-0000-4a3c-9d1e-3b2a1c0d9e8f", parent.Id);
        Assert.Equal(parent.Id, tenantLabels.Single(l => l.Name == "Finance").ParentId);
    }
}

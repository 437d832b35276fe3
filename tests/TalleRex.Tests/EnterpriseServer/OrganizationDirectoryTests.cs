using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.HostedSolution;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// What the cloud folders and locations pages change in the organization's directory: alpha's organization "acme"
/// (<see cref="CloudFoldersServiceTests.Seed"/>, its file server stood in for) on the organization provider over the
/// ActiveDirectory stand-in module (Core.Server on loopback), whose SYSVOL is a temporary folder.
/// </summary>
[Collection("PowerShell module path")]
public class OrganizationDirectoryTests : IAsyncLifetime
{
    private const string Password = "org-directory-s3cret";
    private const string RootOu = "OU=Hosting,DC=acme,DC=test";
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid());
    private readonly EsDatabase _db = new();
    private readonly HttpClient _files = new(new CloudFoldersServiceTests.FileServer());
    private DirectoryStandIn _directory = null!;
    private UserRolesServiceTests.Org _org = null!;

    public async Task InitializeAsync()
    {
        _org = CloudFoldersServiceTests.Seed(_db);
        _directory = await StartDirectory(_db, _org, _folder);
    }

    /// <summary>Core.Server over the ActiveDirectory stand-in; its disposal stops it, restores the module path and removes its folder.</summary>
    internal sealed class DirectoryStandIn(WebApplication core, string folder, string? modulePath) : IAsyncDisposable
    {
        public async ValueTask DisposeAsync()
        {
            await core.DisposeAsync();
            Environment.SetEnvironmentVariable("PSModulePath", modulePath);
            Environment.SetEnvironmentVariable("AD_STUB_DATA", null);
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Core.Server on loopback over the ActiveDirectory stand-in (its data and SYSVOL in the folder), as the
    /// organization's "Hosted Organizations" service, with the organization and its users ann and ben made there.
    /// </summary>
    internal static async Task<DirectoryStandIn> StartDirectory(EsDatabase db, UserRolesServiceTests.Org org, string folder)
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "ActiveDirectory.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        Directory.CreateDirectory(folder);
        var modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(root, "stubs", "ActiveDirectory.PowerShell"));
        Environment.SetEnvironmentVariable("AD_STUB_DATA", Path.Combine(folder, "ad.json"));
        var core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await core.StartAsync();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var server = new ServersEntity { ServerName = "dc01", ServerUrl = core.Urls.First() + "/", Password = Password };
        var provider = new ProvidersEntity
        {
            GroupID = context.ResourceGroups.Single(g => g.GroupName == ResourceGroups.HostedOrganizations).GroupID, ProviderName = "Organizations",
            DisplayName = "Hosted Organizations", ProviderType = typeof(OrganizationProvider).AssemblyQualifiedName,
        };
        context.AddRange(server, provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Organizations" };
        context.Services.Add(service);
        context.SaveChanges();
        context.PackageServices.Add(new PackageServicesEntity { PackageID = org.PackageId, ServiceID = service.ServiceID });
        context.ServiceProperties.AddRange(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RootOu", PropertyValue = RootOu },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "SysvolPath", PropertyValue = Path.Combine(folder, "SYSVOL") });
        context.ServiceItems.Single(i => i.ItemID == org.ItemId).ServiceID = service.ServiceID;
        context.SaveChanges();
        var directory = ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(context, service.ServiceID);
        directory.CreateOrganization("acme");
        foreach (var name in new[] { "ann", "ben" })
            Assert.Equal(0, directory.CreateUser("acme", name, name.ToUpperInvariant(), $"{name}@acme.test", "Pa55word!", true));
        return new DirectoryStandIn(core, folder, modulePath);
    }

    public async Task DisposeAsync()
    {
        _files.Dispose();
        _db.Dispose();
        await _directory.DisposeAsync();
    }

    /// <summary>The drive maps of the organization's GPO, read from its Drives.xml in SYSVOL: letter, path and the users it targets.</summary>
    private (string Letter, string Path, string Users)[] Maps() =>
        Directory.GetFiles(Path.Combine(_folder, "SYSVOL"), "Drives.xml", SearchOption.AllDirectories).SelectMany(f => XDocument.Load(f).Root!.Elements("Drive"))
            .Select(d => ((string)d.Element("Properties")!.Attribute("letter")!, (string)d.Element("Properties")!.Attribute("path")!,
                string.Join(",", d.Element("Filters")!.Elements("FilterUser").Select(u => (string)u.Attribute("name")!))))
            .OrderBy(m => m.Item1).ToArray();

    [Fact]
    public void Drive_maps_of_cloud_folders_are_the_GPOs_made_moved_targeted_refused_on_a_taken_letter_and_removed_with_the_abandoned_ones()
    {
        // The file server's calls go to the stand-in handler, the directory's to Core.Server.
        using var route = ServiceProxyFactory.UseHttpClient(url => url.Contains("fs01") ? _files : null);
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var folders = scope.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();
        Assert.True(folders.CreateEnterpriseFolder(_org.ItemId, "Docs", 0, QuotaType.NoQuota, false, "P").IsSuccess);
        Assert.True(folders.CreateEnterpriseFolder(_org.ItemId, "Data", 0, QuotaType.NoQuota, false, "").IsSuccess);
        Assert.False(folders.CreateMappedDrive(_org.ItemId, "P", "Data", "Data").IsSuccess);
        Assert.True(folders.CreateMappedDrive(_org.ItemId, "Q", "Data", "Data").IsSuccess);
        Assert.Equal([("P", @"C:\CloudFolders\acme\Docs", ""), ("Q", @"C:\CloudFolders\acme\Data", "")], Maps());

        folders.RenameEnterpriseFolder(_org.ItemId, "Docs", "Papers");
        var perms = folders.GetEnterpriseFolderPermissions(_org.ItemId, "Papers");
        perms.Permissions = [new ESPermission { Account = "ann", Access = "Read-Write" }];
        Assert.True(folders.SetEnterpriseFolderPermissionSettings(_org.ItemId, "Papers", perms).IsSuccess);
        Assert.True(folders.DeleteMappedDrive(_org.ItemId, "Data").IsSuccess);
        Assert.Equal([("P", @"C:\CloudFolders\acme\Papers", @"ACME\ann")], Maps());

        // A map that no folder holds is listed as abandoned (the dialog's filter is "%%") and removed by its path; the folder's deletion takes its own.
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(context, context.ServiceItems.Single(i => i.ItemID == _org.ItemId).ServiceID!.Value).CreateMappedDrive("acme", "Z", "Old", @"C:\CloudFolders\acme\Old");
        var abandoned = folders.GetEnterpriseAbandonedDriveMapsPaged(_org.ItemId, "%%", "", 0, 10).PageItems;
        Assert.Equal(("Z", @"C:\CloudFolders\acme\Old"), (Assert.Single(abandoned).DriveLetter, abandoned[0].Path));
        Assert.True(folders.DeleteEnterpriseAbandonedDriveMaps(_org.ItemId, [abandoned[0].Path]).IsSuccess);
        Assert.True(folders.DeleteEnterpriseFolder(_org.ItemId, "Papers").IsSuccess);
        Assert.Empty(Maps());
    }

    [Fact]
    public async Task A_location_is_an_OU_of_the_organization_that_its_users_are_moved_into_and_out_of_when_it_goes()
    {
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
        var id = orgs.AddOrganizationLocation(_org.ItemId, new OrganizationLocation { LocationName = "Lyon", City = "Lyon" });
        Assert.True(id > 0);
        Assert.Equal(OrganizationController.ErrorLocationExists, orgs.AddOrganizationLocation(_org.ItemId, new OrganizationLocation { LocationName = "lyon" }));
        Assert.Equal(0, orgs.SetExchangeAccountLocationId(_org.ItemId, _org.Ann, id));
        // The user who moves them is told in the template that the mail templates page customised.
        using var letters = new ScheduledTaskRun(_db);
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Users.Single(u => u.UserID == _org.CustomerId).Email = "alpha@acme.test";
        scope.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.Users.IUserController>().SetMailTemplate(_org.CustomerId,
            new global::TalleRex.EnterpriseServer.Base.MailTemplate.MailTemplateItem { Name = "SetLocationForMultipleUsersCompleteLetter", Subject = "[Count] moved to [Location]", HtmlBody = "<p>[Report]</p>" });
        orgs.SetLocationForMultipleAccountsBackground(_org.ItemId, [_org.Ben], id, _org.CustomerId);
        var letter = Assert.Single(letters.Letters);
        Assert.Equal(("alpha@acme.test", "1 moved to Lyon"), (letter.To, letter.Subject));
        Assert.Contains("ben@acme.test", letter.Body);
        JsonNode Objects() => JsonNode.Parse(File.ReadAllText(Path.Combine(_folder, "ad.json")))!["Objects"]!;
        Assert.NotNull(Objects()["cn=ann,ou=lyon,ou=acme,ou=hosting,dc=acme,dc=test"]);
        Assert.NotNull(Objects()["cn=ben,ou=lyon,ou=acme,ou=hosting,dc=acme,dc=test"]);
        Assert.Equal(id, orgs.GetExchangeAccountLocationId(_org.ItemId, _org.Ben));

        Assert.Equal(0, await orgs.DeleteOrganizationLocation(_org.ItemId, id));
        Assert.Null(Objects()["ou=lyon,ou=acme,ou=hosting,dc=acme,dc=test"]);
        Assert.NotNull(Objects()["cn=ann,ou=acme,ou=hosting,dc=acme,dc=test"]);
        Assert.Equal(0, orgs.GetExchangeAccountLocationId(_org.ItemId, _org.Ann));
    }

    [Fact]
    public async Task Approved_automation_requests_make_update_and_disable_the_user_that_they_name_in_the_directory()
    {
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var domain = new DomainsEntity { PackageID = _org.PackageId, DomainName = "acme.test", RegistrarName = "" };
        context.Add(domain);
        context.SaveChanges();
        context.Add(new ExchangeOrganizationDomainsEntity { ItemID = _org.ItemId, DomainID = domain.DomainID, IsHost = true });
        context.Packages.Single(p => p.PackageID == _org.PackageId).OverrideQuotas = true;
        var users = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users");
        context.AddRange(new PackageQuotasEntity { PackageID = _org.PackageId, QuotaID = users.QuotaID, QuotaValue = -1 },
            new PackageResourcesEntity { PackageID = _org.PackageId, GroupID = users.GroupID });
        context.SaveChanges();
        var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
        JsonNode Carl() => JsonNode.Parse(File.ReadAllText(Path.Combine(_folder, "ad.json")))!["Objects"]!.AsObject().Select(o => o.Value!)
            .Single(o => (string?)o["SamAccountName"] == "carl");

        var create = (await orgs.AddCreateUserRequest(new CreateActiveUserRequestData
            { OrganizationId = _org.ItemId, AccountName = "Carl", DomainName = "acme.test", DisplayName = "Carl Finch", JobTitle = "Engineer" })).Value;
        var request = await orgs.GetActiveUserRequestById(create);
        Assert.Equal(("carl@acme.test", "carl@acme.test"), (request.Username, request.Email));
        await orgs.ApproveActiveUserRequest(create);
        Assert.Equal(("Carl Finch", "Engineer", true), ((string?)Carl()["displayName"], (string?)Carl()["title"], (bool?)Carl()["Enabled"]));

        var carl = context.ExchangeAccounts.Single(a => a.UserPrincipalName == "carl@acme.test").AccountID;
        var update = (await orgs.AddUpdateUserRequest(new UpdateActiveUserRequestData { OrganizationId = _org.ItemId, AccountId = carl, JobTitle = "Lead" })).Value;
        await orgs.ApproveActiveUserRequest(update);
        Assert.Equal(("Carl Finch", "Lead"), ((string?)Carl()["displayName"], (string?)Carl()["title"]));

        var disable = (await orgs.AddDisableUserRequest(new DisableActiveUserRequestData { OrganizationId = _org.ItemId, AccountId = carl })).Value;
        await orgs.ApproveActiveUserRequest(disable);
        Assert.Equal(false, (bool?)Carl()["Enabled"]);
    }

    [Fact]
    public async Task A_renamed_location_keeps_its_OU_which_takes_a_user_and_goes_with_it()
    {
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
        var id = orgs.AddOrganizationLocation(_org.ItemId, new OrganizationLocation { LocationName = "Lyon" });
        var location = orgs.GetOrganizationLocation(_org.ItemId, id);
        location.LocationName = "Lyon Part-Dieu";
        Assert.Equal(0, orgs.UpdateOrganizationLocation(_org.ItemId, location));

        Assert.Equal(0, orgs.SetExchangeAccountLocationId(_org.ItemId, _org.Ann, id));
        JsonNode Objects() => JsonNode.Parse(File.ReadAllText(Path.Combine(_folder, "ad.json")))!["Objects"]!;
        Assert.NotNull(Objects()["cn=ann,ou=lyon,ou=acme,ou=hosting,dc=acme,dc=test"]);
        Assert.Equal(0, await orgs.DeleteOrganizationLocation(_org.ItemId, id));
        Assert.Null(Objects()["ou=lyon,ou=acme,ou=hosting,dc=acme,dc=test"]);
    }

    [Fact]
    public void A_renewed_password_of_a_user_who_saves_it_to_the_vault_is_kept_where_the_users_page_finds_it()
    {
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.ExchangeAccounts.Single(a => a.AccountID == _org.Ann).SavePasswordToVault = true;
        context.SaveChanges();
        var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
        var passwords = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Documentation.Passwords.IPasswordsController>();
        string Kept(int id) => passwords.GetPasswordValueById(id, TalleRex.EnterpriseServer.Base.Documentation.Passwords.PasswordRequestType.View);

        orgs.RenewPasswordForUser(_org.Ann, _org.ItemId);
        var id = passwords.GetPasswordId(_org.ItemId, _org.Ann, _org.CustomerId);
        var first = Kept(id);
        orgs.RenewPasswordForUser(_org.Ann, _org.ItemId);

        Assert.Equal(id, passwords.GetPasswordId(_org.ItemId, _org.Ann, _org.CustomerId));
        Assert.NotEqual(first, Kept(id));
    }
}

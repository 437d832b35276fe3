using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.EnterpriseServer;
using PortalConnectors = TalleRex.Core.WebPortal.Server.Controllers.Connectors.ConnectorsController;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>
/// A customer's organization Contoso (users Ann and Bob) on a new SQLite database, its portal Connectors controller
/// signed in as the administrator, and a SaaS stand-in web host started in-process from a seed, on the loopback.
/// </summary>
public sealed class StandInOrganization : IAsyncDisposable
{
    private readonly EsDatabase db = new();
    private readonly IServiceScope scope;
    private readonly string seedFile = Path.GetTempFileName();
    private WebApplication? app;

    public int Org { get; }
    public int Ann { get; }
    public int Bob { get; }
    public PortalConnectors Page { get; }
    public ProxyProvider Proxies { get; }
    public string Url => app!.Urls.First();

    private StandInOrganization()
    {
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Users.Add(alpha);
            context.SaveChanges();
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
            context.Packages.Add(space);
            context.SaveChanges();
            var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(org);
            context.SaveChanges();
            var ann = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "ann", DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.test", CreatedDate = DateTime.UtcNow };
            var bob = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "bob", DisplayName = "Bob", PrimaryEmailAddress = "bob@contoso.test", CreatedDate = DateTime.UtcNow };
            context.ExchangeAccounts.AddRange(ann, bob);
            context.ExchangeOrganizations.Add(new ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "contoso" });
            context.SaveChanges();
            (Org, Ann, Bob) = (org.ItemID, ann.AccountID, bob.AccountID);
        }
        scope = db.Scope(1);
        var accessor = new HttpContextAccessor { HttpContext = Request() };
        var proxies = Proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        Page = new PortalConnectors(proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    /// <summary>
    /// Starts the stand-in over <paramref name="seedJson"/>, then sets the portal's Connectors:&lt;Name&gt; options to
    /// it (each value's "{url}" replaced by the stand-in's address) before any connector is made.
    /// </summary>
    public static async Task<StandInOrganization> Start(Func<string[], WebApplication> createApp, string seedJson, params (string Key, string Value)[] options)
    {
        var org = new StandInOrganization();
        File.WriteAllText(org.seedFile, seedJson);
        org.app = createApp(["--urls", "http://127.0.0.1:0", "--Seed", org.seedFile]);
        await org.app.StartAsync();
        var configuration = org.db.Services.GetRequiredService<IConfiguration>();
        foreach (var (key, value) in options)
            configuration[key] = value.Replace("{url}", org.Url);
        return org;
    }

    public async ValueTask DisposeAsync()
    {
        if (app != null)
            await app.DisposeAsync();
        scope.Dispose();
        db.Dispose();
        File.Delete(seedFile);
    }
}

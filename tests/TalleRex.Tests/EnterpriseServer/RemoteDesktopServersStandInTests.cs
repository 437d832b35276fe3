using System.Text.Json.Nodes;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The RDS service's session hosts and collections on the RDS provider over the stand-in modules (RemoteDesktop,
/// ActiveDirectory with its group policies, ServerManager) as Core.Server runs them: a host joining the deployment,
/// leaving a collection, refusing new connections and leaving the deployment; an application's user groups, the
/// collection's server settings as its GPO, the gateway of the setup letter, the collection removed.
/// </summary>
public partial class RemoteDesktopServiceTests
{
    /// <summary>Runs the work with Core.Server's runspaces on the stand-in modules and temporary data files (deployment, directory, features).</summary>
    private static async Task OnStandIns(Func<string, string, string, Task> work)
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "RemoteDesktop.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        var modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        var files = new[] { "RDS_STUB_DATA", "AD_STUB_DATA", "SERVERMANAGER_STUB_DATA" }.ToDictionary(v => v, v => Path.Combine(Path.GetTempPath(), v + "-" + Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator, new[] { "RemoteDesktop", "ActiveDirectory", "ServerManager" }.Select(m => Path.Combine(root, "stubs", m + ".PowerShell"))));
        foreach (var (name, file) in files)
            Environment.SetEnvironmentVariable(name, file);
        try
        {
            await work(files["RDS_STUB_DATA"], files["AD_STUB_DATA"], files["SERVERMANAGER_STUB_DATA"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PSModulePath", modulePath);
            foreach (var (name, file) in files)
            {
                Environment.SetEnvironmentVariable(name, null);
                File.Delete(file);
            }
        }
    }

    private static JsonNode Json(string file) => JsonNode.Parse(File.ReadAllText(file))!;

    [Fact]
    public Task On_the_stand_ins_a_session_host_joins_the_deployment_leaves_a_collection_refuses_connections_and_leaves_the_deployment() => OnStandIns(async (deployment, directory, features) =>
    {
        using var db = new EsDatabase();
        var org = Seed(db, typeof(TalleRex.Core.Providers.RemoteDesktopServices.Windows.RemoteDesktopServicesProvider));
        var (first, second) = (Host(db, org.ItemId, "rdsh01.acme.test"), Host(db, org.ItemId, "rdsh02.acme.test"));
        // Recorded: the session host role installed on the host and the host in the deployment.
        Assert.Equal("RDS-RD-Server", Json(features)["Computers"]!["rdsh01.acme.test"]![0]!.GetValue<string>());
        Assert.Equal("RDS-RD-SERVER", Json(deployment)["Servers"]!["rdsh02.acme.test"]!["Roles"]![0]!.GetValue<string>());
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var rds = Rds(scope);
        var (proxies, _, _) = Pages(scope, org.CustomerId);
        var collectionId = await proxies.RDS.SetCreateRdsCollectionTaskAsync(org.ItemId, new RdsCollection { Name = "Desk", Servers = [new RdsServer { Id = first }, new RdsServer { Id = second }] });
        Assert.True(collectionId > 0, collectionId.ToString());

        Assert.True(rds.EditRdsCollection(org.ItemId, new RdsCollection { Id = collectionId, Servers = [new RdsServer { Id = first }] }).IsSuccess);
        Assert.Equal(["rdsh01.acme.test"], rds.GetRdsCollectionSessionHosts(collectionId));
        Assert.True(rds.SetRDServerNewConnectionAllowed(org.ItemId, false, first).IsSuccess);
        Assert.Equal("No", Json(deployment)["Servers"]!["rdsh01.acme.test"]!["NewConnectionAllowed"]!.GetValue<string>());

        using (var admin = db.Scope(1))
        {
            Assert.True(Rds(admin).RemoveRdsServerFromOrganization(org.ItemId, second).IsSuccess);
            Assert.True(Rds(admin).RemoveRdsServer(second).IsSuccess);
        }
        Assert.Null(Json(deployment)["Servers"]!["rdsh02.acme.test"]);
    });

    [Fact]
    public Task On_the_stand_ins_an_application_gets_user_groups_the_settings_a_linked_GPO_the_letter_the_gateway_and_the_collection_goes() => OnStandIns(async (deployment, directory, _) =>
    {
        using var db = new EsDatabase();
        var org = Seed(db, typeof(TalleRex.Core.Providers.RemoteDesktopServices.Windows.RemoteDesktopServicesProvider));
        var host = Host(db, org.ItemId, "rdsh01.acme.test");
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var rds = Rds(scope);
        var collectionId = rds.AddRdsCollection(org.ItemId, new RdsCollection { Name = "Desk", Servers = [new RdsServer { Id = host }] });
        Assert.True(rds.AddRemoteApplicationToCollection(org.ItemId, rds.GetRdsCollection(collectionId), new RemoteApplication { DisplayName = "Calculator", FilePath = @"C:\Windows\System32\calc.exe" }).IsSuccess);

        Assert.True(rds.SetApplicationUserGroups(org.ItemId, collectionId, new RemoteApplication { Alias = "calc", DisplayName = "Calculator" }, ["ann@acme.test"]).IsSuccess);
        Assert.Equal(["ann@acme.test"], rds.GetApplicationUserGroups(org.ItemId, collectionId, new RemoteApplication { DisplayName = "Calculator" }));

        Assert.Equal(0, rds.UpdateRdsServerSettings(collectionId, "Desk", new RdsServerSettings { Settings = [new RdsServerSetting { PropertyName = "LockScreenTimeout", PropertyValue = "600", ApplyUsers = true }] }));
        var gpo = Json(directory)["Gpos"]!["acme-desk-rds"]!;
        Assert.Equal("OU=Desk,OU=acme,OU=Hosting,DC=acme,DC=test", gpo["Links"]![0]!.GetValue<string>());
        Assert.Equal("600", gpo["Registry"]![@"HKCU\Software\Policies\TalleRex\RDS\Users\LockScreenTimeout"]!["Value"]!.GetValue<string>());

        Assert.DoesNotContain("Gateway", rds.GetRdsSetupLetter(org.ItemId, org.Ann));
        var file = Json(deployment);
        file["Gateway"] = new JsonObject { ["GatewayExternalFqdn"] = "gw.acme.test" };
        File.WriteAllText(deployment, file.ToJsonString());
        Assert.Contains("Remote Desktop Gateway: gw.acme.test", rds.GetRdsSetupLetter(org.ItemId, org.Ann));

        Assert.True(rds.RemoveRdsCollection(org.ItemId, rds.GetRdsCollection(collectionId)).IsSuccess);
        Assert.Null(Json(deployment)["Collections"]!["Desk"]);
        Assert.Empty(rds.GetOrganizationRdsCollections(org.ItemId));
    });

    [Fact]
    public Task On_the_stand_ins_a_message_reaches_a_user_s_session_and_an_unknown_session_is_refused() => OnStandIns(async (deployment, _, _) =>
    {
        using var db = new EsDatabase();
        var org = Seed(db, typeof(TalleRex.Core.Providers.RemoteDesktopServices.Windows.RemoteDesktopServicesProvider));
        var host = Host(db, org.ItemId, "rdsh01.acme.test");
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var rds = Rds(scope);
        var collectionId = rds.AddRdsCollection(org.ItemId, new RdsCollection { Name = "Desk", Servers = [new RdsServer { Id = host }] });
        var file = Json(deployment);
        file["Sessions"] = JsonNode.Parse("""[ { "UserName": "ann", "DomainName": "ACME", "HostServer": "rdsh01.acme.test", "CollectionName": "Desk", "SessionId": 2, "UnifiedSessionId": 2 } ]""");
        File.WriteAllText(deployment, file.ToJsonString());

        Assert.True(rds.SendMessage([new RdsMessageRecipient { ComputerName = "rdsh01.acme.test", SessionId = "2" }], "Restart at six", org.ItemId, collectionId, "ann").IsSuccess);
        Assert.Equal("Restart at six", Json(deployment)["Sessions"]![0]!["Messages"]![0]!["MessageBody"]!.GetValue<string>());
        Assert.False(rds.SendMessage([new RdsMessageRecipient { ComputerName = "rdsh01.acme.test", SessionId = "9" }], "Restart at six", org.ItemId, collectionId, "ann").IsSuccess);
    });
}

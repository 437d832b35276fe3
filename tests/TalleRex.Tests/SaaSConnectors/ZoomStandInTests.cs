using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Zoom.Configuration;
using TalleRex.Connectors.Zoom.Extensions;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>The Zoom connector through the portal's Connectors controller on the Zoom stand-in (stubs/Zoom.Api).</summary>
public class ZoomStandInTests
{
    private const string Seed = """
        {"accountId":"acc-1","clientId":"cid","clientSecret":"secret","paidSeats":1,
         "users":[{"email":"ann@contoso.test","firstName":"Ann","type":2},{"email":"bob@contoso.test","type":1}]}
        """;

    private static Task<StandInOrganization> Start() => StandInOrganization.Start(Zoom.Api.Program.CreateApp, Seed,
        ("Connectors:Zoom:TokenEndpoint", "{url}/oauth/token"), ("Connectors:Zoom:ApiBaseUrl", "{url}/v2"));

    private static ConnectorConnectionUi Connection(int org, string secret = "secret") => new()
    {
        OrgItemId = org, ConnectorKey = "Zoom", DisplayName = "Contoso Zoom", ExternalOrgId = "acc-1", IsEnabled = true,
        Secret = new() { ["clientId"] = "cid", ["clientSecret"] = secret }, Settings = new() { ["includePhoneLicenses"] = "false" },
    };

    [Fact]
    public async Task A_zoom_connection_is_tested_synced_and_a_paid_seat_is_refused_when_none_is_left()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(Connection(o.Org));
        Assert.True((await o.Page.TestConnection(o.Org, id)).Success);
        Assert.True((await o.Page.SyncOrganization(o.Org)).Success);
        Assert.Equal(1, Assert.Single(await o.Page.GetLicenses(o.Org), l => l.Sku == "LICENSED").Assigned);

        var refused = await o.Page.AssignUserLicense(o.Org, o.Bob, id, "LICENSED");
        Assert.False(refused.Success);
        Assert.Contains("no paid licences left", refused.Message);

        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, "LICENSED")).Success);
        Assert.True((await o.Page.AssignUserLicense(o.Org, o.Bob, id, "LICENSED")).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal("LICENSED", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Bob)).Sku);
        Assert.Equal("BASIC", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Ann)).Sku);
    }

    [Fact]
    public async Task A_licence_ticked_on_the_create_user_page_is_taken_when_the_users_creation_task_runs()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(Connection(o.Org));
        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, "LICENSED")).Success);

        Assert.Equal(0, await o.Proxies.Organizations.SetCreateNewUserTaskAsync(new CreateUserTaskExecuteDataModel
        {
            ItemId = o.Org, AccountId = o.Bob,
            ThirdPartyLicenses = [new ConnectorProvisionSelection { ConnectionId = id, Skus = ["LICENSED"] }],
        }));

        await o.Page.SyncOrganization(o.Org);
        Assert.Equal("LICENSED", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Bob)).Sku);
    }

    [Fact]
    public async Task A_wrong_client_secret_fails_the_test_at_the_token_step()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(Connection(o.Org, "wrong"));

        var result = await o.Page.TestConnection(o.Org, id);

        Assert.False(result.Success);
        Assert.Contains("token request failed (401)", result.Message);
    }

    [Fact]
    public async Task A_user_is_named_by_id_or_email_provisioned_suspended_and_unlinked()
    {
        await using var o = await Start();
        var services = new ServiceCollection().AddLogging().AddZoomConnector()
            .Configure<ZoomOptions>(z => (z.TokenEndpoint, z.ApiBaseUrl) = (o.Url + "/oauth/token", o.Url + "/v2"));
        var connector = services.BuildServiceProvider().GetServices<TalleRex.Connectors.Base.ISaaSConnector>().Single();
        var connection = new ConnectorConnection
        {
            ExternalOrgId = "acc-1", Secrets = new Dictionary<string, string> { ["clientId"] = "cid", ["clientSecret"] = "secret" },
            Settings = new Dictionary<string, string> { ["createAction"] = "custCreate", ["includePhoneLicenses"] = "false" },
        };

        var made = await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test", FirstName = "Cy" });
        Assert.True(made.Success);
        Assert.True((await connector.SuspendUserAsync(connection, made.ExternalUserId!)).Success);
        var cy = Assert.Single(await connector.GetAssignmentsAsync(connection), a => a.Email == "cy@contoso.test");
        Assert.Equal((made.ExternalUserId, "inactive"), (cy.ExternalUserId, cy.Status));

        // Assigning by e-mail reactivates the suspended account.
        Assert.True((await connector.AssignLicenseAsync(connection, "cy@contoso.test", "BASIC")).Success);
        Assert.Equal("active", (await connector.GetAssignmentsAsync(connection)).Single(a => a.Email == "cy@contoso.test").Status);
        Assert.True((await connector.DeprovisionUserAsync(connection, "cy@contoso.test")).Success);
        Assert.DoesNotContain(await connector.GetAssignmentsAsync(connection), a => a.Email == "cy@contoso.test");
    }
}

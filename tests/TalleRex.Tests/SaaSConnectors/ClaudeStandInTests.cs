using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Configuration;
using TalleRex.Connectors.Claude.Extensions;
using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>The Claude connector, as the registry joins it, through the portal's Connectors controller on the Claude stand-in (stubs/Claude.Api).</summary>
public class ClaudeStandInTests
{
    private const string Seed = """
        {"id":"org-contoso","name":"Contoso","adminKey":"sk-ant-admin01-test","seats":2,
         "members":[{"email":"owner@contoso.test","name":"Olga Owner","role":"primary_owner"},{"email":"ann@contoso.test","name":"Ann Ames"}]}
        """;

    private static Task<StandInOrganization> Start() =>
        StandInOrganization.Start(Claude.Api.Program.CreateApp, Seed, ("Connectors:Claude:ApiBaseUrl", "{url}"));

    [Fact]
    public async Task A_claude_connection_is_listed_synced_and_an_invitation_past_the_seats_is_refused()
    {
        await using var o = await Start();
        Assert.Contains(await o.Page.GetAvailableConnectorTypes(), t => t.ConnectorKey == "Claude" && t.Credentials.Any(c => c.Key == "adminKey" && c.Required));
        var id = await o.Page.SaveConnection(new ConnectorConnectionUi
        {
            OrgItemId = o.Org, ConnectorKey = "Claude", DisplayName = "Contoso Claude", IsEnabled = true,
            Secret = new() { ["adminKey"] = "sk-ant-admin01-test" }, Settings = new() { ["product"] = "enterprise" },
        });
        var test = await o.Page.TestConnection(o.Org, id);
        Assert.True(test.Success, test.Message);
        Assert.True((await o.Page.SyncOrganization(o.Org)).Success);
        Assert.Equal(2, Assert.Single(await o.Page.GetLicenses(o.Org)).Assigned);

        var refused = await o.Page.AssignUserLicense(o.Org, o.Bob, id, "CLAUDE_SEAT");
        Assert.False(refused.Success);
        Assert.Contains("no seats left", refused.Message);
        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, "CLAUDE_SEAT")).Success);
        Assert.True((await o.Page.AssignUserLicense(o.Org, o.Bob, id, "CLAUDE_SEAT")).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal("invited", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Bob)).Status);
        Assert.Empty(await o.Page.GetUserLicenses(o.Org, o.Ann));
    }

    [Fact]
    public async Task A_member_is_named_by_id_or_email_an_owner_is_kept_and_an_invitation_is_withdrawn()
    {
        await using var o = await Start();
        var connector = new ServiceCollection().AddLogging().AddClaudeConnector()
            .Configure<ClaudeOptions>(c => c.ApiBaseUrl = o.Url)
            .BuildServiceProvider().GetServices<ISaaSConnector>().Single();
        var connection = new ConnectorConnection { Secrets = new Dictionary<string, string> { ["adminKey"] = "sk-ant-admin01-test" } };

        Assert.False((await connector.DeprovisionUserAsync(connection, "owner@contoso.test")).Success);
        var ann = (await connector.GetAssignmentsAsync(connection)).Single(a => a.Email == "ann@contoso.test");
        Assert.True((await connector.SuspendUserAsync(connection, ann.ExternalUserId)).Success);
        Assert.True((await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test" })).Success);
        Assert.Equal([("owner@contoso.test", "primary_owner"), ("cy@contoso.test", "invited")],
            (await connector.GetAssignmentsAsync(connection)).Select(a => (a.Email, a.Status)));

        Assert.True((await connector.RevokeLicenseAsync(connection, "cy@contoso.test", "CLAUDE_SEAT")).Success);
        Assert.Equal(1, Assert.Single(await connector.GetLicenseInventoryAsync(connection)).Assigned);
        Assert.False((await connector.AssignLicenseAsync(connection, ann.ExternalUserId, "CLAUDE_SEAT")).Success);
    }
}

using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Adobe.Configuration;
using TalleRex.Connectors.Adobe.Extensions;
using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>The Adobe connector through the portal's Connectors controller on the Adobe stand-in (stubs/Adobe.Api).</summary>
public class AdobeStandInTests
{
    private const string Org = "C0FFEE01@AdobeOrg";
    private const string Seed = """
        {"orgId":"C0FFEE01@AdobeOrg","clientId":"cid","clientSecret":"secret",
         "profiles":[{"name":"All Apps","product":"Creative Cloud All Apps","quota":1},{"name":"Acrobat"}],
         "users":[{"email":"ann@contoso.test","firstName":"Ann","profiles":["All Apps"]},{"email":"bob@contoso.test"}]}
        """;

    private static Task<StandInOrganization> Start() => StandInOrganization.Start(Adobe.Api.Program.CreateApp, Seed,
        ("Connectors:Adobe:TokenEndpoint", "{url}/ims/token/v3"), ("Connectors:Adobe:UmapiBaseUrl", "{url}"));

    private static readonly Dictionary<string, string> Secrets = new() { ["clientId"] = "cid", ["clientSecret"] = "secret" };

    [Fact]
    public async Task An_adobe_connection_counts_a_profiles_quota_and_refuses_an_assignment_past_it()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(new ConnectorConnectionUi
        {
            OrgItemId = o.Org, ConnectorKey = "Adobe", DisplayName = "Contoso Adobe", ExternalOrgId = Org, IsEnabled = true, Secret = Secrets,
        });
        Assert.True((await o.Page.TestConnection(o.Org, id)).Success);
        Assert.True((await o.Page.SyncOrganization(o.Org)).Success);
        var allApps = Assert.Single(await o.Page.GetLicenses(o.Org), l => l.Sku == "All Apps");
        Assert.Equal((1, 1), (allApps.Total, allApps.Assigned));

        var refused = await o.Page.AssignUserLicense(o.Org, o.Bob, id, "All Apps");
        Assert.False(refused.Success);
        Assert.Contains("license_quota_exceeded", refused.Message);
        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, "All Apps")).Success);
        Assert.True((await o.Page.AssignUserLicense(o.Org, o.Bob, id, "All Apps")).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal("All Apps", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Bob)).Sku);
        Assert.Empty(await o.Page.GetUserLicenses(o.Org, o.Ann));
    }

    [Fact]
    public async Task A_refused_step_leaves_the_user_unmade_and_suspend_and_removal_take_effect()
    {
        await using var o = await Start();
        var connector = new ServiceCollection().AddLogging().AddAdobeConnector()
            .Configure<AdobeOptions>(a => (a.TokenEndpoint, a.UmapiBaseUrl) = (o.Url + "/ims/token/v3", o.Url))
            .BuildServiceProvider().GetServices<ISaaSConnector>().Single();
        var connection = new ConnectorConnection { ExternalOrgId = Org, Secrets = Secrets };

        var refused = await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test", Skus = ["All Apps"] });
        Assert.False(refused.Success);
        Assert.True((await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test", Skus = ["Acrobat"] })).Success);
        Assert.Contains(await connector.GetAssignmentsAsync(connection), a => (a.Email, a.Sku) == ("cy@contoso.test", "Acrobat"));

        Assert.True((await connector.SuspendUserAsync(connection, "ann@contoso.test")).Success);
        Assert.True((await connector.DeprovisionUserAsync(connection, "cy@contoso.test")).Success);
        Assert.Empty(await connector.GetAssignmentsAsync(connection));
        Assert.Equal(0, (await connector.GetLicenseInventoryAsync(connection)).Sum(l => l.Assigned));
    }
}

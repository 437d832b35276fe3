using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Google.Configuration;
using TalleRex.Connectors.Google.Extensions;
using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>The Google connector through the portal's Connectors controller on the Google stand-in (stubs/Google.Api).</summary>
public class GoogleStandInTests
{
    private const string Sku = "Google-Apps:1010020028";
    private static readonly RSA Key = RSA.Create(2048);

    private static Task<StandInOrganization> Start() => StandInOrganization.Start(Google.Api.Program.CreateApp,
        JsonSerializer.Serialize(new
        {
            domain = "contoso.test", serviceAccountEmail = "sa@contoso.iam.test", adminEmail = "admin@contoso.test",
            publicKey = Key.ExportSubjectPublicKeyInfoPem(), subscriptions = new[] { new { skuId = "1010020028", seats = 1 } },
            users = new object[]
            {
                new { email = "ann@contoso.test", givenName = "Ann", familyName = "Ames", skus = new[] { "1010020028" } },
                new { email = "bob@contoso.test", givenName = "Bob", familyName = "Burr" },
            },
        }),
        ("Connectors:Google:TokenEndpoint", "{url}/token"), ("Connectors:Google:DirectoryBaseUrl", "{url}"),
        ("Connectors:Google:LicensingBaseUrl", "{url}"), ("Connectors:Google:ResellerBaseUrl", "{url}"));

    private static Dictionary<string, string> Secrets(RSA key) => new()
    {
        ["serviceAccountEmail"] = "sa@contoso.iam.test", ["privateKey"] = key.ExportPkcs8PrivateKeyPem(), ["adminEmail"] = "admin@contoso.test",
    };

    [Fact]
    public async Task A_google_connection_is_synced_with_purchased_seats_and_an_assignment_past_them_is_refused()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(new ConnectorConnectionUi
        {
            OrgItemId = o.Org, ConnectorKey = "Google", DisplayName = "Contoso Workspace", ExternalOrgId = "contoso.test", IsEnabled = true, Secret = Secrets(Key),
        });
        Assert.True((await o.Page.TestConnection(o.Org, id)).Success);
        Assert.True((await o.Page.SyncOrganization(o.Org)).Success);
        var seat = Assert.Single(await o.Page.GetLicenses(o.Org));
        Assert.Equal((Sku, 1, 1), (seat.Sku, seat.Total, seat.Assigned));

        var refused = await o.Page.AssignUserLicense(o.Org, o.Bob, id, Sku);
        Assert.False(refused.Success);
        Assert.Contains("Not enough licenses", refused.Message);
        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, Sku)).Success);
        Assert.True((await o.Page.AssignUserLicense(o.Org, o.Bob, id, Sku)).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal(Sku, Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Bob)).Sku);
        Assert.Empty(await o.Page.GetUserLicenses(o.Org, o.Ann));
    }

    [Fact]
    public async Task An_assertion_signed_with_another_key_gets_no_token()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(new ConnectorConnectionUi
        {
            OrgItemId = o.Org, ConnectorKey = "Google", DisplayName = "Workspace", ExternalOrgId = "contoso.test", IsEnabled = true, Secret = Secrets(RSA.Create(2048)),
        });

        var result = await o.Page.TestConnection(o.Org, id);

        Assert.False(result.Success);
        Assert.Contains("Invalid JWT Signature", result.Message);
    }

    [Fact]
    public async Task A_suspended_user_gives_its_seat_back_and_is_restored_by_id_and_a_delete_without_transfer_is_refused()
    {
        await using var o = await Start();
        var connector = new ServiceCollection().AddLogging().AddGoogleConnector()
            .Configure<GoogleOptions>(g => (g.TokenEndpoint, g.DirectoryBaseUrl, g.LicensingBaseUrl, g.ResellerBaseUrl) = (o.Url + "/token", o.Url, o.Url, o.Url))
            .BuildServiceProvider().GetServices<ISaaSConnector>().Single();
        var connection = new ConnectorConnection { ExternalOrgId = "contoso.test", Secrets = Secrets(Key) };
        var made = await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test" });
        Assert.True(made.Success, made.Message);

        Assert.True((await connector.SuspendUserAsync(connection, "ann@contoso.test")).Success);
        Assert.Empty(await connector.GetAssignmentsAsync(connection));
        // Ann is the seed's first user: the Directory and Licensing APIs take her id as well as her address.
        Assert.True((await connector.AssignLicenseAsync(connection, "100000000000000000001", Sku)).Success);
        var ann = Assert.Single(await connector.GetAssignmentsAsync(connection));
        Assert.Equal(("ann@contoso.test", "Active"), (ann.Email, ann.Status));

        var refused = await connector.DeprovisionUserAsync(connection, "cy@contoso.test", ConnectorAccountRemoval.DeleteAccount);
        Assert.False(refused.Success);
    }
}

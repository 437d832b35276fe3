using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>The Keeper connector, as the registry joins it, through the portal's Connectors controller on the Keeper SCIM stand-in (stubs/Keeper.Scim).</summary>
public class KeeperStandInTests
{
    private const string Seed = """
        {"token":"scim-token","licences":2,"domains":["contoso.test"],
         "nodes":{"1001":[{"email":"ann@contoso.test","givenName":"Ann","familyName":"Ames"}]}}
        """;

    [Fact]
    public async Task A_keeper_connection_is_tested_synced_and_a_seat_given_and_taken_back()
    {
        await using var o = await StandInOrganization.Start(Keeper.Scim.Program.CreateApp, Seed, ("Connectors:Keeper:BaseUrl", "{url}"));
        ConnectorConnectionUi Connection(string token) => new()
        {
            OrgItemId = o.Org, ConnectorKey = "Keeper", DisplayName = "Contoso Keeper", IsEnabled = true, ExternalOrgId = "1001",
            Secret = new() { ["token"] = token, ["region"] = "eu" },
        };
        var id = await o.Page.SaveConnection(Connection("wrong-token"));
        Assert.False((await o.Page.TestConnection(o.Org, id)).Success);
        var right = Connection("scim-token");
        right.Id = id;
        await o.Page.SaveConnection(right);
        var test = await o.Page.TestConnection(o.Org, id);
        Assert.True(test.Success, test.Message);
        var sync = await o.Page.SyncOrganization(o.Org);
        Assert.True(sync.Success, string.Join("\n", sync.Lines));
        Assert.Equal(1, Assert.Single(await o.Page.GetLicenses(o.Org)).Assigned);

        Assert.True((await o.Page.AssignUserLicense(o.Org, o.Bob, id, "KEEPER_USER")).Success);
        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, "KEEPER_USER")).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal("active", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Bob)).Status);
        Assert.Equal("disabled", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Ann)).Status);
    }
}

using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.DocuSign.Configuration;
using TalleRex.Connectors.DocuSign.Extensions;
using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.SaaSConnectors;

/// <summary>The DocuSign connector through the portal's Connectors controller on the DocuSign stand-in (stubs/DocuSign.Api).</summary>
public class DocuSignStandInTests
{
    private const string Account = "3f9c1d2e-0000-4000-8000-00000000a001";
    private const string Admin = "3f9c1d2e-0000-4000-8000-00000000b001";
    private static readonly RSA Key = RSA.Create(2048);

    private static Task<StandInOrganization> Start() => StandInOrganization.Start(DocuSign.Api.Program.CreateApp,
        JsonSerializer.Serialize(new
        {
            accountId = Account, accountName = "Contoso", integrationKey = "ik-1", publicKey = Key.ExportSubjectPublicKeyInfoPem(),
            plan = "Business Pro", seats = 2, perSeatPrice = 40, permissionProfiles = new[] { "DocuSign Sender" },
            users = new object[]
            {
                new { userId = Admin, email = "admin@contoso.test", userName = "Admin", admin = true },
                new { email = "ann@contoso.test", userName = "Ann Ames" },
            },
        }),
        ("Connectors:DocuSign:ProductionAuthServer", "{url}"));

    private static readonly Dictionary<string, string> Secrets = new()
    {
        ["integrationKey"] = "ik-1", ["userId"] = Admin, ["privateKey"] = Key.ExportRSAPrivateKeyPem(),
    };

    [Fact]
    public async Task A_docusign_connection_counts_its_seats_and_a_seat_revoked_and_assigned_closes_and_reactivates_the_user()
    {
        await using var o = await Start();
        var id = await o.Page.SaveConnection(new ConnectorConnectionUi
        {
            OrgItemId = o.Org, ConnectorKey = "DocuSign", DisplayName = "Contoso DocuSign", ExternalOrgId = Account, IsEnabled = true,
            Secret = Secrets, Settings = new() { ["allowCloseWithoutEnvelopeTransfer"] = "true" },
        });
        var test = await o.Page.TestConnection(o.Org, id);
        Assert.True(test.Success, test.Message);
        Assert.True((await o.Page.SyncOrganization(o.Org)).Success);
        var seat = Assert.Single(await o.Page.GetLicenses(o.Org));
        Assert.Equal((2, 2, 40m), (seat.Total, seat.Assigned, seat.UnitCostMonthly));

        Assert.True((await o.Page.RevokeUserLicense(o.Org, o.Ann, id, "DOCUSIGN_SEAT")).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal(1, Assert.Single(await o.Page.GetLicenses(o.Org)).Assigned);
        Assert.Empty(await o.Page.GetUserLicenses(o.Org, o.Ann));

        Assert.True((await o.Page.AssignUserLicense(o.Org, o.Ann, id, "DOCUSIGN_SEAT")).Success);
        await o.Page.SyncOrganization(o.Org);
        Assert.Equal("ActivationSent", Assert.Single(await o.Page.GetUserLicenses(o.Org, o.Ann)).Status);
    }

    [Fact]
    public async Task A_user_past_the_seat_cap_is_refused_and_a_user_named_by_id_is_closed()
    {
        await using var o = await Start();
        var connector = new ServiceCollection().AddLogging().AddDocuSignConnector()
            .Configure<DocuSignOptions>(d => d.ProductionAuthServer = o.Url)
            .BuildServiceProvider().GetServices<ISaaSConnector>().Single();
        var connection = new ConnectorConnection
        {
            ExternalOrgId = Account, Secrets = Secrets, Settings = new Dictionary<string, string> { ["allowCloseWithoutEnvelopeTransfer"] = "true" },
        };

        var refused = await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test", FirstName = "Cy" });
        Assert.False(refused.Success);
        Assert.Contains("ACCOUNT_LACKS_SEATS", refused.Message);

        Assert.True((await connector.DeprovisionUserAsync(connection, "ann@contoso.test")).Success);
        var made = await connector.ProvisionUserAsync(connection, new ProvisionRequest { Email = "cy@contoso.test", FirstName = "Cy" });
        Assert.True(made.Success, made.Message);
        Assert.True(Guid.TryParse(made.ExternalUserId, out _));
        Assert.True((await connector.SuspendUserAsync(connection, made.ExternalUserId!)).Success);
        Assert.Equal(["admin@contoso.test"], (await connector.GetAssignmentsAsync(connection)).Select(a => a.Email));
    }
}

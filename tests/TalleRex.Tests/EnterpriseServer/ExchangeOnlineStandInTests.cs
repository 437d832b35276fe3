using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Exchange Online jobs from the portal's es* client through the Enterprise Server and Core.Server on loopback to the
/// Microsoft Online provider's runspace, which loads the stand-in ExchangeOnlineManagement module
/// (stubs/ExchangeOnline.PowerShell, by PSModulePath as README starts it) and signs in with the service's certificate.
/// </summary>
[Collection("PowerShell module path")]
public class ExchangeOnlineStandInTests : ExchangeOnlineStandInBase
{
    protected override string Tenant => """
        { "Mailboxes": [
          { "Name": "ann", "Alias": "ann", "DisplayName": "Ann Lee", "FirstName": "Ann", "LastName": "Lee", "UserPrincipalName": "ann@acme.test",
            "PrimarySmtpAddress": "ann@acme.test", "EmailAddresses": [ "SMTP:ann@acme.test" ], "RecipientTypeDetails": "UserMailbox" },
          { "Name": "ben", "Alias": "ben", "DisplayName": "Ben Ray", "UserPrincipalName": "ben@acme.test",
            "PrimarySmtpAddress": "ben@acme.test", "EmailAddresses": [ "SMTP:ben@acme.test" ], "RecipientTypeDetails": "UserMailbox" },
          { "Name": "room1", "Alias": "room1", "DisplayName": "Room 1", "UserPrincipalName": "room1@acme.test",
            "PrimarySmtpAddress": "room1@acme.test", "EmailAddresses": [ "SMTP:room1@acme.test" ], "RecipientTypeDetails": "RoomMailbox" } ],
          "Groups": [] }
        """;

    private static async Task<string[]> Listed(TalleRex.EnterpriseServer.ClientBuiltin.esExchangeOnline online, int itemId, string kinds) =>
        (await online.GetExchangeOnlineMailboxesAsync(itemId, kinds, null!, null!, "DisplayName", 0, 10)).Items.Select(m => m.UserPrincipalName).ToArray();

    [Fact]
    public async Task The_tenant_s_user_and_resource_mailboxes_are_listed_by_kind()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var users = await online.GetExchangeOnlineMailboxesAsync(itemId, "0", null!, null!, "DisplayName", 0, 10);
        Assert.Equal(new[] { "ann@acme.test", "ben@acme.test" }, users.Items.Select(m => m.UserPrincipalName));
        Assert.All(users.Items, m => Assert.True(m.AccountId > 0));
        Assert.Equal(new[] { "room1@acme.test" }, await Listed(online, itemId, "2,3"));
    }

    [Fact]
    public async Task A_mailbox_s_mail_tip_comes_back_changed_and_a_mailbox_becomes_shared()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        Assert.Equal("", (await online.GetExchangeOnlineMaiboxMailTipAsync(itemId, "ann@acme.test")).MailTips);
        await online.SaveExchangeOnlineMailboxTipAsync(itemId, "ann@acme.test", new ExchangeOnlineMailboxMailTips { MailTips = "Out until Monday" });
        Assert.Equal("Out until Monday", (await online.GetExchangeOnlineMaiboxMailTipAsync(itemId, "ann@acme.test")).MailTips);

        Assert.Equal(0, await online.SetMailboxTypeAsync(itemId, "ben@acme.test", (int)ExchangeAccountType.SharedMailbox));
        Assert.Equal(new[] { "ben@acme.test" }, await Listed(online, itemId, "1"));
        Assert.Equal(new[] { "ann@acme.test" }, await Listed(online, itemId, "0"));
    }

    [Fact]
    public async Task A_distribution_group_is_made_listed_and_holds_both_mailboxes()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        await online.CreateDistributionGroupAsync(itemId, new ExchangeOnlineCreateDistributionGroup { Name = "Team", Email = "team@acme.test", ManagedBy = new() { "ann@acme.test" } });
        await online.AddDistributionGroupMemberAsync(itemId, "team@acme.test", "ann@acme.test");
        await online.AddDistributionGroupMemberAsync(itemId, "team@acme.test", "ben@acme.test");

        var group = Assert.Single((await online.GetExchangeOnlineDistributionGroupsAsync(itemId, null!, null!, null!, 0, 10)).Items);
        Assert.Equal(("Team", "team@acme.test"), (group.DisplayName, group.EmailAddress));
        // The address is taken now: a second group on it is refused before the tenant is asked to make it.
        await Assert.ThrowsAnyAsync<InvalidOperationException>(() => online.CreateDistributionGroupAsync(itemId,
            new ExchangeOnlineCreateDistributionGroup { Name = "Team 2", Email = "team@acme.test", ManagedBy = new() }));
    }

    [Fact]
    public async Task A_distribution_group_s_general_settings_name_its_owner_and_come_back_changed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);
        await online.CreateDistributionGroupAsync(itemId, new ExchangeOnlineCreateDistributionGroup { Name = "Team", Email = "team@acme.test", ManagedBy = new() { "ann@acme.test" } });
        await online.AddDistributionGroupMemberAsync(itemId, "team@acme.test", "ben@acme.test");

        var settings = await online.GetDistributionGroupGeneralSettingsAsync(itemId, "team@acme.test");
        Assert.Equal("team@acme.test", settings.EmailAddress);
        Assert.Equal(new[] { "ann@acme.test" }, settings.ManagedByIdentity);
        Assert.Equal("Ann Lee", Assert.Single(settings.ManagedBy).DisplayName);
        Assert.Equal("Ben Ray", Assert.Single(settings.Members).DisplayName);

        settings.DisplayName = "Team A";
        settings.Notes = "Ann's and Ben's";
        settings.HiddenFromAddressBook = true;
        await online.SetDistributionGroupGeneralSettingsAsync(itemId, settings);
        var changed = await online.GetDistributionGroupGeneralSettingsAsync(itemId, "team@acme.test");
        Assert.Equal(("Team A", "Ann's and Ben's", true), (changed.DisplayName, changed.Notes, changed.HiddenFromAddressBook));
    }

    [Fact]
    public async Task A_mailbox_s_and_a_distribution_group_s_mail_flow_come_back_changed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);
        await online.CreateDistributionGroupAsync(itemId, new ExchangeOnlineCreateDistributionGroup { Name = "Team", Email = "team@acme.test", ManagedBy = new() { "ann@acme.test" } });
        ExchangeOnlineAccount Sender(string address) => new() { PrimaryEmailAddress = address };

        await online.SetMailboxMailFlowAsync(itemId, "ann@acme.test", new ExchangeOnlineMailboxMailFlow
            { AcceptAccounts = [Sender("ben@acme.test")], RejectAccounts = [Sender("team@acme.test")], RequireSenderAuthenticationEnabled = true });
        var mailbox = await online.GetMailboxMailFlowAsync(itemId, "ann@acme.test");
        Assert.Equal(("Ben Ray", "Team", true), (Assert.Single(mailbox.AcceptAccounts).DisplayName, Assert.Single(mailbox.RejectAccounts).DisplayName, mailbox.RequireSenderAuthenticationEnabled));

        await online.SetDistributionGroupMailFlowAsync(itemId, "team@acme.test", new ExchangeOnlineDistributionGroupMailFlow
            { AcceptAccounts = [Sender("ann@acme.test")], RejectAccounts = [] });
        var group = await online.GetDistributionGroupMailFlowAsync(itemId, "team@acme.test");
        Assert.Equal(("Ann Lee", false), (Assert.Single(group.AcceptAccounts).DisplayName, group.RequireSenderAuthenticationEnabled));
        Assert.Empty(group.RejectAccounts);
    }

    [Fact]
    public async Task A_mailbox_s_features_list_the_tenant_s_policies_and_come_back_changed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var features = await online.GetMailboxFeaturesAsync(itemId, "ann@acme.test");
        Assert.Equal(new[] { "Default Role Assignment Policy" }, features.RoleAssignmentPolicies);
        Assert.Equal(("Default MRM Policy", true, false), (features.CurrentRetentionPolicy, features.ImapEnabled, features.HideFromAdressBook));

        features.ImapEnabled = false;
        features.HideFromAdressBook = true;
        await online.SaveMailboxFeaturesAsync(itemId, "ann@acme.test", features, 0);
        var changed = await online.GetMailboxFeaturesAsync(itemId, "ann@acme.test");
        Assert.Equal((false, true, true), (changed.ImapEnabled, changed.PopEnabled, changed.HideFromAdressBook));
        Assert.Equal("Default MRM Policy", changed.CurrentRetentionPolicy);
    }
}

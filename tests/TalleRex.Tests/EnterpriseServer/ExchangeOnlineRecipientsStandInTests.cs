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
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Exchange Online recipient jobs (contacts, dynamic lists, send-as, inbox rules, mobile devices, retention, archive, auto-reply)
/// from the portal's es* client through the Enterprise Server and Core.Server to the Microsoft Online provider's runspace on
/// the stand-in ExchangeOnlineManagement module (stubs/ExchangeOnline.PowerShell), as README starts it.
/// </summary>
[Collection("PowerShell module path")]
public class ExchangeOnlineRecipientsStandInTests : ExchangeOnlineStandInBase
{
    protected override string Tenant => """
        { "Mailboxes": [
          { "Name": "ann", "Alias": "ann", "DisplayName": "Ann Lee", "UserPrincipalName": "ann@acme.test", "Guid": "0f6e3a8e-6c1b-4b7e-9d2a-1a2b3c4d5e6f",
            "PrimarySmtpAddress": "ann@acme.test", "EmailAddresses": [ "SMTP:ann@acme.test" ], "RecipientTypeDetails": "UserMailbox" },
          { "Name": "ben", "Alias": "ben", "DisplayName": "Ben Ray", "UserPrincipalName": "ben@acme.test", "Guid": "5d0c1b2a-3e4f-4a5b-8c6d-7e8f9a0b1c2d",
            "PrimarySmtpAddress": "ben@acme.test", "EmailAddresses": [ "SMTP:ben@acme.test" ], "RecipientTypeDetails": "UserMailbox" } ],
          "Groups": [ { "Name": "Team", "DisplayName": "Team", "Alias": "team", "PrimarySmtpAddress": "team@acme.test", "Guid": "9b8a7c6d-5e4f-4a3b-9c2d-1e0f2a3b4c5d",
            "EmailAddresses": [ "SMTP:team@acme.test" ], "RecipientTypeDetails": "MailUniversalDistributionGroup", "ManagedBy": [ "ann@acme.test" ], "Members": [] } ],
          "RecipientItems": [ { "Kind": "ActiveSyncDevice", "Identity": "ann\\ExchangeActiveSyncDevices\\iPhone§A1", "Mailbox": "ann", "DeviceID": "A1",
            "DeviceType": "iPhone", "DeviceModel": "iPhone 15", "DeviceOS": "iOS 19", "FirstSyncTime": "2026-11-02T08:00:00Z", "LastSuccessSync": "2026-12-18T09:30:00Z",
            "LastPingHeartbeat": 540, "RecoveryPassword": "7734-2211" },
          { "Kind": "MailUser", "Name": "eve", "DisplayName": "Eve Ong", "PrimarySmtpAddress": "eve@guest.test", "RecipientTypeDetails": "MailUser", "City": "Oslo" } ] }
        """;

    [Fact]
    public async Task A_contact_is_made_its_general_fields_come_back_changed_and_it_is_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        await online.CreateContactAsync(itemId, new ExchangeOnlineCreateContact { Name = "Carl Dunn", Email = "carl@partner.test" });
        var listed = (await online.GetMailContactsPagedAsync(itemId, null!, null!, null!, 0, 10)).Items;
        Assert.Equal(new[] { ("Carl Dunn", "carl@partner.test"), ("eve", "eve@guest.test") }, listed.Select(c => (c.Name, c.PrimaryEmailAddress)).OrderBy(c => c.Name));
        // A mail user of the tenant reads as a contact too.
        Assert.Equal(("Eve Ong", "Oslo"), ((await online.GetContactAsync(itemId, "eve")) is var eve ? (eve.DisplayName, eve.City) : default));
        // The address is a contact's already: a second contact on it is refused.
        await Assert.ThrowsAnyAsync<Exception>(() => online.CreateContactAsync(itemId, new ExchangeOnlineCreateContact { Name = "Carl 2", Email = "carl@partner.test" }));

        var contact = await online.GetContactAsync(itemId, "Carl Dunn");
        contact.FirstName = "Carl";
        contact.City = "Brno";
        contact.Manager = new ExchangeOnlineAccount { Id = "ann" };
        contact.HiddenFromAddressLists = true;
        await online.SetContactAsync(itemId, "Carl Dunn", contact);
        var changed = await online.GetContactAsync(itemId, "Carl Dunn");
        Assert.Equal(("Carl", "Brno", "Ann Lee", true), (changed.FirstName, changed.City, changed.Manager.DisplayName, changed.HiddenFromAddressLists));

        await online.RemoveContactAsync(itemId, "Carl Dunn");
        Assert.Equal("eve", Assert.Single((await online.GetMailContactsPagedAsync(itemId, null!, null!, null!, 0, 10)).Items).Name);
    }

    [Fact]
    public async Task A_dynamic_list_is_made_its_conditions_and_addresses_change_and_it_is_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var id = await online.CreateExchangeOnlineDynamicDistributionGroupAsync(itemId, new ExchangeOnlineDynamicDistributionGroup
            { Name = "Sales", DisplayName = "Sales", Alias = "sales", PrimaryEmailAddress = "sales@acme.test", IncludedRecipients = "MailboxUsers", ConditionalDepartment = "Sales", Notes = "All of sales" });
        var group = await online.GetExchangeOnlineDynamicDistributionGroupAsync(itemId, id);
        Assert.Equal(("Sales", "sales@acme.test", "Sales", "All of sales"), (group.Name, group.PrimaryEmailAddress, group.ConditionalDepartment, group.Notes));

        group.ConditionalDepartment = "Sales\r\nSupport";
        group.ConditionalCompany = "Acme";
        await online.UpdateExchangeOnlineDynamicDistributionGroupAsync(itemId, group);
        var changed = await online.GetExchangeOnlineDynamicDistributionGroupAsync(itemId, id);
        Assert.Equal(("Sales\r\nSupport", "Acme"), (changed.ConditionalDepartment, changed.ConditionalCompany));

        var options = await online.GetDynamicDistributionGroupEmailOptionsAsync(itemId, id);
        options.EmailAddresses = [new() { EmailAddress = "sales@acme.test" }, new() { EmailAddress = "deals@acme.test", IsPrimary = true }];
        await online.UpdateDynamicDistributionGroupEmailOptionsAsync(itemId, options);
        Assert.Equal("deals@acme.test", (await online.GetExchangeOnlineDynamicDistributionGroupAsync(itemId, id)).PrimaryEmailAddress);
        Assert.Equal(2, (await online.GetDynamicDistributionGroupEmailOptionsAsync(itemId, id)).EmailAddresses.Count);

        Assert.True(await online.RemoveExchangeOnlineDynamicDistributionGroupAsync(itemId, id));
        Assert.Empty(await online.GetExchangeOnlineDynamicDistributionGroupsAsync(itemId));
    }

    [Fact]
    public async Task A_mailbox_rule_is_added_switched_off_and_on_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, ann) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        Assert.Equal(0, await online.CreateExchangeOnlineMailboxRuleInstanceAsync(new ExchangeOnlineMailboxRule
            { MailboxRuleName = "Invoices", SubjectContainsWords = "invoice", MoveToFolder = "Invoices", WithinSizeRangeMaximum = 2048 }, ann));
        var rule = Assert.Single(await online.GetExchangeOnlineMailboxAssociatedRulesAsync(ann));
        Assert.Equal(("Invoices", "invoice", true, 2048), (rule.MailboxRuleName, rule.SubjectContainsWords, rule.Enabled, rule.WithinSizeRangeMaximum));

        Assert.True(await online.DisableMailboxRuleAsync(ann, rule.Identity));
        Assert.False(Assert.Single(await online.GetExchangeOnlineMailboxAssociatedRulesAsync(ann)).Enabled);
        Assert.True(await online.EnableMailboxRuleAsync(ann, rule.Identity));
        Assert.True(Assert.Single(await online.GetExchangeOnlineMailboxAssociatedRulesAsync(ann)).Enabled);

        Assert.Equal(0, await online.DissociateExchangeOnlineMailboxRulesAsync(ann, [rule.Identity]));
        Assert.Empty(await online.GetExchangeOnlineMailboxAssociatedRulesAsync(ann));
    }

    [Fact]
    public async Task Send_as_is_given_and_taken_on_a_mailbox_and_on_a_list()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var delegation = new ExchangeOnlineMailboxDelegationUpdate { SendAsUsers = [], NewSendAsUsers = [new() { Trustee = "ben@acme.test" }],
            FullAccessUsers = [], NewFullAccessUsers = [], SendOnBehalfUsers = [], NewSendOnBehalfUsers = [],
            CalendarAccessUsers = [], NewCalendarAccessUsers = [], ContactsAccessUsers = [], NewContactsAccessUsers = [] };
        await online.SaveMailboxDelegationAsync(itemId, "ann@acme.test", delegation);
        Assert.Equal(new[] { "ben@acme.test" }, (await online.GetMailboxSendAsUsersAsync(itemId, "ann@acme.test")).Select(u => u.Trustee));
        // The delegation tab reads send-as too, with the mailboxes that its pickers offer, keyed by address.
        var tab = await online.GetMailboxDelegationAsync(itemId, "ann@acme.test");
        Assert.Equal("ben@acme.test", Assert.Single(tab.SendAsUsers).Trustee);
        Assert.Equal(new[] { "ann@acme.test", "ben@acme.test" }, tab.Mailboxes.Select(m => m.PrimaryEmailAddress));
        (delegation.SendAsUsers, delegation.NewSendAsUsers) = (delegation.NewSendAsUsers, []);
        await online.SaveMailboxDelegationAsync(itemId, "ann@acme.test", delegation);
        Assert.Empty(await online.GetMailboxSendAsUsersAsync(itemId, "ann@acme.test"));

        var permissions = await online.GetDistributionGroupPermissionsAsync(itemId, "team@acme.test");
        permissions.SendAs = [new ExchangeOnlineAccount { Id = "ann", PrimaryEmailAddress = "ann@acme.test" }];
        await online.SetDistributionGroupPermissionsAsync(itemId, "team@acme.test", permissions);
        Assert.Equal("Ann Lee", Assert.Single((await online.GetDistributionGroupPermissionsAsync(itemId, "team@acme.test")).SendAs).DisplayName);
        permissions.SendAs = [];
        await online.SetDistributionGroupPermissionsAsync(itemId, "team@acme.test", permissions);
        Assert.Empty((await online.GetDistributionGroupPermissionsAsync(itemId, "team@acme.test")).SendAs);
    }

    [Fact]
    public async Task A_mobile_device_is_listed_and_wiped()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var device = Assert.Single(await online.GetMobileDevicesAsync(itemId, "ann@acme.test"));
        Assert.Equal(("A1", "iPhone 15", ExchangeOnlineMobileDeviceStatus.OK), (device.DeviceID, device.DeviceModel, device.Status));
        Assert.Equal("7734-2211", (await online.GetMobileDeviceAsync(itemId, device.Id)).RecoveryPassword);

        await online.WipeDataFromDeviceAsync(itemId, device.Id);
        Assert.Equal(ExchangeOnlineMobileDeviceStatus.Confirm, (await online.GetMobileDeviceAsync(itemId, device.Id)).Status);
        await online.CancelRemoteWipeRequestAsync(itemId, device.Id);
        Assert.Equal(ExchangeOnlineMobileDeviceStatus.OK, (await online.GetMobileDeviceAsync(itemId, device.Id)).Status);
    }

    [Fact]
    public async Task A_retention_tag_and_a_policy_holding_it_are_made_changed_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        Assert.True((await online.CreateRetentionPolicyTagAsync(itemId, new ExchangeOnlineRetentionPolicyTag
            { Name = "Keep 30", Type = ExchangeRetentionPolicyTagType.All, AgeLimitForRetention = 30, RetentionAction = ExchangeRetentionPolicyTagAction.DeleteAndAllowRecovery })).IsSuccess);
        var tag = Assert.Single((await online.GetRetentionPolicyTagsAsync(itemId, null!, null!, null!, 0, 10)).Items);
        tag.Name = "Keep 60";
        tag.AgeLimitForRetention = 60;
        Assert.True((await online.UpdateRetentionPolicyTagAsync(itemId, tag)).IsSuccess);
        Assert.Equal(("Keep 60", 60, true), ((await online.GetRetentionPolicyTagAsync(itemId, tag.Id)) is var t ? (t.Name, t.AgeLimitForRetention, t.RetentionEnabled) : default));

        await online.CreateRetentionPolicyAsync(itemId, new ExchangeOnlineRetentionPolicy { Name = "Short", Tags = [tag] });
        var policy = (await online.GetRetentionPoliciesAsync(itemId, null!, null!, null!, 0, 10)).Items.Single(p => p.Name == "Short");
        Assert.Equal("Keep 60", Assert.Single((await online.GetRetentionPolicyAsync(itemId, policy.Id)).Tags).Name);
        policy.Name = "Shorter";
        policy.Tags = [];
        await online.UpdateRetentionPolicyAsync(itemId, policy);
        Assert.Empty((await online.GetRetentionPolicyAsync(itemId, policy.Id)).Tags);

        await online.RemoveRetentionPolicyAsync(itemId, policy.Id);
        await online.RemoveRetentionPolicyTagAsync(itemId, tag.Id);
        Assert.Equal(new[] { "Default MRM Policy" }, (await online.GetRetentionPoliciesAsync(itemId, null!, null!, null!, 0, 10)).Items.Select(p => p.Name));
        Assert.Empty((await online.GetRetentionPolicyTagsAsync(itemId, null!, null!, null!, 0, 10)).Items);
    }

    [Fact]
    public async Task A_mailbox_s_archive_is_turned_on_and_its_auto_reply_comes_back_set()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var features = await online.GetMailboxFeaturesAsync(itemId, "ann@acme.test");
        Assert.False(features.ArchiveEnabled);
        features.ArchiveEnabled = true;
        await online.SaveMailboxFeaturesAsync(itemId, "ann@acme.test", features, 0);
        Assert.True((await online.GetMailboxFeaturesAsync(itemId, "ann@acme.test")).ArchiveEnabled);

        await online.SetMailboxOofSettingsAsync(itemId, "ann@acme.test", new ExchangeOnlineOutOfOffice { AutoReplyState = ExchangeOOFState.Enabled, InternalMessage = "Away", ExternalMessage = "Away until Monday" });
        var oof = await online.GetMailboxOofSettingsAsync(itemId, "ann@acme.test");
        Assert.Equal((ExchangeOOFState.Enabled, "Away", "Away until Monday"), (oof.AutoReplyState, oof.InternalMessage, oof.ExternalMessage));
    }
}

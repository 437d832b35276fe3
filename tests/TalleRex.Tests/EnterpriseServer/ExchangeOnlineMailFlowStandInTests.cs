using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Exchange Online mail flow and protection jobs (transport and journal rules, connectors, the protection policies and
/// their rules) from the es* client through the Enterprise Server and Core.Server on
/// loopback to the Microsoft Online provider's runspace on the stand-in ExchangeOnlineManagement module.
/// </summary>
[Collection("PowerShell module path")]
public class ExchangeOnlineMailFlowStandInTests : ExchangeOnlineStandInBase
{
    // What the tenant holds by itself: its standard preset policies, a journal rule, the lists that the rule editors offer.
    protected override string Tenant => """
        { "Mailboxes": [
          { "Name": "ann", "Alias": "ann", "DisplayName": "Ann Lee", "UserPrincipalName": "ann@acme.test",
            "PrimarySmtpAddress": "ann@acme.test", "EmailAddresses": [ "SMTP:ann@acme.test" ], "RecipientTypeDetails": "UserMailbox" } ],
          "Groups": [],
          "Objects": {
            "AntiPhishPolicy": [ { "Name": "Standard Preset Security Policy1", "Identity": "Standard Preset Security Policy1", "Guid": "0b5a1c9e-1111-4d7e-9a0e-0c1d2e3f4a51", "RecommendedPolicyType": "Standard" } ],
            "HostedContentFilterPolicy": [ { "Name": "Standard Preset Security Policy2", "Identity": "Standard Preset Security Policy2", "RecommendedPolicyType": "Standard" } ],
            "MalwareFilterPolicy": [ { "Name": "Standard Preset Security Policy3", "Identity": "Standard Preset Security Policy3", "RecommendedPolicyType": "Standard" } ],
            "SafeAttachmentPolicy": [ { "Name": "Standard Preset Security Policy4", "Identity": "Standard Preset Security Policy4", "RecommendedPolicyType": "Standard" } ],
            "SafeLinksPolicy": [ { "Name": "Standard Preset Security Policy5", "Identity": "Standard Preset Security Policy5", "RecommendedPolicyType": "Standard" } ],
            "JournalRule": [ { "Name": "Archive Ann", "Identity": "Archive Ann", "JournalEmailAddress": "vault@archive.test", "Recipient": "ann@acme.test", "Scope": "Global", "Enabled": true } ],
            "RMSTemplate": [ { "Identity": "Do Not Forward", "Name": "Do Not Forward" } ],
            "DataClassification": [ { "Identity": "Credit Card Number", "Name": "Credit Card Number" } ],
            "MessageClassification": [ { "Identity": "Confidential", "DisplayName": "Confidential" } ],
            "OMEConfiguration": [ { "Identity": "OME Configuration", "Name": "OME Configuration" } ] } }
        """;

    [Fact]
    public async Task A_transport_rule_is_made_listed_changed_switched_off_and_on_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var id = await online.CreateTransportRuleAsync(itemId, new ExchangeOnlineTransportRule
        {
            Name = "Tag invoices", Enabled = true, Comments = "from outside",
            ApplyIfFrom = new() { new ExchangeOnlineAccount { Id = "ann" } }, ApplyIfSubjectContainsWords = "invoice\r\nbill",
            ActionPrependSubjectPrefix = "[ext] ",
        });
        var listed = Assert.Single(await online.GetTransportRulesAsync(itemId));
        Assert.Equal((Guid.Parse(id), "Tag invoices", true), (listed.Id, listed.Name, listed.Enabled));
        var rule = await online.GetTransportRuleAsync(itemId, id);
        Assert.Equal(("invoice\r\nbill", "[ext] ", "ann@acme.test"), (rule.ApplyIfSubjectContainsWords, rule.ActionPrependSubjectPrefix, Assert.Single(rule.ApplyIfFrom).PrimaryEmailAddress));
        // A second rule of the same name is refused by the tenant.
        await Assert.ThrowsAnyAsync<Exception>(() => online.CreateTransportRuleAsync(itemId, new ExchangeOnlineTransportRule { Name = "Tag invoices" }));

        rule.Name = "Tag bills";
        rule.ApplyIfSubjectContainsWords = "bill";
        rule.Enabled = false;
        Assert.True(await online.UpdateTransportRuleAsync(itemId, rule));
        var changed = await online.GetTransportRuleAsync(itemId, id);
        Assert.Equal(("Tag bills", "bill", false), (changed.Name, changed.ApplyIfSubjectContainsWords, changed.Enabled));
        Assert.True(await online.EnableTransportRuleAsync(itemId, id));
        Assert.True(Assert.Single(await online.GetTransportRulesAsync(itemId)).Enabled);
        Assert.True(await online.DisableTransportRuleAsync(itemId, id));
        Assert.False(Assert.Single(await online.GetTransportRulesAsync(itemId)).Enabled);

        Assert.True(await online.RemoveTransportRuleAsync(itemId, id));
        Assert.Empty(await online.GetTransportRulesAsync(itemId));
        Assert.False(await online.RemoveTransportRuleAsync(itemId, id));
    }

    [Fact]
    public async Task The_tenant_s_journal_rule_is_listed_with_its_recipient_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        var rule = Assert.Single(await online.GetJournalingRulesAsync(itemId));
        Assert.Equal(("Archive Ann", "vault@archive.test", "ann@acme.test", "Global", true), (rule.Name, rule.JournalEmailAddress, rule.Recipient?.PrimaryEmailAddress, rule.Scope, rule.Enabled));
        Assert.Equal("vault@archive.test", (await online.GetJournalingRuleAsync(itemId, "Archive Ann")).JournalEmailAddress);

        await online.RemoveJournalingRuleAsync(itemId, "Archive Ann");
        Assert.Empty(await online.GetJournalingRulesAsync(itemId));
        await Assert.ThrowsAnyAsync<Exception>(() => online.RemoveJournalingRuleAsync(itemId, "Archive Ann"));
    }

    /// <summary>The journaling add page's step: the contact that reports go to, and the journal rule to it, listed beside the tenant's.</summary>
    [Fact]
    public async Task A_journal_contact_added_comes_with_its_journal_rule()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        await online.CreateJournalingRuleContactAsync(itemId, new ExchangeOnlineJournalingRuleContact { Name = "journal@vault.test" });

        var rule = (await online.GetJournalingRulesAsync(itemId)).Single(r => r.Name == "journal@vault.test");
        Assert.Equal(("journal@vault.test", "Global", true), (rule.JournalEmailAddress, rule.Scope, rule.Enabled));
    }

    [Fact]
    public async Task Inbound_and_outbound_connectors_are_made_and_changed_and_the_inbound_one_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        await online.SetInboundConnectorAsync(itemId, 0, new ExchangeOnlineInboundConnector
        {
            Name = "From filter", Enabled = true, SenderDomains = new[] { "*" }, SenderIPAddresses = new[] { "192.0.2.10" }, RequireTls = true,
        });
        var inbound = Assert.Single(await online.GetInboundConnectorListAsync(itemId, 0));
        Assert.Equal(("From filter", true), (inbound.Name, inbound.RequireTls));
        Assert.Equal(new[] { "192.0.2.10" }, inbound.SenderIPAddresses);
        inbound.SenderIPAddresses = new[] { "192.0.2.10", "192.0.2.11" };
        await online.SetInboundConnectorAsync(itemId, 0, inbound);
        await online.SetEnabledInboundConnectorAsync(itemId, inbound.Identity, false);
        var changedIn = await online.GetInboundConnectorAsync(itemId, inbound.Identity);
        Assert.Equal(new[] { "192.0.2.10", "192.0.2.11" }, changedIn.SenderIPAddresses);
        Assert.False(changedIn.Enabled);

        await online.SetOutboundConnectorAsync(itemId, new ExchangeOnlineOutboundConnector
        {
            Identity = "To filter", SmartHosts = new() { "smtp.filter.test" }, RecipientDomains = new() { "*" }, TlsSettings = "EncryptionOnly",
        });
        var outbound = Assert.Single(await online.GetOutboundConnectorListAsync(itemId));
        Assert.Equal("To filter", outbound.Name);
        Assert.Equal(new List<string> { "smtp.filter.test" }, outbound.SmartHosts);
        outbound.SmartHosts = new() { "smtp2.filter.test" };
        await online.SetOutboundConnectorAsync(itemId, outbound);
        Assert.Equal(new List<string> { "smtp2.filter.test" }, (await online.GetOutboundConnectorAsync(itemId, "To filter")).SmartHosts);

        await online.RemoveInboundConnectorAsync(itemId, 0, inbound.Identity);
        Assert.Empty(await online.GetInboundConnectorListAsync(itemId, 0));
    }

    [Fact]
    public async Task The_managed_anti_malware_anti_phishing_and_anti_spam_policies_are_made_and_changed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);
        var configs = new EsEoSpamFilteringConfigs
        {
            AntiMalwarePolicy = new Microsoft365SecurityAntiMalwarePolicy { ZapEnabled = true, EnableFileFilter = true, FileTypes = new() { "exe", "js" }, QuarantineTag = "AdminOnlyAccessPolicy" },
            AntiPhishPolicy = new Microsoft365SecurityAntiPhishPolicy(),
            AntiSpamPolicy = new Microsoft365SecurityAntiSpamPolicy(),
        };

        Assert.False(await online.Microsoft365SecuritySpamFilteringSettingsIsConfiguredAsync(itemId, configs));
        await online.Microsoft365SecuritySpamFilteringSettingsConfigureAsync(itemId, configs);
        Assert.True(await online.Microsoft365SecuritySpamFilteringSettingsIsConfiguredAsync(itemId, configs));

        configs.AntiMalwarePolicy.FileTypes = new() { "exe" };
        Assert.False(await online.Microsoft365SecuritySpamFilteringSettingsIsConfiguredAsync(itemId, configs));
        await online.Microsoft365SecuritySpamFilteringSettingsConfigureAsync(itemId, configs);
        Assert.True(await online.Microsoft365SecuritySpamFilteringSettingsIsConfiguredAsync(itemId, configs));
    }

    [Fact]
    public async Task The_safe_links_policy_and_its_rule_are_made_and_changed_and_the_standard_preset_rules_switched_on()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        await online.Microsoft365SecuritySafeLinksSettingsConfigureAsync(itemId, new[] { "acme.test" }, new[] { "intranet.acme.test" });
        Assert.True(await online.Microsoft365SecuritySafeLinksSettingsIsConfiguredAsync(itemId, new[] { "acme.test" }, new[] { "intranet.acme.test" }));
        Assert.False(await online.Microsoft365SecuritySafeLinksSettingsIsConfiguredAsync(itemId, new[] { "acme.test" }, Array.Empty<string>()));
        await online.Microsoft365SecuritySafeLinksSettingsConfigureAsync(itemId, new[] { "acme.test" }, Array.Empty<string>());
        Assert.True(await online.Microsoft365SecuritySafeLinksSettingsIsConfiguredAsync(itemId, new[] { "acme.test" }, Array.Empty<string>()));

        var protection = new EsEoStandardProtectionPolicyConfigs { TargetedUsersToProtect = new() { "Ann Lee;ann@acme.test" }, TargetedDomainsToProtect = new(), ExcludedSenders = new(), ExcludedDomains = new() };
        Assert.True(await online.Microsoft365SecurityStandardProtectionPolicyInitializedAsync(itemId));
        Assert.False(await online.Microsoft365SecurityStandardProtectionSettingsIsConfiguredAsync(itemId, protection));
        await online.Microsoft365SecurityStandardProtectionSettingsConfigureAsync(itemId, protection);
        Assert.True(await online.Microsoft365SecurityStandardProtectionSettingsIsConfiguredAsync(itemId, protection));
    }

    [Fact]
    public async Task The_lists_that_the_rule_editors_offer_are_the_tenant_s()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        Assert.Equal("Do Not Forward", Assert.Single(await online.GetRMSTemplateAsync(itemId)).Name);
        Assert.Equal("OME Configuration", Assert.Single(await online.GetOMEConfigurationAsync(itemId)).Identity);
        Assert.Equal("Credit Card Number", Assert.Single(await online.GetDataClassificationAsync(itemId)).Name);
        Assert.Equal("Confidential", Assert.Single(await online.GetExchangeOnlineMessageClassificationAsync(itemId)).DisplayName);
    }

    [Fact]
    public async Task The_tenant_s_modern_authentication_is_read_and_switched_off()
    {
        using var db = new EsDatabase();
        var (alpha, itemId, _) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = Online(scope, alpha);

        Assert.True(await online.IsOrganizationModernAuthenticationEnabledAsync(itemId));
        await online.SetOrganizationModernAuthenticationAsync(itemId, false);
        Assert.False(await online.IsOrganizationModernAuthenticationEnabledAsync(itemId));
    }
}

using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Validators.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Validators.Settings.Policies.HostedOrganization;

namespace TalleRex.Tests.WebPortalLibraries;

public class Microsoft365SecurityValidatorTests
{
    private static string[] Failed<T>(FluentValidation.IValidator<T> validator, T model) =>
        validator.Validate(model).Errors.Select(e => e.PropertyName).Distinct().Order().ToArray();

    [Fact]
    public void AntiSpamPolicy_BoundsAndActionValues()
    {
        var validator = new Microsoft365SecurityAntiSpamPolicyUiValidator();
        Assert.Empty(Failed(validator, new Microsoft365SecurityAntiSpamPolicyUi()));

        var policy = new Microsoft365SecurityAntiSpamPolicyUi
        {
            BulkThreshold = 10, QuarantineRetentionPeriod = 0,
            BulkSpamAction = Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader,
            HighConfidencePhishAction = Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Redirect,
            RedirectToRecipients = "not-an-address",
        };
        Assert.Equal(new[] { "AddXHeaderValue", "BulkThreshold", "QuarantineRetentionPeriod", "RedirectToRecipients" },
            Failed(validator, policy));

        policy.BulkThreshold = 9;
        policy.QuarantineRetentionPeriod = 30;
        policy.AddXHeaderValue = "X-Spam";
        policy.RedirectToRecipients = "a@contoso.com; b.c@fabrikam.org";
        Assert.Empty(Failed(validator, policy));
    }

    [Fact]
    public void AntiPhishPolicy_GlobalRefusesRecipientActions_OrganizationNeedsTheirRecipients()
    {
        var policy = new Microsoft365SecurityAntiPhishPolicyUi
        {
            EnableTargetedUserProtection = true,
            TargetedUserProtectionAction = Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.Redirect,
        };
        Assert.Equal(new[] { "TargetedUserProtectionAction" }, Failed(new Microsoft365SecurityAntiPhishPolicyUiValidator(), policy));
        Assert.Equal(new[] { "TargetedUserActionRecipients" }, Failed(new Microsoft365SecurityAntiPhishPolicyOrgUiValidator(), policy));

        policy.TargetedUserActionRecipients = ["security@contoso.com"];
        Assert.Empty(Failed(new Microsoft365SecurityAntiPhishPolicyOrgUiValidator(), policy));

        policy.EnableTargetedUserProtection = false;
        Assert.Empty(Failed(new Microsoft365SecurityAntiPhishPolicyUiValidator(), policy));
    }

    [Fact]
    public void AntiMalwarePolicy_NotificationAddressesRequiredWhileSwitchedOn()
    {
        var validator = new Microsoft365SecurityAntiMalwarePolicyUiValidator();
        var policy = new Microsoft365SecurityAntiMalwarePolicyUi { EnableExternalSenderAdminNotifications = true, ExternalSenderAdminAddress = "admin" };
        Assert.Equal(new[] { "ExternalSenderAdminAddress" }, Failed(validator, policy));

        policy.ExternalSenderAdminAddress = "admin@contoso.com";
        policy.CustomNotifications = true;
        Assert.Equal(new[] { "CustomExternalBody", "CustomExternalSubject", "CustomFromAddress", "CustomFromName" }, Failed(validator, policy));
    }

    [Fact]
    public void SecuritySettings_ChecksOrganizationPoliciesOnlyWhenOverridingTheGlobalOne()
    {
        var validator = new Microsoft365SecuritySettingsUiValidator();
        var settings = new Microsoft365SecuritySettingsUi
        {
            SpamFilteringEnabled = true,
            SpamFilteringAntiSpamPolicy = new Microsoft365SecurityAntiSpamPolicyUi { BulkThreshold = 0 },
            SendUnifiedAuditLogReportEnabled = true,
            SendUnifiedAuditLogReportEmailAddressToNotify = "ops@contoso.com,audit@contoso.com",
        };
        Assert.Empty(Failed(validator, settings));

        settings.SpamFilteringOverrideGlobalPolicy = true;
        settings.SafeLinksEnabled = true;
        settings.SendUnifiedAuditLogReportEmailAddressToNotify = "ops";
        Assert.Equal(new[] { "SafeLinksDomains", "SendUnifiedAuditLogReportEmailAddressToNotify", "SpamFilteringAntiSpamPolicy.BulkThreshold" },
            Failed(validator, settings));
    }

    [Fact]
    public void GlobalPolicy_ValidatesEachOfItsPolicies()
    {
        var policy = new GlobalExchangeOnlineSecurityPolicyUi();
        policy.AntiSpamPolicy.QuarantineRetentionPeriod = 31;
        policy.AntiPhishPolicy.EnableTargetedDomainsProtection = true;
        policy.AntiPhishPolicy.TargetedDomainProtectionAction = Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Bcc;

        Assert.Equal(new[] { "AntiPhishPolicy.TargetedDomainProtectionAction", "AntiSpamPolicy.QuarantineRetentionPeriod" },
            Failed(new GlobalExchangeOnlineSecurityPolicyUiValidator(), policy));
    }
}

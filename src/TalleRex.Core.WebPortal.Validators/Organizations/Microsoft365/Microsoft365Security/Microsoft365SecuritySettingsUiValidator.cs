/*
 * Validates Microsoft 365 security settings and checks each feature's fields only while that
 * feature is switched on. Each report recipient list must be present and match an address-list
 * pattern. When spam filtering is on and also overrides the global policy, the anti-malware,
 * anti-phish and anti-spam policies are passed to their own validators, each created once when
 * this validator is built.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Microsoft365.Microsoft365Security;

public class Microsoft365SecuritySettingsUiValidator : AbstractValidator<Microsoft365SecuritySettingsUi>
{
    public Microsoft365SecuritySettingsUiValidator()
    {
        When(model => model.SendUnifiedAuditLogReportEnabled, () =>
        {
            RuleFor(model => model.SendUnifiedAuditLogReportEmailAddressToNotify)
                .NotEmpty()
                .Matches(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$");
        });
        
        When(model => model.SafeLinksEnabled, () =>
        {
            RuleFor(model => model.SafeLinksDomains)
                .NotEmpty();
        });
        
        When(model => model.SendGlobalQuarantineReportEnabled, () =>
        {
            RuleFor(model => model.SendGlobalQuarantineReportEmailAddressToNotify)
                .NotEmpty()
                .Matches(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$");
        });
        
        // The three spam blocks share this condition, so if either flag is false none of the
        // nested policies is validated.
        When(model => model is { SpamFilteringEnabled: true, SpamFilteringOverrideGlobalPolicy: true }, () =>
        {
            RuleFor(model => model.SpamFilteringAntiMalwarePolicy)
                .SetValidator(new Microsoft365SecurityAntiMalwarePolicyUiValidator());
        });
        
        When(model => model is { SpamFilteringEnabled: true, SpamFilteringOverrideGlobalPolicy: true }, () =>
        {
            RuleFor(model => model.SpamFilteringAntiPhishPolicy)
                .SetValidator(new Microsoft365SecurityAntiPhishPolicyOrgUiValidator());
        });
        
        When(model => model is { SpamFilteringEnabled: true, SpamFilteringOverrideGlobalPolicy: true }, () =>
        {
            RuleFor(model => model.SpamFilteringAntiSpamPolicy)
                .SetValidator(new Microsoft365SecurityAntiSpamPolicyUiValidator());
        });
    }
}

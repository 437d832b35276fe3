/*
 * Validates a global Exchange Online security policy form model by handing each of its three
 * sub-policies to that sub-policy's own validator, so their errors are reported against this
 * model.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.HostedOrganization;

public class GlobalExchangeOnlineSecurityPolicyUiValidator : AbstractValidator<GlobalExchangeOnlineSecurityPolicyUi>
{
    public GlobalExchangeOnlineSecurityPolicyUiValidator()
    {
        // FluentValidation skips a child validator when its property is null; the partly qualified
        // type name resolves through the enclosing Validators namespaces.
        RuleFor(model => model.AntiMalwarePolicy).SetValidator(new Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUiValidator());
        RuleFor(model => model.AntiPhishPolicy).SetValidator(new Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiPhishPolicyUiValidator());
        RuleFor(model => model.AntiSpamPolicy).SetValidator(new Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiSpamPolicyUiValidator());
    }
}

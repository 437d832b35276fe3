/*
 * Validates the subscriptions policy form as a tree of validators. The root checks the Authorize,
 * Wells Fargo and TaxJar sections only while the policy is enabled and not platform-sourced, and
 * each section validator then runs its own rules only when that section's enabled flag is set. The
 * environment, credential and bank validators have no gate of their own and run whenever their
 * parent reaches them. Saved secrets may stay blank only when the form says it is reusing the
 * stored value. Each parent creates its child validators in its own constructor.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex;

public class SubscriptionsPolicyUiValidator : AbstractValidator<SubscriptionsPolicyUi>
{
    public SubscriptionsPolicyUiValidator()
    {
        // Policy-sourced settings are skipped entirely, so none of the gateway or tax rules run
        // for them.
        When(model => model.PolicyEnabled && (model.Source == SettingsSource.platform) == false, () =>
        {
            // SetValidator skips a null child, so a missing section produces no errors.
            RuleFor(model => model.AuthorizeSettings).SetValidator(new SubscriptionAuthorizeSettingsUiValidator());
            RuleFor(model => model.WellsFargoGatewaySettings).SetValidator(new WellsFargoGatewaySettingsUiValidator());
            RuleFor(model => model.TaxJarSettings).SetValidator(new TaxJarSettingsUiValidator());
        });
    }
}

/// <summary>
/// When AuthorizeEnabled is false, no rule in this validator runs, so a disabled section with blank
/// credentials or negative day counts still passes.
/// </summary>
public class SubscriptionAuthorizeSettingsUiValidator : AbstractValidator<SubscriptionAuthorizeSettingsUi>
{
    public SubscriptionAuthorizeSettingsUiValidator()
    {
        // Both environments must be complete whenever the gateway is enabled, not just the one in
        // use.
        When(model => model.AuthorizeEnabled, () =>
        {
            RuleFor(model => model.ProductionSettings)
                .SetValidator(new SubscriptionAuthorizeEnvironmentUiValidator());
            RuleFor(model => model.SandboxSettings)
                .SetValidator(new SubscriptionAuthorizeEnvironmentUiValidator());

            // Zero is allowed for the day counts; only negative values fail.
            RuleFor(model => model.DaysOverdueBeforeSuspend)
                .GreaterThanOrEqualTo(0);

            RuleFor(model => model.DaysOverdraftBeforeSuspend)
                .GreaterThanOrEqualTo(0);
        });
    }
}

/// <summary>
/// Has no enabled check of its own, so the parent's When decides whether it runs. The transaction
/// key may be blank only while UseExistingTransactionKey is true, for example when editing with the
/// stored key kept.
/// </summary>
public class SubscriptionAuthorizeEnvironmentUiValidator : AbstractValidator<SubscriptionAuthorizeEnvironmentUi>
{
    public SubscriptionAuthorizeEnvironmentUiValidator()
    {
        RuleFor(model => model.LoginId)
            .NotEmpty();

        RuleFor(model => model.TransactionKey)
            .NotEmpty()
            .When(model => model.UseExistingTransactionKey == false);
    }
}

public class WellsFargoGatewaySettingsUiValidator : AbstractValidator<WellsFargoGatewaySettingsUi>
{
    public WellsFargoGatewaySettingsUiValidator()
    {
        When(model => model.WellsFargoGwEnabled, () =>
        {
            // Test credentials are held to the same rules as production ones.
            RuleFor(model => model.ProdutionSettings).SetValidator(new WellsFargoGatewayEnvironmentCredentialsUiValidator());
            RuleFor(model => model.TestSettings).SetValidator(new WellsFargoGatewayEnvironmentCredentialsUiValidator());
            RuleFor(model => model.BankSettings).SetValidator(new WellsFargoGatewayBankSettingsUiValidator());
            // CompanyId is required alongside the nested environment and bank checks whenever the
            // gateway is enabled.
            RuleFor(model => model.CompanyId).NotEmpty();
        });
    }
}

public class WellsFargoGatewayEnvironmentCredentialsUiValidator : AbstractValidator<WellsFargoGatewayEnvironmentCredentialsUi>
{
    public WellsFargoGatewayEnvironmentCredentialsUiValidator()
    {
        RuleFor(model => model.ConsumerKey)
            .NotEmpty();

        // A blank consumer secret passes only when UseExistingConsumerSecret is true.
        RuleFor(model => model.ConsumerSecret)
            .NotEmpty()
            .When(model => model.UseExistingConsumerSecret == false);

        RuleFor(model => model.CertificateThumbprint)
            .NotEmpty();
    }
}

public class WellsFargoGatewayBankSettingsUiValidator : AbstractValidator<WellsFargoGatewayBankSettingsUi>
{
    public WellsFargoGatewayBankSettingsUiValidator()
    {
        RuleFor(model => model.BankName)
            .NotEmpty();

        // The bank ID must be exactly nine digits: 123456789 passes, while 12345678 or 12345678a
        // fail.
        RuleFor(model => model.BankId)
            .NotEmpty()
            .Matches(@"^\d{9}$");

        // The account number allows one to nine digits: 42 passes, 1234567890 fails because it has
        // ten digits, and 12-34 fails on the dash.
        RuleFor(test => test.BankAccountNumber)
            .NotEmpty()
            .Matches(@"^\d{1,9}$");
    }
}

/// <summary>
/// A disabled TaxJar section is accepted with any token value.
/// </summary>
public class TaxJarSettingsUiValidator : AbstractValidator<TaxJarSettingsUi>
{
    public TaxJarSettingsUiValidator()
    {
        When(model => model.TaxJarEnabled, () =>
        {
            // Only a newly entered token is required; reusing the saved one allows blank.
            RuleFor(model => model.ApiToken)
                .NotEmpty()
                .When(model => model.UseExistingApiToken == false);
        });
    }
}

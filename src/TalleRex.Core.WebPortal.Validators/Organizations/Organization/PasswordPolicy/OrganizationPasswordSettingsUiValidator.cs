/*
 * Validates an organization's password settings from the UI against an optional global policy. The
 * cap of 256 on the maximum length always applies. Every other rule runs only when a global policy
 * is attached, so settings without one skip those checks. Inside that block, each organization
 * value must be at least the matching global minimum, and complexity must be on whenever the
 * global policy turns it on. The complexity message comes from the injected localizer.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.PasswordPolicy
{
	public class OrganizationPasswordSettingsUiValidator : AbstractValidator<OrganizationPasswordSettingsUi>
	{
		public OrganizationPasswordSettingsUiValidator(IStringLocalizer<OrganizationPasswordSettingsUiValidator> loc)
		{
			RuleFor(passwordSettingsUi => passwordSettingsUi.MaximumLength)
				.LessThanOrEqualTo(256);

			When(passwordSettingsUi => passwordSettingsUi.GlobalPolicy != null, () =>
			{
				// A null global minimum skips this check. For example, with a global minimum of
				// 12, an organization minimum of 10 fails and 12 passes.
				RuleFor(passwordSettingsUi => passwordSettingsUi.MinimumLength)
					.GreaterThanOrEqualTo(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.MinLength)
					.When(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.MinLength != null);

				// This only works one way: when the global policy leaves complexity off, the
				// organization may still turn it on or off freely.
				RuleFor(passwordSettingsUi => passwordSettingsUi.PasswordComplexityEnabled)
					.Equal(true)
					.When(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.PasswordComplexityEnabled)
					.WithMessage(loc["PasswordComplexityRequired"]);

				// Symbol, uppercase and number minimums apply only while the global policy
				// requires complexity, so they are ignored otherwise; a minimum the global policy
				// leaves empty is no rule.
				RuleFor(passwordSettingsUi => passwordSettingsUi.SymbolsCount)
					.GreaterThanOrEqualTo(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.MinSymbols)
					.When(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.PasswordComplexityEnabled && passwordSettingsUi.GlobalPolicy.MinSymbols != null);

				RuleFor(passwordSettingsUi => passwordSettingsUi.UppercaseLettersCount)
					.GreaterThanOrEqualTo(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.MinUpperCase)
					.When(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.PasswordComplexityEnabled && passwordSettingsUi.GlobalPolicy.MinUpperCase != null);

				RuleFor(passwordSettingsUi => passwordSettingsUi.NumbersCount)
					.GreaterThanOrEqualTo(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.MinNumbers)
					.When(passwordSettingsUi => passwordSettingsUi.GlobalPolicy.PasswordComplexityEnabled && passwordSettingsUi.GlobalPolicy.MinNumbers != null);
			});
		}
	}
}

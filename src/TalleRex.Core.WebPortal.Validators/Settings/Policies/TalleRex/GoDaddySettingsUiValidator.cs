/*
 * Requires the API key and the secret only when the matching reuse flag is off; each flag governs
 * only its own field.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.TalleRex
{
	public class GoDaddySettingsUiValidator : AbstractValidator<GoDaddySettingsUi>
	{
		public GoDaddySettingsUiValidator()
		{
			// With UseExistingApiKey true, an empty key passes.
			RuleFor(x => x.ApiKey)
				.NotEmpty()
				.When(x => !x.UseExistingApiKey);

			RuleFor(x => x.ApiSecret)
				.NotEmpty()
				.When(x => !x.UseExistingApiSecret);
		}
	}
}

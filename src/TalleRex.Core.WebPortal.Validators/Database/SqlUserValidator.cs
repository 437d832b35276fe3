/*
 * Validates a SQL user form: on creation the name is checked by the shared policy validator
 * against the owner's MS SQL or MySQL username policy, and the password pair is checked when
 * creating or replacing it. Values reach the shared validators through RootContextData, which
 * PreValidate fills before any rule runs.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using TalleRex.Core.WebPortal.Validators.Shared;

using UsernamePolicyUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.UsernamePolicyUi;

namespace TalleRex.Core.WebPortal.Validators.Database;

public class SqlUserValidator : AbstractValidator<SqlUserUi>
{
	protected override bool PreValidate(ValidationContext<SqlUserUi> context, FluentValidation.Results.ValidationResult result)
	{
		// Stored in the root context so that child validators sharing this validation run can read
		// the owner and resource group.
		context.RootContextData["UserId"] = context.InstanceToValidate.UserId;
		context.RootContextData["ResourceGroup"] = context.InstanceToValidate.ResourceGroup?.ToString();
		return base.PreValidate(context, result);
	}

	public SqlUserValidator(IDatabasePoliciesController databasePoliciesController, PolicySettingsValidator policySettingsValidator, PasswordValidator passwordValidator)
	{
		//Creating
		When(sqlUser => sqlUser.Id == 0, () =>
		{
			RuleFor(sqlUser => sqlUser.Name)
				.CustomAsync(async (username, context, cancellation) =>
				{
					var resourceGroup = context.InstanceToValidate.ResourceGroup;
					var userId = context.InstanceToValidate.UserId;
					// If either value is missing, no policy limits are stored, but the policy
					// validator below still runs on the name.
					if (resourceGroup is not null && userId is not null)
					{
						// A resource group whose text starts with "mssql", in any case, selects
						// the MS SQL policy; any other value selects the MySQL policy.
						UsernamePolicyUi usernamePolicyUi = resourceGroup.ToString().StartsWith("mssql", StringComparison.OrdinalIgnoreCase) ?
							(await databasePoliciesController.GetMsSqlPolicySettings(userId.Value)).UserNamePolicy :
							(await databasePoliciesController.GetMySqlPolicySettings(userId.Value)).UserNamePolicy;

						// These are written before SetValidator runs, because the rule's
						// components run in order.
						context.RootContextData["Enabled"] = usernamePolicyUi.Enabled;
						context.RootContextData["AllowedSymbols"] = usernamePolicyUi.AllowedSymbols;
						context.RootContextData["MinLength"] = usernamePolicyUi.MinLength;
						context.RootContextData["MaxLength"] = usernamePolicyUi.MaxLength;
					}
				})
				.SetValidator(policySettingsValidator);
		});
		// An existing password may only be kept for a user that is already saved.
		When(sqlUser => !sqlUser.UseExistingPassword || sqlUser.Id == 0, () =>
		{
			RuleFor(sqlUser => sqlUser.Password).NotEmpty().SetValidator(passwordValidator);
			RuleFor(sqlUser => sqlUser.ConfirmPassword).NotEmpty().Equal(sqlUser => sqlUser.Password).WithMessage("Both passwords should be identical");
		});

	}
}

/*
 * Validates an FTP account form. The shared policy and password validators take their settings
 * through RootContextData, which the preceding custom steps fill for the account's user. Password
 * rules apply only to new accounts (Id 0) or when the existing password is not kept, and they
 * require a matching confirmation.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class FtpAccountValidator : AbstractValidator<FtpAccountUi>
{
    public FtpAccountValidator(IWebPoliciesController webPoliciesController, PolicySettingsValidator policySettingsValidator, 
        PasswordValidator passwordValidator, IStringLocalizer<FtpAccountValidator> localize)
    {
        if (localize == null)
        {
            throw new ArgumentNullException(nameof(localize));
        }

        // Adds no failure itself; it fetches the user's FTP account-name policy and stores its
        // fields for the policy validator that follows. UserId must be set, as .Value throws on
        // null.
        RuleFor(account => account.Name).CustomAsync(async (_, context, _) =>
            {
                var ftpPolicies = await webPoliciesController.GetFtpPolicySettings(context.InstanceToValidate.UserId!.Value);

                var usernamePolicy = ftpPolicies.AccountNamePolicy;

                context.RootContextData["Enabled"] = usernamePolicy.Enabled;
                context.RootContextData["AllowedSymbols"] = usernamePolicy.AllowedSymbols;
                context.RootContextData["MinLength"] = usernamePolicy.MinLength;
                context.RootContextData["MaxLength"] = usernamePolicy.MaxLength;
            })
            .SetValidator(policySettingsValidator);

        When(account => !account.UseExistingPassword || account.Id == 0, () =>
        {
            RuleFor(account => account.Password)
                .Custom((_, context) =>
                {
                    // Passes the user and the "ftp" resource group to the password validator in
                    // the same way the name policy is passed above.
                    context.RootContextData["UserId"] = context.InstanceToValidate.UserId!.Value;
                    context.RootContextData["ResourceGroup"] = "ftp";
                })
                .SetValidator(passwordValidator);

            RuleFor(account => account.ConfirmPassword).NotEmpty()
                .Equal(account => account.Password)
                .WithMessage(localize["Message.BothIdentical"]);
        });

        // The folder is required whether or not the password rules apply.
        RuleFor(account => account.Folder).NotNull().NotEmpty();
    }
}

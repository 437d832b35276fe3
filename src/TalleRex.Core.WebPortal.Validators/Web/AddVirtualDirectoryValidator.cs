/*
 * Validates a new virtual directory: its name must satisfy the user's naming policy, and its path
 * must be set.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Web
{
    /// <summary>
    /// DTO validator for adding vritual directory
    /// </summary>
    public class AddVirtualDirectoryValidator : AbstractValidator<WebVirtualDirectoryAddSettingsUi>
    {
        /// <summary>
        /// Creates the validator for adding virtual directory
        /// </summary>
        /// <param name="webPoliciesController">Controller injected for getting the policies</param>
        /// <param name="policySettingsValidator">validator injected for settings validator</param>
        public AddVirtualDirectoryValidator(IWebPoliciesController webPoliciesController,
            PolicySettingsValidator policySettingsValidator)
        {
            // Only loads the user's naming policy into root context data, adding no failure, for
            // PolicySettingsValidator to read, so keep it ahead of SetValidator. With no NotEmpty
            // on this rule, an empty name is judged by the policy validator alone.
            RuleFor(directory => directory.VirtualDirectoryName).CustomAsync(async (directoryName, context, cancellation) =>
            {
                var virtualDirectoriesPolicy =
                    (await webPoliciesController.GetWebPolicySettings(context.InstanceToValidate.UserId))
                    .VirtualDirectoriesNamePolicy;
                context.RootContextData["Enabled"] = virtualDirectoriesPolicy.Enabled;
                context.RootContextData["AllowedSymbols"] =
                    virtualDirectoriesPolicy.AllowedSymbols;
                context.RootContextData["MinLength"] =
                    virtualDirectoriesPolicy.MinLength;
                context.RootContextData["MaxLength"] =
                    virtualDirectoriesPolicy.MaxLength;
            }).SetValidator(policySettingsValidator);

            // NotEmpty also rejects null, so under the default cascade a null path yields two
            // failures.
            RuleFor(directory => directory.Path).NotNull().NotEmpty();
        }
    }
}

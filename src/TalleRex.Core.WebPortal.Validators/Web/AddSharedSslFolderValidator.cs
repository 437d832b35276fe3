/*
 * Validates a new shared SSL folder: the virtual directory name against the user's naming policy,
 * plus a path, a site and an SSL domain that must all be set.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Web
{
    /// <summary>
    /// DTO validator for adding shared ssl folder
    /// </summary>
    public class AddSharedSslFolderValidator : AbstractValidator<AddSharedSslFolderUi>
    {
        /// <summary>
        /// Creates the validator for adding shared ssl folder
        /// </summary>
        /// <param name="webPoliciesController">Controller injected for getting the policies</param>
        /// <param name="policySettingsValidator">validator injected for settings validator</param>
        public AddSharedSslFolderValidator(IWebPoliciesController webPoliciesController,
            PolicySettingsValidator policySettingsValidator)
        {
            // Adds no failures itself. It loads the user's virtual directory naming policy and
            // stores its settings in root context data for PolicySettingsValidator, so it must
            // stay ahead of SetValidator, and the validator has to be run through ValidateAsync.
            RuleFor(sslFolder => sslFolder.VdirName).CustomAsync(async (directoryName, context, cancellation) =>
            {
                // The policy is fetched on every validation, even for an empty name, because the
                // default cascade keeps running the later checks.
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
            }).NotEmpty().SetValidator(policySettingsValidator);
            RuleFor(sslFolder => sslFolder.VdirPath).NotEmpty();
            RuleFor(sslFolder => sslFolder.SiteId).NotEmpty().NotEqual(0);
            RuleFor(sslFolder => sslFolder.SslDomain).NotEmpty();
        }
    }
}

/*
 * Validates a Windows Autopilot template from the UI with FluentValidation. Most fields only need
 * to hold a defined enum value. Name, description and locale have presence or length limits, and
 * locale is cross-checked against the deployment mode. The device name template is checked only
 * when ApplyDeviceNameTemplate is Yes.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device.AutopilotProfiles
{
    public class WindowsAutopilotTemplateUiValidator
        : AbstractValidator<WindowsAutopilotTemplateUi>
    {
        public WindowsAutopilotTemplateUiValidator()
        {
            RuleFor(model => model.Type)
                .IsInEnum();

            RuleFor(model => model.Name)
                .NotEmpty()
                .MaximumLength(128);

            RuleFor(model => model.Description)
                .MaximumLength(1024);

            RuleFor(model => model.DeploymentMode)
                .IsInEnum();

            RuleFor(model => model.AzureAdJoinType)
                .IsInEnum();

            RuleFor(model => model.HybridAzureADJoinSkipConnectivityCheck)
                .IsInEnum();

            RuleFor(model => model.ShowMicrosoftSoftwareLicenseTerms)
                .IsInEnum();

            RuleFor(model => model.ShowPrivacySettings)
                .IsInEnum();

            RuleFor(model => model.HideChangeAccountOptions)
                .IsInEnum();

            RuleFor(model => model.UserAccountType)
                .IsInEnum();

            RuleFor(model => model.PreprovisioningAllowed)
                .IsInEnum();

            // Must fails only when both conditions hold. For example, SelfDeploying with
            // "user-select" fails, but the same locale under any other deployment mode passes.
            RuleFor(model => model.Locale)
                .NotEmpty()
                .Must((model, locale) =>
                            model.DeploymentMode != WindowsAutopilotTemplateDeploymentModeUi.SelfDeploying ||
                            locale != "user-select")
                .WithMessage("Locale cannot be 'User Select' when Deployment Mode is SelfDeploying.");

            RuleFor(model => model.KeyboardSelectionPageSkipped)
                .IsInEnum();

            RuleFor(model => model.ApplyDeviceNameTemplate)
                .IsInEnum();

            // For any value other than Yes, DeviceNameTemplate is not validated, so whatever it
            // holds is accepted.
            When(
                model => model.ApplyDeviceNameTemplate is WindowsAutopilotTemplateYesNoTypeUi.Yes,
                () =>
                {
                    // The regex allows letters, digits, hyphens and the literal macros %SERIAL%
                    // and %RAND:n%. For example, "PC-%RAND:4%" passes but "PC 01" fails. The last
                    // Must rejects digit-only names such as "1234". Its null check leaves a
                    // missing name to NotEmpty.
                    RuleFor(model => model.DeviceNameTemplate)
                        .NotEmpty()
                        .MaximumLength(15)
                            .WithMessage("A maximum of 15 characters are supported.")
                        .Matches(@"^(?:[A-Za-z0-9-]|%SERIAL%|%RAND:\d+%)+$")
                            .WithMessage("Name can only contain letters, numbers, hyphens, %SERIAL%, and %RAND:x% macros, and must not contain spaces.")
                        .Must(name => name == null || !Regex.IsMatch(name, @"^\d+$"))
                            .WithMessage("Name must not contain only numbers.");
                }
            );
        }
    }

}

/*
 * Validates a Windows Intune app configuration entered in the web portal, with FluentValidation
 * rules registered once in the constructor. Each rule casts the interface-typed model to
 * IntuneWinAppConfigUi, so only instances of that class can be validated; any other implementation
 * throws when a rule runs.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

public class IntuneWinAppConfigUiValidator : AbstractValidator<IIntuneAppConfigUi>
{
    public IntuneWinAppConfigUiValidator()
    {
        // NotEmpty rejects null, empty and whitespace-only registry names.
        RuleFor(model => ((IntuneWinAppConfigUi)model).NameInRegistry)
            .NotEmpty().MaximumLength(500);

        // Version may be left empty; only its length is bounded.
        RuleFor(model => ((IntuneWinAppConfigUi)model).Version)
            .MaximumLength(100);

        RuleFor(model => ((IntuneWinAppConfigUi)model).InstallerUrl)
            .NotEmpty().Matches(Constants.HttpLinkRegex).MaximumLength(1000);

        RuleFor(model => ((IntuneWinAppConfigUi)model).InstallerArgs)
            .MaximumLength(1000);

        // Allows one minute up to 1440, a full day; zero is rejected here, while the requirement
        // fields below accept zero.
        RuleFor(model => ((IntuneWinAppConfigUi)model).InstallMinutes)
            .GreaterThan(0).LessThanOrEqualTo(1440);

        RuleFor(model => ((IntuneWinAppConfigUi)model).RequireDiskSpaceMb)
            .GreaterThanOrEqualTo(0).LessThanOrEqualTo(999999);

        RuleFor(model => ((IntuneWinAppConfigUi)model).RequireRamMb)
            .GreaterThanOrEqualTo(0).LessThanOrEqualTo(999999);

        RuleFor(model => ((IntuneWinAppConfigUi)model).RequireCpuNum)
            .GreaterThanOrEqualTo(0).LessThanOrEqualTo(128);

        RuleFor(model => ((IntuneWinAppConfigUi)model).RequireCpuMhz)
            .GreaterThanOrEqualTo(0).LessThanOrEqualTo(99999);

        // IsInEnum rejects numeric values cast into the enum that match no declared member.
        RuleFor(model => ((IntuneWinAppConfigUi)model).InstallBehavior)
            .IsInEnum();

        RuleFor(model => ((IntuneWinAppConfigUi)model).RestartBehavior)
            .IsInEnum();

        RuleFor(model => ((IntuneWinAppConfigUi)model).WindowsArchitecture)
            .IsInEnum();

        RuleFor(model => ((IntuneWinAppConfigUi)model).MinimumSupportedWindowsRelease)
            .IsInEnum();
    }
}

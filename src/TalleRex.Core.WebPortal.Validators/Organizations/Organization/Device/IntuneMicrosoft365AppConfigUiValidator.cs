/*
 * Checks a Microsoft 365 app configuration that arrives through the shared Intune app config
 * interface, casting it to the concrete Microsoft 365 type in every rule; four enum fields must
 * hold declared values and the target version is capped at 256 characters.
 */
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

public class IntuneMicrosoft365AppConfigUiValidator : AbstractValidator<Dto.Organizations.Organization.Devices.IntuneApps.IIntuneAppConfigUi>
{
	/// <summary>
	/// Each rule uses a direct cast, so validating any other implementation of the interface throws
	/// InvalidCastException rather than producing validation errors.
	/// </summary>
	public IntuneMicrosoft365AppConfigUiValidator()
	{
		// IsInEnum fails a number forced into the enum that matches no declared member, for
		// example 99 when no member has that value.
		RuleFor(model => ((Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365.IntuneMicrosoft365AppConfigUi)model).UpdateChannel).IsInEnum();
		RuleFor(model => ((Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365.IntuneMicrosoft365AppConfigUi)model).OfficePlatformArchitecture).IsInEnum();
		RuleFor(model => ((Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365.IntuneMicrosoft365AppConfigUi)model).OfficeSuiteAppDefaultFileFormat).IsInEnum();
		RuleFor(model => ((Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365.IntuneMicrosoft365AppConfigUi)model).InstallProgressDisplayLevel).IsInEnum();
		// A null TargetVersion passes, because the length rule only measures non-null strings.
		RuleFor(model => ((Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365.IntuneMicrosoft365AppConfigUi)model).TargetVersion).MaximumLength(256);
	}
}

/*
 * Validates an IntuneAppUi: name, description and publisher are required and the name and
 * publisher have length caps; optional fields are checked only when filled in; Os and Type must be
 * defined enum values; and Config is required and also passed to a nested validator chosen by its
 * runtime type.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

public class IntuneAppValidator : AbstractValidator<IntuneAppUi>
{
    public IntuneAppValidator()
    {
        RuleFor(model => model.Name).NotEmpty().MaximumLength(512);
        RuleFor(model => model.Description).NotEmpty();
        RuleFor(model => model.Publisher).NotEmpty().MaximumLength(256);
        // Null or empty optional strings skip these blocks entirely, so they pass.
        When(model => !string.IsNullOrEmpty(model.InformationUrl), () =>
        {
            RuleFor(model => model.InformationUrl).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").MaximumLength(256);
        });
        When(model => !string.IsNullOrEmpty(model.PrivacyInformationUrl), () =>
        {
            RuleFor(model => model.PrivacyInformationUrl).Matches(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$").MaximumLength(256);
        });
        When(model => !string.IsNullOrEmpty(model.Developer), () =>
        {
            RuleFor(model => model.Developer).MaximumLength(256);
        });
        When(model => !string.IsNullOrEmpty(model.Owner), () =>
        {
            RuleFor(model => model.Owner).MaximumLength(256);
        });
        When(model => !string.IsNullOrEmpty(model.Notes), () =>
        {
            RuleFor(model => model.Notes);
        });
        RuleFor(model => model.Os).IsInEnum();
        RuleFor(model => model.Type).IsInEnum();
        // A null Config fails here; neither type check below matches null, so no nested validator
        // runs for it.
        RuleFor(model => model.Config).NotNull();
        // A Config of any other type gets only the null check above.
        When(model => model.Config is IntuneWinAppConfigUi, () =>
        {
            RuleFor(model => model.Config).SetValidator(new IntuneWinAppConfigUiValidator());
        });
        When(model => model.Config is IntuneMicrosoft365AppConfigUi, () =>
        {
            RuleFor(model => model.Config).SetValidator(new IntuneMicrosoft365AppConfigUiValidator());
        });
    }
}

/*
 * Rejects a file name that is empty, reserved by Windows or holds characters invalid there, each
 * with its own localized message, using the shared WindowsNameValidator checks.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class CreateFileUiValidator : AbstractValidator<CreateFileUi>
{
    public CreateFileUiValidator(IStringLocalizer<CreateFileUiValidator> loc)
    {
        RuleFor(x => x.FileName).NotEmpty().WithMessage(loc["FileNameRequired"])
            .Must(name => !WindowsNameValidator.IsReserved(name)).WithMessage(loc["FileNameIsReservedWindowsName"])
            .Must(name => !WindowsNameValidator.HasInvalidCharacters(name)).WithMessage(loc["FileNameContainsInvalidCharacters"]);
    }
}

/*
 * Rejects a folder name that is empty, reserved by Windows or holds characters invalid there, with
 * folder-specific localized messages, through the same WindowsNameValidator checks used for file
 * names.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web;

public class CreateFolderUiValidator : AbstractValidator<CreateFolderUi>
{
    public CreateFolderUiValidator(IStringLocalizer<CreateFolderUiValidator> loc)
    {
        RuleFor(x => x.FolderName).NotEmpty().WithMessage(loc["FolderNameRequired"])
            .Must(name => !WindowsNameValidator.IsReserved(name)).WithMessage(loc["FolderNameIsReservedWindowsName"])
            .Must(name => !WindowsNameValidator.HasInvalidCharacters(name)).WithMessage(loc["FolderNameContainsInvalidCharacters"]);
    }
}

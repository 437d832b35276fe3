/*
 * Validates the diagnostic-setting create or update form; its only rule is that the setting name
 * is not null, empty or whitespace.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSecurity
{
    public class DiagnosticSettingsCreateUpdateUiValidator : AbstractValidator<DiagnosticSettingsCreateUpdateUi>
    {
        public DiagnosticSettingsCreateUpdateUiValidator()
        {
            RuleFor(model => model.DiagnosticSettingName)
                .NotEmpty();
        }
    }
}

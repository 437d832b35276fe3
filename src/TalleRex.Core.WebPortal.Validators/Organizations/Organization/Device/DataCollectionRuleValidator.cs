/*
 * Requires a DataCollectionRuleUi Name of 1 to 64 characters.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

public class DataCollectionRuleValidator : AbstractValidator<DataCollectionRuleUi>
{
    public DataCollectionRuleValidator()
    {
        RuleFor(r => r.Name)
            .NotEmpty()
            .MaximumLength(64)
            .Matches("^[a-zA-Z0-9-_]+$");
    }
}

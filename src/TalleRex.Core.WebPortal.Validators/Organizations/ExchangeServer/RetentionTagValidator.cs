/*
 * Requires tag name, retention action and tag type to be non-empty; for a value-type field,
 * NotEmpty also rejects its default value.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;


namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeServer
{
    public class RetentionTagValidator : AbstractValidator<RetentionTagUi>
    {
        public RetentionTagValidator()
        {

            RuleFor(s => s.TagName).NotEmpty();
            RuleFor(s => s.RetentionAction).NotEmpty();
            RuleFor(s => s.TagType).NotEmpty();

        }
    }
}

using FluentValidation;
using TalleRex.Core.WebPortal.Dto.CloudAgreement;

namespace TalleRex.Core.WebPortal.Validators.CloudAgreement
{
    /// <summary>
    /// The contact's details on the public cloud agreement page (CloudAgreementView validates its form before the
    /// attestation is asked for): the first and last name and the e-mail address that the acceptance needs.
    /// </summary>
    public class CloudAgreementAcceptanceDtoValidator : AbstractValidator<CloudAgreementAcceptanceDto>
    {
        public CloudAgreementAcceptanceDtoValidator()
        {
            RuleFor(model => model.FirstName).NotEmpty();
            RuleFor(model => model.LastName).NotEmpty();
            RuleFor(model => model.Email).NotEmpty().EmailAddress();
        }
    }
}

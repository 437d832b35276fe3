/*
 * Requires both subnet address ranges of an Azure domain service model to be non-empty; the two
 * rules run independently, so each missing value produces its own error.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure;

public class AzureDomainServiceModelValidator : AbstractValidator<AzureDomainServiceModel>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="AzureDomainServiceModelValidator" /> class.
    /// </summary>
    public AzureDomainServiceModelValidator()
    {
       RuleFor(model => model.DomainServiceSubnetAddressRange).NotEmpty(); 
       RuleFor(model => model.WorkloadSubnetAddressRange).NotEmpty();
    }

    #endregion
}

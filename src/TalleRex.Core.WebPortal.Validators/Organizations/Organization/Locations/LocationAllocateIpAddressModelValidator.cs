/*
 * Validates a request to allocate a list of IP addresses to a location: a location id above zero
 * and a non-empty list are both required, and each listed address must parse in the shared mode.
 */
using System.Linq;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Locations;

public class LocationAllocateIpAddressModelValidator : AbstractValidator<LocationAllocateIpAddressModel>
{
    private readonly IpAddressValidator _ipAddressValidator;
    private const IpAddressValidator.IpValidationMode VALIDATION_MODE = IpAddressValidator.IpValidationMode.Both;

    public LocationAllocateIpAddressModelValidator(IpAddressValidator ipAddressValidator, 
        IStringLocalizer<LocationAllocateIpAddressModelValidator> localize)
    {
        _ipAddressValidator = ipAddressValidator;

        // The localized text covers only GreaterThan, so a null id gets the default NotNull
        // message, while an id of 0 gets LocationMustBeSelected.
        RuleFor(model => model.LocationId)
            .NotNull()
            .GreaterThan(0)
            .WithMessage(localize["LocationMustBeSelected"]);

        RuleFor(model => model.IpAddresses)
            .NotNull()
            .Must(x => x != null && x.Any())
            .WithMessage(localize["IPAddressIsRequired"]);

        // The per-item check is skipped for a null or empty list, which the rule above already
        // reports; the message lambda is evaluated each time an item fails.
        RuleForEach(model => model.IpAddresses)
            .Must(ip =>
            {
                return _ipAddressValidator.ValidateIpAddress(ip, VALIDATION_MODE, out _);

            })
            .When(model => model.IpAddresses != null && model.IpAddresses.Any())
            .WithMessage(_ => _ipAddressValidator.GetInvalidIpMessage(VALIDATION_MODE));

    }

}

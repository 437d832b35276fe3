/*
 * Validates one IP address row of a location in the UI: the address, NAT address, subnet mask and
 * gateway are each optional and checked only when non-blank. The address fields go through the
 * injected validator's address parse and the mask through its mask check, all in one shared mode.
 * This validator makes no cross-field family check.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Locations;

public class LocationIpAddressUiValidator : AbstractValidator<LocationIpAddressUi>
{
    private readonly IpAddressValidator _ipAddressValidator;
    private const IpAddressValidator.IpValidationMode VALIDATION_MODE = IpAddressValidator.IpValidationMode.Both;

    public LocationIpAddressUiValidator(IpAddressValidator ipAddressValidator)
    {
        _ipAddressValidator = ipAddressValidator;

        // A blank or whitespace value skips the check, so an empty field is valid; the message
        // text is fetched once, when the validator is built.
        RuleFor(model => model.IpAddress)
            .Must(x =>
            {
                return _ipAddressValidator.ValidateIpAddress(x, VALIDATION_MODE, out _);

            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.IpAddress);
            })
            .WithMessage(_ipAddressValidator.GetInvalidIpMessage(VALIDATION_MODE));

        RuleFor(model => model.NatAddress)
            .Must(x =>
            {
                return _ipAddressValidator.ValidateIpAddress(x, VALIDATION_MODE, out _);

            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.NatAddress);
            })
            .WithMessage(_ipAddressValidator.GetInvalidIpMessage(VALIDATION_MODE));

        // The mask uses the separate mask check and its own message rather than the address parse.
        RuleFor(model => model.SubnetMask)
            .Must(x =>
            {
                return _ipAddressValidator.ValidateSubnetMask(x, VALIDATION_MODE);

            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.SubnetMask);
            })
            .WithMessage(_ipAddressValidator.GetInvalidMaskMessage(VALIDATION_MODE));

        RuleFor(model => model.GatewayAddress)
            .Must(x =>
            {
                return _ipAddressValidator.ValidateIpAddress(x, VALIDATION_MODE, out _);

            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.GatewayAddress);
            })
            .WithMessage(_ipAddressValidator.GetInvalidIpMessage(VALIDATION_MODE));

    }
}

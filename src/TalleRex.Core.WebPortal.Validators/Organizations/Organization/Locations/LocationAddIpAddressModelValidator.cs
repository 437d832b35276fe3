/*
 * Validates a request to add an IP range to a location: start address, end address and subnet mask
 * are each optional, but any non-blank value must pass the injected IpAddressValidator in one
 * shared mode. Two further rules require start and end to be in the same address family, through a
 * private helper that reparses both addresses only to read the family each one reports. All rules
 * and their error texts are built once in the constructor.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Locations;

public class LocationAddIpAddressModelValidator : AbstractValidator<LocationAddIpAddressModel>
{
    private readonly IpAddressValidator _ipAddressValidator;
    /// <summary>
    /// One mode is passed to every parse, mask check and message lookup, so the message shown
    /// matches the check that failed.
    /// </summary>
    private const IpAddressValidator.IpValidationMode VALIDATION_MODE = IpAddressValidator.IpValidationMode.Both;

    public LocationAddIpAddressModelValidator(IpAddressValidator ipAddressValidator)
    {
        _ipAddressValidator = ipAddressValidator;

        RuleFor(model => model.StartIpAddress)
            .Must(x =>
            {
                return _ipAddressValidator.ValidateIpAddress(x, VALIDATION_MODE, out _);

            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.StartIpAddress);
            })
            .WithMessage(_ipAddressValidator.GetInvalidIpMessage(VALIDATION_MODE));

        RuleFor(model => model.EndIpAddress)
            .Must(x =>
            {
                return _ipAddressValidator.ValidateIpAddress(x, VALIDATION_MODE, out _);

            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.EndIpAddress);
            })
            .WithMessage(_ipAddressValidator.GetInvalidIpMessage(VALIDATION_MODE));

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

        // This rule has no When guard because the helper itself passes when either address is
        // blank; a family mismatch is reported on both the start and the end field.
        RuleFor(model => model.StartIpAddress)
            .Must((model, prop) =>
            {
                return AddressFamilyShouldBeTheSame(model);
            })
            .WithMessage(_ipAddressValidator.GetIpNotSameFamilyTypeMessage());

        RuleFor(model => model.EndIpAddress)
            .Must((model, prop) =>
            {
                return AddressFamilyShouldBeTheSame(model);
            })
            .When(x =>
            {
                return !string.IsNullOrWhiteSpace(x.EndIpAddress);
            })
            .WithMessage(_ipAddressValidator.GetIpNotSameFamilyTypeMessage());

    }
    private bool AddressFamilyShouldBeTheSame(LocationAddIpAddressModel model)
    {
        if (string.IsNullOrWhiteSpace(model.StartIpAddress)
            || string.IsNullOrWhiteSpace(model.EndIpAddress))
        {
            return true;
        }

        // The boolean result is ignored here and only the family outputs are compared; badly
        // formed addresses are already reported by the per-field rules above.
        _ipAddressValidator.ValidateIpAddress(model.StartIpAddress, VALIDATION_MODE, out var startIpAddressFamily);

        _ipAddressValidator.ValidateIpAddress(model.EndIpAddress, VALIDATION_MODE, out var endIpAddressFamily);

        return startIpAddressFamily == endIpAddressFamily;
    }

}

/*
 * Validates an IP address edit form: a pool is required, and the start address must be present and
 * accepted by the shared IpAddressValidator. The end address, internal IP, subnet mask and gateway
 * get the same check only when filled in.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Settings.IpAddresses;

public class IpAddressEditModelValidator : AbstractValidator<IpAddressEditModel>
{
	/// <summary>
	/// Every address check below is run in this one mode.
	/// </summary>
	private const IpAddressValidator.IpValidationMode ValidationMode = IpAddressValidator.IpValidationMode.Both;

	public IpAddressEditModelValidator(IpAddressValidator ipAddressValidator)
	{
		RuleFor(x => x.Pool).NotEmpty();

		// The out value is thrown away, because only the pass or fail result counts.
		RuleFor(x => x.AddressFrom).NotEmpty().Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));
		// A null or empty optional field skips its rule, so leaving any of these four blank never
		// causes a failure.
		When(x => String.IsNullOrEmpty(x.AddressTo) == false, () =>
		{
			RuleFor(x => x.AddressTo).Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));
		});
		When(x => String.IsNullOrEmpty(x.InternalIp) == false, () =>
		{
			RuleFor(x => x.InternalIp).Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));
		});
		When(x => String.IsNullOrEmpty(x.SubnetMask) == false, () =>
		{
			RuleFor(x => x.SubnetMask).Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));
		});
		When(x => String.IsNullOrEmpty(x.DefaultGateway) == false, () =>
		{
			RuleFor(x => x.DefaultGateway).Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));
		});
	}
}

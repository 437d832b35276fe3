/*
 * Checks a VirtualNetworkUi: Ip must be non-empty and accepted by the injected IpAddressValidator
 * in IPv4 mode, and Vlan must be zero or more.
 */
using System.Net.Sockets;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Settings;

    public class VirtualNetworkUiValidator : AbstractValidator<VirtualNetworkUi>
    {
        /// <summary>
        /// Shared by the check and its message so both use the same IPv4 mode.
        /// </summary>
        private const IpAddressValidator.IpValidationMode ValidationMode = IpAddressValidator.IpValidationMode.V4;

        public VirtualNetworkUiValidator(IpAddressValidator ipAddressValidator)
        {
            RuleFor(model => model.Ip)
                .NotEmpty()
                .Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _))
                .WithMessage(ipAddressValidator.GetInvalidIpMessage(ValidationMode));

            RuleFor(model => model.Vlan)
                .GreaterThanOrEqualTo(0);
        }
    }

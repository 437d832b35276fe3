using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Shared;

/// <summary>
/// Checks IP addresses and subnet masks typed into forms, for IPv4, IPv6 or either, and gives the
/// matching error messages.
/// </summary>
public class IpAddressValidator : IValidationService
{
    public enum IpValidationMode
    {
        V4,
        V6,
        Both
    }

    private readonly IStringLocalizer<IpAddressValidator> _localize;

    public IpAddressValidator(IStringLocalizer<IpAddressValidator> localize)
    {
        _localize = localize;
    }

    /// <summary>
    /// True when the value is an address of a family the mode allows; family is that of the
    /// parsed address, or Unknown when it does not parse. IPv4 needs all four dotted parts, as
    /// IPAddress.TryParse alone also takes short forms such as "10.1".
    /// </summary>
    public bool ValidateIpAddress(string? value, IpValidationMode mode, out AddressFamily family)
    {
        family = AddressFamily.Unknown;
        if (!TryParse(value, out var address))
        {
            return false;
        }

        family = address.AddressFamily;
        return IsAllowed(family, mode);
    }

    /// <summary>
    /// True when the value is a mask of an allowed family whose bits are all ones followed by
    /// all zeros, such as 255.255.255.0 or ffff:ffff:ffff:ffff::.
    /// </summary>
    public bool ValidateSubnetMask(string? value, IpValidationMode mode)
    {
        if (!TryParse(value, out var address) || !IsAllowed(address.AddressFamily, mode))
        {
            return false;
        }

        var zeroSeen = false;
        foreach (var b in address.GetAddressBytes())
        {
            for (var bit = 7; bit >= 0; bit--)
            {
                var isOne = (b & (1 << bit)) != 0;
                if (isOne && zeroSeen)
                {
                    return false;
                }

                zeroSeen |= !isOne;
            }
        }

        return true;
    }

    public string GetInvalidIpMessage(IpValidationMode mode) => mode switch
    {
        IpValidationMode.V4 => _localize["InvalidIpV4Address"],
        IpValidationMode.V6 => _localize["InvalidIpV6Address"],
        _ => _localize["InvalidIpAddress"]
    };

    public string GetInvalidMaskMessage(IpValidationMode mode) => mode switch
    {
        IpValidationMode.V4 => _localize["InvalidIpV4SubnetMask"],
        IpValidationMode.V6 => _localize["InvalidIpV6SubnetMask"],
        _ => _localize["InvalidSubnetMask"]
    };

    public string GetIpNotSameFamilyTypeMessage() => _localize["IpNotSameFamilyType"];

    private static bool TryParse(string? value, out IPAddress address)
    {
        address = IPAddress.None;
        var text = value?.Trim();
        if (string.IsNullOrEmpty(text) || !IPAddress.TryParse(text, out var parsed))
        {
            return false;
        }

        if (parsed.AddressFamily == AddressFamily.InterNetwork && text.Split('.').Length != 4)
        {
            return false;
        }

        address = parsed;
        return true;
    }

    private static bool IsAllowed(AddressFamily family, IpValidationMode mode) => mode switch
    {
        IpValidationMode.V4 => family == AddressFamily.InterNetwork,
        IpValidationMode.V6 => family == AddressFamily.InterNetworkV6,
        _ => family is AddressFamily.InterNetwork or AddressFamily.InterNetworkV6
    };
}

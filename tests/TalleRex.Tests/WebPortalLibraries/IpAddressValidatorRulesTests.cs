using System.Net;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Validators.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Validators.Settings;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Tests.WebPortalLibraries;

public class IpAddressValidatorRulesTests
{
    private static readonly IpAddressValidator Ip = new(new StringLocalizer<IpAddressValidator>(
        new ResourceManagerStringLocalizerFactory(Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));

    private static readonly string V4 = IPAddress.Loopback.ToString();
    private static readonly string V6 = IPAddress.IPv6Loopback.ToString();

    [Fact]
    public void VirtualNetwork_TakesOnlyFullIpV4AndNonNegativeVlan()
    {
        var validator = new VirtualNetworkUiValidator(Ip);

        Assert.True(validator.Validate(new VirtualNetworkUi { Ip = V4, Vlan = 0 }).IsValid);
        Assert.False(validator.Validate(new VirtualNetworkUi { Ip = V6, Vlan = 0 }).IsValid);
        Assert.False(validator.Validate(new VirtualNetworkUi { Ip = "127.1", Vlan = 0 }).IsValid);
        Assert.False(validator.Validate(new VirtualNetworkUi { Ip = V4, Vlan = -1 }).IsValid);
    }

    [Fact]
    public void LocationRange_EndsMustShareAFamily_AndMaskBitsMustBeContiguous()
    {
        var validator = new LocationAddIpAddressModelValidator(Ip);
        var mask = new IPAddress(new byte[] { 255, 255, 255, 0 }).ToString();
        var holeyMask = new IPAddress(new byte[] { 255, 0, 255, 0 }).ToString();

        Assert.True(validator.Validate(new LocationAddIpAddressModel { StartIpAddress = V4, EndIpAddress = V4, SubnetMask = mask }).IsValid);

        var mixed = validator.Validate(new LocationAddIpAddressModel { StartIpAddress = V4, EndIpAddress = V6 });
        Assert.Contains(mixed.Errors, e => e.PropertyName == "EndIpAddress");

        var badMask = validator.Validate(new LocationAddIpAddressModel { StartIpAddress = V4, EndIpAddress = V4, SubnetMask = holeyMask });
        Assert.Equal("SubnetMask", Assert.Single(badMask.Errors).PropertyName);
    }
}

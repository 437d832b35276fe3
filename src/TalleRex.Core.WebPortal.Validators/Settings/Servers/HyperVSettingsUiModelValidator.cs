/*
 * Checks the server settings for the HyperV-style provider, where each group of rules depends on
 * flags in the model. A root folder is required unless storage spaces are used. The templates path
 * is checked only for the "HyperV" provider. The three private-network addresses are checked only
 * outside SCVMM mode and when the network format is not "0".
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Settings.Servers;

public class HyperVSettingsUiModelValidator : AbstractValidator<HyperVSettingsUi>
{
    /// <summary>
    /// This mode is shared by all three address checks below, which discard the out value and use
    /// only the boolean result.
    /// </summary>
    private const IpAddressValidator.IpValidationMode ValidationMode = IpAddressValidator.IpValidationMode.Both;

    public HyperVSettingsUiModelValidator(IpAddressValidator ipAddressValidator)
    {
        When(x => !x.UseStorageSpaces, () =>
        {
            RuleFor(x => x.RootFolder).NotEmpty();
        });

        // A null Provider skips this rule, and case is ignored, so "hyperv" also requires
        // OsTemplatesPath.
        When(x => x.Provider != null && x.Provider.Equals("HyperV", StringComparison.InvariantCultureIgnoreCase), () =>
        {
            RuleFor(x => x.OsTemplatesPath).NotEmpty();
        });

        RuleFor(x => x.ExportedVpsPath).NotEmpty();

        // A null PrivateNetworkFormat is not equal to "0", so in that case the three address rules
        // still run.
        When(x => !x.IsHyperVscvmm && !string.Equals(x.PrivateNetworkFormat, "0", StringComparison.InvariantCulture), () =>
        {
            RuleFor(x => x.PrivateDefaultGateway)
                .Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));

            RuleFor(x => x.PrivatePreferredNameServer)
                .Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));

            RuleFor(x => x.PrivateAlternateNameServer)
                .Must(x => ipAddressValidator.ValidateIpAddress(x, ValidationMode, out _));
        });
    }
}

using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.Keeper;

/// <summary>
/// The credential vocabulary for a Keeper connection: a SCIM provisioning token scoped to one node, and
/// the region of the Keeper data centre that issued it.
/// </summary>
public static class KeeperSecretKeys
{
    /// <summary>
    /// Token and Region are the keys Secret() looks values up by. The credential descriptors below
    /// use the same constants.
    /// </summary>
    public const string Token = "token";

    /// <summary>
    /// The Keeper data-centre host, a key rather than an address because Keeper hosts each region on its
    /// own domain.
    /// </summary>
    public const string Region = "region";

    /// <summary>US, <c>keepersecurity.com</c>.</summary>
    public const string RegionUs = "us";

    /// <summary>EU, <c>keepersecurity.eu</c>.</summary>
    public const string RegionEu = "eu";

    /// <summary>AU, <c>keepersecurity.com.au</c>.</summary>
    public const string RegionAu = "au";

    /// <summary>CA, <c>keepersecurity.ca</c>.</summary>
    public const string RegionCa = "ca";

    /// <summary>JP, <c>keepersecurity.jp</c>.</summary>
    public const string RegionJp = "jp";

    /// <summary>GovCloud, <c>govcloud.keepersecurity.us</c> — the one region on a different suffix.</summary>
    public const string RegionUsGov = "usgov";

    /// <summary>
    /// The provider address the API is reached on, derived from the stored data-centre key.
    ///
    /// <para>
    /// A connection with no region stored is refused rather than silently sent to a default host.
    /// </para>
    /// </summary>
    public static string Host(ConnectorConnection connection)
    {
        // Trimmed and lower-cased so that " EU " or "Eu" still maps to RegionEu.
        var region = connection.Secret(Region).Trim().ToLowerInvariant();

        // An empty region and an unknown one get separate messages. Both throw KeeperApiException
        // instead of returning a failed result, so callers see an exception. The unknown value is
        // echoed after normalising, e.g. " XX " becomes 'xx'.
        return region switch
        {
            RegionUs => "keepersecurity.com",
            RegionEu => "keepersecurity.eu",
            RegionAu => "keepersecurity.com.au",
            RegionCa => "keepersecurity.ca",
            RegionJp => "keepersecurity.jp",
            RegionUsGov => "govcloud.keepersecurity.us",
            "" => throw new KeeperApiException(
                "This Keeper connection has no region stored. Replace the credentials and choose the "
                    + "Keeper region."),
            _ => throw new KeeperApiException(
                $"'{region}' is not a Keeper region. Replace the credentials and choose the Keeper region."),
        };
    }

    /// <summary>
    /// The region choices use the same constants the Host switch maps. A new region needs an entry
    /// both here and there, or it is offered but rejected.
    /// </summary>
    public static IReadOnlyList<ConnectorCredentialDescriptor> Descriptors { get; } =
    [
        new ConnectorCredentialDescriptor
        {
            Key = Token,
            Label = "SCIM provisioning token",
            Kind = ConnectorCredentialKind.Secret,
            Required = true,
            HelpText =
                "In the Keeper Admin Console open Admin, select the node whose people TalleRex should "
                    + "manage, then Provisioning, Add Method, SCIM, and Generate a token. Copy the token "
                    + "before saving the method — Keeper shows it only once. The token works only for that node.",
        },
        new ConnectorCredentialDescriptor
        {
            Key = Region,
            Label = "Keeper region",
            Kind = ConnectorCredentialKind.Choice,
            Required = true,
            HelpText =
                "The data centre of the customer's Keeper organization — the domain of the SCIM Endpoint URL "
                    + "Keeper shows next to the token (keepersecurity.com is US).",
            Choices =
            [
                new ConnectorSettingChoice(RegionUs, "US (keepersecurity.com)"),
                new ConnectorSettingChoice(RegionEu, "EU (keepersecurity.eu)"),
                new ConnectorSettingChoice(RegionAu, "Australia (keepersecurity.com.au)"),
                new ConnectorSettingChoice(RegionCa, "Canada (keepersecurity.ca)"),
                new ConnectorSettingChoice(RegionJp, "Japan (keepersecurity.jp)"),
                new ConnectorSettingChoice(RegionUsGov, "US GovCloud (govcloud.keepersecurity.us)"),
            ],
        },
    ];

    /// <summary>
    /// A Keeper account belongs to the node its SCIM token was issued for, so the identifier is the
    /// node's id number — the integer at the end of the provisioning URL Keeper shows next to <see cref="Token"/>.
    /// </summary>
    public static ConnectorExternalOrgIdField ExternalOrgIdField { get; } = new()
    {
        Label = "Keeper Node ID",
        Required = true,
        HelpText =
            "The number at the end of the SCIM Endpoint URL Keeper shows next to the token "
                + "(…/api/rest/scim/v2/<node id>); pasting the whole URL also works. It must be the node the "
                + "token was issued for: a token used against the wrong node is refused, but a token issued for "
                + "the wrong node works and manages the wrong people — Test Connection lists who it can see so "
                + "that can be checked. People in the node's sub-nodes are not covered: Keeper's SCIM manages "
                + "one node only.",
    };
}

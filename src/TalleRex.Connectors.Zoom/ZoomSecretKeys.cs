using System.Collections.Generic;

using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Zoom;

public static class ZoomSecretKeys
{
    /// <summary>
    /// Stored secret keys; changing either string orphans credentials already saved under the old
    /// key.
    /// </summary>
    public const string ClientId = "clientId";
    public const string ClientSecret = "clientSecret";

    /// <summary>
    /// Both halves of a Server-to-Server OAuth app, because Zoom will not issue a token from either
    /// alone.
    /// </summary>
    public static IReadOnlyList<ConnectorCredentialDescriptor> Descriptors { get; } = new[]
    {
        new ConnectorCredentialDescriptor
        {
            // Both entries are required, because Zoom will not issue a token without the ID and
            // secret together.
            Key = ClientId,
            Label = "Client ID",
            Kind = ConnectorCredentialKind.Secret,
            Required = true,
            HelpText = "From the Server-to-Server OAuth app in the customer's Zoom App Marketplace.",
        },
        new ConnectorCredentialDescriptor
        {
            Key = ClientSecret,
            Label = "Client secret",
            Kind = ConnectorCredentialKind.Secret,
            Required = true,
            HelpText = "The client secret from the same Server-to-Server OAuth app. TalleRex never displays it again once saved.",
        },
    };

    /// <summary>
    /// The Zoom account ID. Zoom issues the access token for this account, so a wrong value fails
    /// at sign-in.
    /// </summary>
    public static ConnectorExternalOrgIdField? ExternalOrgIdField { get; } = new()
    {
        Label = "Zoom Account ID",
        Required = true,
        HelpText =
            "Shown on the Server-to-Server OAuth app's App Credentials page, next to the client ID. The access "
          + "token is issued for this account, so a wrong value fails at sign-in rather than later.",
    };
}

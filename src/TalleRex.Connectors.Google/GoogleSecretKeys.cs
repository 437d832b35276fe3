using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Google;

/// <summary>
/// The credential vocabulary for a Google connection: a service account with domain-wide
/// delegation, and the administrator it acts as.
/// </summary>
public static class GoogleSecretKeys
{
    public const string ServiceAccountEmail = "serviceAccountEmail";
    public const string PrivateKey = "privateKey";
    public const string AdminEmail = "adminEmail";
    public const string ClientId = "clientId";

    public static IReadOnlyList<ConnectorCredentialDescriptor> Descriptors { get; } =
    [
        new ConnectorCredentialDescriptor
        {
            Key = ServiceAccountEmail,
            Label = "Service account email",
            Kind = ConnectorCredentialKind.Text,
            Required = true,
            HelpText = "The client_email of the service account's JSON key."
        },
        new ConnectorCredentialDescriptor
        {
            Key = PrivateKey,
            Label = "Service account private key (PEM)",
            Kind = ConnectorCredentialKind.MultiLineSecret,
            Required = true,
            HelpText = "The private_key of the service account's JSON key, from -----BEGIN PRIVATE KEY----- on."
        },
        new ConnectorCredentialDescriptor
        {
            Key = AdminEmail,
            Label = "Administrator to act as",
            Kind = ConnectorCredentialKind.Text,
            Required = true,
            HelpText = "A super administrator of the customer's Google Workspace; the service account acts as them."
        },
        new ConnectorCredentialDescriptor
        {
            Key = ClientId,
            Label = "Service account client ID",
            Kind = ConnectorCredentialKind.Text,
            HelpText = "The client_id of the service account, the one entered in domain-wide delegation."
        },
    ];

    /// <summary>The tenant is named by its primary domain.</summary>
    public static ConnectorExternalOrgIdField ExternalOrgIdField { get; } = new()
    {
        Label = "Primary domain",
        Required = true,
        HelpText = "The customer's primary Google Workspace domain, for example example.com."
    };
}

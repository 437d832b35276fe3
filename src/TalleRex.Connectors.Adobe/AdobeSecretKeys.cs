/*
 * Describes what an Adobe connection must be given before it can run: two required credential
 * entries and a required organization ID, which AdobeConnector hands out unchanged as its
 * CredentialDescriptors and ExternalOrgIdField.
 */
using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Adobe;

public static class AdobeSecretKeys
{
    /// <summary>
    /// Reused as the descriptors' Key values below, so the constant and the collected field share
    /// one name.
    /// </summary>
    public const string ClientId = "clientId";
    public const string ClientSecret = "clientSecret";

    public static IReadOnlyList<ConnectorCredentialDescriptor> Descriptors { get; } = new[]
    {
        new ConnectorCredentialDescriptor
        {
            Key = ClientId,
            Label = "Client ID",
            Kind = ConnectorCredentialKind.Text,
            Required = true,
            HelpText = "From the OAuth Server-to-Server credential on your project in the Adobe Developer Console."
        },

        new ConnectorCredentialDescriptor
        {
            Key = ClientSecret,
            Label = "Client secret",
            Kind = ConnectorCredentialKind.Text,
            Required = true,
            HelpText = "The client secret issued alongside the client ID. Adobe shows it only in the Developer Console; TalleRex never displays it again once saved."
        }
    };

    public static ConnectorExternalOrgIdField ExternalOrgIdField { get; } = new()
    {
        Label = "Adobe organization ID",
        Required = true,
        HelpText = "The IMS organization id, ending in '@AdobeOrg'. Find it in the Adobe Admin Console under Settings, Identity — or in the URL while signed in to the console."
    };
}

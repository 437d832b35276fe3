using System.Collections.Generic;
using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Slack;

/// <summary>
/// Keys for a Slack connection's encrypted credentials, and the metadata that
/// tells TalleRex how to ask for each one.
/// </summary>
public static class SlackSecretKeys
{
    /// <summary>
    /// The single token, as the key in <c>Credentials</c>: a <c>xoxp-</c>
    /// user token, because the admin scope cannot be carried by a bot token.
    /// </summary>
    public const string Token = "token";

    /// <summary>
    /// Both prefixes are public constants. The token's kind can be told from its start; the help
    /// text names the bot prefix as the wrong kind of token.
    /// </summary>
    public const string UserTokenPrefix = "xoxp-";
    public const string BotTokenPrefix = "xoxb-";

    /// <summary>
    /// The app's manifest, as <c>api.slack.com/apps</c> expects to receive it
    /// as a JSON manifest.
    ///
    /// Only <c>user</c> scopes: <c>users:read</c> for directory lookups,
    /// <c>users:read.email</c> to read addresses, <c>team.billing:read</c> to
    /// know who fair billing has marked free, <c>admin</c> to manage member
    /// accounts, and <c>admin.teams:read</c> with <c>admin.users:write</c> to
    /// place people in an organization's workspaces.
    ///
    /// <c>org_deploy_enabled</c> allows installing to the whole Enterprise
    /// Grid organization.
    /// </summary>
    public const string AppManifest = """
        {"display_information":{"name":"TalleRex"},"oauth_config":{"scopes":{"user":["users:read","users:read.email","team.billing:read","admin","admin.teams:read","admin.users:write"]}},"settings":{"org_deploy_enabled":true}}
        """;

    /// <summary>
    /// The descriptor list is built once and shared between all calls.
    /// </summary>
    public static IReadOnlyList<ConnectorCredentialDescriptor> Descriptors { get; } =
    [
        new()
        {
            Key = Token,
            Label = "User OAuth token",
            Kind = ConnectorCredentialKind.Secret,
            Required = true,
            HelpText =
                "At api.slack.com/apps choose Create New App, From a manifest, pick the workspace, switch to JSON and paste: " +
                "{\"display_information\":{\"name\":\"TalleRex\"},\"oauth_config\":{\"scopes\":{\"user\":[\"users:read\",\"users:read.email\",\"team.billing:read\",\"admin\",\"admin.teams:read\",\"admin.users:write\"]}},\"settings\":{\"org_deploy_enabled\":true}} — " +
                // On Enterprise Grid the app is installed to the organization,
                // otherwise into the single workspace.
                "then install the app: on Enterprise Grid with 'Install to organization' by an organization owner or admin, " +
                "otherwise into the workspace by a workspace owner or admin. Paste the User OAuth Token from OAuth & " +
                "Permissions; it begins 'xoxp-'. Not the Client ID or Secret, and not a bot token ('xoxb-'), which cannot carry the admin scope."
        }
    ];
}

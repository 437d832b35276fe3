/*
 * Defines the extra settings a DocuSign connection stores and describes each one for a settings
 * screen through Descriptors. It also turns the stored strings into typed answers. Every reader
 * calls connection.Setting with a fallback value of its own and trims the result. Booleans go
 * through Flag, so only the text "true", in any letter case, turns an option on. CanCloseUsers
 * combines two settings, and IsReadOnly reports the externally-provisioned switch; callers decide
 * what to do with either answer.
 */
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.DocuSign;

/// <summary>
/// Settings DocuSign management adds on top of a DocuSign Connection's own configuration.
/// </summary>
public static class DocuSignSettingKeys
{
    /// <summary>
    /// Key plus its two allowed values. Only IsDemo compares against EnvironmentDemo, so any stored
    /// value other than "demo" counts as production.
    /// </summary>
    public const string Environment = "environment";
    public const string EnvironmentProduction = "production";
    public const string EnvironmentDemo = "demo";

    /// <summary>
    /// These two keys together decide CanCloseUsers: closing is allowed when a recipient is set or
    /// when the override flag is true.
    /// </summary>
    public const string TransferEnvelopesTo = "transferEnvelopesTo";
    public const string AllowCloseWithoutEnvelopeTransfer = "allowCloseWithoutEnvelopeTransfer";

    /// <summary>
    /// Read by PermissionProfile and Groups when accounts are created; both are returned as empty
    /// when the setting is blank.
    /// </summary>
    public const string DefaultPermissionProfile = "defaultPermissionProfile";
    public const string DefaultGroups = "defaultGroups";

    /// <summary>
    /// Read only through IsReadOnly, which treats anything but "true" as false.
    /// </summary>
    public const string ExternallyProvisioned = "externallyProvisioned";

    /// <summary>
    /// Key of the callback descriptor. RedirectUri does not read this key; it builds the address
    /// from the literal path instead.
    /// </summary>
    public const string ConsentRedirectUri = "consentRedirectUri";

    /// <summary>
    /// One descriptor per key above, with labels, defaults, kinds and help text. Descriptors with
    /// no Kind or DefaultValue keep whatever ConnectorSettingDescriptor gives them.
    /// </summary>
    public static IReadOnlyList<ConnectorSettingDescriptor> Descriptors { get; } =
    [
        new()
        {
            Key = Environment,
            Label = "DocuSign environment",
            DefaultValue = EnvironmentProduction,
            Required = true,
            Kind = ConnectorSettingKind.Choice,
            Choices =
            [
                new(EnvironmentProduction, "Production (live account)"),
                new(EnvironmentDemo, "Developer sandbox (demo)")
            ],
            HelpText = "Developer accounts and production accounts are entirely separate at DocuSign: " +
                       "different account servers, different integration keys, different users. " +
                       "A key from one will never authenticate against the other, so a wrong value " +
                       "here fails at sign-in rather than quietly touching the wrong customer."
        },
        new()
        {
            Key = ConsentRedirectUri,
            Label = "Consent redirect URI (copy into DocuSign)",
            Kind = ConnectorSettingKind.CallbackUrl,
            DefaultValue = "/connector-consent",
            HelpText = "TalleRex's own address, shown here to be copied. Add it to the redirect URIs " +
                       "on the integration key in DocuSign's Apps and Keys page, exactly as it appears — " +
                       "DocuSign compares the two as strings, so a differing port or a trailing slash is a " +
                       "different URI and it will refuse to show the consent page at all. It is where " +
                       "DocuSign sends the administrator's browser after approving; TalleRex reads the " +
                       "outcome and returns them to this page with the result. If the field is empty, set " +
                       "Portal URL under Settings, System Settings, Account Settings first."
        },
        new()
        {
            Key = TransferEnvelopesTo,
            Label = "Transfer closed users' envelopes to",
            HelpText = "Email address of the DocuSign user who should take over a departing person's " +
                       "envelopes. Closing a DocuSign user does not move the envelopes they own: " +
                       "in-flight signature requests stay attached to an account nobody can sign in to, " +
                       "and completed agreements stay filed under it. TalleRex will not close anyone " +
                       "until this is set, or until the option below is turned on. The move itself stays " +
                       "manual — DocuSign's API can only set up transfer rules for envelopes sent from now " +
                       "on, so handing over what somebody already owns is done with Custody Transfer in " +
                       "DocuSign's own console. TalleRex checks that this person exists and prints the " +
                       "exact instruction when it closes the account."
        },
        new()
        {
            Key = AllowCloseWithoutEnvelopeTransfer,
            Label = "Allow closing users with no envelope recipient set",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText = "Off by default. Turning this on lets offboarding close DocuSign users while their " +
                       "envelopes stay behind on the closed account. Reasonable when the customer does not " +
                       "use DocuSign for anything that has to be retrievable later; otherwise it quietly " +
                       "strands signed contracts."
        },
        new()
        {
            Key = DefaultPermissionProfile,
            Label = "Permission profile for new users",
            HelpText = "Name of the DocuSign permission profile to apply to accounts TalleRex creates, " +
                       "for example 'DS Sender'. Leave blank to use whatever the DocuSign account treats as " +
                       "its default. Getting this wrong grants more rights than intended, so it is " +
                       "deliberately not guessed."
        },
        new()
        {
            Key = DefaultGroups,
            Label = "Groups for new users",
            HelpText = "Comma-separated DocuSign group names to add newly created users to, for example " +
                       "'Sales, Contracts'. Groups drive shared templates and folder access, so a user " +
                       "created without them can sign in and see nothing."
        },
        new()
        {
            Key = ExternallyProvisioned,
            Label = "Accounts are provisioned by another system (read-only)",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText = "Turn this on when DocuSign users are created and closed from somewhere else — " +
                       "typically DocuSign's own SCIM provisioning from Microsoft Entra ID. TalleRex " +
                       "then keeps reporting seats, cost and waste but refuses to create, close or " +
                       "reactivate anyone, so the two systems cannot fight over the same accounts. If an " +
                       "Entra access group is set on the connection, TalleRex still adds people to it " +
                       "and removes them from it — with SCIM, that group membership is what creates and " +
                       "closes their DocuSign accounts."
        }
    ];

    /// <summary>
    /// Trims and ignores case, so " Demo " selects the sandbox. An empty or unknown value is not
    /// demo.
    /// </summary>
    public static bool IsDemo(ConnectorConnection connection) =>
        connection.Setting(Environment, EnvironmentProduction).Trim()
            .Equals(EnvironmentDemo, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// True only when the stored flag reads "true"; a missing setting falls to the false default
    /// passed to Flag.
    /// </summary>
    public static bool IsReadOnly(ConnectorConnection connection) =>
        Flag(connection, ExternallyProvisioned, false);

    /// <summary>
    /// Trimmed email of the envelope recipient. An empty string means no recipient is set, which
    /// CanCloseUsers relies on.
    /// </summary>
    public static string TransferTarget(ConnectorConnection connection) =>
        connection.Setting(TransferEnvelopesTo, "").Trim();

    /// <summary>
    /// Example: a recipient of "  " trims to length 0, so the result depends on the override flag
    /// alone, and with the default "false" closing is refused.
    /// </summary>
    public static bool CanCloseUsers(ConnectorConnection connection) =>
        TransferTarget(connection).Length > 0 ||
        Flag(connection, AllowCloseWithoutEnvelopeTransfer, false);

    /// <summary>
    /// Profile name, trimmed. Empty means no profile is chosen and the account's own default is
    /// left to apply.
    /// </summary>
    public static string PermissionProfile(ConnectorConnection connection) =>
        connection.Setting(DefaultPermissionProfile, "").Trim();

    /// <summary>
    /// Splits on commas, trims each entry and drops blanks. "Sales, Contracts" gives ["Sales",
    /// "Contracts"], while "" or ",," gives an empty list.
    /// </summary>
    public static IReadOnlyList<string> Groups(ConnectorConnection connection) =>
        connection.Setting(DefaultGroups, "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToList();

    /// <summary>
    /// Builds the callback from the same path used as the descriptor's DefaultValue, so both show
    /// the same address.
    /// </summary>
    public static string RedirectUri(ConnectorConnection connection) =>
        connection.CallbackUrl("/connector-consent");

    /// <summary>
    /// The default becomes the text "true" or "false" before comparison. Only "true" after
    /// trimming, ignoring case, passes, so "yes" or "1" read as false.
    /// </summary>
    private static bool Flag(ConnectorConnection connection, string key, bool defaultValue) =>
        connection.Setting(key, defaultValue ? "true" : "false").Trim()
            .Equals("true", StringComparison.OrdinalIgnoreCase);
}

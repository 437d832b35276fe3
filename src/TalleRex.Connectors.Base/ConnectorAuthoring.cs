namespace TalleRex.Connectors.Base;

/// <summary>How a credential is entered and stored.</summary>
public enum ConnectorCredentialKind
{
    /// <summary>A masked, single-line value</summary>
    Secret,
    /// <summary>
    /// Material with line breaks -- a signing key's PEM, above all -- which a single-line
    /// input cannot carry without losing the breaks it needs.
    /// </summary>
    MultiLineSecret,
    /// <summary>
    /// A non-sensitive identifier the operator supplies as learned from the provider.
    /// </summary>
    Text,
    /// <summary>An operator decision among a fixed set.</summary>
    Choice,
}

/// <summary>The scope a custom field (setting or credential) is collected at.</summary>
[Flags]
public enum ConnectorSettingScope
{
    /// <summary>A tenant-wide credential or setting for the connector (e.g. an app registration)</summary>
    Connection  = 1,
    /// <summary>A per-user credential or setting (e.g. an enrollment password)</summary>
    User        = 2,
}

/// <summary>The shape of value a setting takes; the portal uses it to pick an input control.</summary>
public enum ConnectorSettingKind
{
    /// <summary>Free text</summary>
    Text,
    /// <summary>On/off</summary>
    Boolean,
    /// <summary>
    /// One of <see cref="ConnectorSettingDescriptor.Choices"/> — a closed set the operator
    /// picks from rather than typing.
    /// </summary>
    Choice,
    /// <summary>Integer</summary>
    Number,
    /// <summary>
    /// A callback URL derived from a configurable base, which the operator enters in the
    /// external provider to complete setup.
    /// </summary>
    CallbackUrl,
}

/// <summary>What a <see cref="ISaaSConnector"/> supports. Capability-gated at the UI and API layers.</summary>
[Flags]
public enum ConnectorCapabilities
{
    /// <summary>
    /// Flags: a connector combines values with bitwise OR, and each new capability needs the next
    /// unused bit.
    /// </summary>
    None                 = 0,
    /// <summary>List licenses and per-user assignments</summary>
    Inventory            = 1 << 0,
    /// <summary>Usage/activity telemetry</summary>
    Usage                = 1 << 1,
    /// <summary>Create a user and assign Licenses</summary>
    Provisioning         = 1 << 2,
    /// <summary>Remove a user from the account</summary>
    Deprovisioning       = 1 << 3,
    /// <summary>Create a tenant account</summary>
    AccountCreate        = 1 << 4,
    /// <summary>Disable/suspend a tenant account</summary>
    AccountDisable       = 1 << 5,
    /// <summary>
    /// Remove a user from the account while leaving the account in place, where the
    /// vendor supports that distinctly.
    /// </summary>
    AccountRemoveFromOrg = 1 << 6,
    /// <summary>
    /// Irreversible account deletion, gated separately from <see cref="AccountDisable"/>
    /// and <see cref="Deprovisioning"/>.
    /// </summary>
    AccountDelete        = 1 << 7,
    /// <summary>
    /// Read the organisation's pool position and each user's own storage.
    /// </summary>
    Storage              = 1 << 8,
    /// <summary>
    /// Read an organisation's external sign-on (IdP/SSO) configuration.
    /// </summary>
    SsoRead              = 1 << 9,
    /// <summary>
    /// Configure federation on the provider side; gates ProvisionSsoAsync separately from read-only
    /// SsoRead.
    /// </summary>
    SsoProvision         = 1 << 10,
}

using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Adobe;

/// <summary>
/// Setting keys this connector reads off <c>ProvisioningContext.Settings</c>, and
/// the <see cref="ConnectorSettingDescriptor"/> list that surfaces them as a form,
/// so the web app builds the form without hardcoding any connector's fields.
///
/// These are the PER-ORGANISATION knobs an operator legitimately needs to vary. Process-
/// level configuration (token endpoint, scopes, UMAPI base URL, timeout) stays on
/// <c>AdobeOptions</c>.
/// </summary>
public static class AdobeSettingKeys
{
    /// <summary>How the user's Adobe identity is owned. Default <c>enterpriseId</c>.</summary>
    public const string IdentityType = "identityType";

    /// <summary>Federated ID directories only: the trusted domain. Not needed when the username is an email.</summary>
    public const string FederatedDomain = "federatedDomain";

    /// <summary>What a delete means: <c>removeFromOrg</c> (default, recoverable) or <c>deleteAccount</c> (permanent).</summary>
    public const string DeleteBehavior = "deleteBehavior";

    /// <summary>Create the Adobe identity if it does not exist yet. Default true.</summary>
    public const string AutoCreateIdentity = "autoCreateIdentity";

    /// <summary>
    /// Stored setting values for the identity type; each must match one of the Choices in the
    /// descriptor, since the form only offers those.
    /// </summary>
    public const string IdentityAdobeId = "adobeId";
    public const string IdentityEnterpriseId = "enterpriseId";
    public const string IdentityFederatedId = "federatedId";

    /// <summary>
    /// Stored values for the delete behaviour. The delete-account option does not apply to personal
    /// Adobe IDs, per the help text.
    /// </summary>
    public const string DeleteBehaviorRemoveFromOrg = "removeFromOrg";
    public const string DeleteBehaviorDeleteAccount = "deleteAccount";

    /// <summary>
    /// The settings form, in presentation order, so the web app builds the form
    /// from this rather than hardcoding Adobe's fields.
    /// </summary>
    public static IReadOnlyList<ConnectorSettingDescriptor> Descriptors { get; } =
    [
        new()
        {
            // Keys are the setting names the form stores, so renaming a constant changes which
            // stored value is read.
            Key = IdentityType,
            Label = "Identity type",
            Kind = ConnectorSettingKind.Choice,
            DefaultValue = IdentityEnterpriseId,
            Required = true,
            HelpText = "How accounts are owned in Adobe. Enterprise and Federated IDs belong to the organization "
                + "and can be deleted; a personal Adobe ID can only be removed from the organization. "
                + "Federated ID requires SSO to be configured in the Adobe Admin Console.",
            Choices =
            [
                new(IdentityEnterpriseId, "Enterprise ID (organization-owned)"),
                new(IdentityFederatedId, "Federated ID (organization-owned, SSO)"),
                new(IdentityAdobeId, "Adobe ID (personal, cannot be deleted)"),
            ],
        },
        new()
        {
            Key = FederatedDomain,
            Label = "Federated domain",
            Kind = ConnectorSettingKind.Text,
            HelpText = "Only needed for Federated ID directories whose usernames are not email addresses. "
                + "Leave blank when users sign in with their email address.",
        },
        new()
        {
            Key = DeleteBehavior,
            Label = "When a user is deleted in TalleRex",
            Kind = ConnectorSettingKind.Choice,
            DefaultValue = DeleteBehaviorRemoveFromOrg,
            HelpText = "Removing from the organization releases the licences but keeps the person's Adobe "
                + "identity and files. Deleting is permanent and is not possible for personal Adobe IDs.",
            Choices =
            [
                new(DeleteBehaviorRemoveFromOrg, "Remove from the organization (keep the account)"),
                new(DeleteBehaviorDeleteAccount, "Delete the Adobe account permanently"),
            ],
        },
        new()
        {
            Key = AutoCreateIdentity,
            Label = "Create the Adobe account if it does not exist",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "true",
            HelpText = "When on, provisioning creates the Adobe identity before assigning licences. When off, the "
                + "person must already exist in Adobe (for example auto-created by their first SSO sign-in).",
        },
    ];
}

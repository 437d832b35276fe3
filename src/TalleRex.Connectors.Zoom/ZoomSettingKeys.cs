using System.Collections.Generic;

using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Zoom;

public static class ZoomSettingKeys
{
    /// <summary>
    /// Stored setting keys; renaming any of them orphans values already saved on connections.
    /// </summary>
    public const string CreateAction = "createAction";
    public const string DeleteBehavior = "deleteBehavior";
    public const string TransferEmail = "transferEmail";
    public const string AllowDeleteWithoutTransfer = "allowDeleteWithoutTransfer";
    public const string IncludePhoneLicenses = "includePhoneLicenses";

    // ---------------------------------------------------------------------
    // How a newly provisioned account gets into Zoom.
    //
    // Zoom's /users endpoint takes an <c>action</c>, and the value decides whether the person is
    // emailed, whether the account is usable immediately, and whether SSO is involved at all. The
    // default sends an invitation and leaves the account pending.
    // ---------------------------------------------------------------------
    public const string CreateActionCreate     = "create";
    /// <summary>
    /// custCreate and autoCreate skip the invitation; autoCreate depends on SSO already being
    /// configured in Zoom, which cannot be checked from here.
    /// </summary>
    public const string CreateActionCustCreate = "custCreate";
    public const string CreateActionAutoCreate = "autoCreate";

    // ---------------------------------------------------------------------
    // What "deprovision" means in Zoom. Deleting is destructive and irreversible — the account's
    // meetings, webinars and cloud recordings are destroyed (or moved only where an email address is
    // nominated). Unlinking is the safe fallback: the account stays, the person no longer owns it,
    // and the seat is released.
    // ---------------------------------------------------------------------
    public const string DeleteBehaviorRemoveFromOrg = "removeFromOrg";
    /// <summary>
    /// These values are stored as the setting; DeprovisionUserAsync reads the removal mode from its
    /// argument, not from this setting.
    /// </summary>
    public const string DeleteBehaviorDeleteAccount = "deleteAccount";

    /// <summary>
    /// Per-connection options. Each carries its own consequence, because a Zoom permanent delete has
    /// no undo — the descriptors say plainly what each choice does.
    /// </summary>
    public static IReadOnlyList<ConnectorSettingDescriptor> Descriptors { get; } = new[]
    {
        new ConnectorSettingDescriptor
        {
            // Required with an invitation default, so a connection that never set it still creates
            // pending, emailed accounts.
            Key = CreateAction,
            Label = "How to create new Zoom accounts",
            Kind = ConnectorSettingKind.Choice,
            DefaultValue = CreateActionCreate,
            Required = true,
            HelpText =
                "Sending an invitation leaves the account pending until the person accepts it, so provisioning is not "
              + "finished when TalleRex reports success. The silent options create a usable account immediately, but "
              + "'no email, requires SSO' only works when single sign-on is already configured in Zoom.",
            Choices =
            [
                new ConnectorSettingChoice(CreateActionCreate,     "Send an invitation email (account stays pending)"),
                new ConnectorSettingChoice(CreateActionCustCreate, "Create silently, no email (managed by TalleRex)"),
                new ConnectorSettingChoice(CreateActionAutoCreate, "Create silently, no email (requires SSO)"),
            ],
        },
        new ConnectorSettingDescriptor
        {
            Key = DeleteBehavior,
            Label = "When a user is deleted in TalleRex",
            Kind = ConnectorSettingKind.Choice,
            DefaultValue = DeleteBehaviorRemoveFromOrg,
            HelpText =
                "Unlinking removes the person from this Zoom account and releases their seat, but leaves their own "
              + "Zoom identity intact. Deleting is permanent and destroys their content unless it is transferred to "
              + "someone else first.",
            Choices =
            [
                new ConnectorSettingChoice(DeleteBehaviorRemoveFromOrg, "Unlink from the Zoom account (keep their identity)"),
                new ConnectorSettingChoice(DeleteBehaviorDeleteAccount, "Delete the Zoom account permanently"),
            ],
        },
        new ConnectorSettingDescriptor
        {
            Key = TransferEmail,
            Label = "Transfer deleted users' content to",
            Kind = ConnectorSettingKind.Text,
            HelpText =
                "Email address of the Zoom user who should inherit a deleted person's meetings, webinars and cloud "
              + "recordings. Zoom destroys all of it permanently if nobody is nominated, so this is required before "
              + "a permanent delete will run.",
        },
        new ConnectorSettingDescriptor
        {
            Key = AllowDeleteWithoutTransfer,
            Label = "Allow permanent deletion with no transfer target",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText =
                "Off by default. Turning this on lets a permanent delete proceed with nobody nominated to inherit the "
              + "content, which destroys that person's meetings and recordings irreversibly.",
        },
        new ConnectorSettingDescriptor
        {
            Key = IncludePhoneLicenses,
            Label = "Include Zoom Phone calling plans in the licence inventory",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "true",
            HelpText =
                "Zoom Phone seats are billed separately and are a common source of waste. Turn this off if the account "
              + "does not use Zoom Phone, or if the credential lacks the phone read scope.",
        },
    };
}

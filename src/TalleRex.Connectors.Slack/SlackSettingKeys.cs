using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.Slack;

/// <summary>
/// Setting keys, their readers and the descriptors shown on the connection form; each reader falls
/// back to the same default its descriptor declares.
/// </summary>
public static class SlackSettingKeys
{
    /// <summary>The Slack plan. Slack's provisioning API exists only on Business+ and Enterprise Grid, so on Free and
    /// Pro the connection can only report members and waste.</summary>
    public const string Plan = "plan";

    /// <summary>
    /// Any value other than PlanFreePro, including a missing or misspelled setting, counts as
    /// Business+, so the check compares trimmed and case-insensitive against the one reporting-only
    /// value.
    /// </summary>
    public static bool IsFreeOrPro(ConnectorConnection connection) =>
        connection.Setting(Plan, PlanBusinessPlus).Trim().Equals(PlanFreePro, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Only the text "true", trimmed and in any case, turns read-only on; a missing, empty or
    /// unrecognised value leaves writes enabled.
    /// </summary>
    public static bool IsReadOnly(ConnectorConnection connection) =>
        connection.Setting(ExternallyProvisioned, "false").Trim().Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A missing setting yields an empty list, and stray commas or blanks such as "Main, ,Support"
    /// drop out, giving ["Main", "Support"]; duplicates are kept.
    /// </summary>
    public static IReadOnlyList<string> Workspaces(ConnectorConnection connection) =>
        connection.Setting(DefaultWorkspaces, "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToList();

    /// <summary>
    /// These stored values must match the Choices below exactly, or IsFreeOrPro stops recognising
    /// the reporting-only plan.
    /// </summary>
    public const string PlanFreePro = "freePro";
    public const string PlanBusinessPlus = "businessPlus";

    /// <summary>Accounts are managed by another system (SCIM from Entra ID, Okta, …). TalleRex then stops writing
    /// users and only reports, so two provisioners cannot fight over the same account.</summary>
    public const string ExternallyProvisioned = "externallyProvisioned";

    /// <summary><para>Comma-separated workspace names or ids that a newly-invited Enterprise Grid user is added to.
    /// Empty means the organization's only workspace, or the organization's configured defaults.</para>
    /// <para>On Enterprise Grid an account is created — and reactivated — at organization level only, in no
    /// workspace at all. Ignored on a standalone workspace.</para></summary>
    public const string DefaultWorkspaces = "defaultWorkspaces";

    /// <summary>
    /// Order here is the order the form shows; DefaultWorkspaces has no default, so an unset value
    /// reads as empty.
    /// </summary>
    public static IReadOnlyList<ConnectorSettingDescriptor> Descriptors { get; } = new[]
    {
        new ConnectorSettingDescriptor
        {
            // Defaults to Business+ so that existing connections without the setting keep their
            // write access.
            Key = Plan,
            Label = "Slack plan",
            Kind = ConnectorSettingKind.Choice,
            DefaultValue = PlanBusinessPlus,
            HelpText =
                "Slack's provisioning API exists only on Business+ and Enterprise Grid. On Free and Pro TalleRex "
                + "can report members and waste, but cannot invite, deactivate or reactivate anybody — there is no "
                + "supported API for it. Test Connection reads the plan from Slack and tells you if this setting does "
                + "not match it.",
            Choices = new[]
            {
                new ConnectorSettingChoice(PlanBusinessPlus, "Business+ or Enterprise Grid"),
                new ConnectorSettingChoice(PlanFreePro, "Free or Pro (reporting only)"),
            },
        },
        new ConnectorSettingDescriptor
        {
            Key = DefaultWorkspaces,
            Label = "Workspaces for new users (Enterprise Grid only)",
            Kind = ConnectorSettingKind.Text,
            HelpText =
                "Comma-separated workspace names or ids, for example 'Main, Support'. On Enterprise Grid an account "
                + "is created — and reactivated — at organization level only, in no workspace, so a person has "
                + "nowhere to sign in to until they are added to one. TalleRex adds them to these workspaces after "
                + "creating or reactivating the account. Leave empty to use the organization's workspace when it has "
                + "only one; with several, leave empty only if the Slack organization has default workspaces "
                + "configured. Ignored on a standalone workspace. Test Connection shows where new users will go.",
        },
        new ConnectorSettingDescriptor
        {
            Key = ExternallyProvisioned,
            Label = "Accounts are provisioned by another system (read-only)",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText =
                "Turn this on when Slack accounts are created and deactivated from somewhere else — typically SCIM "
                + "provisioning from Microsoft Entra ID or Okta. TalleRex then keeps reporting members and waste "
                + "but does not invite, deactivate or reactivate anybody, so the two systems cannot fight over the "
                + "same people.",
        },
    };
}

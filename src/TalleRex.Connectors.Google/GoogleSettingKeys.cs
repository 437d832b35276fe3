using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.Google;

/// <summary>
/// Settings Google Workspace management adds on top of a Google Connection's own configuration.
/// </summary>
public static class GoogleSettingKeys
{
    public const string ExternallyProvisioned = "externallyProvisioned";
    public const string TransferFilesTo = "transferFilesTo";
    public const string AllowDeleteWithoutTransfer = "allowDeleteWithoutTransfer";
    public const string ReleaseLicenseOnSuspend = "releaseLicenseOnSuspend";
    public const string IncludeAddOnLicenses = "includeAddOns";
    public const string DefaultOrgUnitPath = "orgUnitPath";
    public const string ReportDriveStorage = "reportDriveStorage";
    public const string ManageSso = "manageSso";
    public const string BillingPlan = "billingPlan";
    public const string BillingPlanFlexible = "flexible";
    public const string BillingPlanCommitted = "committed";

    public static IReadOnlyList<ConnectorSettingDescriptor> Descriptors { get; } =
    [
        new()
        {
            Key = ExternallyProvisioned,
            Label = "Accounts are provisioned by another system",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText = "Turn this on when Google accounts are created and removed elsewhere. TalleRex then " +
                       "reports licences but does not create, suspend, delete or re-license anybody."
        },
        new()
        {
            Key = TransferFilesTo,
            Label = "Transfer deleted users' files to",
            HelpText = "Email address of the Google user who inherits a deleted person's Drive files. Deleting " +
                       "a Google account destroys its files, so TalleRex refuses to delete anyone until this " +
                       "is set or deletion without a transfer is allowed below."
        },
        new()
        {
            Key = AllowDeleteWithoutTransfer,
            Label = "Allow deleting users with no file recipient set",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText = "Off by default. Turning this on lets offboarding delete Google accounts and their files."
        },
        new()
        {
            Key = ReleaseLicenseOnSuspend,
            Label = "Release licences when suspending",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "true",
            HelpText = "Google bills for licences a suspended account still holds. On by default, so " +
                       "suspending also releases them."
        },
        new()
        {
            Key = IncludeAddOnLicenses,
            Label = "Include add-on licences",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "true",
            HelpText = "Read every licensed product, not only the Workspace editions."
        },
        new()
        {
            Key = DefaultOrgUnitPath,
            Label = "Organizational unit for new users",
            DefaultValue = "/",
            HelpText = "Path of the organizational unit new accounts are created in, for example '/Staff'."
        },
        new()
        {
            Key = BillingPlan,
            Label = "Billing plan",
            Kind = ConnectorSettingKind.Choice,
            DefaultValue = BillingPlanCommitted,
            Choices =
            [
                new(BillingPlanFlexible, "Flexible (billed monthly for seats held)"),
                new(BillingPlanCommitted, "Annual / committed")
            ],
            HelpText = "On a flexible plan a released seat comes off the next invoice; on a committed plan " +
                       "the bill does not change until renewal."
        },
        new()
        {
            Key = ReportDriveStorage,
            Label = "Report Drive storage and shared drives",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText = "Needs the Drive and Data Transfer scopes in the service account's domain-wide delegation."
        },
        new()
        {
            Key = ManageSso,
            Label = "Monitor and manage single sign-on",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText = "Needs the Cloud Identity inbound SSO scope in the service account's domain-wide delegation."
        }
    ];

    public static bool IsReadOnly(ConnectorConnection connection) => Flag(connection, ExternallyProvisioned, false);

    public static bool IsDriveEnabled(ConnectorConnection connection) => Flag(connection, ReportDriveStorage, false);

    public static bool IsSsoEnabled(ConnectorConnection connection) => Flag(connection, ManageSso, false);

    public static bool ReleaseLicensesOnSuspend(ConnectorConnection connection) => Flag(connection, ReleaseLicenseOnSuspend, true);

    public static bool IncludeAddOns(ConnectorConnection connection) => Flag(connection, IncludeAddOnLicenses, true);

    public static bool AllowsDeleteWithoutTransfer(ConnectorConnection connection) =>
        Flag(connection, AllowDeleteWithoutTransfer, false);

    /// <summary>Empty when unset.</summary>
    public static string TransferTarget(ConnectorConnection connection) =>
        connection.Setting(TransferFilesTo, "").Trim();

    /// <summary>The org unit for new accounts; "/" (the top) when unset.</summary>
    public static string OrgUnitPath(ConnectorConnection connection)
    {
        var path = connection.Setting(DefaultOrgUnitPath, "").Trim();
        return path.Length == 0 ? "/" : path.StartsWith('/') ? path : "/" + path;
    }

    /// <summary>Any plan other than one set to flexible counts as prepaid.</summary>
    public static bool SeatsArePrepaid(ConnectorConnection connection) =>
        !connection.Setting(BillingPlan, "").Trim().Equals(BillingPlanFlexible, StringComparison.OrdinalIgnoreCase);

    /// <summary>Only "true" (any case, trimmed) turns a flag on; an absent value takes the default.</summary>
    private static bool Flag(ConnectorConnection connection, string key, bool defaultValue) =>
        connection.Setting(key, defaultValue ? "true" : "false").Trim()
            .Equals("true", StringComparison.OrdinalIgnoreCase);
}

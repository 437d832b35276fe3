/*
 * Turns drift-report rows into string cells for a workbook. GetHeaders returns ten column titles,
 * and GetRows maps each row through GetFields into ten cells in the same order, so the two lists
 * must change together. GetFileName builds the workbook name from the organization name, its id
 * and the date.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

/// <summary>
///     Transport-agnostic column contract for the User Roles Drift report workbook:
///     headers, rows and the file name.
/// </summary>
public static class UserRolesDriftTable
{
    /// <summary> Fixed format, no timezone conversion. </summary>
    public const string DateFormat = "yyyy-MM-dd HH:mm";

    public static IReadOnlyList<string> GetHeaders(UserRolesDriftExcelLabelsUi labels)
    {
        ArgumentNullException.ThrowIfNull(labels);

        return
        [
            labels.User, labels.UserPrincipalName, labels.UserRoles,
            labels.Issue, labels.CanBeFixed, labels.WhyNot,
            labels.Conflict, labels.Pending, labels.Status, labels.LastChecked
        ];
    }

    public static IReadOnlyList<IReadOnlyList<string>> GetRows(
        IEnumerable<UserRoleDriftReportRowUi> rows,
        UserRolesDriftExcelLabelsUi labels)
    {
        ArgumentNullException.ThrowIfNull(rows);
        ArgumentNullException.ThrowIfNull(labels);

        // Every row uses the same labels, and ToList builds all rows at once.
        return rows.Select(row => GetFields(row, labels)).ToList();
    }

    /// <summary> UserRoles-drift-{org-safe}-{yyyyMMdd}.xlsx </summary>
    public static string GetFileName(string? organizationName, int orgItemId, DateTime date)
    {
        // The date part uses invariant eight-digit year-month-day.
        var orgPart = CsvExportHelper.SanitizeFileNamePart(organizationName, orgItemId.ToString(CultureInfo.InvariantCulture), 60);
        return $"UserRoles-drift-{orgPart}-{date.ToString("yyyyMMdd", CultureInfo.InvariantCulture)}.xlsx";
    }

    private static IReadOnlyList<string> GetFields(UserRoleDriftReportRowUi row, UserRolesDriftExcelLabelsUi labels)
    {
        // Every status except CouldNotVerify counts as an issue row. For CouldNotVerify rows, the
        // yes/no cells and WhyNot stay null.
        var isIssue = row.Status != UserRolesStatusUi.CouldNotVerify;
        // When the display name is blank or whitespace, the principal name is used instead.
        var display = string.IsNullOrWhiteSpace(row.DisplayName) ? row.UserPrincipalName : row.DisplayName;
        var issue = row.IssueDescription;
        var canBeFixed = Yes(row.CanFix);
        // WhyNot is filled only for an issue row that cannot be fixed.
        var whyNot = isIssue && !row.CanFix ? row.CannotFixReason : null;
        var conflict = Yes(row.IsConflict);
        var pending = Yes(row.IsPending);

        // This local function uses isIssue and labels. It is called above its declaration, which
        // C# allows.
        string? Yes(bool value) => !isIssue
            ? null
            : (value ? labels.Yes : labels.No);
        // Any status other than the two labelled ones falls back to the enum member name, without
        // translation.
        var status = row.Status switch
        {
            UserRolesStatusUi.Issues => labels.StatusIssues,
            UserRolesStatusUi.CouldNotVerify => labels.StatusCouldNotVerify,
            _ => row.Status.ToString()
        };

        // A default CheckedDate leaves the last cell null. Any other date is written with
        // DateFormat in invariant culture, with no time zone conversion.
        return
        [
            display, row.UserPrincipalName, row.UserRoles, issue,
            canBeFixed, whyNot, conflict, pending, status,
            row.CheckedDate == default
                ? null
                : row.CheckedDate.ToString(DateFormat, CultureInfo.InvariantCulture)
        ];
    }
}

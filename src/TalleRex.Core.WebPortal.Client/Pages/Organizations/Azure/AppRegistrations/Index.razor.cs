/*
 * Shows an organization's Azure application links in a paged table, lets the user change each
 * link's status and justification, and downloads a spreadsheet report. OrgItemId from the query
 * string scopes both the table load and the report download. Each edit changes the row in place at
 * once, records the row id in a set that blocks further edits on that row until the call finishes,
 * and restores the old value if the call throws. Helper methods turn status codes, risk levels and
 * consent decisions into localized labels and CSS classes for display.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AppRegistrations;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AppRegistrations;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    [Inject] protected IAzureAppRegistrationsController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected CommonJS CommonJs { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// The same key is both the dropdown item key that OnReportItemSelected checks and the
    /// localization resource key for the item's label.
    /// </summary>
    private const string AzureAppsReportKey = "AzureAppsReport";
    private SimpleTable<AzureApplicationTenantLinkUi> _table = null!;

    /// <summary>
    /// This is a single-entry list, rebuilt on each access.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<string>> ReportItems =>
    [
        new(AzureAppsReportKey, LocalizationHelper.Localize<Index>(this, AzureAppsReportKey)),
    ];

    private async Task OnReportItemSelected(string key)
    {
        // Keys other than the report key are ignored, so no download starts for them.
        if (key != AzureAppsReportKey)
            return;

        try
        {
            // The spinner is disposed when the try block is left, so it is hidden on both return
            // paths and before the catch shows its toast.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            byte[]? file = await Controller.GetOrganizationAzureAppsReportFile(OrgItemId);

            // A null or zero-length array is treated as a failed report, not as an empty file to
            // save.
            if (file is null || file.Length == 0)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "Message_ReportFailed"));
                return;
            }

            // For OrgItemId 42 the name is AzureAppsReport_42_ followed by the current UTC date as
            // yyyy-MM-dd and .xlsx.
            await CommonJs.SaveAs($"AzureAppsReport_{OrgItemId}_{DateTime.UtcNow:yyyy-MM-dd}.xlsx", file);
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "Message_ReportFailed"));
        }
    }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// These codes are the only ones offered in the status dropdown, and StatusLabel maps them to
    /// Approved, Review and Blocked.
    /// </summary>
    private static readonly int[] StatusValues = [0, 1, 2];

    /// <summary>
    /// These are the ids of rows with a save call in flight. Status and justification edits share
    /// this set, so a row cannot have two saves running at once.
    /// </summary>
    private readonly HashSet<int> _updatingRowIds = [];

    private IReadOnlyList<DropdownSelectorItem<int>> StatusItems =>
        StatusValues
            .Select(status => new DropdownSelectorItem<int>(status, StatusLabel(status)))
            .ToArray();

    /// <summary>
    /// The table filter is converted to a DTO, and the controller's paged result is wrapped in the
    /// shape SimpleTable expects.
    /// </summary>
    private async Task<SimpleTablePagedData<AzureApplicationTenantLinkUi>> LoadApps(SimpleTablePagedFilter filter) =>
        await TableDataHelper.ForSimpleTable(Controller.GetOrganizationApplicationsPaged(OrgItemId, filter.ToDto()));

    private async Task OnStatusChanged(AzureApplicationTenantLinkUi row, int status)
    {
        // Picking the current status, or editing a row that is still saving, makes no call.
        if (row.Status == status || IsRowUpdating(row.Id))
            return;

        // The old value is kept so the row can be rolled back, and the new value is shown before
        // the server confirms it.
        int previous = row.Status;
        row.Status = status;
        _updatingRowIds.Add(row.Id);

        try
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            await Controller.SetApplicationLinkStatus(row.Id, status);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Message_StatusUpdated"));
        }
        catch (Exception ex)
        {
            // When the call fails, the row goes back to its previous status, so the table again
            // matches the server.
            row.Status = previous;
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "Message_UpdateFailed"));
        }
        finally
        {
            // The finally block frees the row for further edits whether the call succeeded or
            // failed.
            _updatingRowIds.Remove(row.Id);
        }
    }

    private async Task OnJustificationChanged(AzureApplicationTenantLinkUi row, string? value)
    {
        // Null and empty are compared as equal, using an ordinal comparison. For example,
        // submitting "" for a null justification makes no call.
        if (IsRowUpdating(row.Id) ||
            string.Equals(value ?? string.Empty, row.Justification ?? string.Empty, StringComparison.Ordinal))
        {
            return;
        }

        string? previous = row.Justification;
        row.Justification = value;
        _updatingRowIds.Add(row.Id);

        try
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            await Controller.SetApplicationLinkJustification(row.Id, value);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Message_JustificationUpdated"));
        }
        catch (Exception ex)
        {
            row.Justification = previous;
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "Message_UpdateFailed"));
        }
        finally
        {
            _updatingRowIds.Remove(row.Id);
        }
    }

    private bool IsRowUpdating(int rowId) => _updatingRowIds.Contains(rowId);

    /// <summary>
    /// Codes outside 0 to 2 show as plain invariant-culture numbers, so 5 shows as "5".
    /// </summary>
    private string StatusLabel(int status) => status switch
    {
        0 => LocalizationHelper.Localize<Index>(this, "Status_Approved"),
        1 => LocalizationHelper.Localize<Index>(this, "Status_Review"),
        2 => LocalizationHelper.Localize<Index>(this, "Status_Blocked"),
        _ => status.ToString(System.Globalization.CultureInfo.InvariantCulture)
    };

    private string? ApprovalInfo(AzureApplicationTenantLinkUi row)
    {
        // No text is produced unless both the deciding user and the decision date are present.
        if (row.DecidedByUserId is null || row.DecidedDateUtc is null)
            return null;

        // Only decisions 2 and 3 get a label. Any other value gives an empty kind, so the text
        // starts with the dash.
        string kind = row.LastConsentDecision switch
        {
            2 => LocalizationHelper.Localize<Index>(this, "Decision_Approved"),
            3 => LocalizationHelper.Localize<Index>(this, "Decision_Declined"),
            _ => string.Empty
        };

        // The "g" format writes the date as the current culture's short date plus short time.
        return $"{kind} — {row.DecidedByName} ({row.DecidedDateUtc:g})";
    }

    /// <summary>
    /// A null level falls to the default arm, where a nullable with no value turns into an empty
    /// string.
    /// </summary>
    private string GetRiskLabel(RiskLevelUi? level) => level switch
    {
        RiskLevelUi.None => LocalizationHelper.Localize<Index>(this, "Risk_None"),
        RiskLevelUi.Low => LocalizationHelper.Localize<Index>(this, "Risk_Low"),
        RiskLevelUi.Medium => LocalizationHelper.Localize<Index>(this, "Risk_Medium"),
        RiskLevelUi.High => LocalizationHelper.Localize<Index>(this, "Risk_High"),
        RiskLevelUi.Critical => LocalizationHelper.Localize<Index>(this, "Risk_Critical"),
        _ => level.ToString()
    };

    /// <summary>
    /// An unknown or null level keeps only the base risk class, with no modifier.
    /// </summary>
    private static string GetRiskBadgeClass(RiskLevelUi? level) => level switch
    {
        RiskLevelUi.None => "app-registration-risk app-registration-risk--none",
        RiskLevelUi.Low => "app-registration-risk app-registration-risk--low",
        RiskLevelUi.Medium => "app-registration-risk app-registration-risk--medium",
        RiskLevelUi.High => "app-registration-risk app-registration-risk--high",
        RiskLevelUi.Critical => "app-registration-risk app-registration-risk--critical",
        _ => "app-registration-risk"
    };

    /// <summary>
    /// Any status other than 0 to 2 gets the muted modifier.
    /// </summary>
    private static string GetStatusBadgeClass(int status) => status switch
    {
        0 => "app-registration-state app-registration-state--success",
        1 => "app-registration-state app-registration-state--warning",
        2 => "app-registration-state app-registration-state--danger",
        _ => "app-registration-state app-registration-state--muted"
    };

    /// <summary>
    /// A null expiration counts as not expired. Otherwise the date must be strictly earlier than
    /// the current UTC time.
    /// </summary>
    private static bool IsExpired(DateTime? expirationUtc) =>
        expirationUtc.HasValue && expirationUtc.Value < DateTime.UtcNow;
}

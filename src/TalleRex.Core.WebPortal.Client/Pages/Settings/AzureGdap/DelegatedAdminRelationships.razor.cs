/*
 * Code-behind for a Blazor page that lists delegated admin relationships, shows one relationship's
 * details with its access assignments, checks policy compliance per row and requests termination.
 * GetRelationships reads the three filter flags, and each filter change asks the table to reload
 * or reset. The details dialog and LoadAccessAssignments share a request version counter, so
 * results that arrive late are dropped. Termination asks for confirmation through JavaScript,
 * shows a spinner, sends the request, then reloads the table and shows a toast.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureGdap;

[Authorize]
[Layout(typeof(Shared.MainLayout))]
public partial class DelegatedAdminRelationships : ComponentBase
{
    /// <summary>
    /// Placeholder shown in place of missing text, dates and durations.
    /// </summary>
    private const string EmptyValue = "—";

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IDelegatedAdminRelationshipsController RelationshipsController { get; set; } = null!;

    /// <summary>
    /// The cast assumes the injected controller also implements ICancellableProxy; if it does not,
    /// using this property throws InvalidCastException.
    /// </summary>
    private ICancellableProxy<IDelegatedAdminRelationshipsController> RelationshipsControllerCancelable
        => (ICancellableProxy<IDelegatedAdminRelationshipsController>)RelationshipsController;

    private SimpleTable<DelegatedAdminRelationshipUi> _table = null!;
    private ModalDialog _relationshipDetailsDialog = null!;
    private DelegatedAdminRelationshipUi? _detailsModel;
    private AccessAssignmentUi[]? _accessAssignments;
    private string? _accessAssignmentsError;
    private bool _relationshipsLoadError;
    private bool _relationshipsRetrying;
    /// <summary>
    /// Raised on every assignments load and when the dialog closes; a load whose captured value no
    /// longer matches is stale and is ignored.
    /// </summary>
    private long _detailsRequestVersion;
    /// <summary>
    /// Id of the relationship whose termination is in progress, or null when none is.
    /// </summary>
    private string? _terminatingId;
    /// <summary>
    /// Default filters: only active relationships and only those created in the control panel, with
    /// no compliance filter.
    /// </summary>
    private bool _onlyActive = true;
    private bool _onlyCreatedInControlPanel = true;
    private bool _onlyPolicyNonCompliant;

    /// <summary>
    /// Any failure is swallowed: the error flag is set and an empty array is returned, so the table
    /// shows no rows. A null result also becomes an empty array.
    /// </summary>
    private async Task<DelegatedAdminRelationshipUi[]> GetRelationships()
    {
        try
        {
            var result = await RelationshipsController.GetDelegatedAdminRelationships(
                _onlyCreatedInControlPanel, _onlyPolicyNonCompliant, _onlyActive);
            _relationshipsLoadError = false;
            return result ?? [];
        }
        catch (Exception)
        {
            _relationshipsLoadError = true;
            return [];
        }
    }

    /// <summary>
    /// The retrying flag is set and the page re-rendered before the reload starts; the finally
    /// block clears it even if Reload throws.
    /// </summary>
    private async Task RetryRelationships()
    {
        _relationshipsRetrying = true;
        StateHasChanged();
        try
        {
            // The error flag is cleared first, and GetRelationships sets it again if the reload
            // fails.
            _relationshipsLoadError = false;
            await _table.Reload();
        }
        finally
        {
            _relationshipsRetrying = false;
            StateHasChanged();
        }
    }

    private async Task OnlyActiveChanged(bool value)
    {
        _onlyActive = value;
        await _table.Reload();
    }

    private async Task OnlyCreatedInControlPanelChanged(bool value)
    {
        _onlyCreatedInControlPanel = value;
        await _table.Reload();
    }

    private async Task OnlyPolicyNonCompliantChanged(bool value)
    {
        _onlyPolicyNonCompliant = value;
        await _table.Reset();
    }

    /// <summary>
    /// The result is stored on the relationship as well as returned. Cancellation is rethrown only
    /// when this token asked for it. Any other failure, including a cancellation from another
    /// source, clears the stored status and gives Unknown.
    /// </summary>
    private async Task<AdminRelationshipComplianceState> CheckPolicyMatch(DelegatedAdminRelationshipUi relationship,
        CancellationToken token)
    {
        try
        {
            relationship.ComplianceStatus = await RelationshipsControllerCancelable
                .Cancellable(controller => controller.CheckPolicyMatch(relationship), token);
            return ComplianceState(relationship.ComplianceStatus);
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception)
        {
            relationship.ComplianceStatus = null;
            return AdminRelationshipComplianceState.Unknown;
        }
    }

    /// <summary>
    /// Only Active and ApprovalPending relationships can be terminated.
    /// </summary>
    private static bool CanTerminate(DelegatedAdminRelationshipUi relationship)
    {
        return relationship.Status is DelegatedAdminRelationshipStatus.Active
            or DelegatedAdminRelationshipStatus.ApprovalPending;
    }

    private static string DisplayText(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? EmptyValue : value;
    }

    private static string ShortDate(DateTime? value)
    {
        return value?.ToLocalTime().ToString("d", System.Globalization.CultureInfo.CurrentCulture) ?? EmptyValue;
    }

    private static string LongDate(DateTime? value)
    {
        return value?.ToLocalTime().ToString("G", System.Globalization.CultureInfo.CurrentCulture) ?? EmptyValue;
    }

    /// <summary>
    /// The value is parsed as an XML duration and rounded to whole days. For example, "P730D" gives
    /// 730 and uses the plural key, "P1D" gives the singular key, and "PT36H" (1.5 days) rounds to
    /// 2. Text that does not parse is shown as it is.
    /// </summary>
    private string DurationText(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return EmptyValue;

        try
        {
            var days = Convert.ToInt32(System.Xml.XmlConvert.ToTimeSpan(value).TotalDays);
            return LocalizationHelper.LocalizeFormat<DelegatedAdminRelationships>(
                this, days == 1 ? "DurationDay" : "DurationDays", days);
        }
        catch (FormatException)
        {
            return value;
        }
    }

    /// <summary>
    /// Blank role names are dropped and the rest sorted case-insensitively in the current culture;
    /// null details or a null role list give an empty array.
    /// </summary>
    private static string[] GetRoleNames(AccessDetailsUi? accessDetails)
    {
        return accessDetails?.UnifiedRoles?
            .Select(role => role.RoleName)
            .Where(name => !string.IsNullOrWhiteSpace(name))
            .Select(name => name!)
            .OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase)
            .ToArray() ?? [];
    }

    /// <summary>
    /// Statuses with no listed case fall through to the neutral pill.
    /// </summary>
    private static string StatusPillClass(DelegatedAdminRelationshipStatus status)
    {
        return status switch
        {
            DelegatedAdminRelationshipStatus.Active or DelegatedAdminRelationshipStatus.Approved =>
                "ar-pill ar-pill--success",
            DelegatedAdminRelationshipStatus.Activating or DelegatedAdminRelationshipStatus.ApprovalPending
                or DelegatedAdminRelationshipStatus.Created
                or DelegatedAdminRelationshipStatus.Expiring
                or DelegatedAdminRelationshipStatus.Terminating
                or DelegatedAdminRelationshipStatus.TerminationRequested =>
                "ar-pill ar-pill--warning",
            DelegatedAdminRelationshipStatus.Expired or DelegatedAdminRelationshipStatus.Terminated =>
                "ar-pill ar-pill--danger",
            _ => "ar-pill ar-pill--neutral"
        };
    }

    /// <summary>
    /// Uses the same grouping as StatusPillClass; unlisted statuses get the info icon.
    /// </summary>
    private static string StatusPillIcon(DelegatedAdminRelationshipStatus status)
    {
        return status switch
        {
            DelegatedAdminRelationshipStatus.Active or DelegatedAdminRelationshipStatus.Approved => "brilalin-check",
            DelegatedAdminRelationshipStatus.Expired or DelegatedAdminRelationshipStatus.Terminated =>
                "brilalin-cross",
            DelegatedAdminRelationshipStatus.Activating or DelegatedAdminRelationshipStatus.ApprovalPending
                or DelegatedAdminRelationshipStatus.Created
                or DelegatedAdminRelationshipStatus.Expiring
                or DelegatedAdminRelationshipStatus.Terminating
                or DelegatedAdminRelationshipStatus.TerminationRequested => "brilalin-time",
            _ => "brilalin-info-circle"
        };
    }

    /// <summary>
    /// A null compliance value, meaning it was not checked or the check failed, maps to Unknown.
    /// </summary>
    private static AdminRelationshipComplianceState ComplianceState(bool? compliant)
    {
        return compliant switch
        {
            true => AdminRelationshipComplianceState.Compliant,
            false => AdminRelationshipComplianceState.NonCompliant,
            null => AdminRelationshipComplianceState.Unknown
        };
    }

    /// <summary>
    /// The dialog opens before the assignments are fetched, so it can show its loading state while
    /// the request runs.
    /// </summary>
    private async Task ShowDetails(DelegatedAdminRelationshipUi relationship)
    {
        _detailsModel = relationship;
        await _relationshipDetailsDialog.OpenDialog();
        await LoadAccessAssignments(relationship);
    }

    private async Task LoadAccessAssignments(DelegatedAdminRelationshipUi relationship)
    {
        // The version is captured for this load, and the old assignments and error are cleared and
        // rendered so the previous relationship's data is not shown.
        var requestVersion = ++_detailsRequestVersion;
        _accessAssignments = null;
        _accessAssignmentsError = null;
        StateHasChanged();

        try
        {
            var result = await RelationshipsController.GetAccessAssignments(relationship.Id);
            // The result is discarded if a newer load started, or if the dialog closed or moved to
            // another relationship, while this request was running.
            if (requestVersion != _detailsRequestVersion || _detailsModel?.Id != relationship.Id) return;

            _accessAssignments = result ?? [];
        }
        catch (Exception)
        {
            // The error message is shown only for the current request and relationship.
            if (requestVersion == _detailsRequestVersion && _detailsModel?.Id == relationship.Id)
            {
                _accessAssignmentsError = LocalizationHelper.Localize<DelegatedAdminRelationships>(
                    this, "Details_LoadSecurityGroupsFailed");
            }
        }
        finally
        {
            // Only the latest request re-renders; a superseded one leaves rendering to its
            // successor.
            if (requestVersion == _detailsRequestVersion)
            {
                StateHasChanged();
            }
        }
    }

    private Task RetryAccessAssignments()
    {
        // Does nothing when the dialog has no relationship loaded.
        return _detailsModel == null ? Task.CompletedTask : LoadAccessAssignments(_detailsModel);
    }

    private Task CloseDetails()
    {
        return _relationshipDetailsDialog.Close();
    }

    private Task DetailsDialogClosed()
    {
        // Raising the version makes any in-flight load ignore its result, so a closed dialog is
        // not filled again.
        _detailsRequestVersion++;
        _detailsModel = null;
        _accessAssignments = null;
        _accessAssignmentsError = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops at once if the user declines the confirmation.
    /// </summary>
    private async Task TerminateAdminRelationship(DelegatedAdminRelationshipUi relationship)
    {
        var confirmed = await JsHelper.Confirm(Js,
            LocalizationHelper.LocalizeFormat<DelegatedAdminRelationships>(this,
                "TerminateAdminRelationshipConfirm", DisplayText(relationship.DisplayName)),
            iconClass: "fal fa-handshake-slash");
        if (!confirmed) return;

        // Set before the request starts so the row can show that it is being terminated.
        _terminatingId = relationship.Id;
        StateHasChanged();

        try
        {
            // The spinner is disposed when the try block ends, including on failure, before the
            // error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(Js,
                LocalizationHelper.Localize<DelegatedAdminRelationships>(this, "AdminRelationshipTerminating"), true);
            // The table is reloaded after the request so the row's new status appears. A failure
            // in the request, the reload or the success toast shows the error toast instead.
            await RelationshipsController.CreateAdminRelationshipTerminateRequest(relationship.Id);
            await _table.Reload();
            await JsHelper.ToastSuccess(Js,
                LocalizationHelper.LocalizeFormat<DelegatedAdminRelationships>(this,
                    "AdminRelationshipTerminated", DisplayText(relationship.DisplayName)), null, 5000);
        }
        catch (Exception)
        {
            await JsHelper.ToastError(Js,
                LocalizationHelper.Localize<DelegatedAdminRelationships>(this, "TerminateFailed"), null, 5000);
        }
        finally
        {
            // Cleared in every case so the row leaves its terminating state.
            _terminatingId = null;
            StateHasChanged();
        }
    }
}

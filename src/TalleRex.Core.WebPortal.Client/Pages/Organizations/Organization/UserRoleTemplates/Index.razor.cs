/*
 * Blazor page that lists role templates, edits them in a modal form, deletes them and pushes a
 * chosen template to organizations through a dialog that moves from choosing targets to a preview
 * and then to a result. Preview and the real push both go through RunPushInBackgroundAsync, which
 * starts a server-side push and polls its status until it is no longer Running. The push fields
 * hold the dialog's state between calls: OpenPush resets them, PreviewPush captures the arguments
 * that ConfirmPush later sends, and closing the dialog or disposing the page cancels any polling
 * loop still running. Rows are counted and shown through EffectiveOutcome, which turns a
 * WouldUpdate with local changes into Conflicted unless overwrite is ticked.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoleTemplates;

/// <summary>
/// User Role Templates: reusable role definitions that can be pushed to organizations.
/// </summary>
[Microsoft.AspNetCore.Authorization.Authorize]
[Microsoft.AspNetCore.Components.Route("/organizations/organization/user-role-templates")]
[Microsoft.AspNetCore.Components.Layout(typeof(Client.Shared.MainLayout))]
public partial class Index : ComponentBase, IDisposable
{
    /// <summary>
    /// Read only in OnInitialized, which runs once per component instance, so the controller calls
    /// keep using the value present when the page was first created.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }
    /// <summary>
    /// Falls back to 0 when the query string has no userId, and this value is passed to every
    /// controller call.
    /// </summary>
    private int _userId;
    
    private SimpleTable<UserRoleTemplateUi> _table;
    private ModalDialog _editDialog, _pushDialog;
    private UserRoleTemplateOrganizationsDialog _organizationsDialog;
    private bool _isOrganizationsOpening;
    private EditForm _editFormRef;
    private readonly UserRoleOptionsUi _templateOptions = new();
    /// <summary>
    /// Working copy bound to the edit form; it stays null until CreateTemplate or EditTemplate
    /// runs, and SaveTemplate refuses to save while it is null.
    /// </summary>
    private UserRoleDefinitionUi _template;
    
    private UserRoleTemplateUi _pushTemplate;
    private bool _isBusy;
    /// <summary>
    /// Together with the fields below, this is the push dialog's selection, and OpenPush resets all
    /// of it each time the dialog opens.
    /// </summary>
    private PushStage _pushStage = PushStage.Choose;
    private PushTarget _pushTarget = PushTarget.None;
    private int[] _pushServiceLevelIds = [];
    private int[] _pushOrgIds = [];
    private bool _pushOverwrite;

    /// <summary>
    /// Arguments captured when a preview succeeds; ConfirmPush sends these rather than rebuilding
    /// them from the selection, and BackToChoose clears them.
    /// </summary>
    private PushArguments _pushArgs;

    private UserRoleTemplateApplyResultUi _pushResult;

    /// <summary>
    /// A successful poll resets the failure count, so only an unbroken run of this many failed
    /// status requests ends the wait.
    /// </summary>
    private const int PushPollMaxConsecutiveFailures = 5;
    private static readonly TimeSpan PushPollInterval = TimeSpan.FromSeconds(1.5);

    /// <summary>
    /// Token source of the polling loop now running, or null when none is running;
    /// RunPushInBackgroundAsync creates it, publishes it here and disposes it when it exits.
    /// </summary>
    private CancellationTokenSource _pushPollCts;
    /// <summary>
    /// Non-null only while a push has started and is still being polled, which is how
    /// OnPushDialogClosed tells that it closed a push still in progress.
    /// </summary>
    private UserRoleTemplatePushStatusUi _pushProgress;
    private string _pushError;
    /// <summary>
    /// Stays null until the first successful load and is then cached for the page's lifetime;
    /// callers load only while it is null and no load is running.
    /// </summary>
    private DropdownSelectorItem<int>[] _orgItems;
    private bool _orgsLoading;
    private bool _orgsLoadFailed;
    
    protected override void OnInitialized()
    {
        _userId = UserId ?? 0;
    }

    private async Task CreateTemplate()
    {
        _template = new UserRoleDefinitionUi();
        await _editDialog.OpenDialog();
    }

    private async Task EditTemplate(UserRoleTemplateUi template)
    {
        // deep copy
        _template = JsonConvert.DeserializeObject<UserRoleDefinitionUi>(JsonConvert.SerializeObject(template.Role));
        await _editDialog.OpenDialog();
    }

    private async Task SaveTemplate()
    {
        // The && means validation is skipped entirely when no template is loaded.
        var isValid = _template != null && await _editFormRef.Validate();
        if (!isValid)
        {
            await JsHelper.ToastWarning(Js, L["PleaseCorrectErrors"]);
            return;
        }

        UserRoleEditor.ClearHiddenSettings(_template);
        _isBusy = true;
        
        try
        {
            // If this call throws, the dialog stays open with the edits intact and only the error
            // toast is shown.
            await TemplatesController.AddOrUpdateTemplate(_userId, _template);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<Index>(this, "Success_Saved", _template.Name ?? string.Empty));
            await _editDialog.Close();
            await _table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isBusy = false;
        }
    }

    private async Task RemoveTemplate(UserRoleTemplateUi template)
    {
        var templateName = template.Role.Name ?? string.Empty;
        // Picks the message by usage count: 0 or a negative count uses the "none" text, 1 the
        // singular text, and for example 3 passes the name and 3 to the plural text.
        var message = template.OrganizationsCount switch
        {
            <= 0 => LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete_None", templateName),
            1 => LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete_One", templateName),
            _ => LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", templateName, template.OrganizationsCount)
        };
        
        if (!await JsHelper.ConfirmYesNo(Js, message))
            return;

        try
        {
            await TemplatesController.RemoveTemplate(_userId, template.Role.Id);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<Index>(this, "Success_Deleted", template.Role.Name ?? string.Empty));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        
        // The table is reloaded after a failed delete as well, so it always reflects what the
        // server now holds.
        await _table.Reload();
    }

    private async Task OpenPush(UserRoleTemplateUi template, int[] orgItemIds = null, bool overwriteLocalChanges = false)
    {
        // Null and empty arrays both count as not prefilled, so the dialog then opens on the
        // choose stage with no target.
        var prefilled = orgItemIds is { Length: > 0 };

        _pushTemplate = template;
        _pushStage = PushStage.Choose;
        _pushTarget = prefilled ? PushTarget.Specific : PushTarget.None;
        _pushResult = null;
        _pushArgs = null;
        _pushError = null;
        _pushProgress = null;
        _pushServiceLevelIds = [];
        // The spread builds a new array, so later changes to the caller's array do not reach the
        // selection.
        _pushOrgIds = prefilled ? [..orgItemIds] : [];
        // Overwrite can only start ticked when organizations were passed in; a plain open always
        // starts with it off.
        _pushOverwrite = prefilled && overwriteLocalChanges;

        await _pushDialog.OpenDialog();

        if (prefilled)
        {
            // The prefilled selection is previewed at once; if that fails the stage stays Choose,
            // and the organization list is then loaded so the user can change the selection.
            await PreviewPush();

            if (_pushStage == PushStage.Choose && _orgItems == null && !_orgsLoading)
                await LoadOrganizationsAsync();
        }
    }

    private async Task OpenOrganizations(UserRoleTemplateUi template)
    {
        // Drops repeated clicks while the organizations dialog is still opening; the finally block
        // clears the flag even when opening throws.
        if (_isOrganizationsOpening)
            return;

        _isOrganizationsOpening = true;
        
        try
        {
            await _organizationsDialog.OpenAsync(template);
        }
        finally
        {
            _isOrganizationsOpening = false;
        }
    }

    /// <summary>
    /// Re-push from the organizations list: open the normal push flow (choose target → preview),
    /// pre-selecting the listed organizations (optionally with overwrite pre-ticked).
    /// </summary>
    private async Task OnRepushRequested(UserRoleTemplateOrganizationsDialog.RepushRequest request)
    {
        await OpenPush(
            request.Template,
            request.OrgItemIds,
            request.OverwriteLocalChanges);
    }

    /// <summary>
    /// The SortedDictionary orders the enum keys by numeric value, so the options appear as All,
    /// ServiceLevels, Specific, and None is never offered; the dictionary is rebuilt on each read.
    /// </summary>
    private IDictionary<PushTarget, string> PushTargetItems =>
        new SortedDictionary<PushTarget, string>
        {
            [PushTarget.All] = L["PushTarget_All"],
            [PushTarget.ServiceLevels] = L["PushTarget_ServiceLevels"],
            [PushTarget.Specific] = L["PushTarget_Specific"]
        };

    private async Task OnPushTargetChanged(PushTarget target)
    {
        _pushTarget = target;

        // The organization list is fetched only the first time Specific is picked, not when the
        // dialog opens.
        if (target == PushTarget.Specific && _orgItems == null && !_orgsLoading)
            await LoadOrganizationsAsync();
    }

    private Task OnPushOrganizationsChanged(IReadOnlyList<int> values)
    {
        _pushOrgIds = [..values];
        return Task.CompletedTask;
    }

    private async Task LoadOrganizationsAsync()
    {
        _orgsLoading = true;
        _orgsLoadFailed = false;
        // Renders the loading state before the await, since the request may take a while.
        StateHasChanged();

        try
        {
            var organizations = await TemplatesController.GetTargetOrganizations(_userId);
            // Sorting is by raw name with ordinal, case-insensitive comparison before missing
            // names are replaced, so nameless organizations sort ahead of named ones and show a
            // localized label carrying their id.
            _orgItems = organizations
                .OrderBy(o => o.Name, StringComparer.OrdinalIgnoreCase)
                .Select(o => new DropdownSelectorItem<int>(
                    o.OrgItemId,
                    string.IsNullOrEmpty(o.Name)
                        ? LocalizationHelper.LocalizeFormat<Index>(this, "Organization_Unknown", o.OrgItemId)
                        : o.Name))
                .ToArray();
        }
        catch (Exception ex)
        {
            // A failure leaves _orgItems as it was, so while it is still null the next trigger
            // tries the load again.
            _orgsLoadFailed = true;
            await ErrorHelper.ToastError(Js, ex, L["LoadOrganizationsFailed"]);
        }
        finally
        {
            _orgsLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Gates preview: All needs nothing, the other targets need at least one selected id, and None
    /// can never be previewed.
    /// </summary>
    private bool CanPreview => _pushTarget switch
    {
        PushTarget.All => true,
        PushTarget.ServiceLevels => _pushServiceLevelIds.Length > 0,
        PushTarget.Specific => _pushOrgIds.Length > 0,
        _ => false
    };

    /// <summary>
    /// Each array is copied with a spread, so the captured arguments do not change when the
    /// selection is edited afterwards; the None branch is unreachable from PreviewPush because
    /// CanPreview is false for it.
    /// </summary>
    private PushArguments GetPushArguments() => _pushTarget switch
    {
        PushTarget.All => new PushArguments([], [], AllOrganizations: true),
        PushTarget.ServiceLevels => new PushArguments([.._pushServiceLevelIds], [], AllOrganizations: false),
        PushTarget.Specific => new PushArguments([], [.._pushOrgIds], AllOrganizations: false),
        _ => new PushArguments([], [], AllOrganizations: false)
    };

    private async Task PreviewPush()
    {
        if (_pushTemplate == null || !CanPreview)
            return;

        var args = GetPushArguments();
        _isBusy = true;
        StateHasChanged();

        try
        {
            // A preview never passes the overwrite flag; the returned rows carry HasLocalChanges,
            // and EffectiveOutcome applies the checkbox on the client.
            var status = await RunPushInBackgroundAsync(
                templateId: _pushTemplate.Role.Id,
                args: args,
                overwriteLocalChanges: false,
                preview: true);

            // Null means polling was cancelled by closing the dialog or disposing the page, so the
            // stage and results are left untouched.
            if (status is not null)
            {
                if (status.State == UserRoleTemplatePushStateUi.Failed)
                {
                    // A failed preview keeps the dialog on the choose stage, and _pushArgs stays
                    // null, so ConfirmPush cannot run.
                    await JsHelper.ToastError(Js, status.Error ?? L["PushStatusLost"].Value);
                }
                else
                {
                    _pushArgs = args;
                    _pushResult = status.Result;
                    _pushStage = PushStage.Preview;
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isBusy = false;
            StateHasChanged();
        }
    }

    private async Task BackToChoose()
    {
        _pushStage = PushStage.Choose;
        _pushResult = null;
        _pushArgs = null;

        if (_pushTarget == PushTarget.Specific && _orgItems == null && !_orgsLoading)
            await LoadOrganizationsAsync();
    }

    private async Task ConfirmPush()
    {
        // Confirmation works only from a successful preview and never while another request is
        // running, which blocks double submission.
        if (_isBusy || _pushTemplate == null || _pushArgs == null || _pushStage != PushStage.Preview)
            return;

        _isBusy = true;
        StateHasChanged();

        try
        {
            var status = await RunPushInBackgroundAsync(
                templateId: _pushTemplate.Role.Id,
                args: _pushArgs,
                overwriteLocalChanges: _pushOverwrite,
                preview: false);

            if (status is not null)
            {
                // A failed push still moves to the result stage with whatever result it carries,
                // so rows already processed are shown; the toast counts them as 0 when there is no
                // result.
                _pushResult = status.Result;
                _pushStage = PushStage.Result;

                if (status.State == UserRoleTemplatePushStateUi.Failed)
                {
                    _pushError = status.Error ?? L["PushStatusLost"].Value;
                    await JsHelper.ToastWarning(
                        Js,
                        LocalizationHelper.LocalizeFormat<Index>(this, "PushStopped", status.Result?.Organizations.Count ?? 0, _pushError));
                }
                else
                {
                    await ToastPushResult(status.Result);
                }
                // Reloads because the push can change each template's organization count.
                await _table.Reload();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isBusy = false;
            StateHasChanged();
        }
    }

    private async Task<UserRoleTemplatePushStatusUi> RunPushInBackgroundAsync(
        int templateId,
        PushArguments args,
        bool overwriteLocalChanges,
        bool preview)
    {
        // The preview call passes preview by name and no overwrite flag, while the real push
        // passes overwriteLocalChanges in that argument position.
        var status = preview
            ? await TemplatesController.StartTemplatePush(_userId, templateId, args.ServiceLevelIds, args.OrgItemIds, args.AllOrganizations, preview: true)
            : await TemplatesController.StartTemplatePush(_userId, templateId, args.ServiceLevelIds, args.OrgItemIds, args.AllOrganizations, overwriteLocalChanges);

        // Publishing the source lets OnPushDialogClosed and Dispose stop this loop; the using
        // disposes it whichever way the method exits.
        using var cancellation = new CancellationTokenSource();
        _pushPollCts = cancellation;

        _pushProgress = status;
        StateHasChanged();

        // Example: two failed polls, a success, then four failures in a row keep waiting; a fifth
        // failure in a row ends with a made-up Failed status. If the start call already returned a
        // status other than Running, the loop is skipped and that status is returned.
        var consecutiveFailures = 0;

        try
        {
            // Polls until the operation leaves Running. Each pass waits PushPollInterval
            // before asking again, so the first status request comes 1.5 s after the start call.
            while (status is { State: UserRoleTemplatePushStateUi.Running })
            {
                try
                {
                    await Task.Delay(PushPollInterval, cancellation.Token);
                }
                catch (OperationCanceledException)
                {
                    // A cancelled delay returns null, which both callers treat as nothing to show.
                    return null;
                }

                try
                {
                    // If the controller returns null, the loop condition fails and null is
                    // returned, just as after cancellation.
                    status = await TemplatesController.GetTemplatePushStatus(_userId, status.PushId);
                    _pushProgress = status;
                    consecutiveFailures = 0;
                    StateHasChanged();
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // A request that fails after cancellation was requested ends the wait instead
                    // of counting as a failure.
                    if (cancellation.IsCancellationRequested)
                        return null;

                    consecutiveFailures++;

                    // The made-up status has no Result, so ConfirmPush shows the result stage with
                    // no rows and reports 0 organizations.
                    if (consecutiveFailures >= PushPollMaxConsecutiveFailures)
                        return new UserRoleTemplatePushStatusUi
                        {
                            State = UserRoleTemplatePushStateUi.Failed,
                            Error = L["PushStatusLost"].Value
                        };
                }
            }

            return status;
        }
        finally
        {
            // The source is cleared only if it is still this call's, so one published by a later
            // run stays in place.
            _pushProgress = null;
            if (_pushPollCts == cancellation)
                _pushPollCts = null;
        }
    }

    private string PushProgressText(UserRoleTemplatePushStatusUi status)
    {
        // Example: Done 3 and Total 10 give the progress text with 3 and 10; while Total is still
        // 0 the starting text is shown.
        return status.Total > 0
            ? LocalizationHelper.LocalizeFormat<Index>(this, "PushProgress", status.Done, status.Total)
            : L["PushProgress_Starting"].Value;
    }

    private async Task OnPushDialogClosed()
    {
        // Read before the field is cleared below, since it decides whether the info toast appears.
        var wasInProgress = _pushProgress != null;

        // Only the local polling loop is cancelled; no request goes to the controller here.
        _pushPollCts?.Cancel();
        _pushProgress = null;
        _pushError = null;

        if (wasInProgress)
            await JsHelper.ToastInfo(Js, L["PushContinues"]);
    }

    public void Dispose()
    {
        // Cancelling makes a pending poll delay return null, so the loop ends after the page is
        // gone.
        _pushPollCts?.Cancel();
        _pushPollCts?.Dispose();
    }

    private sealed record PushArguments(int[] ServiceLevelIds, int[] OrgItemIds, bool AllOrganizations);

    /// <summary>
    /// Moves from Choose to Preview to Result; BackToChoose returns from Preview, and OpenPush
    /// always restarts at Choose.
    /// </summary>
    private enum PushStage
    {
        Choose = 0,
        Preview = 1,
        Result = 2
    }

    private enum PushTarget
    {
        None = 0,
        All = 1,
        ServiceLevels = 2,
        Specific = 3
    }

    private async Task ToastPushResult(UserRoleTemplateApplyResultUi result)
    {
        // An empty result gets its own warning instead of a summary of zero counts.
        if (result.Organizations.Count == 0)
        {
            await JsHelper.ToastWarning(Js, L["PushNoOrganizations"]);
            return;
        }

        var summary = GetPushSummary(result);
        // Uses raw outcomes, not effective ones. SkippedLocalChanges does not count as a problem here.
        var hasProblems = result.Organizations.Any(o => o.Outcome is
            UserRoleTemplateApplyOutcomeUi.Skipped or
            UserRoleTemplateApplyOutcomeUi.Failed or
            UserRoleTemplateApplyOutcomeUi.Conflicted);

        // Example: two Created rows and one Conflicted row give the warning toast wrapping the
        // summary; all Created or Updated rows give the success toast.
        if (hasProblems)
            await JsHelper.ToastWarning(Js, LocalizationHelper.LocalizeFormat<Index>(this, "PushCompletedWithProblems", summary));
        else
            await JsHelper.ToastSuccess(Js, summary);
    }

    /// <summary>
    /// The outcome as the dialog should display it: <see cref="UserRoleTemplateApplyOutcomeUi.WouldUpdate"/>
    /// with local changes is shown as <see cref="UserRoleTemplateApplyOutcomeUi.Conflicted"/> unless overwrite is on.
    /// </summary>
    private UserRoleTemplateApplyOutcomeUi EffectiveOutcome(UserRoleTemplateOrgResultUi row)
    {
        // Example: a row with WouldUpdate and HasLocalChanges, with overwrite off, shows as
        // Conflicted. Ticking overwrite shows it as WouldUpdate again, which also changes
        // PushableCount.
        return row.Outcome == UserRoleTemplateApplyOutcomeUi.WouldUpdate && row.HasLocalChanges && !_pushOverwrite
            ? UserRoleTemplateApplyOutcomeUi.Conflicted
            : row.Outcome;
    }

    private int CountOutcomes(UserRoleTemplateApplyResultUi result, params UserRoleTemplateApplyOutcomeUi[] outcomes)
    {
        // Each row's effective outcome is tested against the list, so a row counts once even when
        // several outcomes are passed.
        return result.Organizations.Count(o => outcomes.Contains(EffectiveOutcome(o)));
    }

    private int PushableCount(UserRoleTemplateApplyResultUi result)
    {
        // Example: one WouldCreate row and two WouldUpdate rows with local changes give 1 with
        // overwrite off and 3 with it on.
        return CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.WouldCreate, UserRoleTemplateApplyOutcomeUi.WouldUpdate);
    }

    private string GetPushSummary(UserRoleTemplateApplyResultUi result)
    {
        // EffectiveOutcome changes only WouldUpdate, so for a real push these counts match the raw
        // outcomes; SkippedLocalChanges appears in no bucket, so the buckets can add up to fewer
        // than the rows.
        return LocalizationHelper.LocalizeFormat<Index>(this, "PushSummary",
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.Created),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.Updated),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.Unchanged),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.Skipped, UserRoleTemplateApplyOutcomeUi.Conflicted),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.Failed));
    }

    private string GetPreviewSummary(UserRoleTemplateApplyResultUi result)
    {
        // WouldSkip and Conflicted rows share one bucket, so rows blocked by local changes are
        // counted with the skips until overwrite is ticked.
        return LocalizationHelper.LocalizeFormat<Index>(this, "PreviewSummary",
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.WouldCreate),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.WouldUpdate),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.WouldSkip, UserRoleTemplateApplyOutcomeUi.Conflicted),
            CountOutcomes(result, UserRoleTemplateApplyOutcomeUi.Failed));
    }

    private static string OutcomeClass(UserRoleTemplateApplyOutcomeUi outcome)
    {
        // Handles both preview and final outcomes; Failed and any value not listed get the danger
        // badge.
        return outcome switch
        {
            UserRoleTemplateApplyOutcomeUi.Created or UserRoleTemplateApplyOutcomeUi.WouldCreate => "badge-success",
            UserRoleTemplateApplyOutcomeUi.Updated or UserRoleTemplateApplyOutcomeUi.WouldUpdate => "badge-info",
            UserRoleTemplateApplyOutcomeUi.Unchanged or UserRoleTemplateApplyOutcomeUi.WouldSkip => "badge-secondary",
            UserRoleTemplateApplyOutcomeUi.Skipped or UserRoleTemplateApplyOutcomeUi.Conflicted or UserRoleTemplateApplyOutcomeUi.SkippedLocalChanges => "badge-warning",
            _ => "badge-danger"
        };
    }

    private string GetApplies(UserRoleDefinitionUi role)
    {
        // Adds one localized label for each group of settings in use and joins them with " - ",
        // for example VIP and shared folders give two labels; when nothing applies the result is
        // an empty string.
        List<string> applies = [];

        if (role.IsVip) applies.Add(L["VIP"]);
        if (role.NewAzureAdUser) applies.Add(L["Microsoft365User"]);
        if (role.LicensesOffers.Length > 0) applies.Add(L["Licenses"]);
        if (role.PasswordNeverExpired || role.UserMustChangePassword || role.AutoRenewPassword || role.SavePassword)
            applies.Add(L["PasswordPolicy"]);

        // Summing the three lengths means any single group type is enough to add the one Groups
        // label.
        if (role.SecurityGroups.Length + role.DistributionLists.Length + role.Microsoft365Groups.Length > 0)
            applies.Add(L["Groups"]);

        if (role.SharedFolders.Length > 0)
            applies.Add(L["SharedFolders"]);

        return string.Join(" - ", applies);
    }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.JSInterop.IJSRuntime Js { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<Index> L { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private IUserRoleTemplatesController TemplatesController { get; set; }
}

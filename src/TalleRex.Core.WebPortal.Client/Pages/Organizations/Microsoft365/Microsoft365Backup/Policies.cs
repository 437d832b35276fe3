/*
 * Routed page that lists an organization's backup protection policies and lets a user create,
 * activate, rename, deactivate and delete them, add items to them, and add, edit or delete their
 * inclusion rules. Reload fetches one overview from the injected backup proxy, and the policies
 * table reads it through LoadPolicies, so each action calls Reload after its proxy call to refresh
 * both the data and the table. Policy actions record their outcome in _lastChange and rule actions
 * in _lastRule, each clearing the other, and Reload drops that outcome once the refreshed overview
 * shows the work has settled. While a policy is updating or a rule is still running, a background
 * loop reloads every 30 seconds; it stops when nothing is pending or the page is disposed. Each
 * dialog follows the sequence Open*, then On*Changed, then the action, and they share the _target
 * policy and per-dialog input fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using LocalizationHelper = TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup {

    [Microsoft.AspNetCore.Components.Layout(typeof(MainLayout))]
    [Authorize]
    [Route("/organizations/microsoft-365/backup/policies")]
    public partial class Policies : ComponentBase, IDisposable
    {
        [Inject] private NavigationManager  Nav   { get; set; }
        [Inject] private MenuSingleton      Menu  { get; set; }
        [Inject] private IJSRuntime         JS    { get; set; }
        [Inject] private IMicrosoft365BackupController BackupProxy
            { get; set; }

        /// <summary>
        /// Known workloads in display order. LoadPolicies sorts by the index in this array, and
        /// OpenCreateDialog picks the first one without a policy as the default.
        /// </summary>
        private static readonly string[] AllWorkloads =
        [
            "Exchange",
            "OneDriveForBusiness",
            "SharePoint",
        ];

        /// <summary>
        /// Delay between background reloads while a policy or rule is pending. PollAsync skips a
        /// tick instead of queueing it when the page is busy or already loading.
        /// </summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Comes from the menu defaults. When it has no value, Reload fetches nothing and every
        /// action method returns at its guard.
        /// </summary>
        private int?  _orgItemId;
        /// <summary>
        /// _isLoading is true only while the overview request is in flight. _hasLoaded becomes true
        /// after the first Reload, including the no-organization case, and is never reset.
        /// </summary>
        private bool  _isLoading;
        private bool  _hasLoaded;
        /// <summary>
        /// Set by the policy and rule actions (but not CheckBulkJob) for the length of their proxy
        /// call. Activate refuses to start while it is set, and PollAsync skips ticks while it is
        /// set.
        /// </summary>
        private bool  _isBusy;

        /// <summary>
        /// Replaced on every Reload. When the request throws, it holds only the exception message.
        /// The table reference may be null, which is why Reload checks it before reloading.
        /// </summary>
        private M365BackupProtectionOverviewUi          _overview;
        private SimpleTable<M365BackupProtectionPolicyUi> _policiesTable;

        /// <summary>
        /// _lastChange holds the latest policy-level result and _lastRule the latest rule result.
        /// Actions of one kind null the other, and Reload's Drop* methods clear them once they have
        /// settled. _lastAction is the localized name of the action that produced them.
        /// </summary>
        private M365BackupPolicyChangeResultUi _lastChange;
        private M365BackupRuleResultUi         _lastRule;
        private string                         _lastAction = string.Empty;
        /// <summary>
        /// Set only by rule actions. _lastActionIsRuleEdit is true after UpdateRule and false after
        /// CreateRule or DeleteRule. _lastRuleHint carries DeleteRule's not-finished explanation
        /// and is otherwise null.
        /// </summary>
        private bool                           _lastActionIsRuleEdit;
        private string                         _lastRuleHint;

        /// <summary>
        /// Policy the current dialog works on. Each Open* method sets it and the matching action
        /// reads it. RuleTemplates, RuleExpressionPlaceholder and AddItemsDialogText also branch on
        /// its workload.
        /// </summary>
        private M365BackupProtectionPolicyUi           _target;

        /// <summary>
        /// Dialog references, always used null-conditionally. Open and close calls fall back to a
        /// completed task and button toggles are skipped while a reference is null.
        /// </summary>
        private ModalDialog _createDialog;
        private ModalDialog _ruleDialog;
        private ModalDialog _addItemsDialog;
        private ModalDialog _deactivateDialog;
        private ModalDialog _renameDialog;
        private ModalDialog _editRuleDialog;
        private ModalDialog _deleteRuleDialog;
        private ModalDialog _deleteDialog;

        private string _createWorkload;
        private string _createName;

        /// <summary>
        /// Per-dialog inputs. Each is reset by its Open* method and updated by its On*Changed
        /// handler, which also toggles that dialog's OK button.
        /// </summary>
        private string                            _ruleTemplate;
        private string                            _ruleExpression;
        private string                            _addItemsText;
        private string                            _deactivateConfirmation;
        private string                            _renameName;
        private M365BackupInclusionRuleUi         _targetRule;
        private string                            _ruleExpressionEdit;
        private bool                              _deleteRuleUnprotect;
        private string                            _deleteConfirmation;
        private MenuDefaults                      _menu;
        /// <summary>
        /// Non-null while a poll loop is wanted. UpdatePolling uses it both as the running flag and
        /// as the means to stop the loop.
        /// </summary>
        private CancellationTokenSource           _pollCts;

        /// <summary>
        /// Id of the policy whose activation is in flight. Only Activate sets and clears it.
        /// </summary>
        private string _activatingPolicyId;

        /// <summary>
        /// Directory groups for the rule dialog's picker. The list is null while loading, empty
        /// after a failed load, and kept for later openings once _groupsLoaded is true.
        /// </summary>
        private Select2Item[] _groupItems;
        private bool          _groupsLoaded;
        private string[]      _pickedGroupIds = [];

        /// <summary>
        /// Candidate users or sites for the add-items picker, rebuilt on every opening. _pickedIds
        /// are merged with the typed ids in ParsedItemIds.
        /// </summary>
        private Select2Item[] _pickItems;
        private string[]      _pickedIds = [];

        /// <summary>
        /// Menu defaults are awaited first because they supply the organization id that Reload
        /// needs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _menu = await Menu.Defaults.Value;

            _orgItemId = _menu.OrgId;

            await Reload();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Opens the protected-items page for this policy's workload. It passes the workload as the
        /// Id query parameter and reuses the menu's user and package ids.
        /// </summary>
        private void GoToItems(M365BackupProtectionPolicyUi policy)
        {
            Nav.NavigateTo(UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_M365BackupProtectedItems,
                _menu?.UserId,
                _menu?.PackageId,
                _orgItemId,
                new QueryParams()
                {
                    { QueryParam.Id, policy.Workload },
                }));
        }

        /// <summary>
        /// Same target page as GoToItems, with an extra status filter of unprotected.
        /// </summary>
        private void GoToUnprotectedItems(M365BackupProtectionPolicyUi policy)
        {
            Nav.NavigateTo(UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_M365BackupProtectedItems,
                _menu?.UserId,
                _menu?.PackageId,
                _orgItemId,
                new QueryParams()
                {
                    { QueryParam.Id, policy.Workload },
                    { QueryParam.SpaceExchangeServer_M365BackupProtectedItems_Status, "unprotected" },
                }));
        }

        /// <summary>
        /// Refreshes _overview, then, in this order, clears settled results, starts or stops
        /// polling from the fresh data, and reloads the table so it reads LoadPolicies again. A
        /// request failure is kept as an overview carrying the message instead of propagating, so
        /// callers and the poll loop carry on.
        /// </summary>
        private async Task Reload()
        {
            // Without an organization there is nothing to fetch, but _hasLoaded is still set so
            // the first load counts as done.
            if (!_orgItemId.HasValue)
            {
                _hasLoaded = true;
                return;
            }

            _isLoading = true;

            try
            {
                _overview = await BackupProxy.GetM365BackupProtectionOverview(_orgItemId.Value);
            }
            catch (Exception ex)
            {
                _overview = new M365BackupProtectionOverviewUi
                {
                    ErrorMessage = ex.Message,
                };
            }
            finally
            {
                _isLoading = false;
                _hasLoaded = true;
            }

            // These run after the finally block, so they see the new overview whether the request
            // succeeded or failed.
            DropSettledLastChange();
            DropSettledLastRule();
            UpdatePolling();

            if (_policiesTable != null)
            {
                await _policiesTable.Reload(false);
            }
        }

        /// <summary>
        /// Clears _lastChange once it needs no more attention. It must have succeeded with zero
        /// failed units and no pending bulk job, and its policy must not still be updating.
        /// Example: a successful activation whose policy still reports updating keeps its result
        /// until a later poll shows another status. If the policy is gone from the overview, the
        /// result is cleared at once.
        /// </summary>
        private void DropSettledLastChange()
        {
            var change = _lastChange;

            if (change == null
                || !change.Succeeded
                || change.FailedUnitCount != 0
                || !string.IsNullOrEmpty(change.BulkAdditionJobId))
            {
                return;
            }

            // The policy is matched by id, ignoring case. A null overview leaves policy null,
            // which counts as settled.
            var policy = _overview?.Policies
                .FirstOrDefault(p =>
                    string.Equals(p.Id, change.PolicyId, StringComparison.OrdinalIgnoreCase));

            if (policy != null && IsUpdating(policy))
            {
                return;
            }

            _lastChange = null;
        }

        // A finished quiet rule result is dropped once the polled status has caught up.
        private void DropSettledLastRule()
        {
            var result = _lastRule;

            // Failed results and results without a rule id are never dropped here. They stay until
            // the next action replaces or clears them.
            if (result == null || !result.Succeeded || string.IsNullOrEmpty(result.RuleId))
            {
                return;
            }

            // Searches the rules of every policy by id, ignoring case.
            var rule = _overview?.Policies
                .SelectMany(p => p.InclusionRules)
                .FirstOrDefault(r =>
                    string.Equals(r.Id, result.RuleId, StringComparison.OrdinalIgnoreCase));

            // A deletion has settled only when the rule no longer appears at all. While it is
            // still listed, for example as deleteRequested, the result stays.
            if (result.Deleted)
            {
                if (rule == null)
                {
                    _lastRule = null;
                }

                return;
            }

            // Any other result needs the rule to be listed, report completed and carry no error
            // code, so a completedWithErrors status keeps the result.
            if (rule == null
                || !string.Equals(rule.Status, "completed", StringComparison.OrdinalIgnoreCase)
                || !string.IsNullOrEmpty(rule.ErrorCode))
            {
                return;
            }

            _lastRule = null;
        }

        /// <summary>
        /// Case-insensitive match on the updating status. It drives both polling and the settling
        /// of _lastChange.
        /// </summary>
        private static bool IsUpdating(M365BackupProtectionPolicyUi p) =>
            string.Equals(p.Status, "updating", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A rule counts as in progress when an update or delete was requested, or when it is
        /// active and not dynamic. An active dynamic rule does not keep polling alive, and a null
        /// status counts as not running.
        /// </summary>
        private static bool IsRuleRunning(M365BackupInclusionRuleUi r)
        {
            switch ((r.Status ?? string.Empty).ToLowerInvariant())
            {
            case "updaterequested":
            case "deleterequested":
                return true;
            case "active":
                return !r.IsDynamic;
            default:
                return false;
            }
        }

        /// <summary>
        /// Polling is wanted only when the overview succeeded and some policy is updating or some
        /// rule is running. Reload calls this, including the Reload run by the poll loop itself. A
        /// loop that is already running is therefore left alone rather than started twice, and it
        /// is stopped as soon as a reload finds nothing pending.
        /// </summary>
        private void UpdatePolling()
        {
            var needed = _overview?.Succeeded == true
                && _overview.Policies.Any(p =>
                    IsUpdating(p)
                    || p.InclusionRules.Any(IsRuleRunning));

            if (!needed)
            {
                // Cancelling ends the loop at its next wait, and nulling the source lets a later
                // call start a fresh loop.
                _pollCts?.Cancel();
                _pollCts = null;
                return;
            }

            if (_pollCts != null)
            {
                return;
            }

            _pollCts = new CancellationTokenSource();
            // The loop is not awaited. Its cancellation is handled inside PollAsync.
            _ = PollAsync(_pollCts.Token);
        }

        /// <summary>
        /// Reloads on each timer tick until the token is cancelled. PeriodicTimer coalesces ticks
        /// missed during a slow reload into one, so reloads are delayed rather than stacked.
        /// </summary>
        private async Task PollAsync(CancellationToken token)
        {
            using var timer = new PeriodicTimer(PollInterval);

            try
            {
                while (await timer.WaitForNextTickAsync(token))
                {
                    // A tick is skipped while an action or another load is running, so polling
                    // does not start a reload on top of them.
                    if (_isBusy || _isLoading)
                    {
                        continue;
                    }

                    // InvokeAsync runs the reload and re-render on the component's dispatcher. The
                    // timer continuation is not a UI event, so without StateHasChanged the page
                    // would not re-render.
                    await InvokeAsync(async () =>
                    {
                        await Reload();
                        StateHasChanged();
                    });
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Stops polling when the component is removed, so the loop no longer reloads a disposed
        /// page.
        /// </summary>
        public void Dispose()
        {
            _pollCts?.Cancel();
            _pollCts = null;
        }

        /// <summary>
        /// Data source for the policies table: the policies sorted by their position in
        /// AllWorkloads. Array.IndexOf returns -1 for an unlisted or null workload, so such
        /// policies sort before Exchange. OrderBy is stable, so policies of the same workload keep
        /// the overview's order. A null overview yields an empty array.
        /// </summary>
        private Task<M365BackupProtectionPolicyUi[]> LoadPolicies()
        {
            var policies = _overview?.Policies
                .OrderBy(p => Array.IndexOf(AllWorkloads, p.Workload ?? string.Empty))
                .ToArray();

            return Task.FromResult(policies ?? []);
        }

        /// <summary>
        /// Workloads from AllWorkloads that have no policy yet, compared ignoring case. With no
        /// overview, all three are returned. Example: with only an Exchange policy, the result is
        /// OneDriveForBusiness, then SharePoint.
        /// </summary>
        private string[] WorkloadsWithoutPolicy =>
            AllWorkloads.Where(w =>
                _overview == null
                || !_overview.Policies.Any(p => string.Equals(p.Workload, w, StringComparison.OrdinalIgnoreCase)))
                .ToArray();

        /// <summary>
        /// The same list as dropdown items, keyed by workload and labelled by WorkloadLabel.
        /// </summary>
        private DropdownItem<string>[] WorkloadItemsWithoutPolicy =>
            WorkloadsWithoutPolicy.Select(w =>
                new DropdownItem<string>(w, WorkloadLabel(w))).ToArray();

        /// <summary>
        /// Only inactive policies offer activation.
        /// </summary>
        private static bool CanActivate(M365BackupProtectionPolicyUi p) => p.IsInactive;

        // activeWithErrors: point at the filtered item view instead.
        private static bool IsActiveWithErrors(M365BackupProtectionPolicyUi p) =>
            string.Equals(p.Status, "activeWithErrors", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Queues activation of one policy and reports the outcome by toast. The _isBusy guard
        /// rejects a second click while a request is running, and the success toast includes the
        /// status returned by the server.
        /// </summary>
        private async Task Activate(M365BackupProtectionPolicyUi policy)
        {
            if (_isBusy || !_orgItemId.HasValue || policy.Id == null || policy.Workload == null)
            {
                return;
            }

            _isBusy = true;
            _activatingPolicyId = policy.Id;

            try
            {
                // Clearing _lastRule leaves _lastChange as the only recorded result of this
                // action.
                _lastRule = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(Activate));
                _lastChange = await BackupProxy.ActivateM365BackupPolicy(
                    _orgItemId.Value, policy.Workload, policy.Id);

                if (!_lastChange.Succeeded)
                {
                    await JS.ToastError(
                        _lastChange.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    // no confirmation dialog needed (non-destructive): result panel = confirmation
                    await JS.ToastWarning(LocalizationHelper.LocalizeFormat(this,
                        "ActivateQueued",
                        policy.DisplayName,
                        _lastChange.Status));
                }

                // Reload runs after both success and a reported failure, so the page shows the
                // server's current state. It is skipped only when the call throws.
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
                // Cleared in finally so the id never outlives the call, even when it throws.
                _activatingPolicyId = null;
            }
        }

        /// <summary>
        /// Defaults the form to the first workload still lacking a policy and to a localized
        /// default name built from its label. When every workload has a policy, both stay null.
        /// </summary>
        private Task OpenCreateDialog()
        {
            _createWorkload = WorkloadsWithoutPolicy.FirstOrDefault();
            _createName = _createWorkload == null
                ? null
                : LocalizationHelper.LocalizeFormat(this, "DefaultPolicyName", WorkloadLabel(_createWorkload));

            return _createDialog?.OpenDialog() ?? Task.CompletedTask;
        }

        /// <summary>
        /// OK stays disabled while the name is blank or no workload is chosen.
        /// </summary>
        private void OnCreateNameChanged(string value)
        {
            _createName = value;
            _createDialog?.SetOkButtonDisabled(
                string.IsNullOrWhiteSpace(_createName) || string.IsNullOrEmpty(_createWorkload));
        }

        /// <summary>
        /// Creates a policy for the chosen workload with the trimmed name and an empty array as the
        /// last argument. The dialog closes whether or not the server accepted it, and a failure is
        /// shown only by toast.
        /// </summary>
        private async Task CreatePolicy()
        {
            if (!_orgItemId.HasValue
                || string.IsNullOrEmpty(_createWorkload)
                || string.IsNullOrWhiteSpace(_createName))
            {
                return;
            }

            _isBusy = true;

            try
            {
                _lastRule = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(CreatePolicy));
                _lastChange = await BackupProxy.CreateM365BackupPolicy(
                    _orgItemId.Value, _createWorkload, _createName.Trim(), []);

                if (!_lastChange.Succeeded)
                {
                    await JS.ToastError(
                        _lastChange.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    await JS.ToastWarning(LocalizationHelper.LocalizeFormat(this,
                        "PolicyCreatedInactive",
                        _createName.Trim()));
                }

                await (_createDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// SharePoint rules are built from site names and other workloads' rules from group
        /// membership, and both offer a custom expression. The first entry is the default chosen by
        /// OpenRuleDialog. The workload test is an exact, case-sensitive comparison.
        /// </summary>
        private DropdownItem<string>[] RuleTemplates =>
            _target?.Workload == "SharePoint"
                ? new[]
                {
                    new DropdownItem<string>("site-name", LocalizationHelper.Localize(this, "TemplateSiteName")),
                    new DropdownItem<string>("custom", LocalizationHelper.Localize(this, "TemplateCustom")),
                }
                : new[]
                {
                    new DropdownItem<string>("group", LocalizationHelper.Localize(this, "TemplateGroup")),
                    new DropdownItem<string>("custom", LocalizationHelper.Localize(this, "TemplateCustom")),
                };

        private string RuleExpressionPlaceholder =>
            _target?.Workload == "SharePoint"
                ? "((displayName -contains 'Finance') -or (displayName -contains 'Legal'))"
                : "(memberOf -any (group.id -in ['<group object id>']))";

        /// <summary>
        /// Resets the rule form to the first template, opens the dialog, and only then loads
        /// directory groups, so the dialog appears without waiting for the request. SharePoint
        /// policies never load groups.
        /// </summary>
        private async Task OpenRuleDialog(M365BackupProtectionPolicyUi policy)
        {
            _target = policy;
            _ruleTemplate = RuleTemplates[0].Key;
            _ruleExpression = TemplateExpression(_ruleTemplate);
            _pickedGroupIds = [];

            // Until groups have loaded once, null marks the picker as not ready. A loaded list is
            // kept between openings.
            if (!_groupsLoaded)
            {
                _groupItems = null;
            }

            await (_ruleDialog?.OpenDialog() ?? Task.CompletedTask);

            // Runs on open every time until it succeeds once (free-text fallback until then).
            if (_groupsLoaded || !_orgItemId.HasValue || policy.Workload == "SharePoint")
            {
                return;
            }

            try
            {
                var groups = await BackupProxy.GetM365BackupDirectoryGroups(_orgItemId.Value);

                // Each group becomes a picker item keyed by object id and labelled with its
                // display name followed by the id in parentheses.
                _groupItems = groups
                    .Select(g => new Select2Item(g.ObjectId, $"{g.DisplayName} ({g.ObjectId})"))
                    .ToArray();
                _groupsLoaded = true;
            }
            catch (Exception ex)
            {
                // On failure an empty list replaces null and _groupsLoaded stays false, so the
                // next opening tries again.
                _groupItems = [];
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Rebuilds the group expression from the picked ids, each quoted and separated by commas.
        /// Example: ids g1 and g2 give (memberOf -any (group.id -in ['g1', 'g2'])). With no ids it
        /// falls back to the template, whose placeholder contains '&lt;'.
        /// </summary>
        private void OnPickedGroupsChanged(string[] ids)
        {
            _pickedGroupIds = ids;
            _ruleExpression = ids.Length == 0
                ? TemplateExpression("group")
                : "(memberOf -any (group.id -in ["
                    + string.Join(", ", ids.Select(id => $"'{id}'")) + "]))";

            // Enabled once something is picked; stays disabled when every id was deselected.
            _ruleDialog?.SetOkButtonDisabled(
                string.IsNullOrWhiteSpace(_ruleExpression) || _ruleExpression.Contains('<'));
        }

        /// <summary>
        /// Starter expressions that contain a '&lt;...&gt;' placeholder. The custom template, and
        /// any other value, returns null and leaves the field empty.
        /// </summary>
        private string TemplateExpression(string template) =>
            template switch
            {
                "group" => "(memberOf -any (group.id -in ['<group object id>']))",
                "site-name" => "(displayName -contains '<text>')",
                _ => null,
            };

        /// <summary>
        /// Switching template discards picked groups and replaces the expression. Here OK is
        /// disabled only for a blank expression, and a placeholder left in place is caught by
        /// CreateRule's '&lt;' check.
        /// </summary>
        private void OnRuleTemplateChanged(string template)
        {
            _ruleTemplate = template;
            _pickedGroupIds = [];
            _ruleExpression = TemplateExpression(template);
            _ruleDialog?.SetOkButtonDisabled(string.IsNullOrWhiteSpace(_ruleExpression));
        }

        /// <summary>
        /// Typed input disables OK while it is blank or contains '&lt;', the placeholder marker.
        /// </summary>
        private void OnRuleExpressionChanged(string value)
        {
            _ruleExpression = value;
            _ruleDialog?.SetOkButtonDisabled(string.IsNullOrWhiteSpace(_ruleExpression) || value.Contains('<'));
        }

        /// <summary>
        /// Edits only need a non-blank expression; no placeholder check is applied to them.
        /// </summary>
        private void OnRuleExpressionEditChanged(string value)
        {
            _ruleExpressionEdit = value;
            _editRuleDialog?.SetOkButtonDisabled(string.IsNullOrWhiteSpace(_ruleExpressionEdit));
        }

        /// <summary>
        /// Validates the new expression and rejects a duplicate before creating the rule. The
        /// result is recorded in _lastRule.
        /// </summary>
        private async Task CreateRule()
        {
            if (!_orgItemId.HasValue
                || _target?.Id == null
                || _target.Workload == null
                || string.IsNullOrWhiteSpace(_ruleExpression))
            {
                return;
            }

            // A template placeholder ('<...>') is still in the expression.
            if (_ruleExpression.Contains('<'))
            {
                await JS.ToastWarning(LocalizationHelper.Localize(this, "RulePlaceholderLeft"));
                return;
            }

            // Compares against the target's rules, leaving out those pending deletion, using
            // trimmed text and ignoring case. Example: an input of (displayName -contains 'hr')
            // with surrounding spaces matches an existing (displayName -contains 'HR').
            if (_target.InclusionRules.Any(r =>
                !string.Equals(r.Status, "deleteRequested", StringComparison.OrdinalIgnoreCase)
                && string.Equals(r.Expression?.Trim(), _ruleExpression.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                await JS.ToastWarning(LocalizationHelper.Localize(this, "RuleDuplicate"));
                return;
            }

            _isBusy = true;

            try
            {
                // Rule actions clear _lastChange and reset the edit flag and the hint before
                // calling the server.
                _lastChange = null;
                _lastAction = LocalizationHelper.Localize(this, "AddRule");
                _lastActionIsRuleEdit = false;
                _lastRuleHint = null;
                _lastRule = await BackupProxy.CreateM365BackupInclusionRule(
                    _orgItemId.Value, _target.Workload, _target.Id, _ruleExpression.Trim());

                if (!_lastRule.Succeeded)
                {
                    await JS.ToastError(
                        _lastRule.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    await JS.ToastSuccess(LocalizationHelper.Localize(this, "RuleCreatedToast"));
                }

                // The dialog closes after success and after a server-side failure alike.
                await (_ruleDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// Dialog text depends on the workload: sites for SharePoint, users otherwise.
        /// </summary>
        private string AddItemsDialogText =>
            _target?.Workload == "SharePoint"
                ? LocalizationHelper.Localize(this, "AddItemsTextSites")
                : LocalizationHelper.Localize(this, "AddItemsTextUsers");

        /// <summary>
        /// Ids typed in the text box, split on newlines, commas, semicolons, spaces and tabs,
        /// followed by the picked ids. Duplicates are removed ignoring case, keeping the first
        /// spelling. Example: the text "a, b" and "A" on a new line, plus a picked c, give [a, b,
        /// c].
        /// </summary>
        private string[] ParsedItemIds =>
            (_addItemsText ?? string.Empty)
                .Split(['\n', '\r', ',', ';', ' ', '\t'], StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Concat(_pickedIds)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

        /// <summary>
        /// Picker changes re-evaluate the same merged list, so OK is enabled when either source
        /// provides an id.
        /// </summary>
        private void OnPickedIdsChanged(string[] ids)
        {
            _pickedIds = ids;
            _addItemsDialog?.SetOkButtonDisabled(ParsedItemIds.Length == 0);
        }

        /// <summary>
        /// Resets the form, opens the dialog, then fills the picker. It collects the resource ids
        /// already on the policy and offers only directory users or SharePoint sites not among
        /// them. _pickItems is null while this runs, and it is an empty array when the lookup
        /// cannot run or fails.
        /// </summary>
        private async Task OpenAddItemsDialog(M365BackupProtectionPolicyUi policy)
        {
            _target = policy;
            _addItemsText = null;
            _pickedIds = [];
            _pickItems = null;

            await (_addItemsDialog?.OpenDialog() ?? Task.CompletedTask);

            if (!_orgItemId.HasValue || policy.Id == null || policy.Workload == null)
            {
                _pickItems = [];
                return;
            }

            // Items already on the policy are left out of the pickers.
            var onPolicy = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            try
            {
                var units = await BackupProxy.GetM365BackupProtectionUnits(
                    _orgItemId.Value,
                    policy.Workload,
                    policy.Id);

                // Units without a resource id are skipped, so they exclude nothing.
                foreach (var u in units.Units)
                {
                    if (!string.IsNullOrEmpty(u.ResourceId))
                    {
                        onPolicy.Add(u.ResourceId);
                    }
                }
            }
            catch
            {
                // Best effort: on failure the backend merge stays the duplicate guard
            }

            try
            {
                // Sites are matched on SiteId and users on ObjectId, both against the same set of
                // resource ids.
                if (policy.Workload == "SharePoint")
                {
                    var sites = await BackupProxy.GetM365BackupSites(_orgItemId.Value);

                    // A site's label falls back from display name with its url in parentheses, to
                    // the url alone, then to the site id.
                    _pickItems = sites
                        .Where(s => !string.IsNullOrEmpty(s.SiteId) && !onPolicy.Contains(s.SiteId))
                        .Select(s => new Select2Item(
                            s.SiteId,
                            !string.IsNullOrEmpty(s.DisplayName)
                                ? $"{s.DisplayName} ({s.Url})"
                                : s.Url ?? s.SiteId))
                        .ToArray();
                }
                else
                {
                    var users = await BackupProxy.GetM365BackupDirectoryUsers(_orgItemId.Value);

                    _pickItems = users
                        .Where(u => !string.IsNullOrEmpty(u.ObjectId) && !onPolicy.Contains(u.ObjectId))
                        .Select(u => new Select2Item(u.ObjectId, $"{u.DisplayName} ({u.Email})"))
                        .ToArray();
                }
            }
            catch (Exception ex)
            {
                _pickItems = [];
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        private void OnAddItemsTextChanged(string value)
        {
            _addItemsText = value;
            _addItemsDialog?.SetOkButtonDisabled(ParsedItemIds.Length == 0);
        }

        /// <summary>
        /// Sends the merged ids as additions, with an empty array as the final argument, and
        /// reports partial success from the unit counts.
        /// </summary>
        private async Task AddItems()
        {
            if (!_orgItemId.HasValue || _target?.Id == null || _target.Workload == null)
            {
                return;
            }

            var ids = ParsedItemIds;

            if (ids.Length == 0)
            {
                return;
            }

            _isBusy = true;
            // SetInProcess marks the dialog as working during the call, and finally turns it off
            // even when the call throws.
            _addItemsDialog?.SetInProcess(true);

            try
            {
                _lastRule = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(AddItems));
                _lastChange = await BackupProxy.UpdateM365BackupPolicyUnits(
                    _orgItemId.Value,
                    _target.Workload,
                    _target.Id,
                    ids,
                    []);

                // There are three outcomes: the request failed; it applied with some failed units,
                // shown as a warning with both counts; or every unit applied, shown as success
                // with a failure count of 0.
                if (!_lastChange.Succeeded)
                {
                    await JS.ToastError(
                        _lastChange.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else if (_lastChange.FailedUnitCount > 0)
                {
                    await JS.ToastWarning(LocalizationHelper.LocalizeFormat(this,
                        "ChangeApplied",
                        _lastChange.SucceededUnitCount,
                        _lastChange.FailedUnitCount));
                }
                else
                {
                    await JS.ToastSuccess(LocalizationHelper.LocalizeFormat(this,
                        "ChangeApplied",
                        _lastChange.SucceededUnitCount,
                        0));
                }

                await (_addItemsDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
                _addItemsDialog?.SetInProcess(false);
            }
        }

        /// <summary>
        /// Refreshes a pending bulk addition job by replacing _lastChange with the job status from
        /// the server. The lookup uses the workload, policy and job id of the previous result.
        /// Reload then lets DropSettledLastChange clear the result once it has no job id, has
        /// succeeded with no failed units, and its policy is not updating.
        /// </summary>
        private async Task CheckBulkJob()
        {
            if (!_orgItemId.HasValue || _lastChange?.BulkAdditionJobId == null
                || _lastChange.Workload == null || _lastChange.PolicyId == null)
            {
                return;
            }

            try
            {
                _lastChange = await BackupProxy.GetM365BackupBulkJobStatus(
                    _orgItemId.Value,
                    _lastChange.Workload,
                    _lastChange.PolicyId,
                    _lastChange.BulkAdditionJobId);

                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// The word to type is localized, so it follows the UI language. Input is trimmed and
        /// compared ignoring case.
        /// </summary>
        private string DeactivateConfirmationWord => LocalizationHelper.Localize(this, nameof(DeactivateConfirmationWord));

        private bool IsDeactivateConfirmed =>
            string.Equals(_deactivateConfirmation?.Trim(), DeactivateConfirmationWord,
                StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Opening the dialog clears any earlier confirmation text.
        /// </summary>
        private Task OpenDeactivateDialog(M365BackupProtectionPolicyUi policy)
        {
            _target = policy;
            _deactivateConfirmation = null;

            return _deactivateDialog?.OpenDialog() ?? Task.CompletedTask;
        }

        /// <summary>
        /// OK is enabled only when the typed text matches the word.
        /// </summary>
        private void OnDeactivateConfirmationChanged(string value)
        {
            _deactivateConfirmation = value;
            _deactivateDialog?.SetOkButtonDisabled(!IsDeactivateConfirmed);
        }

        /// <summary>
        /// The edit starts from the rule's current expression.
        /// </summary>
        private Task OpenEditRuleDialog(
            M365BackupProtectionPolicyUi policy, M365BackupInclusionRuleUi rule)
        {
            _target = policy;
            _targetRule = rule;
            _ruleExpressionEdit = rule.Expression;

            return _editRuleDialog?.OpenDialog() ?? Task.CompletedTask;
        }

        /// <summary>
        /// Updates the targeted rule with the trimmed edited expression. Setting
        /// _lastActionIsRuleEdit marks the result as coming from an edit.
        /// </summary>
        private async Task UpdateRule()
        {
            if (!_orgItemId.HasValue
                || _target?.Id == null
                || _target.Workload == null
                || _targetRule?.Id == null
                || string.IsNullOrWhiteSpace(_ruleExpressionEdit))
            {
                return;
            }

            _isBusy = true;

            try
            {
                _lastChange = null;
                _lastAction = LocalizationHelper.Localize(this, "EditRule");
                _lastActionIsRuleEdit = true;
                _lastRuleHint = null;
                _lastRule = await BackupProxy.UpdateM365BackupInclusionRule(
                    _orgItemId.Value,
                    _target.Workload,
                    _target.Id,
                    _targetRule.Id,
                    _ruleExpressionEdit.Trim());

                if (!_lastRule.Succeeded)
                {
                    await JS.ToastError(
                        _lastRule.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    await JS.ToastSuccess(LocalizationHelper.Localize(this, "RuleUpdated"));
                }

                await (_editRuleDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// The unprotect option starts unchecked on every opening.
        /// </summary>
        private Task OpenDeleteRuleDialog(
            M365BackupProtectionPolicyUi policy, M365BackupInclusionRuleUi rule)
        {
            _target = policy;
            _targetRule = rule;
            _deleteRuleUnprotect = false;

            return _deleteRuleDialog?.OpenDialog() ?? Task.CompletedTask;
        }

        /// <summary>
        /// Deletes the targeted rule. The unprotect flag is sent as true only for dynamic rules,
        /// whatever the checkbox shows for other rules.
        /// </summary>
        private async Task DeleteRule()
        {
            if (!_orgItemId.HasValue
                || _target?.Id == null
                || _target.Workload == null
                || _targetRule?.Id == null)
            {
                return;
            }

            _isBusy = true;

            try
            {
                _lastChange = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(DeleteRule));
                _lastActionIsRuleEdit = false;

                var result = await BackupProxy.DeleteM365BackupInclusionRule(
                    _orgItemId.Value,
                    _target.Workload,
                    _target.Id,
                    _targetRule.Id,
                    _deleteRuleUnprotect && _targetRule.IsDynamic,
                    true);

                // When the server refuses and the rule's status is neither completed nor
                // completedWithErrors, a localized hint naming that status is built. The error
                // toast shows it in preference to the server message.
                _lastRuleHint = !result.Succeeded && !IsRuleFinished(_targetRule)
                    ? LocalizationHelper.LocalizeFormat(this, "DeleteRuleRefusedNotFinished", RuleStatusLabel(_targetRule))
                    : null;
                _lastRule = result;

                if (!_lastRule.Succeeded)
                {
                    await JS.ToastError(
                        _lastRuleHint
                        ?? _lastRule.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else if (_lastRule.UnprotectedEnrolledItems)
                {
                    // UnprotectedEnrolledItems selects the warning that reports the items were
                    // unprotected as well.
                    await JS.ToastWarning(LocalizationHelper.Localize(this, "RuleDeletedAndUnprotected"));
                }
                else
                {
                    await JS.ToastWarning(LocalizationHelper.Localize(this, "RuleDeleted"));
                }

                await (_deleteRuleDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// The field is prefilled with the current display name.
        /// </summary>
        private Task OpenRenameDialog(M365BackupProtectionPolicyUi policy)
        {
            _target = policy;
            _renameName = policy.DisplayName;

            return _renameDialog?.OpenDialog() ?? Task.CompletedTask;
        }

        private void OnRenameNameChanged(string value)
        {
            _renameName = value;
            _renameDialog?.SetOkButtonDisabled(string.IsNullOrWhiteSpace(_renameName));
        }

        /// <summary>
        /// Renames with the trimmed name. The success toast uses the display name returned in the
        /// result, not the typed text.
        /// </summary>
        private async Task Rename()
        {
            if (!_orgItemId.HasValue
                || _target?.Id == null
                || _target.Workload == null
                || string.IsNullOrWhiteSpace(_renameName))
            {
                return;
            }

            _isBusy = true;

            try
            {
                _lastRule = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(Rename));
                _lastChange = await BackupProxy.RenameM365BackupPolicy(
                    _orgItemId.Value,
                    _target.Workload,
                    _target.Id,
                    _renameName.Trim());

                if (!_lastChange.Succeeded)
                {
                    await JS.ToastError(
                        _lastChange.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    await JS.ToastSuccess(LocalizationHelper.LocalizeFormat(this,
                        "PolicyRenamed", _lastChange.DisplayName));
                }

                await (_renameDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        // Typed confirmation gate before the irreversible delete.
        private Task OpenDeleteDialog(M365BackupProtectionPolicyUi policy)
        {
            _target = policy;
            _deleteConfirmation = null;

            return _deleteDialog?.OpenDialog() ?? Task.CompletedTask;
        }

        private void OnDeleteConfirmationChanged(string value)
        {
            _deleteConfirmation = value;
            _deleteDialog?.SetOkButtonDisabled(!IsDeleteConfirmed);
        }

        /// <summary>
        /// Localized confirmation word, compared the same way as DeactivateConfirmationWord.
        /// </summary>
        private string DeleteConfirmationWord => LocalizationHelper.Localize(this, nameof(DeleteConfirmationWord));

        private bool IsDeleteConfirmed =>
            string.Equals(_deleteConfirmation?.Trim(), DeleteConfirmationWord,
                StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Deletes the policy only when the typed confirmation matches; the check is repeated here
        /// as well as on the OK button. The toast names the policy from _target, so it uses the
        /// name as it was before deletion.
        /// </summary>
        private async Task Delete()
        {
            if (!_orgItemId.HasValue
                || _target?.Id == null
                || _target.Workload == null
                || !IsDeleteConfirmed)
            {
                return;
            }

            _isBusy = true;

            try
            {
                _lastRule = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(Delete));
                _lastChange = await BackupProxy.DeleteM365BackupPolicy(
                    _orgItemId.Value, _target.Workload, _target.Id, true);

                if (!_lastChange.Succeeded)
                {
                    await JS.ToastError(
                        _lastChange.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    await JS.ToastWarning(LocalizationHelper.LocalizeFormat(this,
                        "PolicyDeleted",
                        _target.DisplayName));
                }

                await (_deleteDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// Deactivates after the same kind of typed confirmation, checked again here. The toast
        /// names the policy from _target.
        /// </summary>
        private async Task Deactivate()
        {
            if (!_orgItemId.HasValue
                || _target?.Id == null
                || _target.Workload == null
                || !IsDeactivateConfirmed)
            {
                return;
            }

            _isBusy = true;

            try
            {
                _lastRule = null;
                _lastAction = LocalizationHelper.Localize(this, nameof(Deactivate));
                _lastChange = await BackupProxy.DeactivateM365BackupPolicy(
                    _orgItemId.Value, _target.Workload, _target.Id);

                if (!_lastChange.Succeeded)
                {
                    await JS.ToastError(
                        _lastChange.ErrorMessage
                        ?? LocalizationHelper.Localize(this, "ActionFailed"));
                }
                else
                {
                    await JS.ToastWarning(LocalizationHelper.LocalizeFormat(this,
                        "PolicyDeactivated",
                        _target.DisplayName));
                }

                await (_deactivateDialog?.Close() ?? Task.CompletedTask);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// Maps known statuses, ignoring case, to localized labels. A null or empty status reads as
        /// unknown. Any other value is shown lowercased, because the switch input is the lowercased
        /// status.
        /// </summary>
        private string StatusLabel(M365BackupProtectionPolicyUi p) =>
            (p.Status ?? string.Empty).ToLowerInvariant() switch
            {
                "active"
                    => LocalizationHelper.Localize(this, "StatusActive"),
                "activewitherrors"
                    => LocalizationHelper.Localize(this, "StatusActiveWithErrors"),
                "inactive"
                    => LocalizationHelper.Localize(this, "StatusInactive"),
                "updating"
                    => LocalizationHelper.Localize(this, "StatusUpdating"),
                "" => LocalizationHelper.Localize(this, "StatusUnknown"),
                // Unknown future status values still render as a raw-ish badge (additive vocabulary).
                var status => status,
            };

        /// <summary>
        /// Badge class: success for active, warning for updating and activeWithErrors, and danger
        /// for everything else, including inactive, empty and unknown values.
        /// </summary>
        private static string StatusClass(M365BackupProtectionPolicyUi p) =>
            (p.Status ?? string.Empty).ToLowerInvariant() switch
            {
                "active" => "mbp-badge--success",
                "updating" => "mbp-badge--warning",
                "activewitherrors" => "mbp-badge--warning",
                _ => "mbp-badge--danger",
            };

        /// <summary>
        /// Same scheme for rule statuses. Unknown values are shown lowercased.
        /// </summary>
        private string RuleStatusLabel(M365BackupInclusionRuleUi rule) =>
            (rule.Status ?? string.Empty).ToLowerInvariant() switch
            {
                "completed" => LocalizationHelper.Localize(this, "RuleCompleted"),
                "completedwitherrors" => LocalizationHelper.Localize(this, "RuleCompletedWithErrors"),
                "active" => LocalizationHelper.Localize(this, "RuleActive"),
                "draft" => LocalizationHelper.Localize(this, "RuleDraft"),
                "updaterequested" => LocalizationHelper.Localize(this, "RuleUpdateRequested"),
                "deleterequested" => LocalizationHelper.Localize(this, "RuleDeleteRequested"),
                "" => LocalizationHelper.Localize(this, "StatusUnknown"),
                var status => status,
            };

        /// <summary>
        /// A rule already pending deletion cannot be deleted again.
        /// </summary>
        private static bool CanDeleteRule(M365BackupInclusionRuleUi rule) =>
            !string.Equals(rule.Status, "deleteRequested", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A rule counts as finished when it is completed or completedWithErrors. DeleteRule uses
        /// this to explain a refusal.
        /// </summary>
        private static bool IsRuleFinished(M365BackupInclusionRuleUi rule)
        {
            var s = (rule.Status ?? string.Empty).ToLowerInvariant();

            return s == "completed"
                || s == "completedwitherrors";
        }

        /// <summary>
        /// Only completed shows as success. completedWithErrors and every other state show as
        /// warning.
        /// </summary>
        private static string RuleStatusClass(M365BackupInclusionRuleUi rule) =>
            (rule.Status ?? string.Empty).ToLowerInvariant(
                ) == "completed"
                ? "mbp-badge--success"
                : "mbp-badge--warning";

        /// <summary>
        /// Exact, case-sensitive match on workload names. Any other value is shown as given, and
        /// null as an empty string.
        /// </summary>
        private string WorkloadLabel(string workload) => workload switch
        {
            "Exchange"              => LocalizationHelper.Localize(this, "WorkloadExchange"),
            "OneDriveForBusiness"   => LocalizationHelper.Localize(this, "WorkloadOneDrive"),
            "SharePoint"            => LocalizationHelper.Localize(this, "WorkloadSharePoint"),
            _                       => workload ?? string.Empty,
        };

        /// <summary>
        /// Null becomes a dash. Otherwise the value is converted to local time, with an Unspecified
        /// kind treated as UTC, and printed with the current culture's short date and time pattern
        /// "g".
        /// </summary>
        private static string FormatDate(DateTime? value)
        {
            if (!value.HasValue)
            {
                return "-";
            }

            return value.Value.ToLocalTime().ToString("g");
        }
    }
}

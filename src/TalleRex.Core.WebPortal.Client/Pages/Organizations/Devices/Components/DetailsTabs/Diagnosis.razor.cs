/*
 * Renders the diagnosis tab for one diagnostic bundle: it fetches the latest stored diagnosis, the
 * device ticket linked to it, its feedback and the collector timeline, and shows status, ranked
 * causes, evidence, coverage and a feedback form. Load runs each time parameters are set and
 * rebuilds the diagnosis, ticket, feedback and timeline state, and BuildRenderTree picks one of
 * four views from _loading, IsAnalysing and _diagnosis. While an analysis is in flight or stored
 * as Pending, a 10-second timer re-renders the elapsed counter and polls for the stored diagnosis
 * to change; it stops once the diagnosis finalises or has been Pending for 15 minutes. Running,
 * deleting, judging and opening evidence or fleet lists all go through DevicesController and
 * report through toasts, and DiagnosisChanged tells the parent when the shown diagnosis was
 * replaced. The three modal dialogs are rendered in every view, so their captured references exist
 * before any handler opens them.
 */
using AngleSharp.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs
{
    /// <summary>
    /// Owns a System.Timers.Timer, hence IDisposable: Blazor calls Dispose when the component
    /// leaves the render tree, and without it the timer would keep posting ticks through
    /// InvokeAsync to a component that is no longer shown.
    /// </summary>
    public class Diagnosis : ComponentBase, IDisposable
    {
        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree, so it stays null until
        /// the first render has completed; OpenRunDialog depends on that render having happened.
        /// </summary>
        private ModalDialog _runDialog;
        /// <summary>
        /// Shows one bundle file; OpenArtifactPath opens it before the fetch so its spinner covers
        /// the wait.
        /// </summary>
        private ModalDialog _artifactDialog;
        /// <summary>
        /// Lists the devices that share a fleet signature; OpenFleet opens it first and fills
        /// _fleet afterwards.
        /// </summary>
        private ModalDialog _fleetDialog;

        /// <summary>
        /// Result for the signature opened last; OpenFleet resets it to null so an earlier
        /// signature's devices are never shown under a new one, and a failed fetch leaves it null,
        /// which the dialog shows as the empty message.
        /// </summary>
        private DiagnosticSignatureFleetUi _fleet;
        /// <summary>
        /// While true the fleet dialog body is only a spinner; OpenFleet clears it in a finally
        /// block so a failed fetch still ends the spinner.
        /// </summary>
        private bool _fleetLoading;

        /// <summary>
        /// How many rows the findings and timeline lists show before the user expands them;
        /// RowsToggle appears only above this, so 55 findings show the first 40 plus a "show all"
        /// link, while exactly 40 show no link at all.
        /// </summary>
        private const int CollapsedRows = 40;

        /// <summary>
        /// Every server call of this component goes through this controller: diagnosis, tickets,
        /// feedback, timeline, artifacts, fleet lookups, runs and deletes.
        /// </summary>
        [Inject]
        public IDevicesController DevicesController { get; set; }

        /// <summary>
        /// Passed to JsHelper and ErrorHelper for toasts, the confirmation prompt and the global
        /// spinner.
        /// </summary>
        [Inject]
        public IJSRuntime JS { get; set; }

        /// <summary>
        /// The bundle whose diagnosis, timeline and artifacts are shown; fetches are keyed by it
        /// except tickets and feedback, which use the device id and diagnosis id taken from the
        /// loaded diagnosis.
        /// </summary>
        [Parameter]
        public int BundleId { get; set; }

        /// <summary>
        /// True when the agent could not upload every evidence area, so the
        /// stored result was analysed from a partial bundle. Shown as a
        /// banner so a confident-looking diagnosis is not mistaken for a
        /// complete one.
        /// </summary>
        [Parameter]
        public bool IsPartial { get; set; }

        /// <summary>Comma-separated list of the evidence areas that did not upload.</summary>
        [Parameter]
        public string FailedCollectors { get; set; }

        /// <summary>
        /// Raised after a run completes, after a delete, and when polling sees the pending
        /// diagnosis replaced or finished; every call site checks HasDelegate first, so a parent
        /// that does not bind it is simply not told.
        /// </summary>
        [Parameter]
        public EventCallback DiagnosisChanged { get; set; }

        /// <summary>
        /// Null when the bundle has no diagnosis; nearly every computed property reads through it
        /// with null-conditional access, and BuildRenderTree shows the empty state with a single
        /// run button when it is null.
        /// </summary>
        private DeviceDiagnosisUi _diagnosis;
        /// <summary>
        /// Starts as an empty array rather than null so the Length checks in BuildRenderTree need
        /// no guard; Load resets it to empty whenever there is no diagnosis.
        /// </summary>
        private DiagnosisFeedbackUi[] _feedback = Array.Empty<DiagnosisFeedbackUi>();
        /// <summary>
        /// The device ticket whose first or last analysis is this diagnosis; null when none matches
        /// or the ticket lookup fails, which hides the ticket line.
        /// </summary>
        private DeviceTicketInfoUi _ticket;
        /// <summary>
        /// File shown in the artifact dialog; null while loading or after a failed fetch, and its
        /// Path doubles as the dialog title.
        /// </summary>
        private DiagnosticBundleArtifactUi _artifact;
        /// <summary>
        /// Rows built by LoadTimeline; both lists are replaced by new instances, never cleared in
        /// place, and their counts decide whether each section renders at all.
        /// </summary>
        private List<TimelineRow> _timeline = new List<TimelineRow>();
        private List<TimelineRow> _findings = new List<TimelineRow>();
        /// <summary>
        /// Expansion flags for the two lists; ResetTimeline clears them with the lists so a new
        /// diagnosis always starts collapsed.
        /// </summary>
        private bool _timelineExpanded;
        private bool _findingsExpanded;
        /// <summary>
        /// While true the artifact dialog body is only a spinner.
        /// </summary>
        private bool _artifactLoading;

        /// <summary>
        /// Starts true so a render that happens before the first Load finishes shows a spinner
        /// instead of the "no diagnosis yet" view.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// True only while RunDiagnosis is awaiting the server; it makes IsAnalysing true, keeps
        /// AnalysisLooksAbandoned false and switches AnalysingSinceUtc to _runStartedUtc.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Bound to the actual-cause input of the feedback form; a Disagree verdict is refused
        /// while it is blank, and it is cleared only after a successful submit.
        /// </summary>
        private string _actualCause = string.Empty;
        /// <summary>
        /// Nullable because the verdict dropdown reports a nullable value; SubmitFeedback falls
        /// back to Agree when it is null.
        /// </summary>
        private DiagnosisFeedbackVerdictUi? _verdict = DiagnosisFeedbackVerdictUi.Agree;
        /// <summary>
        /// Complaint typed into the run dialog; OpenRunDialog clears it, and RunDiagnosis trims it
        /// and sends an empty string in place of null.
        /// </summary>
        private string _runComplaint = "";
        /// <summary>
        /// UTC start of the live run, set just before the timer is armed; the counter measures from
        /// here while _running is true.
        /// </summary>
        private DateTime _runStartedUtc;
        /// <summary>
        /// Non-null only while an analysis is live and not abandoned; only UpdateAnalysingTimer
        /// creates it, and UpdateAnalysingTimer and Dispose dispose it.
        /// </summary>
        private System.Timers.Timer _analysingTimer;

        /// <summary>
        /// Ticket number from the run dialog; RunDiagnosis sends it only when it is above zero,
        /// otherwise null.
        /// </summary>
        private int? _runTicketId;

        /// <summary>Keeps the analysing banner counting while the agent is still working.</summary>
        private const int AnalysingRefreshSeconds = 10;

        /// <summary>
        /// A diagnosis Pending for longer than this is treated as abandoned,
        /// so its countdown is replaced with a manual escape.
        /// </summary>
        private const int StaleAnalysisMinutes = 15;

        /// <summary>
        /// Matches titles such as "2024-01-01 12:05 UTC process: Service stopped" or "undated
        /// registry: Key missing", capturing kind "process" and title "Service stopped". The kind
        /// is 1 to 40 characters with no colon, so the first ": " after the prefix ends it and any
        /// later colons stay in the title; Singleline lets the title span line breaks.
        /// </summary>
        private static readonly Regex TimelineLabel = new Regex(
            @"^(?:\d{4}-\d{2}-\d{2} \d{2}:\d{2} UTC|undated)\s+(?<kind>[^:]{1,40}): (?<title>.+)$",
            RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches a tag of 1 to 20 characters other than "]" in brackets, then whitespace, so
        /// "[manifest] Missing file" yields title "Missing file"; a title with no tag or a longer
        /// one does not match and is kept whole.
        /// </summary>
        private static readonly Regex FindingLabel = new Regex(
            @"^\[[^\]]{1,20}\]\s+(?<title>.+)$",
            RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Reloads each time the parent sets parameters, so a new BundleId replaces everything
        /// fetched; Load catches its own errors, so the base call is always reached.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await Load();

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Fetches in order: the latest diagnosis, then (only when one exists) the device's tickets
        /// and the feedback, then the timeline. A failure fetching the diagnosis or feedback is
        /// toasted and leaves whatever had already been assigned; a ticket failure only clears
        /// _ticket, and a timeline failure is absorbed inside LoadTimeline.
        /// </summary>
        private async Task Load()
        {
            // Set first so any render during the awaits below shows the spinner rather than
            // half-replaced data.
            _loading = true;

            try
            {
                _diagnosis = await DevicesController.GetLatestDiagnosis(BundleId);
                // Cleared before the lookup so a diagnosis without a matching ticket never shows
                // the ticket of the previous one.
                _ticket = null;

                if (_diagnosis != null)
                {
                    try
                    {
                        // Tickets are listed per device, so the diagnosis supplies the device id
                        // and the list is searched for this diagnosis below.
                        DeviceTicketInfoUi[] tickets = await DevicesController.GetDeviceTickets(_diagnosis.DeviceId, refresh: false);

                        // A ticket links to this diagnosis when either its first or its last
                        // analysis id equals the diagnosis id; when several match, the first in
                        // returned order wins, and none gives null.
                        _ticket = tickets.FirstOrDefault(t =>
                            t.FirstAnalysisId == _diagnosis.Id ||
                            t.LastAnalysisId == _diagnosis.Id);
                    }
                    catch (Exception)
                    {
                        // The ticket line is optional, so a failed lookup hides it instead of
                        // failing the whole load.
                        _ticket = null;
                    }
                }
                // Skips the feedback call when there is no diagnosis, since feedback is keyed by
                // the diagnosis id.
                _feedback = _diagnosis == null
                    ? Array.Empty<DiagnosisFeedbackUi>()
                    : await DevicesController.GetDiagnosisFeedback(_diagnosis.Id);

                // LoadTimeline reads _diagnosis to find the cited rows, so it must run after the
                // diagnosis is assigned.
                await LoadTimeline();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<Diagnosis>(this, "Error_LoadFailed"));
            }
            finally
            {
                // Runs on success and on failure, so the spinner never sticks; the timer is
                // re-evaluated only after all state is settled, which starts it for a freshly
                // loaded Pending diagnosis and stops it otherwise.
                _loading = false;
                UpdateAnalysingTimer();
            }
        }

        /// <summary>
        /// Selects the analysing banner in BuildRenderTree and decides whether the timer should
        /// exist. A stored Pending diagnosis counts even after it looks abandoned, which is why
        /// that banner switches to the re-run and delete buttons instead of falling through to the
        /// normal view.
        /// </summary>
        private bool IsAnalysing => _running || _diagnosis?.Status == DiagnosisStatusUi.Pending;

        /// <summary>
        /// When the current analysis began: the live run's own start while this
        /// page has one, otherwise the stored diagnosis' <see cref="DeviceDiagnosisUi.RequestedAtUtc"/>.
        /// </summary>
        private DateTime AnalysingSinceUtc
        {
            get
            {
                // With no live run, the stored request time is the start; a live run always wins
                // because the stored diagnosis may belong to an earlier run.
                if (!_running && _diagnosis != null)
                {
                    DateTime requested = _diagnosis.RequestedAtUtc;

                    // Only a value of Local kind is converted; Utc and Unspecified values are used
                    // as they are.
                    return requested.Kind == DateTimeKind.Local ? requested.ToUniversalTime() : requested;
                }

                // With no run and no diagnosis the result is the current time, which gives an
                // elapsed time of zero.
                return _running ? _runStartedUtc : DateTime.UtcNow;
            }
        }

        /// <summary>
        /// True once a stored diagnosis has been Pending for longer than
        /// <see cref="StaleAnalysisMinutes"/>.
        /// </summary>
        private bool AnalysisLooksAbandoned =>
            !_running &&
            _diagnosis?.Status == DiagnosisStatusUi.Pending &&
            (DateTime.UtcNow - AnalysingSinceUtc).TotalMinutes >= StaleAnalysisMinutes;

        private string AnalysingText
        {
            get
            {
                // Elapsed time is recomputed on every render, which the timer triggers every 10
                // seconds, so the text steps forward in 10-second jumps.
                TimeSpan elapsed = DateTime.UtcNow - AnalysingSinceUtc;

                // A start time ahead of the browser clock would give a negative span; clamping
                // makes the counter read zero instead.
                if (elapsed < TimeSpan.Zero)
                    elapsed = TimeSpan.Zero;

                // Minutes are truncated and seconds are the remainder, so 125.7 seconds shows as 2
                // and 5; the abandoned text receives only the whole minutes.
                return AnalysisLooksAbandoned
                    ? LocalizationHelper.LocalizeFormat<Diagnosis>(this, "AnalysisAbandoned", (int)elapsed.TotalMinutes)
                    : LocalizationHelper.LocalizeFormat<Diagnosis>(this, "Analysing", (int)elapsed.TotalMinutes, elapsed.Seconds);
            }
        }

        /// <summary>Keeps the analysing banner live until the correlation finishes.</summary>
        private void UpdateAnalysingTimer()
        {
            // The timer exists exactly while an analysis is live and not abandoned. A call while
            // it already exists keeps it, so repeated calls never stack timers; any other state
            // disposes it, which stops both the counter and the polling in OnAnalysingTick.
            if (IsAnalysing && !AnalysisLooksAbandoned)
            {
                if (_analysingTimer == null)
                {
                    // 10 × 1000 = 10000 ms; a System.Timers.Timer repeats by default, so one
                    // instance keeps ticking until disposed.
                    _analysingTimer = new System.Timers.Timer(AnalysingRefreshSeconds * 1000);
                    // Elapsed is raised on a thread-pool thread; InvokeAsync moves the tick onto
                    // the component's dispatcher so state changes and StateHasChanged run where
                    // Blazor requires. The returned task is not awaited.
                    _analysingTimer.Elapsed += (_, _) => InvokeAsync(OnAnalysingTick);
                    _analysingTimer.Start();
                }

                return;
            }

            // Reached when nothing is analysing or the stored analysis looks abandoned; abandoned
            // analyses are no longer polled, and the user has to re-run or delete.
            _analysingTimer?.Dispose();
            _analysingTimer = null;
        }

        /// <summary>
        /// Re-reads the latest diagnosis while it is still being analysed, so the
        /// page moves on without a manual refresh once the correlation finalises.
        /// </summary>
        private async Task OnAnalysingTick()
        {
            // During a live run RunDiagnosis still holds the outstanding server call, so a tick
            // only re-renders to advance the counter; the same applies when the stored diagnosis
            // stopped being Pending since the last tick.
            if (_running || _diagnosis?.Status != DiagnosisStatusUi.Pending)
            {
                StateHasChanged();
                return;
            }

            try
            {
                // Polls the server for the bundle's current diagnosis to see whether the pending
                // one has moved on.
                DeviceDiagnosisUi latest = await DevicesController.GetLatestDiagnosis(BundleId);

                // Same id and still Pending means nothing to reload; calling UpdateAnalysingTimer
                // here is what disposes the timer once the pending diagnosis passes
                // StaleAnalysisMinutes.
                if (latest != null && latest.Id == _diagnosis.Id && latest.Status == DiagnosisStatusUi.Pending)
                {
                    UpdateAnalysingTimer();
                }
                else
                {
                    // A different id, a finished status or no diagnosis at all means the stored
                    // state changed, so everything is reloaded and the parent is told.
                    await Load();

                    if (DiagnosisChanged.HasDelegate)
                        await DiagnosisChanged.InvokeAsync();
                }
            }
            catch (Exception)
            {
                // Transient fetch failure - keep the timer running and retry.
            }

            // Re-renders after every poll so the elapsed text advances even when nothing changed.
            StateHasChanged();
        }

        public void Dispose()
        {
            // Does nothing when no timer exists; clearing the field matches UpdateAnalysingTimer's
            // rule that null means no timer.
            _analysingTimer?.Dispose();
            _analysingTimer = null;
        }

        /// <summary>
        /// Asks for confirmation, deletes on the server behind the global spinner, then clears
        /// local state, reloads and notifies the parent.
        /// </summary>
        private async Task DeleteDiagnosis()
        {
            if (_diagnosis == null)
                return;

            // A cancelled prompt returns before any server call or state change.
            if (!await JsHelper.Confirm(
                    JS,
                    LocalizationHelper.Localize<Diagnosis>(this, "ConfirmDeleteDiagnosis")))
            {
                return;
            }

            try
            {
                // The spinner is disposed in the inner finally, so it disappears whether the
                // delete and reload succeed or throw.
                GlobalSpinner spinner = await JsHelper.ShowSpinner(JS);

                try
                {
                    // False from the server is treated as the diagnosis already being gone: a
                    // warning instead of success, but the same clean-up and reload follow.
                    bool deleted = await DevicesController.DeleteDiagnosis(_diagnosis.Id);

                    if (!deleted)
                    {
                        await JsHelper.ToastWarning(
                            JS,
                            LocalizationHelper.Localize<Diagnosis>(this, "Error_DiagnosisNotFound"));
                    }
                    else
                    {
                        await JsHelper.ToastSuccess(JS);
                    }

                    // Local state is dropped before Load so nothing of the deleted diagnosis
                    // remains if Load fails; Load then shows whatever GetLatestDiagnosis now
                    // returns for the bundle, possibly nothing.
                    _diagnosis = null;
                    _feedback = Array.Empty<DiagnosisFeedbackUi>();
                    ResetTimeline();

                    await Load();

                    if (DiagnosisChanged.HasDelegate)
                        await DiagnosisChanged.InvokeAsync();
                }
                finally
                {
                    // ShowSpinner may hand back null, so disposal is guarded.
                    if (spinner != null)
                        await spinner.DisposeAsync();
                }
            }
            catch (Exception e)
            {
                // Covers failures of the spinner, the delete, the reload and the parent callback
                // alike.
                await ErrorHelper.ToastError(JS, e);
            }
        }

        private void ResetTimeline()
        {
            // New lists rather than Clear, and both flags collapsed, so a new diagnosis starts
            // from empty, collapsed sections.
            _timeline = new List<TimelineRow>();
            _findings = new List<TimelineRow>();
            _timelineExpanded = false;
            _findingsExpanded = false;
        }

        /// <summary>
        /// The interleaved collector timeline and the deterministic findings,
        /// with a flag for every entry the diagnosis cites so the user can see
        /// exactly which lines the reasoning rests on.
        /// </summary>
        private async Task LoadTimeline()
        {
            // Reset first so every early return below leaves empty lists instead of rows from an
            // earlier diagnosis.
            ResetTimeline();

            if (_diagnosis == null)
                return;

            DiagnosticBundleTimelineUi timeline;

            try
            {
                // The timeline belongs to the bundle, not to the diagnosis; only the citation
                // flags below depend on the diagnosis.
                timeline = await DevicesController.GetDiagnosisTimeline(BundleId);
            }
            catch (Exception)
            {
                // A failed timeline fetch is not reported; with both lists empty, BuildRenderTree
                // omits the findings and timeline sections.
                return;
            }

            if (timeline == null)
                return;

            // Cited timeline/finding ids, so matching rows can be highlighted.
            HashSet<string> cited = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // A diagnosis without a Result contributes no citations, so the rows are still built
            // but none is marked cited.
            foreach (DiagnosisCauseUi cause in _diagnosis.Result?.Causes ?? new List<DiagnosisCauseUi>())
            {
                foreach (DiagnosisEvidenceUi evidence in cause.Evidence)
                {
                    // Only evidence whose Kind is exactly "timeline" or "finding" (case-sensitive)
                    // and that has a reference cites a row; the set itself compares
                    // case-insensitively, so a reference "T12" marks an item with id "t12".
                    if ((string.Equals(evidence.Kind, "timeline", StringComparison.Ordinal)
                            || string.Equals(evidence.Kind, "finding", StringComparison.Ordinal))
                        && !string.IsNullOrEmpty(evidence.Reference))
                    {
                        cited.Add(evidence.Reference);
                    }
                }
            }

            // Items and findings use different label splitters but share one citation set.
            _timeline = ToRows(timeline.Items, cited, SplitTimelineLabel);
            _findings = ToRows(timeline.Findings, cited, SplitFindingLabel);
        }

        /// <summary>
        /// Timeline titles carry their collector kind as a "<c>2024-01-01 12:05 UTC process: title</c>"
        /// prefix. Splitting it out lets the kind render as a fixed-width badge so
        /// every what-happened column lines up.
        /// </summary>
        private static (string Kind, string Title) SplitTimelineLabel(DiagnosisTimelineItemUi item)
        {
            // ToRows drops blank titles before calling this, so the regex never sees a null title;
            // without the prefix, the item's own Kind (or an empty string) and the whole title are
            // used.
            Match match = TimelineLabel.Match(item.Title);

            return match.Success
                ? (match.Groups["kind"].Value, match.Groups["title"].Value)
                : (item.Kind ?? string.Empty, item.Title);
        }

        /// <summary>
        /// Findings carry their analyzer in a "<c>[manifest] title</c>" prefix and
        /// the severity separately, so the severity renders as the leading badge.
        /// </summary>
        private static (string Kind, string Title) SplitFindingLabel(DiagnosisTimelineItemUi item)
        {
            Match match = FindingLabel.Match(item.Title);

            // The badge is always the severity, whether or not the prefix matched; the prefix is
            // only stripped from the title, so "[manifest] Missing file" with severity "warning"
            // gives ("warning", "Missing file").
            return (item.Severity ?? string.Empty, match.Success ? match.Groups["title"].Value : item.Title);
        }

        /// <summary>
        /// Keeps the input order, drops items whose title is null or whitespace, and lets the
        /// caller's splitter choose the badge and title, so one method serves both the timeline and
        /// the findings.
        /// </summary>
        private static List<TimelineRow> ToRows(IEnumerable<DiagnosisTimelineItemUi> items, HashSet<string> cited, Func<DiagnosisTimelineItemUi, (string Kind, string Title)> split) =>
            items
                .Where(item => !string.IsNullOrWhiteSpace(item.Title))
                .Select(item =>
                {
                    (string kind, string title) = split(item);

                    // When uses the "g" format of the current culture and is empty for undated
                    // items; a row is cited only when its id is non-empty and appears in the
                    // citation set.
                    return new TimelineRow
                    {
                        When = item.OccurredAtUtc?.ToString("g") ?? string.Empty,

                        Kind = kind,

                        Title = title,

                        Detail = item.Detail,

                        Path = item.Path,

                        Severity = item.Severity,

                        Cited = !string.IsNullOrEmpty(item.Id) && cited.Contains(item.Id)
                    };
                })
                .ToList();

        /// <summary>
        /// Display-ready snapshot of one timeline item or finding, built by ToRows and drawn by
        /// TimelineRowView.
        /// </summary>
        private sealed class TimelineRow
        {
            /// <summary>
            /// When, Kind and Title default to empty strings and ToRows never sets them to null;
            /// Detail, Path and Severity may be null.
            /// </summary>
            public string When { get; set; } = string.Empty;

            public string Kind { get; set; } = string.Empty;

            public string Title { get; set; } = string.Empty;

            /// <summary>
            /// Shown as the row's tooltip.
            /// </summary>
            public string Detail { get; set; }

            /// <summary>
            /// A non-empty path adds the "Open" link that loads that file into the artifact dialog.
            /// </summary>
            public string Path { get; set; }

            /// <summary>
            /// Only its presence matters here: it chooses the secondary dot over the plain one when
            /// the row is not cited.
            /// </summary>
            public string Severity { get; set; }

            /// <summary>
            /// Marks the row with the cited class and the primary dot, and makes the timeline
            /// section open by default.
            /// </summary>
            public bool Cited { get; set; }

            /// <summary>Highlight for cited rows; a muted dot for rows with a severity, plain otherwise.</summary>
            public string DotClass => Cited
                ? "diagnosis-dot-primary"
                : (string.IsNullOrEmpty(Severity) ? "diagnosis-dot-plain" : "diagnosis-dot-secondary");
        }

        /// <summary>
        /// Collapsed lists show the first CollapsedRows rows in order; the section title still
        /// shows the full count.
        /// </summary>
        private IEnumerable<TimelineRow> VisibleTimeline =>
            _timelineExpanded ? _timeline : _timeline.Take(CollapsedRows);

        private IEnumerable<TimelineRow> VisibleFindings =>
            _findingsExpanded ? _findings : _findings.Take(CollapsedRows);

        /// <summary>
        /// Every run button lands here; clearing both inputs on each opening keeps an earlier
        /// complaint or ticket number from being sent again.
        /// </summary>
        private async Task OpenRunDialog()
        {
            _runComplaint = "";
            _runTicketId = null;
            // Needs _runDialog from the first render's reference capture.
            await _runDialog.OpenDialog();
        }

        /// <summary>
        /// Awaits DevicesController.RunDiagnosis, which returns the resulting diagnosis or null;
        /// throughout the await, _running keeps the analysing banner and its counter on screen.
        /// </summary>
        private async Task RunDiagnosis()
        {
            // Only refuse while the analysis is genuinely live. A stored Pending
            // diagnosis that will never finalise must be re-runnable, otherwise
            // the stuck tile traps the user with no escape.
            if (IsAnalysing && !AnalysisLooksAbandoned)
                return;

            // Set before arming the timer, so IsAnalysing is already true and
            // AnalysisLooksAbandoned already false when UpdateAnalysingTimer checks them.
            _running = true;
            _runStartedUtc = DateTime.UtcNow;

            // Arm the countdown before awaiting: a first analysis has no stored
            // diagnosis to arm from (the wait below can span minutes) and a stale
            // one is excluded, so this is what turns the counter on.
            UpdateAnalysingTimer();

            // Renders the banner now, before the long await, instead of after it.
            StateHasChanged();

            try
            {
                // The "is > 0" pattern is false for null, zero and negatives, so only a real
                // ticket number is sent; the complaint is trimmed and never null.
                _diagnosis = await DevicesController.RunDiagnosis(BundleId, (_runComplaint ?? string.Empty).Trim(), _runTicketId is > 0 ? _runTicketId : null);

                // Feedback is fetched for the newly returned diagnosis id, so the list matches the
                // new result.
                _feedback = _diagnosis == null
                    ? Array.Empty<DiagnosisFeedbackUi>()
                    : await DevicesController.GetDiagnosisFeedback(_diagnosis.Id);

                // Completed and Healthy count as success; null is an error; any other returned
                // status, such as Pending, NeedsReview, Failed or Rejected, gets the "finished
                // without a diagnosis" warning.
                if (_diagnosis == null)
                {
                    await JsHelper.ToastError(JS, LocalizationHelper.Localize<Diagnosis>(this, "Error_RunFailed"));
                }
                else if (_diagnosis.Status == DiagnosisStatusUi.Completed || _diagnosis.Status == DiagnosisStatusUi.Healthy)
                {
                    await JsHelper.ToastSuccess(JS);
                }
                else
                {
                    await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Diagnosis>(this, "RunFinishedWithoutDiagnosis"));
                }

                // Cleared before the timer update so the decision rests on the returned diagnosis
                // alone; a returned Pending diagnosis keeps the timer running and polling.
                _running = false;
                UpdateAnalysingTimer();

                // The parent is told on every completed run, including null and non-success
                // results.
                if (DiagnosisChanged.HasDelegate)
                    await DiagnosisChanged.InvokeAsync();
            }
            catch (Exception e)
            {
                // On failure the user sees the error and Load re-reads the server's current state,
                // replacing anything half-assigned; _running is cleared first so Load's own timer
                // update judges only the stored diagnosis.
                await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<Diagnosis>(this, "Error_RunFailed"));

                _running = false;

                await Load();
            }
            finally
            {
                // Re-evaluate on every exit path: a live Pending timeline must never
                // be left armed, and an abandoned one must get the manual escape
                // instead of a counter that only ever climbs.
                _running = false;
                UpdateAnalysingTimer();
            }
        }

        /// <summary>
        /// Resolves a cause's fleet references against the diagnosis' fleet matches for the "also
        /// on N devices" links in CauseCard.
        /// </summary>
        private IEnumerable<DiagnosisFleetMatchUi> FleetMatchesFor(DiagnosisCauseUi cause)
        {
            List<DiagnosisFleetMatchUi> matches = _diagnosis?.Result?.FleetMatches;

            // Empty when the diagnosis has no fleet matches or the cause cites none.
            if (matches == null || matches.Count == 0 || cause.FleetReferences.Count == 0)
                return Array.Empty<DiagnosisFleetMatchUi>();

            // Keep the model's citation order so that two equally-widespread
            // signatures stay in a stable position.
            return cause.FleetReferences
                .Select(r => matches.FirstOrDefault(m => m.Reference == r))
                .Where(m => m != null && !string.IsNullOrEmpty(m.Signature));
        }

        /// <summary>
        /// Clears the previous result and opens the dialog first, so its spinner covers the fetch.
        /// </summary>
        private async Task OpenFleet(DiagnosisFleetMatchUi match)
        {
            _fleet = null;
            _fleetLoading = true;

            await _fleetDialog.OpenDialog();

            try
            {
                // The signature from the match selects which devices are listed.
                _fleet = await DevicesController.GetDiagnosticSignatureFleet(match.Signature, 0, null);
            }
            catch (Exception e)
            {
                // On failure _fleet stays null, so the dialog falls through to the empty message
                // under the toast.
                await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<Diagnosis>(this, "FleetLoadFailed"));
            }
            finally
            {
                // The explicit re-render swaps the dialog's spinner for the loaded table or the
                // empty message.
                _fleetLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// The table's Data parameter expects an asynchronous source; this one only copies the
        /// already fetched devices into an array and yields an empty array when there is no fleet
        /// result.
        /// </summary>
        private Task<DiagnosticSignatureFleetDeviceUi[]> FleetDevices() =>
            Task.FromResult(_fleet?.Devices.ToArray() ?? Array.Empty<DiagnosticSignatureFleetDeviceUi>());

        /// <summary>
        /// Builds the device details link from the device's package id and org item id, passing the
        /// device guid and device id as query parameters; the fleet table calls it only when the
        /// guid is non-empty and both ids are positive.
        /// </summary>
        private static string DeviceUrl(DiagnosticSignatureFleetDeviceUi device) =>
            UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_DeviceDetails,
                null,
                device.PackageId,
                device.OrgItemId,
                new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, device.DeviceGuid.ToString() },
                    { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, device.DeviceId.ToString() }
                });

        private async Task OpenArtifact(DiagnosisEvidenceUi evidence)
        {
            // Evidence without a path has no file to show; BuildRenderTree only wires this handler
            // to evidence that has one.
            if (string.IsNullOrEmpty(evidence.Path))
                return;

            await OpenArtifactPath(evidence.Path);
        }

        private async Task OpenArtifactPath(string path)
        {
            // Cleared first so the previous file never shows under the new request; until a result
            // arrives the dialog title falls back to the "Evidence" label.
            _artifact = null;
            _artifactLoading = true;

            await _artifactDialog.OpenDialog();

            try
            {
                // The path is resolved within BundleId's bundle on the server.
                _artifact = await DevicesController.GetBundleArtifact(BundleId, path);
            }
            catch (Exception e)
            {
                // After a failure _artifact stays null and the dialog shows the unavailable
                // message.
                await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<Diagnosis>(this, "ArtifactUnavailable"));
            }
            finally
            {
                _artifactLoading = false;
            }
        }

        /// <summary>
        /// Sends the chosen verdict and actual cause for the current diagnosis, then reloads the
        /// feedback list.
        /// </summary>
        private async Task SubmitFeedback()
        {
            if (_diagnosis == null)
                return;

            // A null dropdown value counts as Agree.
            DiagnosisFeedbackVerdictUi verdict = _verdict ?? DiagnosisFeedbackVerdictUi.Agree;

            // Only Disagree requires a cause; Agree and PartlyRight may be sent with an empty one.
            if (verdict == DiagnosisFeedbackVerdictUi.Disagree && string.IsNullOrWhiteSpace(_actualCause))
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Diagnosis>(this, "ActualCauseRequired"));
                return;
            }

            try
            {
                DiagnosisFeedbackUi saved = await DevicesController.SubmitDiagnosisFeedback(_diagnosis.Id, verdict, _actualCause);

                // A null reply is treated as a failure and the typed cause is kept so the user can
                // retry.
                if (saved == null)
                {
                    await JsHelper.ToastError(JS, LocalizationHelper.Localize<Diagnosis>(this, "Error_FeedbackFailed"));
                    return;
                }

                // Cleared only after the server accepted the entry, so an error never loses the
                // user's text.
                _actualCause = string.Empty;

                // Re-reading the list shows the new entry and, once it is non-empty, hides the
                // quick verdict row.
                _feedback = await DevicesController.GetDiagnosisFeedback(_diagnosis.Id);

                await JsHelper.ToastSuccess(JS);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<Diagnosis>(this, "Error_FeedbackFailed"));
            }
        }

        /// <summary>True when a judgement can sensibly be taken on the current diagnosis.</summary>
        private bool CanJudge =>
            _diagnosis != null &&
            (_diagnosis.Status == DiagnosisStatusUi.Completed ||
             _diagnosis.Status == DiagnosisStatusUi.Healthy ||
             _diagnosis.Status == DiagnosisStatusUi.NeedsReview);

        /// <summary>One-click verdict: Agree / Disagree / PartlyRight without opening the full form.</summary>
        private async Task QuickVerdict(DiagnosisFeedbackVerdictUi verdict)
        {
            // Assigned before the check so the form's dropdown shows the chosen verdict even when
            // a Disagree is refused; the user then fills in the actual cause and submits with the
            // form's button.
            _verdict = verdict;

            if (verdict == DiagnosisFeedbackVerdictUi.Disagree && string.IsNullOrWhiteSpace(_actualCause))
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Diagnosis>(this, "QuickVerdict_DisagreeNeedsCause"));
                return;
            }

            // SubmitFeedback repeats the Disagree check, so the only difference here is the
            // warning text.
            await SubmitFeedback();
        }

        /// <summary>
        /// A fresh empty list is returned on each access when the result lacks one; CoverageFooter
        /// reads these three several times per render.
        /// </summary>
        private List<string> Gaps => _diagnosis?.Result?.Gaps ?? new List<string>();

        private List<string> Omissions => _diagnosis?.Result?.Omissions ?? new List<string>();

        private List<string> NotApplicable => _diagnosis?.Result?.NotApplicable ?? new List<string>();

        /// <summary>The "Component - rule" ids arrive as one string; split them so a short chip shows the rule only.</summary>
        private static (string RuleId, string Text) SplitNotApplicable(string label)
        {
            // Only the first " - " splits the label. "Exchange / DAG - not applicable - on an
            // N-node DAG" gives area "Exchange / DAG" and text "not applicable - on an N-node
            // DAG"; the steps below turn that into rule "DAG" and tooltip "Exchange / DAG: on an
            // N-node DAG".
            int separator = label.IndexOf(" - ", StringComparison.Ordinal);

            // Without a separator the whole label is the area and the text is empty.
            string area = separator < 0 ? label : label.Substring(0, separator);
            string text = separator < 0 ? string.Empty : label.Substring(separator + " - ".Length);

            // "exchange / not applicable - on an N-node DAG..." reads twice;
            // the chip already says not applicable, so the sentence starts at
            // the substance.
            if (text.StartsWith("not applicable - ", StringComparison.OrdinalIgnoreCase))
                text = text.Substring("not applicable - ".Length);

            // The model writes spec ids as "Component / rule"; only the rule
            // belongs in a chip, the component is already in the sentence.
            int dot = area.LastIndexOf(" / ", StringComparison.Ordinal);

            // 3 is the length of " / ", so the rule id is the part after the last one; with an
            // empty text the tooltip is just the area.
            return (dot < 0 ? area : area.Substring(dot + 3),
                string.IsNullOrEmpty(text) ? area : $"{area}: {text}");
        }

        /// <summary>
        /// Empty when the diagnosis reports no changes, which hides the "changes since previous"
        /// section.
        /// </summary>
        private List<string> Changes => _diagnosis?.Result?.ChangesSincePrevious ?? new List<string>();

        /// <summary>
        /// The previous collection time is converted to local time and formatted with "g"; it is
        /// empty when unknown, and the section title is still formatted with it.
        /// </summary>
        private string PreviousCollectedText => _diagnosis?.Result?.PreviousCollectedAtUtc?.ToLocalTime().ToString("g") ?? string.Empty;

        /// <summary>Causes a person should weigh in on.</summary>
        private List<DiagnosisCauseUi> UserFacingCauses =>
            (_diagnosis?.Result?.Causes ?? new List<DiagnosisCauseUi>()).Where(c => c.IsUserFacing).ToList();

        /// <summary>
        /// Hygiene warnings read from the collected data. A finding here is not
        /// this ticket's fault, so it is shown apart from the user-facing causes.
        /// </summary>
        private List<DiagnosisCauseUi> Housekeeping =>
            (_diagnosis?.Result?.Causes ?? new List<DiagnosisCauseUi>()).Where(c => !c.IsUserFacing).ToList();

        /// <summary>
        /// A separate list from the Housekeeping causes: categorised items drawn by
        /// HousekeepingFooter rather than cause cards.
        /// </summary>
        private List<DiagnosisHousekeepingItemUi> HousekeepingItems =>
            _diagnosis?.Result?.Housekeeping ?? new List<DiagnosisHousekeepingItemUi>();

        /// <summary>What changed since an earlier diagnosis of this device.</summary>
        private List<DiagnosisPriorCauseStatusUi> PriorCauses =>
            _diagnosis?.Result?.PriorCauses ?? new List<DiagnosisPriorCauseStatusUi>();

        /// <summary>Plain words for a prior cause, never an enum name.</summary>
        private string PriorStatusText(DiagnosisPriorCauseStateUi status)
        {
            // Any state other than the three named ones, including values added later, shows the
            // unknown text.
            switch (status)
            {
                case DiagnosisPriorCauseStateUi.StillPresent:
                    return LocalizationHelper.Localize<Diagnosis>(this, "PriorStillPresent");

                case DiagnosisPriorCauseStateUi.Resolved:
                    return LocalizationHelper.Localize<Diagnosis>(this, "PriorResolved");

                case DiagnosisPriorCauseStateUi.Changed:
                    return LocalizationHelper.Localize<Diagnosis>(this, "PriorChanged");

                default:
                    return LocalizationHelper.Localize<Diagnosis>(this, "PriorUnknown");
            }
        }

        private string HousekeepingCategoryText(string category)
        {
            // Exact, case-sensitive matches; a null or unknown category shows the generic "other"
            // text.
            switch (category)
            {
                case "certificates":
                    return LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingCertificates");

                case "pending-reboot":
                    return LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingPendingReboot");

                case "fast-startup":
                    return LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingFastStartup");

                case "add-ins":
                    return LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingAddIns");

                default:
                    return LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingOther");
            }
        }

        /// <summary>Model, prompt version, completion time and duration, joined for the header.</summary>
        private string TraceLine
        {
            get
            {
                // Only the parts that are present are joined, so a missing model or duration
                // leaves no empty separators.
                List<string> parts = new List<string>();

                if (!string.IsNullOrWhiteSpace(_diagnosis?.ModelName))
                    parts.Add(_diagnosis.ModelName);

                if (!string.IsNullOrWhiteSpace(_diagnosis?.PromptVersion))
                    parts.Add(LocalizationHelper.LocalizeFormat<Diagnosis>(this, "PromptVersion", _diagnosis.PromptVersion));

                if (_diagnosis?.CompletedAtUtc != null)
                    parts.Add(_diagnosis.CompletedAtUtc.Value.ToString("g"));

                // Integer division: 12,345 ms shows as 12 seconds and 500 ms as 0, since any
                // positive duration is included.
                if (_diagnosis?.DurationMs > 0)
                    parts.Add(LocalizationHelper.LocalizeFormat<Diagnosis>(this, "TookSeconds", _diagnosis.DurationMs.Value / 1000));

                // Joined with " · "; empty when there is no diagnosis or none of the parts is set.
                return string.Join(" · ", parts);
            }
        }

        private string StatusClass
        {
            get
            {
                // Completed is styled as good and Failed or Rejected as bad; any other status,
                // including Healthy, Pending, NeedsReview and a null diagnosis, is neutral.
                switch (_diagnosis?.Status)
                {
                    case DiagnosisStatusUi.Completed:
                        return "diagnosis-status-ok";

                    case DiagnosisStatusUi.Failed:
                    case DiagnosisStatusUi.Rejected:
                        return "diagnosis-status-bad";

                    default:
                        return "diagnosis-status-neutral";
                }
            }
        }

        /// <summary>
        /// Builds the tree by hand; every sequence number is a fixed literal per call site, which
        /// Blazor's diffing relies on, so new elements need new numbers rather than renumbering.
        /// The main div shows exactly one of four views: loading, analysing, no diagnosis, or the
        /// diagnosis; the three dialogs follow it in every view.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "diagnosis");

            // Loading is checked first, so a reload always shows the spinner, even while an
            // analysis is pending.
            if (_loading)
            {
                builder.OpenComponent<Spinner>(2);
                builder.AddComponentParameter(3, nameof(Spinner.DisplayLabel), true);
                builder.CloseComponent();
            }
            else if (IsAnalysing)
            {
                // Reached during a live run or while a stored diagnosis is Pending; an abandoned
                // one gets the escape buttons, and a live one gets the counter.
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "diagnosis-analysing");

                // Only a stored Pending diagnosis past StaleAnalysisMinutes lands here; the timer
                // is already disposed, so the text stays as rendered until something else
                // re-renders.
                if (AnalysisLooksAbandoned)
                {
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "alert alert-warning");
                    builder.OpenElement(8, "div");
                    builder.AddContent(9, AnalysingText);
                    builder.CloseElement();
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "text-muted");
                    builder.AddContent(12, LocalizationHelper.Localize<Diagnosis>(this, "AnalysisAbandonedHelp"));
                    builder.CloseElement();
                    builder.CloseElement();

                    // Re-run opens the run dialog, and RunDiagnosis accepts it because an
                    // abandoned analysis passes its guard.
                    builder.OpenComponent<Button>(13);
                    builder.AddComponentParameter(14, nameof(Button.Style), ButtonStyle.OutlineSecondary);
                    builder.AddComponentParameter(15, nameof(Button.Access), AuthAccessType.Read);
                    builder.AddComponentParameter(16, nameof(Button.OnClick), EventCallback.Factory.Create(this, OpenRunDialog));
                    builder.AddComponentParameter(17, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "ReRun"))));
                    builder.CloseComponent();

                    builder.OpenComponent<Button>(18);
                    builder.AddComponentParameter(19, nameof(Button.Style), ButtonStyle.OutlineDanger);
                    builder.AddComponentParameter(20, nameof(Button.Access), AuthAccessType.Delete);
                    builder.AddComponentParameter(21, nameof(Button.Class), "ml-2");
                    builder.AddComponentParameter(22, nameof(Button.OnClick), EventCallback.Factory.Create(this, DeleteDiagnosis));
                    builder.AddComponentParameter(23, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "DeleteDiagnosis"))));
                    builder.CloseComponent();
                }
                else
                {
                    // The spinner label is the live counter, refreshed by the timer's re-renders.
                    builder.OpenComponent<Spinner>(24);
                    builder.AddComponentParameter(25, nameof(Spinner.CustomLabel), AnalysingText);
                    builder.CloseComponent();

                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "text-muted diagnosis-analysing-help");
                    builder.AddContent(28, LocalizationHelper.Localize<Diagnosis>(this, "AnalysingHelp"));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else if (_diagnosis == null)
            {
                // Neither loading nor analysing, and no diagnosis: only a hint and the run button,
                // with no timeline or feedback.
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "form-group");
                builder.OpenElement(31, "span");
                builder.AddAttribute(32, "class", "text-muted");
                builder.AddContent(33, LocalizationHelper.Localize<Diagnosis>(this, "NoDiagnosisYet"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenComponent<Button>(34);
                builder.AddComponentParameter(35, nameof(Button.Style), ButtonStyle.Primary);
                builder.AddComponentParameter(36, nameof(Button.Access), AuthAccessType.Read);
                builder.AddComponentParameter(37, nameof(Button.OnClick), EventCallback.Factory.Create(this, OpenRunDialog));
                builder.AddComponentParameter(38, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "RunDiagnosis"))));
                builder.CloseComponent();
            }
            else
            {
                // The partial-bundle banner comes straight from the parent's parameters and is
                // shown above any status, including Failed and Healthy.
                if (IsPartial)
                {
                    builder.OpenElement(39, "div");
                    builder.AddAttribute(40, "class", "alert alert-warning diagnosis-partial");
                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "class", "diagnosis-failure-title");
                    builder.AddContent(43, LocalizationHelper.Localize<Diagnosis>(this, "PartialBundleTitle"));
                    builder.CloseElement();
                    builder.OpenElement(44, "div");
                    builder.AddContent(45, LocalizationHelper.Localize<Diagnosis>(this, "PartialBundleHelp"));
                    builder.CloseElement();

                    // The failed evidence areas are printed as the raw comma-separated string.
                    if (!string.IsNullOrWhiteSpace(FailedCollectors))
                    {
                        builder.OpenElement(46, "div");
                        builder.AddAttribute(47, "class", "diagnosis-partial-detail");
                        builder.AddContent(48, FailedCollectors);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                // Header: localised status and trace line on one side, re-run and delete buttons
                // on the other; the buttons carry Read and Delete access, which the Button
                // component evaluates.
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "diagnosis-header");
                builder.OpenElement(51, "div");
                builder.OpenElement(52, "span");
                builder.AddAttribute(53, "class", "diagnosis-status " + StatusClass);
                builder.AddContent(54, LocalizationHelper.Localize(_diagnosis.Status));
                builder.CloseElement();
                builder.OpenElement(55, "span");
                builder.AddAttribute(56, "class", "text-muted ml-2");
                builder.AddContent(57, TraceLine);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(58, "div");
                builder.OpenComponent<Button>(59);
                builder.AddComponentParameter(60, nameof(Button.Style), ButtonStyle.OutlineSecondary);
                builder.AddComponentParameter(61, nameof(Button.Access), AuthAccessType.Read);
                builder.AddComponentParameter(62, nameof(Button.OnClick), EventCallback.Factory.Create(this, OpenRunDialog));
                builder.AddComponentParameter(63, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "ReRun"))));
                builder.CloseComponent();

                builder.OpenComponent<Button>(64);
                builder.AddComponentParameter(65, nameof(Button.Style), ButtonStyle.OutlineDanger);
                builder.AddComponentParameter(66, nameof(Button.Access), AuthAccessType.Delete);
                builder.AddComponentParameter(67, nameof(Button.Class), "ml-2");
                builder.AddComponentParameter(68, nameof(Button.OnClick), EventCallback.Factory.Create(this, DeleteDiagnosis));
                builder.AddComponentParameter(69, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "DeleteDiagnosis"))));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                // Shown for any status whenever the result lists prior causes; the bare "open"
                // attribute expands it by default.
                if (PriorCauses.Count > 0)
                {
                    builder.OpenElement(70, "details");
                    builder.AddAttribute(71, "class", "diagnosis-changes");
                    builder.AddAttribute(72, "open");
                    builder.OpenElement(73, "summary");
                    builder.AddAttribute(74, "class", "diagnosis-gaps-title");
                    builder.AddContent(75, LocalizationHelper.Localize<Diagnosis>(this, "SinceLastDiagnosisTitle"));
                    builder.CloseElement();
                    builder.OpenElement(76, "ul");

                    foreach (DiagnosisPriorCauseStatusUi prior in PriorCauses)
                    {
                        builder.OpenElement(77, "li");
                        builder.OpenElement(78, "span");
                        builder.AddAttribute(79, "class", "diagnosis-kind");
                        builder.AddContent(80, PriorStatusText(prior.Status));
                        builder.CloseElement();
                        builder.OpenElement(81, "span");
                        builder.AddContent(82, prior.Title);
                        builder.CloseElement();

                        if (!string.IsNullOrWhiteSpace(prior.Note))
                        {
                            builder.OpenElement(83, "span");
                            builder.AddAttribute(84, "class", "text-muted");
                            builder.AddContent(85, " - ");
                            builder.AddContent(86, prior.Note);
                            builder.CloseElement();
                        }

                        // A foreach variable is fresh on each iteration in C#, so every link's
                        // lambda opens its own evidence item.
                        foreach (DiagnosisEvidenceUi evidence in prior.Evidence)
                        {
                            builder.OpenElement(87, "span");
                            builder.AddAttribute(88, "class", "diagnosis-evidence-item");

                            if (!string.IsNullOrEmpty(evidence.Path))
                            {
                                builder.OpenComponent<LinkButton>(89);
                                builder.AddComponentParameter(90, nameof(LinkButton.Access), AuthAccessType.Read);
                                builder.AddComponentParameter(91, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, () => OpenArtifact(evidence)));
                                builder.AddComponentParameter(92, nameof(LinkButton.ChildContent), (RenderFragment)(content => content.AddContent(0, evidence.Reference)));
                                builder.CloseComponent();
                            }
                            else
                            {
                                builder.OpenElement(93, "span");
                                builder.AddAttribute(94, "class", "diagnosis-evidence-id");
                                builder.AddContent(95, evidence.Reference);
                                builder.CloseElement();
                            }

                            builder.CloseElement();
                        }

                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                }

                // The one-click verdict row appears only for a judgeable status with no feedback
                // yet; the first saved entry hides it.
                if (CanJudge && _feedback.Length == 0)
                {
                    builder.OpenElement(96, "div");
                    builder.AddAttribute(97, "class", "diagnosis-component");
                    builder.OpenElement(98, "span");
                    builder.AddAttribute(99, "class", "text-muted");
                    builder.AddContent(100, LocalizationHelper.Localize<Diagnosis>(this, "QuickVerdictPrompt"));
                    builder.CloseElement();

                    builder.OpenComponent<Button>(101);
                    builder.AddComponentParameter(102, nameof(Button.Style), ButtonStyle.Success);
                    builder.AddComponentParameter(103, nameof(Button.Access), AuthAccessType.Read);
                    builder.AddComponentParameter(104, nameof(Button.OnClick), EventCallback.Factory.Create(this, () => QuickVerdict(DiagnosisFeedbackVerdictUi.Agree)));
                    builder.AddComponentParameter(105, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "QuickVerdict_Agree"))));
                    builder.CloseComponent();

                    builder.OpenComponent<Button>(106);
                    builder.AddComponentParameter(107, nameof(Button.Style), ButtonStyle.Warning);
                    builder.AddComponentParameter(108, nameof(Button.Access), AuthAccessType.Read);
                    builder.AddComponentParameter(109, nameof(Button.OnClick), EventCallback.Factory.Create(this, () => QuickVerdict(DiagnosisFeedbackVerdictUi.PartlyRight)));
                    builder.AddComponentParameter(110, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "QuickVerdict_PartlyRight"))));
                    builder.CloseComponent();

                    builder.OpenComponent<Button>(111);
                    builder.AddComponentParameter(112, nameof(Button.Style), ButtonStyle.Danger);
                    builder.AddComponentParameter(113, nameof(Button.Access), AuthAccessType.Read);
                    builder.AddComponentParameter(114, nameof(Button.OnClick), EventCallback.Factory.Create(this, () => QuickVerdict(DiagnosisFeedbackVerdictUi.Disagree)));
                    builder.AddComponentParameter(115, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "QuickVerdict_Disagree"))));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // The same formatted text is a link when the ticket has a URL and plain text
                // otherwise.
                if (_ticket != null)
                {
                    builder.OpenElement(116, "div");
                    builder.AddAttribute(117, "class", "diagnosis-component");

                    if (!string.IsNullOrEmpty(_ticket.TicketUrl))
                    {
                        builder.OpenElement(118, "a");
                        builder.AddAttribute(119, "href", _ticket.TicketUrl);
                        // Opens the ticket in a new tab; rel="noopener" keeps that page from
                        // reaching this one through window.opener.
                        builder.AddAttribute(120, "target", "_blank");
                        builder.AddAttribute(121, "rel", "noopener");
                        builder.AddContent(122, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "TicketReference", _ticket.TicketId, _ticket.StatusName ?? string.Empty));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddContent(123, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "TicketReference", _ticket.TicketId, _ticket.StatusName ?? string.Empty));
                    }

                    builder.CloseElement();
                }

                // The section title embeds the previous collection time, which may be empty.
                if (Changes.Count > 0)
                {
                    builder.OpenElement(124, "details");
                    builder.AddAttribute(125, "class", "diagnosis-changes");
                    builder.AddAttribute(126, "open");
                    builder.OpenElement(127, "summary");
                    builder.AddAttribute(128, "class", "diagnosis-gaps-title");
                    builder.AddContent(129, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "ChangesSincePrevious", PreviousCollectedText));
                    builder.CloseElement();
                    builder.OpenElement(130, "ul");

                    foreach (string change in Changes)
                    {
                        builder.OpenElement(131, "li");
                        builder.AddContent(132, change);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Exactly one of these four bodies renders, checked in order: failure or
                // rejection, insufficient evidence, healthy, then the general result; a missing
                // Result with any other status renders none of them.
                if (_diagnosis.Status == DiagnosisStatusUi.Failed || _diagnosis.Status == DiagnosisStatusUi.Rejected)
                {
                    builder.OpenElement(133, "div");
                    builder.AddAttribute(134, "class", "alert alert-danger diagnosis-failure");
                    builder.OpenElement(135, "div");
                    builder.AddAttribute(136, "class", "diagnosis-failure-title");
                    builder.AddContent(137, _diagnosis.Status == DiagnosisStatusUi.Rejected
                        ? LocalizationHelper.Localize<Diagnosis>(this, "RejectedTitle")
                        : LocalizationHelper.Localize<Diagnosis>(this, "FailedTitle"));
                    builder.CloseElement();
                    builder.OpenElement(138, "div");
                    builder.AddContent(139, _diagnosis.FailureReason);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else if (_diagnosis.Result?.InsufficientEvidence ?? false)
                {
                    // Insufficient evidence takes precedence over Healthy when the result sets
                    // both.
                    builder.OpenElement(140, "div");
                    builder.AddAttribute(141, "class", "alert alert-secondary diagnosis-insufficient");
                    builder.OpenElement(142, "div");
                    builder.AddAttribute(143, "class", "diagnosis-failure-title");
                    builder.AddContent(144, LocalizationHelper.Localize<Diagnosis>(this, "InsufficientTitle"));
                    builder.CloseElement();
                    builder.OpenElement(145, "div");
                    builder.AddContent(146, _diagnosis.Result.InsufficientEvidenceReason);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else if (_diagnosis.Result?.Healthy ?? false)
                {
                    // The healthy view shows the summary and the evidence for health; only
                    // housekeeping causes are listed in this branch, not user-facing ones.
                    builder.OpenElement(147, "div");
                    builder.AddAttribute(148, "class", "alert alert-success diagnosis-healthy");
                    builder.OpenElement(149, "div");
                    builder.AddAttribute(150, "class", "diagnosis-failure-title");
                    builder.AddContent(151, LocalizationHelper.Localize<Diagnosis>(this, "HealthyTitle"));
                    builder.CloseElement();
                    builder.OpenElement(152, "div");
                    builder.AddContent(153, _diagnosis.Result.Summary);
                    builder.CloseElement();

                    // Each health evidence item shows its reference, as a link when it has a path,
                    // followed by its label with the note as tooltip.
                    if (_diagnosis.Result.HealthEvidence.Count > 0)
                    {
                        builder.OpenElement(154, "div");
                        builder.AddAttribute(155, "class", "diagnosis-evidence");
                        builder.OpenElement(156, "span");
                        builder.AddAttribute(157, "class", "text-muted");
                        builder.AddContent(158, LocalizationHelper.Localize<Diagnosis>(this, "HealthEvidence"));
                        builder.AddContent(159, ":");
                        builder.CloseElement();

                        foreach (DiagnosisEvidenceUi evidence in _diagnosis.Result.HealthEvidence)
                        {
                            builder.OpenElement(160, "span");
                            builder.AddAttribute(161, "class", "diagnosis-evidence-item");

                            if (!string.IsNullOrEmpty(evidence.Path))
                            {
                                builder.OpenComponent<LinkButton>(162);
                                builder.AddComponentParameter(163, nameof(LinkButton.Access), AuthAccessType.Read);
                                builder.AddComponentParameter(164, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, () => OpenArtifact(evidence)));
                                builder.AddComponentParameter(165, nameof(LinkButton.ChildContent), (RenderFragment)(content => content.AddContent(0, evidence.Reference)));
                                builder.CloseComponent();
                            }
                            else
                            {
                                builder.OpenElement(166, "span");
                                builder.AddAttribute(167, "class", "diagnosis-evidence-id");
                                builder.AddContent(168, evidence.Reference);
                                builder.CloseElement();
                            }

                            builder.OpenElement(169, "span");
                            builder.AddAttribute(170, "title", evidence.Note);
                            builder.AddContent(171, evidence.Label);
                            builder.CloseElement();
                            builder.CloseElement();
                        }

                        builder.CloseElement();
                    }

                    builder.CloseElement();

                    // Questions for the user appear in both the healthy and the general view,
                    // right after the summary.
                    builder.AddContent(172, QuestionsForUser());

                    if (Housekeeping.Count > 0)
                    {
                        builder.OpenElement(173, "div");
                        builder.AddAttribute(174, "class", "diagnosis-group-title");
                        builder.AddContent(175, LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingTitle"));
                        builder.CloseElement();

                        foreach (DiagnosisCauseUi cause in Housekeeping)
                            builder.AddContent(176, CauseCard(cause));
                    }

                    builder.AddContent(177, HousekeepingFooter());
                }
                else if (_diagnosis.Result != null)
                {
                    // An explanation becomes the headline with the summary as a muted subtitle;
                    // without one, the summary stands alone in its own style.
                    if (!string.IsNullOrWhiteSpace(_diagnosis.Result.Explanation))
                    {
                        builder.OpenElement(178, "div");
                        builder.AddAttribute(179, "class", "diagnosis-explanation-headline");
                        builder.AddContent(180, _diagnosis.Result.Explanation);
                        builder.CloseElement();

                        if (!string.IsNullOrWhiteSpace(_diagnosis.Result.Summary))
                        {
                            builder.OpenElement(181, "div");
                            builder.AddAttribute(182, "class", "diagnosis-summary-subtitle text-muted");
                            builder.AddContent(183, _diagnosis.Result.Summary);
                            builder.CloseElement();
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(_diagnosis.Result.Summary))
                    {
                        builder.OpenElement(184, "div");
                        builder.AddAttribute(185, "class", "diagnosis-summary");
                        builder.AddContent(186, _diagnosis.Result.Summary);
                        builder.CloseElement();
                    }

                    builder.AddContent(187, QuestionsForUser());

                    // The "affecting the user" heading is added only when housekeeping causes
                    // follow, so a list of only user-facing causes needs no heading.
                    if (UserFacingCauses.Count > 0 && Housekeeping.Count > 0)
                    {
                        builder.OpenElement(188, "div");
                        builder.AddAttribute(189, "class", "diagnosis-group-title");
                        builder.AddContent(190, LocalizationHelper.Localize<Diagnosis>(this, "AffectingUserTitle"));
                        builder.CloseElement();
                    }

                    foreach (DiagnosisCauseUi cause in UserFacingCauses)
                        builder.AddContent(191, CauseCard(cause));

                    if (Housekeeping.Count > 0)
                    {
                        builder.OpenElement(192, "div");
                        builder.AddAttribute(193, "class", "diagnosis-group-title");
                        builder.AddContent(194, LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingTitle"));
                        builder.CloseElement();

                        foreach (DiagnosisCauseUi cause in Housekeeping)
                            builder.AddContent(195, CauseCard(cause));
                    }

                    builder.AddContent(196, HousekeepingFooter());
                }

                // Findings are collapsed by default; the title carries the full count even when
                // only CollapsedRows rows are drawn.
                if (_findings.Count > 0)
                {
                    builder.OpenElement(197, "details");
                    builder.AddAttribute(198, "class", "diagnosis-coverage diagnosis-timeline");
                    builder.OpenElement(199, "summary");
                    builder.AddAttribute(200, "class", "diagnosis-gaps-title");
                    builder.AddContent(201, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "FindingsTitle", _findings.Count));
                    builder.CloseElement();

                    foreach (TimelineRow row in VisibleFindings)
                        builder.AddContent(202, TimelineRowView(row));

                    // The toggle flips the flag; because EventCallback.Factory.Create receives
                    // this component, Blazor re-renders it after the click.
                    builder.AddContent(203, RowsToggle(_findings.Count, _findingsExpanded, () => _findingsExpanded = !_findingsExpanded));
                    builder.CloseElement();
                }

                if (_timeline.Count > 0)
                {
                    builder.OpenElement(204, "details");
                    builder.AddAttribute(205, "class", "diagnosis-coverage diagnosis-timeline");
                    // Blazor writes a boolean attribute only when true, so the timeline opens by
                    // itself only when at least one of its rows is cited.
                    builder.AddAttribute(206, "open", _timeline.Any(t => t.Cited));
                    builder.OpenElement(207, "summary");
                    builder.AddAttribute(208, "class", "diagnosis-gaps-title");
                    builder.AddContent(209, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "TimelineTitle", _timeline.Count));
                    builder.CloseElement();

                    foreach (TimelineRow row in VisibleTimeline)
                        builder.AddContent(210, TimelineRowView(row));

                    builder.AddContent(211, RowsToggle(_timeline.Count, _timelineExpanded, () => _timelineExpanded = !_timelineExpanded));
                    builder.CloseElement();
                }

                // Coverage comes after the timeline and is drawn for every status, including
                // failures.
                builder.AddContent(212, CoverageFooter());

                // The full feedback form is shown for any judgeable status, even after feedback
                // exists, so more entries can be added.
                if (CanJudge)
                {
                    builder.OpenElement(213, "div");
                    builder.AddAttribute(214, "class", "diagnosis-feedback");
                    builder.OpenElement(215, "div");
                    builder.AddAttribute(216, "class", "diagnosis-gaps-title");
                    builder.AddContent(217, LocalizationHelper.Localize<Diagnosis>(this, "FeedbackTitle"));
                    builder.CloseElement();
                    builder.OpenElement(218, "div");
                    builder.AddAttribute(219, "class", "text-muted");
                    builder.AddContent(220, LocalizationHelper.Localize<Diagnosis>(this, "FeedbackHelp"));
                    builder.CloseElement();

                    builder.OpenComponent<EditorWithLabel>(221);
                    builder.AddComponentParameter(222, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<Diagnosis>(this, "Verdict"));
                    builder.AddComponentParameter(223, nameof(EditorWithLabel.ChildContent), (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<DropdownEnum<DiagnosisFeedbackVerdictUi>>(0);
                        // Two-way binding by hand: the dropdown gets _verdict and writes each
                        // change back through ValueChanged.
                        editor.AddComponentParameter(1, nameof(DropdownEnum<DiagnosisFeedbackVerdictUi>.Value), _verdict);
                        editor.AddComponentParameter(2, nameof(DropdownEnum<DiagnosisFeedbackVerdictUi>.ValueChanged), EventCallback.Factory.Create<DiagnosisFeedbackVerdictUi?>(this, value => { _verdict = value; }));
                        editor.CloseComponent();
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<EditorWithLabel>(224);
                    builder.AddComponentParameter(225, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<Diagnosis>(this, "ActualCause"));
                    builder.AddComponentParameter(226, nameof(EditorWithLabel.ChildContent), (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(0);
                        editor.AddComponentParameter(1, nameof(TextInput<string>.Value), _actualCause);
                        editor.AddComponentParameter(2, nameof(TextInput<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => { _actualCause = value; }));
                        editor.CloseComponent();
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<Button>(227);
                    builder.AddComponentParameter(228, nameof(Button.Style), ButtonStyle.Primary);
                    builder.AddComponentParameter(229, nameof(Button.Access), AuthAccessType.Read);
                    builder.AddComponentParameter(230, nameof(Button.OnClick), EventCallback.Factory.Create(this, SubmitFeedback));
                    builder.AddComponentParameter(231, nameof(Button.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "SubmitFeedback"))));
                    builder.CloseComponent();

                    // Lists all saved entries in the order the server returned them, each with
                    // verdict, time, prompt version and, if given, the actual cause.
                    if (_feedback.Length != 0)
                    {
                        builder.OpenElement(232, "ul");
                        builder.AddAttribute(233, "class", "diagnosis-feedback-list");

                        foreach (DiagnosisFeedbackUi entry in _feedback)
                        {
                            builder.OpenElement(234, "li");
                            builder.OpenElement(235, "b");
                            builder.AddContent(236, LocalizationHelper.Localize(entry.Verdict));
                            builder.CloseElement();
                            builder.OpenElement(237, "span");
                            builder.AddAttribute(238, "class", "text-muted");
                            builder.AddContent(239, entry.CreatedAtUtc.ToString("g"));
                            builder.AddContent(240, string.IsNullOrEmpty(entry.PromptVersion) ? string.Empty : " · " + entry.PromptVersion);
                            builder.CloseElement();

                            if (!string.IsNullOrWhiteSpace(entry.ActualCause))
                            {
                                builder.OpenElement(241, "div");
                                builder.AddContent(242, entry.ActualCause);
                                builder.CloseElement();
                            }

                            builder.CloseElement();
                        }

                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();

            // The run dialog's OK button calls RunDiagnosis with the complaint and ticket number
            // entered below.
            builder.OpenComponent<ModalDialog>(243);
            builder.AddComponentParameter(244, nameof(ModalDialog.Title), LocalizationHelper.Localize<Diagnosis>(this, "RunDiagnosis"));
            builder.AddComponentParameter(245, nameof(ModalDialog.Width), "600px");
            builder.AddComponentParameter(246, nameof(ModalDialog.Centered), true);
            builder.AddComponentParameter(247, nameof(ModalDialog.ShowCloseButton), true);
            builder.AddComponentParameter(248, nameof(ModalDialog.OkButtonCaption), LocalizationHelper.Localize<Diagnosis>(this, "RunDiagnosis"));
            builder.AddComponentParameter(249, nameof(ModalDialog.OnOkButtonClick), EventCallback.Factory.Create(this, RunDiagnosis));
            builder.AddComponentParameter(250, nameof(ModalDialog.ChildContent), (RenderFragment)(content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "class", "form-group");
                content.OpenElement(2, "span");
                content.AddAttribute(3, "class", "text-muted");
                content.AddContent(4, LocalizationHelper.Localize<Diagnosis>(this, "RunHelp"));
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "form-group");
                content.OpenElement(7, "label");
                content.AddAttribute(8, "class", "form-label");
                content.AddContent(9, LocalizationHelper.Localize<Diagnosis>(this, "ReportedProblem"));
                content.CloseElement();
                content.OpenComponent<TextAreaInput>(10);
                // Three visible rows; the value is written back to _runComplaint on each change.
                content.AddComponentParameter(11, nameof(TextAreaInput.Rows), (int?)3);
                content.AddComponentParameter(12, nameof(TextAreaInput.Value), _runComplaint);
                content.AddComponentParameter(13, nameof(TextAreaInput.ValueChanged), EventCallback.Factory.Create<string>(this, value => { _runComplaint = value; }));
                content.CloseComponent();
                content.OpenElement(14, "small");
                content.AddAttribute(15, "class", "text-muted");
                content.AddContent(16, LocalizationHelper.Localize<Diagnosis>(this, "ReportedProblemHelp"));
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(17, "div");
                content.AddAttribute(18, "class", "form-group");
                content.OpenElement(19, "label");
                content.AddAttribute(20, "class", "form-label");
                content.AddContent(21, LocalizationHelper.Localize<Diagnosis>(this, "TicketNumber"));
                content.CloseElement();
                content.OpenComponent<NumberInput<int?>>(22);
                // A minimum of 1 matches RunDiagnosis, which sends only numbers above zero.
                content.AddComponentParameter(23, nameof(NumberInput<int?>.Min), (int?)1);
                content.AddComponentParameter(24, nameof(NumberInput<int?>.Value), _runTicketId);
                content.AddComponentParameter(25, nameof(NumberInput<int?>.ValueChanged), EventCallback.Factory.Create<int?>(this, value => { _runTicketId = value; }));
                content.CloseComponent();
                content.OpenElement(26, "small");
                content.AddAttribute(27, "class", "text-muted");
                content.AddContent(28, LocalizationHelper.Localize<Diagnosis>(this, "TicketNumberHelp"));
                content.CloseElement();
                content.CloseElement();
            }));
            // Reference capture sets _runDialog after this render; the other two dialogs are
            // captured the same way.
            builder.AddComponentReferenceCapture(251, value => _runDialog = (ModalDialog)value);
            builder.CloseComponent();

            // The fleet dialog has no OK button; it only shows information and closes with its
            // close button.
            builder.OpenComponent<ModalDialog>(252);
            builder.AddComponentParameter(253, nameof(ModalDialog.Title), LocalizationHelper.Localize<Diagnosis>(this, "FleetTitle"));
            builder.AddComponentParameter(254, nameof(ModalDialog.Width), "900px");
            builder.AddComponentParameter(255, nameof(ModalDialog.Centered), true);
            builder.AddComponentParameter(256, nameof(ModalDialog.ShowCloseButton), true);
            builder.AddComponentParameter(257, nameof(ModalDialog.ShowOkButton), false);
            builder.AddComponentParameter(258, nameof(ModalDialog.ChildContent), (RenderFragment)(content =>
            {
                if (_fleetLoading)
                {
                    content.OpenComponent<Spinner>(0);
                    content.AddComponentParameter(1, nameof(Spinner.DisplayLabel), true);
                    content.CloseComponent();
                    return;
                }

                // Both a failed fetch (null) and a signature with no listed devices show the empty
                // message.
                if (_fleet == null || _fleet.Devices.Count == 0)
                {
                    content.OpenElement(2, "div");
                    content.AddContent(3, LocalizationHelper.Localize<Diagnosis>(this, "FleetEmpty"));
                    content.CloseElement();
                    return;
                }

                content.OpenElement(4, "div");
                content.AddAttribute(5, "class", "form-group text-muted");
                // The summary receives the visible and total device counts and the day span from
                // the fleet result.
                content.AddContent(6, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "FleetSummary", _fleet.VisibleDeviceCount, _fleet.FleetDeviceCount, _fleet.Days));
                content.CloseElement();

                content.OpenComponent<SimpleTable<DiagnosticSignatureFleetDeviceUi>>(7);
                // The table pulls its rows through FleetDevices, which reads the already loaded
                // _fleet.
                content.AddComponentParameter(8, nameof(SimpleTable<DiagnosticSignatureFleetDeviceUi>.Data), (Func<Task<DiagnosticSignatureFleetDeviceUi[]>>)FleetDevices);
                content.AddComponentParameter(9, nameof(SimpleTable<DiagnosticSignatureFleetDeviceUi>.Columns), (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<DiagnosticSignatureFleetDeviceUi>>(0);
                    columns.AddComponentParameter(2, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Field), (Expression<Func<DiagnosticSignatureFleetDeviceUi, object>>)(x => x.DeviceName));
                    columns.AddComponentParameter(3, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Title), LocalizationHelper.Localize<Diagnosis>(this, "FleetColDevice"));
                    columns.AddComponentParameter(4, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.ChildContent), (RenderFragment<DiagnosticSignatureFleetDeviceUi>)(context => cell =>
                    {
                        // A device name becomes a link only when the guid is non-empty and both
                        // ids are positive, which DeviceUrl needs; otherwise it is plain text.
                        if (context.DeviceGuid != Guid.Empty && context.OrgItemId > 0 && context.PackageId > 0)
                        {
                            cell.OpenElement(0, "a");
                            cell.AddAttribute(1, "href", DeviceUrl(context));
                            cell.AddContent(2, context.DeviceName);
                            cell.CloseElement();
                            return;
                        }

                        cell.AddContent(3, context.DeviceName);
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<DiagnosticSignatureFleetDeviceUi>>(5);
                    columns.AddComponentParameter(7, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Field), (Expression<Func<DiagnosticSignatureFleetDeviceUi, object>>)(x => x.OrganizationName));
                    columns.AddComponentParameter(8, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Title), LocalizationHelper.Localize<Diagnosis>(this, "FleetColOrganization"));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<DiagnosticSignatureFleetDeviceUi>>(9);
                    columns.AddComponentParameter(11, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Field), (Expression<Func<DiagnosticSignatureFleetDeviceUi, object>>)(x => x.LastSeenUtc));
                    columns.AddComponentParameter(12, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Title), LocalizationHelper.Localize<Diagnosis>(this, "FleetColLastSeen"));
                    // Last seen is printed as stored with a "UTC" suffix, not converted to local
                    // time.
                    columns.AddComponentParameter(13, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.ChildContent), (RenderFragment<DiagnosticSignatureFleetDeviceUi>)(context => cell =>
                        cell.AddContent(0, context.LastSeenUtc.ToString("g") + " UTC")));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<DiagnosticSignatureFleetDeviceUi>>(14);
                    columns.AddComponentParameter(16, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Field), (Expression<Func<DiagnosticSignatureFleetDeviceUi, object>>)(x => x.Count));
                    columns.AddComponentParameter(17, nameof(SimpleColumn<DiagnosticSignatureFleetDeviceUi>.Title), LocalizationHelper.Localize<Diagnosis>(this, "FleetColCount"));
                    columns.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(259, value => _fleetDialog = (ModalDialog)value);
            builder.CloseComponent();

            // The artifact dialog is titled with the file path once it has loaded, and with the
            // generic "Evidence" label before that or after a failure.
            builder.OpenComponent<ModalDialog>(260);
            builder.AddComponentParameter(261, nameof(ModalDialog.Title), _artifact?.Path ?? LocalizationHelper.Localize<Diagnosis>(this, "Evidence"));
            builder.AddComponentParameter(262, nameof(ModalDialog.Width), "900px");
            builder.AddComponentParameter(263, nameof(ModalDialog.Centered), true);
            builder.AddComponentParameter(264, nameof(ModalDialog.ShowCloseButton), true);
            builder.AddComponentParameter(265, nameof(ModalDialog.ShowOkButton), false);
            builder.AddComponentParameter(266, nameof(ModalDialog.ChildContent), (RenderFragment)(content =>
            {
                if (_artifactLoading)
                {
                    content.OpenComponent<Spinner>(0);
                    content.AddComponentParameter(1, nameof(Spinner.DisplayLabel), true);
                    content.CloseComponent();
                    return;
                }

                // A returned artifact that was not found shows the server's rejection reason; a
                // failed fetch, or a missing reason, shows the generic message.
                if (_artifact == null || !_artifact.Found)
                {
                    content.OpenElement(2, "div");
                    content.AddContent(3, _artifact?.RejectionReason ?? LocalizationHelper.Localize<Diagnosis>(this, "ArtifactUnavailable"));
                    content.CloseElement();
                    return;
                }

                // An artifact without text is shown only as its size in bytes.
                if (string.IsNullOrEmpty(_artifact.Text))
                {
                    content.OpenElement(4, "div");
                    content.AddContent(5, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "ArtifactBinary", _artifact.SizeBytes));
                    content.CloseElement();
                    return;
                }

                // A truncated file gets a note with the full size above the text.
                if (_artifact.Truncated)
                {
                    content.OpenElement(6, "div");
                    content.AddAttribute(7, "class", "text-muted");
                    content.AddContent(8, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "ArtifactTruncated", _artifact.SizeBytes));
                    content.CloseElement();
                }

                // The text goes into a pre element so line breaks and spacing in the file survive.
                content.OpenElement(9, "pre");
                content.AddAttribute(10, "class", "diagnosis-artifact");
                content.AddContent(11, _artifact.Text);
                content.CloseElement();
            }));
            builder.AddComponentReferenceCapture(267, value => _artifactDialog = (ModalDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the categorised housekeeping items as a collapsed section; it renders nothing when
        /// the result has none.
        /// </summary>
        private RenderFragment HousekeepingFooter() => builder =>
        {
            List<DiagnosisHousekeepingItemUi> items = HousekeepingItems;

            if (items.Count == 0)
                return;

            builder.OpenElement(0, "details");
            builder.AddAttribute(1, "class", "diagnosis-housekeeping");
            builder.OpenElement(2, "summary");
            builder.AddAttribute(3, "class", "diagnosis-gaps-title");
            builder.AddContent(4, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "HousekeepingFooterTitle", items.Count));
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "text-muted");
            builder.AddContent(7, LocalizationHelper.Localize<Diagnosis>(this, "HousekeepingFooterHelp"));
            builder.CloseElement();
            builder.OpenElement(8, "ul");

            // Each item shows its category label, its text and its evidence references, linked
            // when they carry a path.
            foreach (DiagnosisHousekeepingItemUi item in items)
            {
                builder.OpenElement(9, "li");
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "diagnosis-kind");
                builder.AddContent(12, HousekeepingCategoryText(item.Category));
                builder.CloseElement();

                builder.OpenElement(13, "span");
                builder.AddContent(14, item.Text);
                builder.CloseElement();

                foreach (DiagnosisEvidenceUi evidence in item.Evidence)
                {
                    builder.OpenElement(15, "span");
                    builder.AddAttribute(16, "class", "diagnosis-evidence-item");

                    if (!string.IsNullOrEmpty(evidence.Path))
                    {
                        builder.OpenComponent<LinkButton>(17);
                        builder.AddComponentParameter(18, nameof(LinkButton.Access), AuthAccessType.Read);
                        builder.AddComponentParameter(19, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, () => OpenArtifact(evidence)));
                        builder.AddComponentParameter(20, nameof(LinkButton.ChildContent), (RenderFragment)(content => content.AddContent(0, evidence.Reference)));
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenElement(21, "span");
                        builder.AddAttribute(22, "class", "diagnosis-evidence-id");
                        builder.AddContent(23, evidence.Reference);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Draws the questions to put to the user as a list; nothing renders when the result has
        /// none.
        /// </summary>
        private RenderFragment QuestionsForUser() => builder =>
        {
            List<string> questions = _diagnosis?.Result?.QuestionsForUser;

            if (questions == null || questions.Count == 0)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "diagnosis-questions");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "text-muted");
            builder.AddContent(4, LocalizationHelper.Localize<Diagnosis>(this, "AskTheUser"));
            builder.AddContent(5, ":");
            builder.CloseElement();
            builder.OpenElement(6, "ul");

            foreach (string question in questions)
            {
                builder.OpenElement(7, "li");
                builder.AddContent(8, question);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Gathers gaps, not-applicable areas and omissions under one collapsed section whose title
        /// shows their combined count.
        /// </summary>
        private RenderFragment CoverageFooter() => builder =>
        {
            // For example, 2 gaps, 30 not-applicable areas and 1 omission give a title count of
            // 33; with all three empty the section is skipped.
            int count = Gaps.Count + NotApplicable.Count + Omissions.Count;

            if (count == 0)
                return;

            // Below the causes, collapsed: a long device (DAG, AD, cluster) can
            // report dozens of not-applicable areas and must not bury the ranked
            // diagnosis that the user opened the tab for.
            builder.OpenElement(0, "details");
            builder.AddAttribute(1, "class", "diagnosis-coverage");
            builder.OpenElement(2, "summary");
            builder.AddAttribute(3, "class", "diagnosis-gaps-title");
            builder.AddContent(4, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "CoverageTitle", count));
            builder.CloseElement();

            // Each of the three groups renders only when it has entries, each with its own heading
            // and help text.
            if (Gaps.Count > 0)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "diagnosis-coverage-group");
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "diagnosis-gaps-title");
                builder.AddContent(9, LocalizationHelper.Localize<Diagnosis>(this, "GapsTitle"));
                builder.CloseElement();
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "text-muted");
                builder.AddContent(12, LocalizationHelper.Localize<Diagnosis>(this, "GapsHelp"));
                builder.CloseElement();
                builder.OpenElement(13, "ul");

                foreach (string gap in Gaps)
                {
                    builder.OpenElement(14, "li");
                    builder.AddContent(15, gap);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            if (NotApplicable.Count > 0)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "diagnosis-coverage-group");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "diagnosis-gaps-title");
                builder.AddContent(20, LocalizationHelper.Localize<Diagnosis>(this, "NotApplicableTitle"));
                builder.CloseElement();
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "text-muted");
                builder.AddContent(23, LocalizationHelper.Localize<Diagnosis>(this, "NotApplicableHelp"));
                builder.CloseElement();

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "diagnosis-coverage-pills");

                foreach (string entry in NotApplicable)
                {
                    // Split each entry into the rule id shown on the chip and the
                    // reason shown as its tooltip.
                    (string ruleId, string text) = SplitNotApplicable(entry);

                    // The chip shows only the rule id, while its tooltip carries the component and
                    // the reason.
                    builder.OpenElement(26, "span");
                    builder.AddAttribute(27, "class", "diagnosis-kind");
                    builder.AddAttribute(28, "title", text);
                    builder.AddContent(29, ruleId);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            // Omissions are plain list items, without the chip treatment of the not-applicable
            // areas.
            if (Omissions.Count > 0)
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "diagnosis-coverage-group");
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "diagnosis-gaps-title");
                builder.AddContent(34, LocalizationHelper.Localize<Diagnosis>(this, "OmissionsTitle"));
                builder.CloseElement();
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "text-muted");
                builder.AddContent(37, LocalizationHelper.Localize<Diagnosis>(this, "OmissionsHelp"));
                builder.CloseElement();
                builder.OpenElement(38, "ul");

                foreach (string omission in Omissions)
                {
                    builder.OpenElement(39, "li");
                    builder.AddContent(40, omission);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        };

        /// <summary>A timeline row; carries a trace link when the row names an artifact.</summary>
        private RenderFragment TimelineRowView(TimelineRow entry) => builder =>
        {
            builder.OpenElement(0, "div");
            // Cited rows get an extra class; for uncited rows the null leaves only a trailing
            // space in the class string.
            builder.AddAttribute(1, "class", "diagnosis-timeline-row " + (entry.Cited ? "diagnosis-timeline-cited" : null));
            // The row's Detail is available only as a tooltip on the whole row.
            builder.AddAttribute(2, "title", entry.Detail);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "diagnosis-timeline-when");
            builder.AddContent(5, entry.When);
            builder.CloseElement();
            builder.OpenElement(6, "span");
            // DotClass picks the dot style from Cited and Severity.
            builder.AddAttribute(7, "class", "diagnosis-timeline-dot " + entry.DotClass);
            builder.CloseElement();
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "diagnosis-timeline-kind");
            builder.AddContent(10, entry.Kind);
            builder.CloseElement();
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "diagnosis-timeline-what");
            builder.AddContent(13, entry.Title);
            builder.CloseElement();

            // Opens the file by path directly, since timeline rows carry a path rather than an
            // evidence item.
            if (!string.IsNullOrEmpty(entry.Path))
            {
                builder.OpenComponent<LinkButton>(14);
                builder.AddComponentParameter(15, nameof(LinkButton.Access), AuthAccessType.Read);
                builder.AddComponentParameter(16, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, () => OpenArtifactPath(entry.Path)));
                builder.AddComponentParameter(17, nameof(LinkButton.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, "Open"))));
                builder.CloseComponent();
            }

            builder.CloseElement();
        };

        /// <summary>
        /// The "show more" control under a bounded list, shown only when the list
        /// is longer than <see cref="CollapsedRows"/>.
        /// </summary>
        private RenderFragment RowsToggle(int total, bool expanded, Action toggle) => builder =>
        {
            // A list of at most CollapsedRows rows is always fully shown, so no toggle is needed.
            if (total <= CollapsedRows)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-muted");

            // The "shown of total" count appears only while collapsed; 55 rows read as 40 of 55.
            if (!expanded)
            {
                builder.OpenElement(2, "span");
                builder.AddAttribute(3, "class", "mr-1");
                builder.AddContent(4, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "RowsShown", CollapsedRows, total));
                builder.CloseElement();
            }

            builder.OpenComponent<LinkButton>(5);
            builder.AddComponentParameter(6, nameof(LinkButton.Access), AuthAccessType.Read);
            builder.AddComponentParameter(7, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, toggle));
            // The link text follows the current state: "show all" while collapsed, "show fewer"
            // while expanded.
            builder.AddComponentParameter(8, nameof(LinkButton.ChildContent), (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<Diagnosis>(this, expanded ? "ShowFewer" : "ShowAll"))));
            builder.CloseComponent();
            builder.CloseElement();
        };

        /// <summary>
        /// One cause. Evidence with a path renders as a link button into the
        /// bundle viewer; without one it renders as the plain reference so the
        /// user can still quote it.
        /// </summary>
        private RenderFragment CauseCard(DiagnosisCauseUi cause) => builder =>
        {
            // Cause cards are drawn for both the user-facing and the housekeeping causes, in the
            // order of those lists.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "diagnosis-cause");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "diagnosis-cause-head");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "diagnosis-rank");
            // The rank is printed as it comes from the cause.
            builder.AddContent(6, cause.Rank);
            builder.CloseElement();
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "diagnosis-cause-title");
            builder.AddContent(9, cause.Title);
            builder.CloseElement();
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "diagnosis-kind");
            // The component kind is localised through its enum resource.
            builder.AddContent(12, LocalizationHelper.Localize<DiagnosisComponentKindUi>(cause.ComponentKind));
            builder.CloseElement();

            if (cause.Impact != DiagnosisImpactUi.Unspecified)
            {
                builder.OpenElement(13, "span");
                // Impact and urgency are shown only when specified; their CSS class is built from
                // the lowercased enum name, so a value named High would give
                // "diagnosis-impact-high".
                builder.AddAttribute(14, "class", "diagnosis-impact diagnosis-impact-" + cause.Impact.ToString().ToLowerInvariant());
                builder.AddContent(15, LocalizationHelper.Localize(cause.Impact));
                builder.CloseElement();
            }

            if (cause.Urgency != DiagnosisUrgencyUi.Unspecified)
            {
                builder.OpenElement(16, "span");
                builder.AddAttribute(17, "class", "diagnosis-urgency diagnosis-urgency-" + cause.Urgency.ToString().ToLowerInvariant());
                builder.AddContent(18, LocalizationHelper.Localize(cause.Urgency));
                builder.CloseElement();
            }

            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "diagnosis-confidence");
            // Confidence is passed unchanged to the localised "percent" format.
            builder.AddContent(21, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "ConfidencePercent", cause.Confidence));
            builder.CloseElement();
            builder.CloseElement();

            // One line per resolved fleet match, each opening the fleet dialog for that match's
            // signature.
            foreach (DiagnosisFleetMatchUi match in FleetMatchesFor(cause))
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "diagnosis-component");

                builder.OpenComponent<LinkButton>(24);
                builder.AddComponentParameter(25, nameof(LinkButton.Access), AuthAccessType.Read);
                builder.AddComponentParameter(26, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, () => OpenFleet(match)));
                builder.AddComponentParameter(27, nameof(LinkButton.ChildContent), (RenderFragment)(content =>
                    content.AddContent(0, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "AlsoOnDevices", match.DeviceCount))));
                builder.CloseComponent();

                builder.OpenElement(28, "span");
                builder.AddAttribute(29, "class", "text-muted");
                // First seen uses the short date format "d" and is empty when unknown.
                builder.AddContent(30, LocalizationHelper.LocalizeFormat<Diagnosis>(this, "AlsoOnDevicesDetail", match.OrgCount, match.FirstSeenUtc?.ToString("d") ?? ""));
                builder.CloseElement();

                builder.CloseElement();
            }

            // Rank note, component and explanation each render only when they hold text other than
            // whitespace.
            if (!string.IsNullOrWhiteSpace(cause.RankNote))
            {
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "diagnosis-component");
                builder.OpenElement(33, "span");
                builder.AddAttribute(34, "class", "text-muted");
                builder.AddContent(35, LocalizationHelper.Localize<Diagnosis>(this, "RankedHereBecause"));
                builder.AddContent(36, ":");
                builder.CloseElement();
                builder.AddContent(37, " ");
                builder.AddContent(38, cause.RankNote);
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(cause.Component))
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "diagnosis-component");
                builder.OpenElement(41, "span");
                builder.AddAttribute(42, "class", "text-muted");
                builder.AddContent(43, LocalizationHelper.Localize<Diagnosis>(this, "Component"));
                builder.AddContent(44, ":");
                builder.CloseElement();
                builder.AddContent(45, " ");
                builder.AddContent(46, cause.Component);
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(cause.Explanation))
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "diagnosis-explanation");
                builder.AddContent(49, cause.Explanation);
                builder.CloseElement();
            }

            // Diagnose before touching anything: confirmation steps are shown first
            // so a user answering them can see why the fix would be right.
            if (cause.ConfirmSteps.Count > 0)
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "diagnosis-steps");
                builder.OpenElement(52, "span");
                builder.AddAttribute(53, "class", "text-muted");
                builder.AddContent(54, LocalizationHelper.Localize<Diagnosis>(this, "ConfirmFirst"));
                builder.AddContent(55, ":");
                builder.CloseElement();
                builder.OpenElement(56, "ol");

                foreach (string step in cause.ConfirmSteps)
                {
                    builder.OpenElement(57, "li");
                    builder.AddContent(58, step);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            // Numbered fix steps take precedence; the free-text remediation is shown only when the
            // cause has no fix steps.
            if (cause.FixSteps.Count > 0)
            {
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "diagnosis-steps");
                builder.OpenElement(61, "span");
                builder.AddAttribute(62, "class", "text-muted");
                builder.AddContent(63, LocalizationHelper.Localize<Diagnosis>(this, "FixSteps"));
                builder.AddContent(64, ":");
                builder.CloseElement();
                builder.OpenElement(65, "ol");

                foreach (string step in cause.FixSteps)
                {
                    builder.OpenElement(66, "li");
                    builder.AddContent(67, step);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
            else if (!string.IsNullOrWhiteSpace(cause.Remediation))
            {
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "diagnosis-remediation");
                builder.OpenElement(70, "span");
                builder.AddAttribute(71, "class", "text-muted");
                builder.AddContent(72, LocalizationHelper.Localize<Diagnosis>(this, "Remediation"));
                builder.AddContent(73, ":");
                builder.CloseElement();
                builder.AddContent(74, " ");
                builder.AddContent(75, cause.Remediation);
                builder.CloseElement();
            }

            // The escalation condition renders only when set.
            if (!string.IsNullOrWhiteSpace(cause.EscalateWhen))
            {
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "diagnosis-escalate");
                builder.OpenElement(78, "span");
                builder.AddAttribute(79, "class", "text-muted");
                builder.AddContent(80, LocalizationHelper.Localize<Diagnosis>(this, "EscalateWhen"));
                builder.AddContent(81, ":");
                builder.CloseElement();
                builder.AddContent(82, " ");
                builder.AddContent(83, cause.EscalateWhen);
                builder.CloseElement();
            }

            // The evidence label is always drawn, even for a cause that cites no evidence.
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "diagnosis-evidence");
            builder.OpenElement(86, "span");
            builder.AddAttribute(87, "class", "text-muted");
            builder.AddContent(88, LocalizationHelper.Localize<Diagnosis>(this, "Evidence"));
            builder.AddContent(89, ":");
            builder.CloseElement();

            // As with the other evidence loops, each link's lambda captures its own evidence item.
            foreach (DiagnosisEvidenceUi evidence in cause.Evidence)
            {
                builder.OpenElement(90, "span");
                builder.AddAttribute(91, "class", "diagnosis-evidence-item");

                if (!string.IsNullOrEmpty(evidence.Path))
                {
                    builder.OpenComponent<LinkButton>(92);
                    builder.AddComponentParameter(93, nameof(LinkButton.Access), AuthAccessType.Read);
                    builder.AddComponentParameter(94, nameof(LinkButton.OnClick), EventCallback.Factory.Create(this, () => OpenArtifact(evidence)));
                    builder.AddComponentParameter(95, nameof(LinkButton.ChildContent), (RenderFragment)(content =>
                        content.AddContent(0, evidence.Reference)));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(96, "span");
                    builder.AddAttribute(97, "class", "diagnosis-evidence-id");
                    builder.AddContent(98, evidence.Reference);
                    builder.CloseElement();
                }

                builder.OpenElement(99, "span");
                builder.AddAttribute(100, "title", evidence.Note);
                builder.AddContent(101, evidence.Label);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        };
    }
}

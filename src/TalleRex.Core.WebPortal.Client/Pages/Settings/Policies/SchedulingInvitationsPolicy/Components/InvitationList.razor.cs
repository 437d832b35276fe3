using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy.Components;

public partial class InvitationList
{
    private SimpleTable<SchedulingInvitationUi> _table = null!;

    /// <summary>
    /// Filled from the "userId" query parameter; with no parameter it stays 0 and is passed on
    /// as-is.
    /// </summary>
    [SupplyParameterFromQuery(Name = "userId")]
    [Parameter] public int UserId { get; set; }

    [Inject]  public IJSRuntime Js { get; set; } = null!;

    [Inject]
    private ISchedulingInvitationsController SchedulingInvitationsController { get; set; } = null!;

    private int ticketId;
    private bool isScheduling;
    private bool useSkillsetOverride;
    private bool scheduleExecute;

    // The last ScheduleTicket outcome, echoed on the panel so the operator can see what
    // the orchestrator did (only populated when one ran and returned).
    private ScheduleRunResult? _lastRun;

    // Bumped on every success so the keyed detail markup gets a fresh identity instead of
    // being patched in place.
    private int _lastRunVersion;

    /// <summary>
    /// Runs one scheduling attempt for the entered ticket and keeps its outcome for display.
    /// Failures never leave the spinner stuck, because the finally block always resets the flag and
    /// repaints.
    /// </summary>
    private async Task ScheduleTicket()
    {
        isScheduling = true;
        // Repaint now so the button's disabled/spinner state is actually on screen before the
        // orchestrator run blocks; without this the operator can trigger duplicate schedules.
        await InvokeAsync(StateHasChanged);
        try
        {
            // Captured once so the call, the toast and the table reload all agree even if the
            // checkbox changes while the call is pending.
            var executed = scheduleExecute;
            var invitation = await SchedulingInvitationsController.TriggerAutoScheduling(UserId, ticketId, useSkillsetOverride, executed);
            // A null invitation is still stored, but the panel then shows nothing because it
            // requires Invitation.
            _lastRun = new ScheduleRunResult(
                TicketId: ticketId,
                Executed: executed,
                Invitation: invitation,
                Candidates: ParseCandidates(invitation?.MembersAndScoresJson));
            _lastRunVersion++;
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<InvitationList>(this, executed ? "SuccessScheduling" : "SuccessDryRun"));
            // Only an executed run creates a persisted invitation; a dry run leaves the list unchanged.
            if (executed)
            {
                // Reload is awaited through a null-conditional; if _table were null this would
                // await a null task and throw, which the catch would report as an error.
                await _table?.Reload();
            }
            // Clear the ticket id so an immediate re-click can't re-fire the same ticket
            // while the success toast is still showing.
            ticketId = 0;
        }
        catch (Exception ex)
        {
            // Clearing the previous outcome keeps a stale result from appearing to belong to the
            // failed ticket.
            _lastRun = null;
            await JsHelper.ToastError(Js, ex.Message);
        }
        finally
        {
            isScheduling = false;
            // The repaint is marshalled to the renderer so the restored button shows without
            // waiting for another event.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Formats a UTC timestamp in the machine's (i.e. the browser's) local time zone —
    /// interpreting the value as local time instead would silently shift it by the UTC offset.
    /// </summary>
    private static string? FormatLocal(DateTime? value)
    {
        if (!value.HasValue)
        {
            // An empty string, not null, so a cell with no time renders blank.
            return string.Empty;
        }

        // Unspecified kinds are treated as UTC. For example 14:00 Unspecified in a UTC+2 browser
        // displays as 16:00.
        var local = value.Value.Kind == DateTimeKind.Local
            ? value.Value
            : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc).ToLocalTime();
        // "g" is the short date and time pattern of the current culture, with no seconds.
        return local.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Reads the candidate list the orchestrator stored next to the chosen technician — a simple
    /// member+score array, or null/empty when the run had no candidates to rank. Sorted by total
    /// score descending so the outcome reads strongest-first.
    /// </summary>
    private static ScheduleCandidateRow[] ParseCandidates(string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return [];
        }

        try
        {
            // Case-insensitive matching accepts both camelCase and PascalCase property names. A
            // literal JSON null deserializes to null and becomes an empty list.
            var deserialized = JsonSerializer.Deserialize<List<CandidateJson>>(json, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            }) ?? [];

            return deserialized
                .Select(c => new ScheduleCandidateRow
                {
                    Member = c.Member?.ConnectWiseMemberId ?? string.Empty,
                    TotalScore = c.TotalScore,
                    SkillScore = c.SkillScore,
                    AvailabilityScore = c.AvailabilityScore,
                    WorkloadScore = c.WorkloadScore,
                    OpenTickets = c.OpenTickets
                })
                .OrderByDescending(c => c.TotalScore)
                .ToArray();
        }
        catch (JsonException)
        {
            return [];
        }
    }

    /// <summary>
    /// The outcome of the last ScheduleTicket call, rendered in the panel. <see cref="Executed"/>
    /// distinguishes a dry run from an actually-created invitation. <see cref="Candidates"/> is every
    /// member that entered the choice, best score first.
    /// </summary>
    private sealed record ScheduleRunResult(
        int TicketId,
        bool Executed,
        SchedulingInvitationUi? Invitation,
        ScheduleCandidateRow[] Candidates);

    /// <summary>One ranked candidate as shown in the last-run table.</summary>
    public sealed class ScheduleCandidateRow
    {
        public string Member { get; set; } = string.Empty;
        public float TotalScore { get; set; }
        public float SkillScore { get; set; }
        public float AvailabilityScore { get; set; }
        public float WorkloadScore { get; set; }
        public int OpenTickets { get; set; }
    }

    /// <summary>Private mirror of the orchestrator's candidate JSON — only used to build <see cref="ScheduleCandidateRow"/>.</summary>
    private sealed class CandidateJson
    {
        public CandidateMemberJson? Member { get; set; }
        public float TotalScore { get; set; }
        public float SkillScore { get; set; }
        public float AvailabilityScore { get; set; }
        public float WorkloadScore { get; set; }
        public int OpenTickets { get; set; }
    }

    private sealed class CandidateMemberJson
    {
        public string? ConnectWiseMemberId { get; set; }
    }


    private async Task CancelInvitation(SchedulingInvitationUi invitation)
    {
        // Declining the confirmation returns before any server call, so nothing changes.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<InvitationList>(this, "Confirm_Cancel", invitation.TicketId)))
        {
            return;
        }

        try
        {
            await SchedulingInvitationsController.CancelSchedulingInvitation(UserId, invitation.SchedulingInvitationId);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<InvitationList>(this, "SuccessCancellation"));
            // The table is refetched instead of editing the row locally, so the status shown is
            // the one the server returns.
            await _table?.Reload();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message);
        }
    }
}

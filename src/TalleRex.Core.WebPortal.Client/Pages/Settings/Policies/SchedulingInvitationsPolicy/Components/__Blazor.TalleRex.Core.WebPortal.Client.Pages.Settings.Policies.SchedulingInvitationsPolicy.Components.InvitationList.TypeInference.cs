/*
 * Renders one user's scheduling screen: a panel where a ticket id and two checkboxes feed
 * ScheduleTicket, an optional summary of the last run, and a table of that user's existing
 * invitations. The fields ticketId, useSkillsetOverride and scheduleExecute are written by the
 * bindings here and read by ScheduleTicket when the button is clicked, while isScheduling,
 * _lastRun and _lastRunVersion are written by ScheduleTicket and read here on the next render. The
 * invitations table is captured into _table so that ScheduleTicket (after an executed run) and
 * CancelInvitation can reload it. Each row's cancel button hands its own invitation to
 * CancelInvitation.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Shared.Helpers;
using ColumnInference = global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy.Components.InvitationList.TypeInference;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy.Components;

public partial class InvitationList : ComponentBase
{
    /// <summary>
    /// Runs on every render, so whatever ScheduleTicket changes before calling StateHasChanged
    /// shows up here. The integer arguments are render-tree sequence numbers that Blazor uses to
    /// diff one render against the next. They must stay fixed for each position, so new markup
    /// needs its own numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Panel>(0);
        __builder.AddComponentParameter(1, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<InvitationList>(this, "ScheduleNewTicket")));
        __builder.AddComponentParameter(2, "IconClass", "far fa-calendar-plus");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(4, "div");
            __builder2.AddAttribute(5, "class", "input-group mb-3");
            __builder2.OpenElement(6, "input");
            __builder2.AddAttribute(7, "type", "number");
            __builder2.AddAttribute(8, "class", "form-control");
            __builder2.AddAttribute(9, "placeholder", LocalizationHelper.Localize<InvitationList>(this, "TicketIdPlaceholder"));
            // The value is written with the invariant culture, and the binder on the next line
            // parses it back the same way, so ticketId round-trips as a plain integer.
            __builder2.AddAttribute(10, "value", BindConverter.FormatValue(ticketId, CultureInfo.InvariantCulture));
            // The onchange binder writes the parsed number into ticketId when the input commits.
            // For example, typing 4521 sets ticketId to 4521, and after a successful
            // ScheduleTicket the field shows 0 again because ticketId is reset.
            __builder2.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, new Action<int>(__value => ticketId = __value), ticketId, CultureInfo.InvariantCulture));
            // Tells the renderer that the onchange handler updates the value attribute, so the
            // input stays in step with ticketId after the handler runs.
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(12, "\r\n        ");
            __builder2.OpenElement(13, "button");
            __builder2.AddAttribute(14, "class", "btn btn-primary");
            // ScheduleTicket reads ticketId, useSkillsetOverride and scheduleExecute at the moment
            // of the click, so whatever the checkboxes hold then decides the run.
            __builder2.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ScheduleTicket));
            // ScheduleTicket sets isScheduling and repaints before awaiting the controller, so the
            // button is disabled for the whole run and enabled again by its finally block, whether
            // the run succeeds or fails.
            __builder2.AddAttribute(16, "disabled", isScheduling);
            // While a run is in flight, the spinner replaces the localized button label.
            if (isScheduling)
            {
                __builder2.AddMarkupContent(17, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>");
            }
            else
            {
                __builder2.OpenElement(18, "span");
                __builder2.AddContent(19, LocalizationHelper.Localize<InvitationList>(this, "ScheduleButton"));
                __builder2.CloseElement();
            }
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(20, "\r\n    ");
            __builder2.OpenElement(21, "div");
            __builder2.AddAttribute(22, "class", "mb-2");
            __builder2.OpenComponent<CheckBox>(23);
            __builder2.AddComponentParameter(24, "Class", "d-block");
            __builder2.AddComponentParameter(25, "Label", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<InvitationList>(this, "UseSkillsetOverride")));
            __builder2.AddComponentParameter(26, "Checked", RuntimeHelpers.TypeCheck<bool>(useSkillsetOverride));
            // Writes useSkillsetOverride, which ScheduleTicket passes straight to
            // TriggerAutoScheduling.
            __builder2.AddComponentParameter(27, "CheckedChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, new Action<bool>(__value => useSkillsetOverride = __value), useSkillsetOverride))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(28, "\r\n        ");
            __builder2.OpenElement(29, "small");
            __builder2.AddAttribute(30, "class", "form-text text-muted d-block ms-4");
            __builder2.AddContent(31, LocalizationHelper.Localize<InvitationList>(this, "UseSkillsetOverrideDescription"));
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(32, "\r\n    ");
            __builder2.OpenElement(33, "div");
            __builder2.AddAttribute(34, "class", "mb-2");
            __builder2.OpenComponent<CheckBox>(35);
            __builder2.AddComponentParameter(36, "Class", "d-block");
            __builder2.AddComponentParameter(37, "Label", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<InvitationList>(this, "ScheduleExecute")));
            __builder2.AddComponentParameter(38, "Checked", RuntimeHelpers.TypeCheck<bool>(scheduleExecute));
            // scheduleExecute picks between an executed run and a dry run. When it is false,
            // ScheduleTicket shows the SuccessDryRun toast and skips reloading the invitations
            // table.
            __builder2.AddComponentParameter(39, "CheckedChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, new Action<bool>(__value => scheduleExecute = __value), scheduleExecute))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(40, "\r\n        ");
            __builder2.OpenElement(41, "small");
            __builder2.AddAttribute(42, "class", "form-text text-muted d-block ms-4");
            __builder2.AddContent(43, LocalizationHelper.Localize<InvitationList>(this, "ScheduleExecuteDescription"));
            __builder2.CloseElement();
            __builder2.CloseElement();
            // The summary appears only after a run that returned an invitation. A failed run sets
            // _lastRun to null, and a null invitation also yields no candidates from
            // ParseCandidates, so the block stays hidden in both cases.
            if (_lastRun?.Invitation != null)
            {
                __builder2.OpenElement(44, "div");
                __builder2.AddAttribute(45, "class", "mt-3");
                // Keying on _lastRunVersion, which ScheduleTicket increments on each success,
                // makes Blazor throw away the old summary and build a new one. When the version
                // goes from 1 to 2, the block is rebuilt rather than patched.
                __builder2.SetKey(_lastRunVersion);
                __builder2.OpenElement(46, "h6");
                // Uses _lastRun.TicketId, not ticketId, because ScheduleTicket resets ticketId to
                // 0 after a success. The heading still names the ticket that was actually run.
                __builder2.AddContent(47, LocalizationHelper.LocalizeFormat<InvitationList>(this, _lastRun.Executed ? "LastRun_Scheduled" : "LastRun_DryRun", _lastRun.TicketId));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(48, "\r\n            ");
                __builder2.OpenElement(49, "div");
                __builder2.AddContent(50, LocalizationHelper.Localize<InvitationList>(this, "LastRun_Technician"));
                __builder2.AddContent(51, ": ");
                __builder2.OpenElement(52, "strong");
                __builder2.AddContent(53, _lastRun.Invitation.AssignedTechnicianMemberId);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(54, "\r\n            ");
                __builder2.OpenElement(55, "div");
                __builder2.AddContent(56, LocalizationHelper.Localize<InvitationList>(this, "LastRun_Time"));
                __builder2.AddContent(57, ": ");
                __builder2.OpenElement(58, "strong");
                // FormatLocal treats any value whose Kind isn't Local as UTC and converts it to
                // the browser's zone. A null time renders as an empty string.
                __builder2.AddContent(59, FormatLocal(_lastRun.Invitation.ScheduledTime));
                __builder2.CloseElement();
                __builder2.CloseElement();
                // The `is > 0` pattern is false for null, zero and negative durations, so the
                // duration row is hidden in those cases. A value of 30 is passed to the
                // LastRun_Minutes format.
                if (_lastRun.Invitation.ScheduleDurationInMinutes is > 0)
                {
                    __builder2.OpenElement(60, "div");
                    __builder2.AddContent(61, LocalizationHelper.Localize<InvitationList>(this, "LastRun_Duration"));
                    __builder2.AddContent(62, ": ");
                    __builder2.OpenElement(63, "strong");
                    __builder2.AddContent(64, LocalizationHelper.LocalizeFormat<InvitationList>(this, "LastRun_Minutes", _lastRun.Invitation.ScheduleDurationInMinutes));
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                // Candidates is never null because ParseCandidates returns an empty array for
                // blank or unparsable JSON. An empty array hides the candidate table.
                if (_lastRun.Candidates.Length > 0)
                {
                    __builder2.OpenComponent<SimpleTable<ScheduleCandidateRow>>(65);
                    __builder2.AddComponentParameter(66, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<InvitationList>(this, "LastRun_CandidatesTitle")));
                    // Hands over the array ParseCandidates already built, sorted highest
                    // TotalScore first, in a completed Task, so no fetch happens when this table
                    // loads.
                    __builder2.AddComponentParameter(67, "Data", new Func<Task<ScheduleCandidateRow[]>>(() => Task.FromResult(_lastRun!.Candidates)));
                    // This flag and the three that follow turn off the panel wrapper, page-size
                    // selector, column-visibility menu and pager, so every candidate appears in
                    // one plain table inside the scheduling panel.
                    __builder2.AddComponentParameter(68, "ShowInPanel", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder2.AddComponentParameter(69, "ShowPageSize", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder2.AddComponentParameter(70, "ShowColumnVisibility", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder2.AddComponentParameter(71, "ShowPager", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder2.AddAttribute(72, "Columns", (RenderFragment)(__builder3 =>
                    {
                        // Each column is built in two calls. The first captures the field
                        // expression and title into locals with the item type fixed to
                        // ScheduleCandidateRow, and the second emits the column from them. Member
                        // holds the ConnectWiseMemberId, or an empty string when the JSON had
                        // none.
                        ColumnInference.CreateSimpleColumn_0_CaptureParameters<ScheduleCandidateRow>(null!, out var memberRow, x => x.Member, out var memberField, LocalizationHelper.Localize<InvitationList>(this, "Col_Member"), out var memberTitle);
                        ColumnInference.CreateSimpleColumn_0(__builder3, 73, memberRow, 74, memberField, 75, memberTitle);
                        __builder3.AddMarkupContent(76, "\r\n                        ");
                        ColumnInference.CreateSimpleColumn_1_CaptureParameters<ScheduleCandidateRow>(null!, out var totalRow, x => x.TotalScore, out var totalField, LocalizationHelper.Localize<InvitationList>(this, "Col_TotalScore"), out var totalTitle);
                        ColumnInference.CreateSimpleColumn_1(__builder3, 77, totalRow, 78, totalField, 79, totalTitle, 80, (RenderFragment<ScheduleCandidateRow>)(context => __builder4 =>
                        {
                            // F2 rounds to two decimals in the current culture. A TotalScore of
                            // 0.8567 shows as 0.86 in a culture that uses a dot separator.
                            __builder4.AddContent(81, context.TotalScore.ToString("F2"));
                        }));
                        __builder3.AddMarkupContent(82, "\r\n                        ");
                        ColumnInference.CreateSimpleColumn_2_CaptureParameters<ScheduleCandidateRow>(null!, out var skillRow, x => x.SkillScore, out var skillField, LocalizationHelper.Localize<InvitationList>(this, "Col_SkillScore"), out var skillTitle);
                        ColumnInference.CreateSimpleColumn_2(__builder3, 83, skillRow, 84, skillField, 85, skillTitle, 86, (RenderFragment<ScheduleCandidateRow>)(context => __builder4 =>
                        {
                            // Same two-decimal format as the total score, so the score columns
                            // line up.
                            __builder4.AddContent(87, context.SkillScore.ToString("F2"));
                        }));
                        __builder3.AddMarkupContent(88, "\r\n                        ");
                        ColumnInference.CreateSimpleColumn_3_CaptureParameters<ScheduleCandidateRow>(null!, out var availabilityRow, x => x.AvailabilityScore, out var availabilityField, LocalizationHelper.Localize<InvitationList>(this, "Col_AvailabilityScore"), out var availabilityTitle);
                        ColumnInference.CreateSimpleColumn_3(__builder3, 89, availabilityRow, 90, availabilityField, 91, availabilityTitle, 92, (RenderFragment<ScheduleCandidateRow>)(context => __builder4 =>
                        {
                            // Availability score, shown with two decimals like the other scores.
                            __builder4.AddContent(93, context.AvailabilityScore.ToString("F2"));
                        }));
                        __builder3.AddMarkupContent(94, "\r\n                        ");
                        ColumnInference.CreateSimpleColumn_4_CaptureParameters<ScheduleCandidateRow>(null!, out var workloadRow, x => x.WorkloadScore, out var workloadField, LocalizationHelper.Localize<InvitationList>(this, "Col_WorkloadScore"), out var workloadTitle);
                        ColumnInference.CreateSimpleColumn_4(__builder3, 95, workloadRow, 96, workloadField, 97, workloadTitle, 98, (RenderFragment<ScheduleCandidateRow>)(context => __builder4 =>
                        {
                            // Workload score, shown with two decimals like the other scores.
                            __builder4.AddContent(99, context.WorkloadScore.ToString("F2"));
                        }));
                        __builder3.AddMarkupContent(100, "\r\n                        ");
                        ColumnInference.CreateSimpleColumn_5_CaptureParameters<ScheduleCandidateRow>(null!, out var openTicketsRow, x => x.OpenTickets, out var openTicketsField, LocalizationHelper.Localize<InvitationList>(this, "Col_OpenTickets"), out var openTicketsTitle);
                        // OpenTickets is an int and has no display template, so it renders as the
                        // plain number.
                        ColumnInference.CreateSimpleColumn_5(__builder3, 101, openTicketsRow, 102, openTicketsField, 103, openTicketsTitle);
                    }));
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
            }
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(104, "\r\n\r\n");
        // The main table of this user's invitations. It is the component captured into _table, so
        // it is the one that ScheduleTicket and CancelInvitation reload.
        __builder.OpenComponent<SimpleTable<SchedulingInvitationUi>>(105);
        __builder.AddComponentParameter(106, "Title", RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Consts.Control.UserAccountPolicySettings_SchedulingInvitationsPolicy.Title));
        // Calls GetSchedulingInvitations for UserId each time the table loads, including every
        // Reload triggered after scheduling or cancelling.
        __builder.AddComponentParameter(107, "Data", new Func<Task<SchedulingInvitationUi[]>>(() => SchedulingInvitationsController.GetSchedulingInvitations(UserId)));
        // Sets the table's initial ordering by CreatedDate.
        __builder.AddComponentParameter(108, "DefaultOrderBy", RuntimeHelpers.TypeCheck<string>("CreatedDate"));
        __builder.AddAttribute(109, "Columns", (RenderFragment)(__builder2 =>
        {
            ColumnInference.CreateSimpleColumn_6_CaptureParameters<SchedulingInvitationUi>(null!, out var ticketRow, x => x.TicketId, out var ticketField, true, out var ticketSortable, true, out var ticketFilterable);
            ColumnInference.CreateSimpleColumn_6(__builder2, 110, ticketRow, 111, ticketField, 112, ticketSortable, 113, ticketFilterable);
            __builder2.AddMarkupContent(114, "\r\n        ");
            ColumnInference.CreateSimpleColumn_7_CaptureParameters<SchedulingInvitationUi>(null!, out var technicianRow, x => x.AssignedTechnicianMemberId, out var technicianField, LocalizationHelper.Localize<InvitationList>(this, "AssignedTechnicianColumn"), out var technicianTitle, true, out var technicianFirstFlag, true, out var technicianSecondFlag);
            ColumnInference.CreateSimpleColumn_7(__builder2, 115, technicianRow, 116, technicianField, 117, technicianTitle, 118, technicianFirstFlag, 119, technicianSecondFlag);
            __builder2.AddMarkupContent(120, "\r\n        ");
            ColumnInference.CreateSimpleColumn_8_CaptureParameters<SchedulingInvitationUi>(null!, out var scheduledRow, x => x.ScheduledTime, out var scheduledField, LocalizationHelper.Localize<InvitationList>(this, "ScheduledTimeColumn"), out var scheduledTitle, true, out var scheduledFlag);
            ColumnInference.CreateSimpleColumn_8(__builder2, 121, scheduledRow, 122, scheduledField, 123, scheduledTitle, 124, scheduledFlag, 125, (RenderFragment<SchedulingInvitationUi>)(context => __builder3 =>
            {
                // The displayed cell goes through FormatLocal, so stored UTC times appear in the
                // browser's local zone instead of raw.
                __builder3.AddContent(126, FormatLocal(context.ScheduledTime));
            }));
            __builder2.AddMarkupContent(127, "\r\n        ");
            ColumnInference.CreateSimpleColumn_9_CaptureParameters<SchedulingInvitationUi>(null!, out var urlRow, x => x.InvitationUrl, out var urlField, LocalizationHelper.Localize<InvitationList>(this, "InvitationUrlColumn"), out var urlTitle);
            ColumnInference.CreateSimpleColumn_9(__builder2, 128, urlRow, 129, urlField, 130, urlTitle, 131, (RenderFragment<SchedulingInvitationUi>)(context => __builder3 =>
            {
                // A row with a null or empty InvitationUrl gets an empty cell instead of a dead
                // link.
                if (!string.IsNullOrEmpty(context.InvitationUrl))
                {
                    __builder3.OpenElement(132, "div");
                    __builder3.AddAttribute(133, "class", "d-flex align-items-center gap-2");
                    __builder3.OpenElement(134, "a");
                    __builder3.AddAttribute(135, "href", context.InvitationUrl);
                    __builder3.AddAttribute(136, "target", "_blank");
                    // Opens the invitation in a new tab. noopener and noreferrer keep the new page
                    // from reaching this window through window.opener and stop the portal address
                    // from being sent as the referrer.
                    __builder3.AddAttribute(137, "rel", "noopener noreferrer");
                    // Stops the click from bubbling to onclick handlers on enclosing elements, so
                    // following the link does nothing else in the table.
                    __builder3.AddEventStopPropagationAttribute(138, "onclick", true);
                    __builder3.AddAttribute(139, "class", "me-2");
                    __builder3.AddContent(140, LocalizationHelper.Localize<InvitationList>(this, "Link"));
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
            }));
            __builder2.AddMarkupContent(141, "\r\n        ");
            ColumnInference.CreateSimpleColumn_10_CaptureParameters<SchedulingInvitationUi>(null!, out var statusRow, x => x.Status, out var statusField, true, out var statusFlag);
            ColumnInference.CreateSimpleColumn_10(__builder2, 142, statusRow, 143, statusField, 144, statusFlag);
            __builder2.AddMarkupContent(145, "\r\n        ");
            ColumnInference.CreateSimpleColumn_11_CaptureParameters<SchedulingInvitationUi>(null!, out var interactionRow, x => x.LastInteractionTimestamp, out var interactionField, LocalizationHelper.Localize<InvitationList>(this, "LastInteractionColumn"), out var interactionTitle, true, out var interactionFlag);
            ColumnInference.CreateSimpleColumn_11(__builder2, 146, interactionRow, 147, interactionField, 148, interactionTitle, 149, interactionFlag, 150, (RenderFragment<SchedulingInvitationUi>)(context => __builder3 =>
            {
                // The last interaction time gets the same local-zone conversion. A null timestamp
                // shows as an empty string.
                __builder3.AddContent(151, FormatLocal(context.LastInteractionTimestamp));
            }));
            __builder2.AddMarkupContent(152, "\r\n        ");
            ColumnInference.CreateSimpleColumn_12_CaptureParameters<SchedulingInvitationUi>(null!, out var actionsRow, LocalizationHelper.Localize<InvitationList>(this, "ActionsColumn"), out var actionsTitle);
            ColumnInference.CreateSimpleColumn_12(__builder2, 153, actionsRow, 154, actionsTitle, 155, (RenderFragment<SchedulingInvitationUi>)(context => __builder3 =>
            {
                __builder3.OpenComponent<LinkButton>(156);
                __builder3.AddComponentParameter(157, "IconClass", "far fa-times-circle fa-lg");
                __builder3.AddComponentParameter(158, "Title", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<InvitationList>(this, "CancelButton")));
                // The lambda closes over this row's context, so CancelInvitation receives the
                // clicked invitation. It then asks for confirmation, cancels it, shows a toast and
                // reloads _table.
                __builder3.AddComponentParameter(159, "OnClick", RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, () => CancelInvitation(context))));
                // CanCancel decides from Status whether the cancel button is shown, so rows whose
                // status doesn't allow cancelling show no action.
                __builder3.AddComponentParameter(160, "Visible", RuntimeHelpers.TypeCheck<bool>(SchedulingInvitationActions.CanCancel(context.Status)));
                __builder3.CloseComponent();
            }));
        }));
        // Stores the rendered table instance in _table once the component exists. This is what
        // lets ScheduleTicket and CancelInvitation call Reload on it later.
        __builder.AddComponentReferenceCapture(161, __value => _table = (SimpleTable<SchedulingInvitationUi>)__value);
        __builder.CloseComponent();
    }
}

/*
 * Shows email-action approval requests grouped by incident, and lets a user approve or decline
 * each request or every pending request of an incident at once. Data flows from
 * Controller.GetIncidents into _incidents through Load, which runs on each parameter set, after
 * the show-decided checkbox changes and after each decision attempt, so the view is refetched from
 * the server rather than patched in place. The optional ticket query parameter only filters the
 * loaded incidents on the client, through Shown. The markup is built by hand with
 * RenderTreeBuilder: BuildRenderTree wraps RenderPage in an Authorize component, RenderPage places
 * RenderToolbar and RenderIncidents in a Panel, and each incident's table takes its columns from
 * RenderColumns through AddColumn.
 */
#pragma warning disable CA1050 // Declare types in namespaces

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.EmailActionApprovals;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/soc-action-approvals/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Status value treated as pending: it decides which rows get approve and decline buttons,
    /// which requests are counted and sent by the bulk actions, and which label StatusLabel shows.
    /// </summary>
    private const int PendingStatus = 1;

    /// <summary>
    /// Null until the first load completes, which RenderIncidents uses to show a spinner; a failed
    /// load sets it to an empty array, so the spinner is replaced by the no-requests message.
    /// </summary>
    private SocIncidentUi[]? _incidents;
    /// <summary>
    /// Bound to the toolbar checkbox and passed as-is to every GetIncidents call.
    /// </summary>
    private bool _includeDecided;

    /// <summary>
    /// Part of each incident's render key, so the incidents are rebuilt after every load.
    /// </summary>
    private int _version;

    /// <summary>
    /// Bound from the "ticket" query string; when null every loaded incident is shown, otherwise
    /// only incidents whose TicketId equals it.
    /// </summary>
    [SupplyParameterFromQuery(Name = "ticket")]
    [Parameter]
    public int? Ticket { get; set; }

    [Inject]
    protected IEmailActionApprovalsController Controller { get; set; } = null!;
    [Inject]
    protected IJSRuntime Js { get; set; } = null!;
    [Inject]
    protected NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// Evaluated anew on each enumeration; RenderIncidents enumerates it twice, once for the empty
    /// check and once for the loop, both over the in-memory array.
    /// </summary>
    private IEnumerable<SocIncidentUi> Shown => (_incidents ?? [])
            .Where(i => Ticket is null || i.TicketId == Ticket);

    protected override async Task OnParametersSetAsync()
    {
        // Because this runs on every parameter set, moving from ?ticket=42 to the unfiltered page
        // also refetches from the server instead of only refiltering.
        await Load();
    }

    private async Task Load()
    {
        // On success the new array replaces the old one and _version is bumped; on failure the
        // list is emptied and an error toast is shown, leaving _version unchanged.
        try
        {
            _incidents = await Controller.GetIncidents(_includeDecided);
            _version++;
        }
        catch (Exception e)
        {
            _incidents = [];
            await ErrorHelper.ToastError(Js, e);
        }
        // Requests a rerender right after the data changes, on both the success and the error
        // path.
        StateHasChanged();
    }

    private async Task OnIncludeDecidedChanged(bool value)
    {
        // The flag is set before Load so the refetch uses the new value.
        _includeDecided = value;
        await Load();
    }

    private void ShowAll()
    {
        // Passing a null value removes the "ticket" parameter from the current URI; the navigation
        // then resets Ticket to null through the query binding and runs OnParametersSetAsync
        // again.
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("ticket", (int?)null));
    }

    private async Task Decide(EmailActionApprovalUi row, bool approve)
    {
        // The prompt is formatted with the row's action and summary, with nulls replaced by empty
        // strings.
        var q = LocalizationHelper.LocalizeFormat<Index>(this,
            approve ? "Confirm_Approve" : "Confirm_Decline",
            row.Action ?? string.Empty, row.Summary ?? string.Empty);
        // Cancelling returns before any server call and skips the reload.
        if (!await JsHelper.Confirm(Js, q)) return;

        try
        {
            // The second argument is passed as null in both branches.
            if (approve) await Controller.Approve(row.Id, null);
            else await Controller.Decline(row.Id, null);
            await JsHelper.ToastSuccess(Js,
                LocalizationHelper.Localize<Index>(this, approve ? "Success_Approved" : "Success_Declined"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        // Runs after success and after failure alike, so the row shows whatever status the server
        // now holds.
        await Load();
    }

    /// <summary>
    /// One bulk confirmation for all the pending requests of an incident, listing the
    /// summary of each one.
    /// </summary>
    private async Task DecideAll(SocIncidentUi incident, EmailActionApprovalUi[] pending, bool approve)
    {
        // The same ticket wording as the incident heading, reused inside the confirmation prompt.
        var subject = incident.TicketId is null
            ? LocalizationHelper.Localize<Index>(this, "Incident_NoTicket")
            : LocalizationHelper.LocalizeFormat<Index>(this, "Incident_Ticket", incident.TicketId.Value);
        // Numbers the summaries in order; for summaries "Block sender" and "Delete message" this
        // gives "1. Block sender 2. Delete message".
        var list = string.Join(" ", pending.Select((r, i) => $"{i + 1}. {r.Summary}"));

        // Format arguments are, in order, the number of pending requests, the incident subject and
        // the numbered list.
        var q = LocalizationHelper.LocalizeFormat<Index>(this,
            approve ? "Confirm_ApproveAll" : "Confirm_DeclineAll",
            pending.Length, subject, list);
        // Cancelling returns before any server call and skips the reload.
        if (!await JsHelper.Confirm(Js, q)) return;

        try
        {
            // The pending array is the one captured when the incident was last rendered, so the
            // ids are those that were pending at that moment.
            var ids = pending.Select(r => r.Id).ToArray();
            var result = approve
                ? await Controller.ApproveMany(ids, null)
                : await Controller.DeclineMany(ids, null);

            // Partial outcomes are reported separately: with three ids sent, two decided and one
            // failed, there is one success toast with the count 2 and one warning for the failure.
            if (result.Decided.Length > 0)
                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.LocalizeFormat<Index>(this,
                        approve ? "Success_ApprovedMany" : "Success_DeclinedMany",
                        result.Decided.Length));

            foreach (var failure in result.Failed)
            {
                // A failed id that is not among the pending rows is named as "#" plus its id.
                var action = pending.FirstOrDefault(r => r.Id == failure.Id)?.Action
                             ?? $"#{failure.Id}";
                await JsHelper.ToastWarning(Js,
                    LocalizationHelper.LocalizeFormat<Index>(this,
                        "Error_NotDecided", action, failure.Error ?? string.Empty));
            }
        }
        catch (Exception e)
        {
            // An exception yields no per-request result; only the error toast is shown before the
            // reload.
            await ErrorHelper.ToastError(Js, e);
        }
        await Load();
    }

    /// <summary>Joins the targets, written one per line, into a single line.</summary>
    private static string TargetText(string? target)
        => string.Join(" · ", (target ?? string.Empty)
            .Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

    /// <summary>
    /// Maps the five known status values to localized labels; any other value is shown as its
    /// number, so 7 appears as "7".
    /// </summary>
    private string StatusLabel(int status) => status switch
    {
        PendingStatus => LocalizationHelper.Localize<Index>(this, "Status_Pending"),
        2 => LocalizationHelper.Localize<Index>(this, "Status_Approved"),
        3 => LocalizationHelper.Localize<Index>(this, "Status_Declined"),
        4 => LocalizationHelper.Localize<Index>(this, "Status_Expired"),
        5 => LocalizationHelper.Localize<Index>(this, "Status_Used"),
        _ => status.ToString()
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The child fragment ignores its RoleAccessTypeUi argument and always renders RenderPage;
        // whether that content appears is left to the Authorize component and its Control and
        // Access parameters.
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.EmailActionApprovals_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => RenderPage));
        builder.CloseComponent();
    }

    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.EmailActionApprovals_Index.Icon));
        builder.AddComponentParameter(3, "ToolbarActions", (RenderFragment)RenderToolbar);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)RenderIncidents);
        builder.CloseComponent();
    }

    private void RenderToolbar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CheckBox>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Index>(this, "ShowDecided"));
        builder.AddComponentParameter(2, "Class", "selection-control-field");
        builder.AddComponentParameter(3, "Checked", _includeDecided);
        builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnIncludeDecidedChanged));
        builder.CloseComponent();
    }

    private void RenderIncidents(RenderTreeBuilder builder)
    {
        // Shown until the first load sets _incidents, so "still loading" and "loaded but empty"
        // stay distinct.
        if (_incidents is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // Sequence numbers in this method are distinct across the optional branches so the render
        // diff can match elements when a branch appears or disappears.
        if (Ticket is not null)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "mb-3");
            builder.AddContent(4, LocalizationHelper.LocalizeFormat<Index>(this, "Filter_OneTicket", Ticket.Value));
            builder.AddMarkupContent(5, " ");
            builder.OpenComponent<LinkButton>(6);
            builder.AddComponentParameter(7, "Title", LocalizationHelper.Localize<Index>(this, "Filter_ShowAll"));
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, ShowAll));
            builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The empty-state message appears both when nothing was loaded and when the ticket filter
        // matches no loaded incident.
        if (!Shown.Any())
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "text-muted");
            builder.AddContent(12, LocalizationHelper.Localize<Index>(this, "NoRequests"));
            builder.CloseElement();
        }

        foreach (var incident in Shown)
        {
            // Computed per render and captured by the bulk-button closures, so DecideAll acts on
            // this exact set.
            var pending = incident.Requests.Where(r => r.Status == PendingStatus).ToArray();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "border rounded p-3 mb-3");
            // The loop reuses the same sequence numbers for every incident, so this key is what
            // tells incidents apart; for ItemId 10, no ticket and _version 3 it is "10--3".
            builder.SetKey($"{incident.ItemId}-{incident.TicketId}-{_version}");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex flex-wrap align-items-center mb-2");

            builder.OpenElement(17, "h5");
            builder.AddAttribute(18, "class", "mb-0 mr-3");
            // Three cases: no ticket gives plain text, a ticket without a URL gives the ticket
            // label, and a ticket with a URL gives a link opened in a new tab.
            if (incident.TicketId is null)
            {
                builder.AddContent(19, LocalizationHelper.Localize<Index>(this, "Incident_NoTicket"));
            }
            else if (string.IsNullOrEmpty(incident.TicketUrl))
            {
                builder.AddContent(20, LocalizationHelper.LocalizeFormat<Index>(this, "Incident_Ticket", incident.TicketId.Value));
            }
            else
            {
                builder.OpenElement(21, "a");
                builder.AddAttribute(22, "href", incident.TicketUrl);
                builder.AddAttribute(23, "target", "_blank");
                builder.AddAttribute(24, "rel", "noopener noreferrer");
                builder.AddContent(25, LocalizationHelper.LocalizeFormat<Index>(this, "Incident_Ticket", incident.TicketId.Value));
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "mr-3");
            // Falls back to "#" plus the item id when the organization name is null or empty.
            builder.AddContent(28, string.IsNullOrEmpty(incident.OrganizationName) ? $"#{incident.ItemId}" : incident.OrganizationName);
            builder.CloseElement();

            builder.OpenElement(29, "span");
            builder.AddAttribute(30, "class", "text-muted small mr-auto");
            // Formatted with the pending count first and the total request count second.
            builder.AddContent(31, LocalizationHelper.LocalizeFormat<Index>(this, "Incident_Counts", pending.Length, incident.Requests.Length));
            builder.CloseElement();

            // Bulk buttons appear only when more than one request is pending; a single pending
            // request is decided through its row buttons.
            if (pending.Length > 1)
            {
                builder.OpenComponent<Button>(32);
                builder.AddComponentParameter(33, "Style", ButtonStyle.Success);
                builder.AddComponentParameter(34, "Class", "mr-2");
                builder.AddComponentParameter(35, "Access", (AuthAccessType?)AuthAccessType.Edit);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, () => DecideAll(incident, pending, true)));
                builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(b =>
                    b.AddContent(0, LocalizationHelper.Localize<Index>(this, "Button_ApproveAll"))));
                builder.CloseComponent();
                builder.AddMarkupContent(38, " ");
                builder.OpenComponent<Button>(39);
                builder.AddComponentParameter(40, "Style", ButtonStyle.Default);
                builder.AddComponentParameter(41, "Access", (AuthAccessType?)AuthAccessType.Edit);
                builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, () => DecideAll(incident, pending, false)));
                builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(b =>
                    b.AddContent(0, LocalizationHelper.Localize<Index>(this, "Button_DeclineAll"))));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenComponent<SimpleTable<EmailActionApprovalUi>>(44);
            // The delegate returns the requests already loaded, so the table makes no server call
            // of its own.
            builder.AddComponentParameter(45, "Data", (Func<Task<EmailActionApprovalUi[]>>)(() => Task.FromResult(incident.Requests)));
            builder.AddComponentParameter(46, "ShowInPanel", false);
            builder.AddComponentParameter(47, "ShowPageSize", false);
            builder.AddComponentParameter(48, "ShowPager", false);
            builder.AddComponentParameter(49, "ShowColumnVisibility", false);
            builder.AddComponentParameter(50, "Columns", (RenderFragment)RenderColumns);
            builder.CloseComponent();

            // The panel is rendered only for a nonblank investigation and starts collapsed.
            if (!string.IsNullOrWhiteSpace(incident.Investigation))
            {
                builder.OpenComponent<CollapsedPanel>(51);
                builder.AddComponentParameter(52, "Collapsed", true);
                builder.AddComponentParameter(53, "Class", "mt-2");
                builder.AddComponentParameter(54, "Header", (RenderFragment)(b =>
                    b.AddContent(0, LocalizationHelper.LocalizeFormat<Index>(this, "Investigation_Header",
                        incident.InvestigationUpdatedUtc?.ToLocalTime().ToString("g") ?? string.Empty))));
                builder.AddComponentParameter(55, "Body", (RenderFragment)(b =>
                {
                    b.OpenElement(0, "div");
                    b.AddAttribute(1, "class", "text-muted small mb-2");
                    b.AddContent(2, LocalizationHelper.Localize<Index>(this, "Investigation_Notice"));
                    b.CloseElement();
                    b.OpenElement(3, "pre");
                    b.AddAttribute(4, "class", "soc-investigation");
                    b.AddContent(5, incident.Investigation);
                    b.CloseElement();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // Each column uses three sequence numbers in AddColumn, so column starts are spaced by
        // three: 0, 3, 6 and so on up to 18.
        AddColumn(builder, 0, "Column_Action", row => b => b.AddContent(0, row.Action));

        AddColumn(builder, 3, "Column_Target", row => b =>
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "soc-target");
            b.AddContent(2, TargetText(row.Target));
            b.CloseElement();
        });

        AddColumn(builder, 6, "Column_Request", row => b =>
        {
            b.OpenElement(0, "div");
            b.AddContent(1, row.Summary);
            b.CloseElement();
            if (!string.IsNullOrWhiteSpace(row.RequestedReason))
            {
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", "text-muted small");
                b.AddContent(4, LocalizationHelper.Localize<Index>(this, "RequestedReason"));
                b.AddContent(5, ": ");
                b.AddContent(6, row.RequestedReason);
                b.CloseElement();
            }
        });

        AddColumn(builder, 9, "Column_RequestedBy", row => b => b.AddContent(0, row.RequestedBy));

        // ExpiresAtUtc is converted to local time and shown in the current culture's short date
        // and time format.
        AddColumn(builder, 12, "Column_Expires", row => b =>
            b.AddContent(0, row.ExpiresAtUtc.ToLocalTime().ToString("g")));

        AddColumn(builder, 15, "Column_Status", row => b => b.AddContent(0, StatusLabel(row.Status)));

        AddColumn(builder, 18, "Column_Actions", row => b =>
        {
            // Decided rows get an empty actions cell, so only pending rows can be approved or
            // declined here.
            if (row.Status != PendingStatus) return;

            b.OpenComponent<LinkButton>(0);
            b.AddComponentParameter(1, "IconClass", "fas fa-check");
            b.AddComponentParameter(2, "Title", LocalizationHelper.Localize<Index>(this, "Button_Approve"));
            b.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => Decide(row, true)));
            b.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Edit);
            b.CloseComponent();
            b.AddMarkupContent(5, " ");
            b.OpenComponent<LinkButton>(6);
            b.AddComponentParameter(7, "IconClass", "far fa-times-circle");
            b.AddComponentParameter(8, "Title", LocalizationHelper.Localize<Index>(this, "Button_Decline"));
            b.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => Decide(row, false)));
            b.AddComponentParameter(10, "Access", (AuthAccessType?)AuthAccessType.Edit);
            b.CloseComponent();
        });
    }

    private void AddColumn(RenderTreeBuilder builder, int sequence, string titleKey,
        RenderFragment<EmailActionApprovalUi> content)
    {
        // Uses sequence, sequence + 1 and sequence + 2; callers must leave a gap of at least three
        // between columns so the numbers stay unique.
        builder.OpenComponent<SimpleColumn<EmailActionApprovalUi>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", LocalizationHelper.Localize<Index>(this, titleKey));
        builder.AddComponentParameter(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }
}

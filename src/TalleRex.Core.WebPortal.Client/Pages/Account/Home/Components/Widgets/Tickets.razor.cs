/*
 * Dashboard widget that shows ticket metrics from ConnectWiseController and reloads them on a
 * repeating timer. OnInitializedAsync first decides _hasAllEmployeesPermission from the selected
 * user, because LoadData uses that flag to choose between the all-tickets and own-tickets
 * endpoints. It then loads once and starts the timer. The refresh selector in the header changes
 * the period: the new value is stored in the ticket settings and the timer is recreated. BuildBody
 * lists every metric except TotalNotCanceled, which only serves as the baseline when GetColorState
 * colours ScheduleAdherence.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class Tickets : WidgetBase, IDisposable,IAsyncDisposable
{
    [Inject]
    private IDashboardWidgetPermissionsController DashboardWidgetPermissionsController { get; set; }

    private bool _isLoaded;
    /// <summary>
    /// Timer interval in seconds; 60 when no ticket settings or refresh time are configured.
    /// </summary>
    private int _refreshPeriod;
    private System.Threading.Timer? _timer;

    /// <summary>
    /// Metric values keyed by score type; after any failed load it is an empty dictionary rather
    /// than null.
    /// </summary>
    private IDictionary<TicketScoresUi, double>? _ticketsCount;
    private bool _hasAllEmployeesPermission;
    /// <summary>
    /// Set only when the API error message contains "NotBoundAccount", and cleared at the start of
    /// every load.
    /// </summary>
    private bool _hasNotBoundAccountError = false;

    protected override async Task OnInitializedAsync()
    {
        _refreshPeriod = Settings.TicketSettings?.RefreshTime ?? 60;

        // Must complete before LoadData, since the permission flag picks the endpoint.
        await CheckPermissions();
        await LoadData();

        SetTimer();

        await base.OnInitializedAsync();
    }

    private async Task CheckPermissions()
    {
        try
        {
            // For Administrator users (IsPeer = true), check AllEmployee permission with "tickets" module
            if (SelectedUser is { IsPeer: true, Role: UserRoleUi.Administrator })
            {
                _hasAllEmployeesPermission = await DashboardWidgetPermissionsController.HasAllEmployeesPermission("tickets");
                return;
            }

            // For Super Administrator users (IsPeer = false AND Role = Administrator), always show total tickets
            if (SelectedUser is { IsPeer: false, Role: UserRoleUi.Administrator })
            {
                _hasAllEmployeesPermission = true;
                return;
            }

            // Default fallback
            _hasAllEmployeesPermission = false;
        }
        catch (Exception ex)
        {
            // Any failure while checking permissions falls back to own-tickets mode instead of
            // surfacing an error.
            Console.WriteLine($"Error checking Tickets All Employees permission: {ex.Message}");
            _hasAllEmployeesPermission = false;
        }
    }

    /// <summary>
    /// hardReload is forwarded only to the all-tickets call; the per-user call has no such
    /// argument.
    /// </summary>
    private async Task LoadData(bool hardReload = false)
    {
        _hasNotBoundAccountError = false;
        try
        {
            if (_hasAllEmployeesPermission)
            {
                // Users with "all_employee" permission see ALL tickets from ConnectWise
                _ticketsCount = await ConnectWiseController.GetTicketsCount(UserId, hardReload);
            }
            else
            {
                // Users without permission see only their own tickets
                _ticketsCount = await ConnectWiseController.GetTicketsCountByUserId(UserId);
            }
        }
        catch (ApiException e) when (e.Message.Contains("NotBoundAccount"))
        {
            // An unbound account gets no toast: the empty dictionary plus the flag make BuildBody
            // show the localized NotBoundAccount text.
            _ticketsCount = new Dictionary<TicketScoresUi, double>();
            _hasNotBoundAccountError = true;
            return;
        }
        catch (ApiException e)
        {
            _ticketsCount = new Dictionary<TicketScoresUi, double>();
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
            return;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
            _ticketsCount = new Dictionary<TicketScoresUi, double>();
            return;
        }
        finally
        {
            // The finally block also runs after the returns in the catch blocks, so every path
            // ends with _isLoaded true and a re-render.
            _isLoaded = true;
            StateHasChanged();
        }
    }

    private void SetTimer()
    {
        //run thread to reload data
        _timer = new Timer(async _ =>
        {
            await InvokeAsync(() => LoadData(true));
        }, null, TimeSpan.FromSeconds(_refreshPeriod), TimeSpan.FromSeconds(_refreshPeriod));
    }

    /// <summary>
    /// Maps a metric to the CSS suffix used by BuildBody. ScheduleAdherence 12 against
    /// TotalNotCanceled 10 gives "danger", and 10 against 10 gives "active". ResponseSLA 51 gives
    /// "active", but 50 gives "danger" because the test is strict. IntentTime 0 matches no arm and
    /// gets the empty default, leaving the class ending in a bare "--".
    /// </summary>
    private string GetColorState(TicketScoresUi key, Double value) =>
        key switch
        {
            TicketScoresUi.ScheduleAdherence when value > _ticketsCount[TicketScoresUi.TotalNotCanceled] => "danger",
            TicketScoresUi.ScheduleAdherence => "active",
            TicketScoresUi.IntentTime when value > 0 => "active",
            TicketScoresUi.IntentTime when value < 0 => "danger",
            TicketScoresUi.ApprovalQuoteTime => "",
            TicketScoresUi.SLAStatementMet => "",
            TicketScoresUi.ResponseSLA when value > 50 => "active",
            TicketScoresUi.ResponseSLA => "danger",
            TicketScoresUi.ResolutionSLA => "danger",
            TicketScoresUi.ResolutionPlanSLA => "danger",
            TicketScoresUi.FirstResponseSLA => "primary",
            TicketScoresUi.FirstResolutionSLA => "primary",
            _ => string.Empty
        };

    /// <summary>
    /// The settings are updated and the parent is notified only when TicketSettings exists;
    /// otherwise the new period applies to this instance alone.
    /// </summary>
    private async Task RefreshPeriodChanged(int value)
    {
        _refreshPeriod = value;

        if (Settings.TicketSettings != null)
        {
            Settings.TicketSettings.RefreshTime = _refreshPeriod;
            await OnSettingsChanged.InvokeAsync();
        }

        // The running timer is disposed before a new one is created, so only one timer fires and
        // the full new interval counts from this moment.
        await DisposeAsync();
        SetTimer();
    }

    /// <summary>
    /// Dispose and DisposeAsync both only dispose the timer; neither clears the field.
    /// </summary>
    public void Dispose() => _timer?.Dispose();

    public async ValueTask DisposeAsync()
    {
        if (_timer != null)
        {
            await _timer.DisposeAsync();
        }
    }

    private string Localize(string key) => LocalizationHelper.Localize<Tickets>(this, key, null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WidgetLayout>(0);
        builder.AddComponentParameter(1, "Title", Localize("Title"));
        builder.AddAttribute(2, "HeaderContent", (RenderFragment)BuildHeader);
        builder.AddAttribute(3, "BodyContent", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Options>(0);
        builder.AddComponentParameter(1, "OnRemove", EventCallback.Factory.Create(this, () => Remove("Tickets")));
        builder.AddComponentParameter(2, "OnRefresh", EventCallback.Factory.Create(this, () => LoadData(true)));
        builder.AddAttribute(3, "RefreshContent", (RenderFragment)BuildRefreshContent);
        builder.CloseComponent();
    }

    private void BuildRefreshContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SizeSelector>(0);
        // The selector's choices come from the RefreshTime enum, and the chosen value is a number
        // of seconds, as the "sec" label shows.
        builder.AddComponentParameter(1, "EnumType", typeof(RefreshTime));
        builder.AddComponentParameter(2, "CurrentValue", _refreshPeriod);
        builder.AddComponentParameter(3, "CurrentValueChanged", EventCallback.Factory.Create<int>(this, RefreshPeriodChanged));
        builder.CloseComponent();

        builder.OpenElement(4, "span");
        builder.AddContent(5, Localize("sec"));
        builder.CloseElement();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        if (!_isLoaded)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // Entries present means the list is drawn; if TotalNotCanceled is the only entry, the
        // result is an empty list rather than a notice.
        if (_ticketsCount.Any())
        {
            builder.OpenElement(1, "ul");
            builder.AddAttribute(2, "class", "widget-list");

            foreach (var (key, value) in _ticketsCount)
            {
                // TotalNotCanceled is not displayed; it exists only for the ScheduleAdherence
                // comparison.
                if (key == TicketScoresUi.TotalNotCanceled)
                {
                    continue;
                }

                builder.OpenElement(3, "li");
                builder.AddAttribute(4, "class", "widget-list__li widget-list__li--tickets");

                builder.OpenElement(5, "p");
                builder.AddAttribute(6, "class", "widget-list__title");
                builder.AddContent(7, Localize(key.ToString()));
                builder.CloseElement();

                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "class", "widget-list__count widget-list__count--big widget-list__count--" + GetColorState(key, value));
                // Only ResponseSLA gets a percent sign, e.g. 75 renders as "75%"; other values
                // render as plain numbers.
                builder.AddContent(10, key == TicketScoresUi.ResponseSLA ? $"{value}%" : value);
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            return;
        }

        // Reached only with an empty dictionary, so the unbound-account text takes precedence over
        // the generic no-data text.
        if (_hasNotBoundAccountError)
        {
            builder.OpenElement(11, "div");
            builder.AddContent(12, Localize("NotBoundAccount"));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(13, "div");
        builder.AddContent(14, Localize("NoDataFound"));
        builder.CloseElement();
    }
}

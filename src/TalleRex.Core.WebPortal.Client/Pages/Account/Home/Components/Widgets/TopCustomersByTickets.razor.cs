/*
 * Shows per-client ticket counts fetched from ConnectWiseController and keeps them fresh with a
 * timer. Initialization reads the refresh period, API URL and page size from settings, loads once,
 * and then starts the timer, which reloads with hardReload set. Changes to the count or the
 * refresh period are written back into Settings.TicketSettings and announced through
 * OnSettingsChanged, and a new period replaces the timer. Both dispose methods stop the timer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public partial class TopCustomersByTickets : WidgetBase, IDisposable, IAsyncDisposable
{
    /// <summary>
    /// Number of clients to show; it stays 5 unless settings give a positive page size.
    /// </summary>
    private int _count = 5;
    private bool _isLoaded;
    private string _apiUrl = null!;
    private int _refreshPeriod;
    private Timer? _timer;
    private IDictionary<string, int>? _clientTicketCounts;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Seconds between reloads; 60 when there are no ticket settings or no stored value.
        _refreshPeriod = Settings.TicketSettings?.RefreshTimeCustomers 
                         ?? 60;
        if (ConnectWisePolicy != null)
            _apiUrl = ConnectWisePolicy.ApiUrl;
        // A null or non-positive page size compares false here, so the default count stays.
        if (Settings.TicketSettings?.TopCustomersPageSize > 0)
            _count = Settings
                         .TicketSettings?
                         .TopCustomersPageSize
                     ?? 5;
        await LoadData();
        SetTimer();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs from the timer (through InvokeAsync) as well as on load; the finally block always
    /// marks the widget loaded and re-renders, even after an error.
    /// </summary>
    private async Task LoadData(bool hardReload = false)
    {
        try
        {
            _clientTicketCounts = await ConnectWiseController
                .GetTicketsCountByClients(UserId, hardReload);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            _clientTicketCounts = new Dictionary<string, int>();
        }
        finally
        {
            _isLoaded = true;
            StateHasChanged();
        }
    }

    private void SetTimer()
    {
        // The first reload fires one period after start and then every period; InvokeAsync runs
        // LoadData on the component's dispatcher, and hardReload true is passed through to the
        // controller.
        _timer = new Timer(async void (_) =>
            {
                await InvokeAsync(() => LoadData(true));
            },
            null,
            TimeSpan.FromSeconds(_refreshPeriod),
            TimeSpan.FromSeconds(_refreshPeriod));
    }

    private string GetServiceBoardUrl()
    {
        if (string.IsNullOrEmpty(_apiUrl))
            throw new ArgumentException("API url is empty.");
        // Keeps everything before "/apis", so "x/apis/y" becomes "x"; without "/apis" IndexOf
        // gives -1 and the range throws.
        var url = _apiUrl[..(_apiUrl.IndexOf("/apis", StringComparison.InvariantCulture))];
        return url +
               "/connectwise.aspx?fullscreen=false&locale=en_US#startscreen=sr200";
    }

    private void CountChanged(int value)
    {
        if (_count == value)
            return;
        _count = value;
        OnCountChanged();
    }

    private async void OnCountChanged()
    {
        // Skips the save when there are no ticket settings or the stored size already matches.
        if (Settings.TicketSettings == null
            || Settings.TicketSettings.TopCustomersPageSize == _count)
            return;

        Settings.TicketSettings.TopCustomersPageSize = _count;
        await OnSettingsChanged.InvokeAsync();
    }


    private async Task RefreshPeriodChanged(int value)
    {
        _refreshPeriod = value;
        if (Settings.TicketSettings != null)
        {
            Settings.TicketSettings.RefreshTimeCustomers = _refreshPeriod;
            await OnSettingsChanged.InvokeAsync();
        }

        // Disposes the current timer before SetTimer builds one with the new period, so the old
        // schedule stops.
        await DisposeAsync();
        SetTimer();
    }

    /// <inheritdoc />
    public void Dispose() => _timer?.Dispose();

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        if (_timer != null)
            await _timer.DisposeAsync();
    }
}

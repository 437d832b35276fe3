/*
 * Shows the user's open ticket types, fetched once during initialization, with the visible count
 * taken from Settings.TicketSettings and saved back when it changes. There is no refresh timer,
 * and LoadData does not call StateHasChanged itself.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public partial class TopTicketsbyType : WidgetBase
{
    private int _count = 5;
    private bool _isLoaded;
    private IEnumerable<TicketTypeUi>? _ticketTypes;


    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            _ticketTypes = await ConnectWiseController
                .GetOpenTicketTypes(UserId);
            // The page size is read only after a successful fetch, so a failed call leaves the
            // count at 5 or at its earlier value.
            if (Settings.TicketSettings?.TopTicketsByTypePageSize > 0)
                _count = Settings
                             .TicketSettings?
                             .TopTicketsByTypePageSize
                         ?? 5;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            // Clears any earlier result when the fetch fails.
            _ticketTypes = null;
        }
        finally
        {
            _isLoaded = true;
        }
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
        // Persists and announces the new size only if ticket settings exist and the value actually
        // differs.
        if (Settings.TicketSettings == null
            || Settings.TicketSettings.TopTicketsByTypePageSize == _count)
            return;

        Settings.TicketSettings.TopTicketsByTypePageSize = _count;
        await OnSettingsChanged.InvokeAsync();
    }
}

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;

public partial class Tickets : ComponentBase
{
    private SimpleTable<DeviceTicketInfoUi> _table;
    private DeviceTicketInfoUi[] _tickets = [];
    private bool _loaded;
    private bool _showClosed;

    [Inject] public IDevicesController DevicesController { get; set; }
    [Inject] public IJSRuntime JS { get; set; }
    /// <summary>Identificador do equipamento selecionado na página.</summary>
    [Parameter] public int DeviceId { get; set; }

    /// <summary>Quantidade de chamados encerrados ou fechados do equipamento.</summary>
    private int ClosedCount => _tickets.Count(t => t.IsClosed);

    /// <summary>Carrega os chamados sempre que os parâmetros são definidos.</summary>
    protected override async Task OnParametersSetAsync()
    {
        // Runs on every parameter set, so a new DeviceId reloads. _loaded is never reset, so the
        // previous list stays visible while the new one loads.
        await LoadAsync();
        await base.OnParametersSetAsync();
    }

    /// <summary>Carrega os chamados em visualização e, opcionalmente, atualiza a fonte externa antes da leitura.</summary>
    /// <param name="refresh">Informa se a fonte externa deve ser consultada antes de montar a visualização.</param>
    private async Task LoadAsync(bool refresh = false)
    {
        try
        {
            // With refresh true, the controller is asked to query the external ticket source
            // before returning the list, so this call can take longer.
            _tickets = await DevicesController.GetDeviceTickets(DeviceId, refresh);
        }
        catch (Exception e)
        {
            // On failure the list is cleared so the empty message shows instead of tickets from an
            // earlier load.
            _tickets = [];
            await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<Tickets>(this, "LoadFailed"));
        }
        finally
        {
            // Set in finally so the spinner is replaced even when loading fails.
            _loaded = true;
        }

        // The table is only rendered when tickets exist, so it is null before the first load or
        // when the list is empty.
        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <summary>Atualiza a lista a partir da fonte externa.</summary>
    private async Task Refresh()
    {
        await LoadAsync(true);

        // Re-renders so the spinner, empty message or table branch matches the new list.
        StateHasChanged();
    }

    /// <summary>Recarrega a tabela quando a exibição dos chamados fechados muda.</summary>
    /// <param name="value">Novo estado da opção.</param>
    private async Task OnShowClosedChanged(bool value)
    {
        // Must be set before Reload, because LoadTickets reads it to filter out closed tickets.
        _showClosed = value;

        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <summary>Monta as linhas visíveis na tabela.</summary>
    /// <returns>Chamados permitidos pelo filtro atual.</returns>
    private Task<DeviceTicketInfoUi[]> LoadTickets() =>
        Task.FromResult(_tickets
            .Where(t => _showClosed || !t.IsClosed)
            .ToArray());

    /// <summary>Formata uma data UTC opcional para exibição.</summary>
    /// <param name="utc">Data em UTC.</param>
    /// <returns>Data formatada ou vazio.</returns>
    private static string Format(DateTime? utc) =>
        utc?.ToString("g") ?? string.Empty;
}

using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

/// <summary>
/// Tile per una singola statistica dell'organizzazione. Se <see cref="Url"/> è
/// valorizzata l'etichetta è renderizzata come link al relativo pannello di
/// dettaglio; altrimenti come testo statico.
/// </summary>
public partial class StatisticsTile : ComponentBase
{
    /// <summary>Etichetta della tile.</summary>
    [Parameter]
    [EditorRequired]
    public string Label { get; set; } = null!;

    /// <summary>Valore da mostrare nella tile.</summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>URL del pannello di dettaglio. Null/vuoto → nessun link.</summary>
    [Parameter]
    public string? Url { get; set; }
}

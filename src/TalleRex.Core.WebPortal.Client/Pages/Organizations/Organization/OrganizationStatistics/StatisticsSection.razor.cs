using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

/// <summary>
/// Contenitore per un blocco delle statistiche organizzazione.
/// </summary>
public partial class StatisticsSection : ComponentBase
{
    /// <summary>Titolo visibile nell'intestazione della sezione.</summary>
    [Parameter]
    [EditorRequired]
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Contenuto renderizzato quando la sezione non è in caricamento.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>True mentre i dati di questa sezione sono in caricamento.</summary>
    [Parameter]
    public bool Loading { get; set; }
}

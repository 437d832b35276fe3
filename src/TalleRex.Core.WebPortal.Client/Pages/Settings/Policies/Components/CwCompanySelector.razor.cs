/*
 * Fetches ConnectWise companies once when the component initializes and turns them into a Select2
 * item list headed by an empty entry. Each item is keyed by the company identifier. Selections and
 * clears are passed to the parent through ValueChanged, and a clear is reported as the empty
 * entry's value.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class CwCompanySelector : ComponentBase
{
    private Select2Item[] _companies = null!;

    /// <summary>
    /// Builds a new item on every access, so each caller gets its own empty entry rather than a
    /// shared instance.
    /// </summary>
    private static Select2Item EmptyItem => new(string.Empty, string.Empty);

    [Parameter]
    public string? Value { get; set; }

    [Parameter]
    public EventCallback<string?> ValueChanged { get; set; }

    [Parameter]
    public bool Multiple { get; set; }

    [Parameter]
    public bool AllowClear { get; set; } = true;

    [Inject]
    public IConnectWiseController ConnectWiseController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        _companies = await GetCompanies();
    }

    private async Task<Select2Item[]> GetCompanies()
    {
        var srcCompanies = await ConnectWiseController.GetCompanies();
        // Names arrive HTML-encoded; decoding the combined text keeps entities from showing
        // literally, e.g. "A &amp; B (AB1)" becomes "A & B (AB1)".
        var items = srcCompanies.Select(x => new Select2Item
        {
            Value = x.Identifier, Text = WebUtility.HtmlDecode($"{x.Name} ({x.Identifier})")
        }).ToList();

        // The empty entry goes first, so the list offers a blank choice ahead of the companies.
        items.Insert(0, EmptyItem);
        return items.ToArray();
    }

    private async Task OnValueChanged(Select2Item data)
    {
        // Skips the call when no parent handler is bound.
        if (ValueChanged.HasDelegate)
        {
            await ValueChanged.InvokeAsync(data.Value);
        }
    }

    /// <summary>
    /// A clear is reported as a change to the empty item, so the parent receives an empty string
    /// rather than null.
    /// </summary>
    private async Task OnValueCleared()
    {
        await OnValueChanged(EmptyItem);
    }
}

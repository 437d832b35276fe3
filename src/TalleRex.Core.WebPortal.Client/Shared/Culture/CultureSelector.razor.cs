/*
 * Lets the user pick one system culture from a dropdown, bound two-way through Value and
 * ValueChanged. Initialization loads the cultures from the system controller and turns each into a
 * Select2 item of name and display name. Rendering hands those items and the current value to a
 * single-select, clearable Select2. A selection change takes the first selected entry as the new
 * value, raises it to the parent and calls NotifyFieldChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Culture;

public class CultureSelector : EditorComponentBase
{
    /// <summary>
    /// Stays null until GetSystemCultures returns, so an early render passes null Items.
    /// </summary>
    private Select2Item[] _culturesList;

    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string Value { get; set; }
    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    [Inject] private ISystemController SystemController { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Select2<Select2Item, string>>(0);
        builder.AddComponentParameter(1, "SelectedValue", Value);
        // The callback takes string[] because Select2 reports selections as an array, even when
        // single-select.
        builder.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<string[]>(this, OnChanged));
        builder.AddComponentParameter(3, "Items", _culturesList);
        builder.AddComponentParameter(4, "Multiple", false);
        builder.AddComponentParameter(5, "AllowClear", true);
        builder.AddComponentParameter(6, "PlaceHolder", LocalizationHelper.Localize(this, "Select culture", null));
        builder.AddComponentParameter(7, "Disabled", Disabled);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        var cultures = await SystemController.GetSystemCultures();

        _culturesList = cultures
            .Select(c => new Select2Item(c.Name, c.DisplayName))
            .ToArray();

        await base.OnInitializedAsync();
    }

    private void OnChanged(string[] cultures)
    {
        // An empty array from clearing gives null here, which clears the bound value.
        Value = cultures.FirstOrDefault();

        ValueChanged.InvokeAsync(Value);

        NotifyFieldChanged();
    }
}

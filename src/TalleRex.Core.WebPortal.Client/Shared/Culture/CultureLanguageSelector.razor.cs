/*
 * Lets the user pick one system language from a dropdown, with the choice bound two-way through
 * Value and ValueChanged. On initialization the language list is fetched from the system
 * controller and mapped to Select2 items of name and display name. The render tree passes those
 * items and the current value to a single-select, clearable Select2. On a change, the first
 * selected entry becomes the new value, is raised to the parent, and NotifyFieldChanged is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Culture;

public class CultureLanguageSelector : EditorComponentBase
{
    /// <summary>
    /// Null until the awaited fetch in OnInitializedAsync completes, so a render before then gives
    /// Select2 null Items.
    /// </summary>
    private Select2Item[] _languagesList;

    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string Value { get; set; }
    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    [Inject] private ISystemController SystemController { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Select2<Select2Item, string>>(0);
        builder.AddComponentParameter(1, "SelectedValue", Value);
        // Select2 reports its selection as an array even with Multiple set to false, hence the
        // string[] callback.
        builder.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<string[]>(this, OnChanged));
        builder.AddComponentParameter(3, "Items", _languagesList);
        builder.AddComponentParameter(4, "Multiple", false);
        builder.AddComponentParameter(5, "AllowClear", true);
        builder.AddComponentParameter(6, "PlaceHolder", LocalizationHelper.Localize(this, "Select language", null));
        builder.AddComponentParameter(7, "Disabled", Disabled);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        var languages = await SystemController.GetSystemLanguages();

        _languagesList = languages
            .Select(c => new Select2Item(c.Name, c.DisplayName))
            .ToArray();

        await base.OnInitializedAsync();
    }

    private void OnChanged(string[] languages)
    {
        // Clearing the selection can yield an empty array; FirstOrDefault then gives null, so
        // Value is cleared instead of throwing.
        Value = languages.FirstOrDefault();

        // Value is assigned locally first so the next render shows the new choice before the
        // parent passes it back.
        ValueChanged.InvokeAsync(Value);

        NotifyFieldChanged();
    }
}

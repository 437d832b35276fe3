/*
 * Blazor dropdown of drive letters, optionally headed by an empty "do not create" entry, with
 * two-way binding through DriveLetter and DriveLetterChanged. The option list is built once on
 * initialization, where a default may be picked and the current value is pushed to the parent.
 * Later picks arrive through OnItemSelected, which stores the key as a string and raises
 * DriveLetterChanged.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

[Authorize]
public class DriveLetterSelector : ComponentBase
{
    [Inject] private IStringLocalizer<DriveLetterSelector> Localize { get; set; } = null!;

    [Parameter] public bool IncludeEmpty { get; set; } = false;
    [Parameter] public bool Disabled { get; set; } = false;
    [Parameter] public bool SelectFirstByDefault { get; set; } = false;
    [Parameter] public object? DriveLetter { get; set; } = null!;
    [Parameter] public EventCallback<string> DriveLetterChanged { get; set; } = default!;

    /// <summary>
    /// Keys are bare letters, or the empty string for the blank entry, and values are display
    /// labels; it stays empty until OnInitializedAsync fills it.
    /// </summary>
    private KeyValuePair<object, string>[] _driveLetters = [];

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Dropdown<object>>(0);
        __builder.AddComponentParameter(1, "Items", _driveLetters.ToDropDownItems());
        __builder.AddComponentParameter(2, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<object>>(this, OnItemSelected));
        __builder.AddComponentParameter(3, "Disabled", Disabled);
        __builder.AddComponentParameter(4, "SelectedKey", DriveLetter);
        // Updates only the local value; the parent is notified from OnItemSelected.
        __builder.AddComponentParameter(5, "SelectedKeyChanged", EventCallback.Factory.Create<object>(this, value => DriveLetter = value));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        var list = new List<KeyValuePair<object, string>>();
        if (IncludeEmpty)
        {
            list.Add(new KeyValuePair<object, string>(string.Empty, Localize["DoNotCreate"]));
        }

        // Character codes 69 to 90 give 22 entries, E: through Z:. The key is the bare letter,
        // e.g. "E", and the label adds a colon, "E:".
        for (var i = 69; i < 91; i++)
        {
            list.Add(new KeyValuePair<object, string>(Convert.ToChar(i).ToString(), Convert.ToChar(i) + ":"));
        }

        _driveLetters = list.ToArray();

        // With IncludeEmpty the first entry is the empty-string key, so the default becomes "do
        // not create" rather than E.
        if (SelectFirstByDefault && DriveLetter == null)
        {
            DriveLetter = _driveLetters.First().Key;
        }

        // Fires even when nothing changed, so the parent receives the default chosen above; null
        // is passed when no letter is selected.
        await DriveLetterChanged.InvokeAsync((string)DriveLetter!);
        await base.OnInitializedAsync();
    }

    private async Task OnItemSelected(DropdownItem<object> item)
    {
        DriveLetter = item.Key?.ToString();
        await DriveLetterChanged.InvokeAsync(item.Key?.ToString());
    }
}

/*
 * Edits a single string value as a list of items split by a chosen character, a comma unless
 * SeparateSymbol is set. The value is split once on initialization. Items are added through a
 * modal dialog or deleted, and every change rejoins the list, stores it in Value and raises
 * ValueChanged so the parent's bound value follows. Duplicate additions are refused, and a flag is
 * set that the markup can show.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

public partial class ItemsList : ComponentBase
{
    private const char DefaultSeparateSymbol = ',';

    private List<string> _items;
    private ModalDialog _modalRef;
    private string _addItemValue;
    private bool _showItemAlreadyExist;

    [Parameter] public string Value { get; set; }

    [Parameter] public string ItemTitle { get; set; }

    [Parameter] public string ModalTitle { get; set; }

    [Parameter] public string ItemAlreadyExistErrorMessage { get; set; }

    [Parameter] public char? SeparateSymbol { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    private char CurrentSeparateSymbol => SeparateSymbol ?? DefaultSeparateSymbol;

    protected override async Task OnInitializedAsync()
    {
        // Empty pieces and duplicates already present in Value are kept. Only later additions are
        // checked.
        _items = String.IsNullOrEmpty(Value)
            ? new List<string>()
            : Value.Split(CurrentSeparateSymbol).ToList();

        await base.OnInitializedAsync();
    }

    private async Task AddItemButtonHandler()
    {
        // An empty input still passes this check, so one blank item can be added.
        if (_modalRef != null &&
            _addItemValue != null)
        {
            // The comparison is case-sensitive. When a duplicate is found the dialog stays open
            // with the flag set.
            _showItemAlreadyExist = _items.Contains(_addItemValue);

            if (!_showItemAlreadyExist)
            {
                _items.Add(_addItemValue);
                await UpdateItems();
                await _modalRef.Close();
            }
        }
    }

    private async Task OpenModalButtonHandler()
    {
        if (_modalRef != null)
        {
            _showItemAlreadyExist = false;
            // Opening the dialog clears the previous input and any earlier duplicate error.
            _addItemValue = String.Empty;
            await _modalRef.OpenDialog();
        }
    }

    private async Task DeleteItemButtonHandler(string item)
    {
        if (_items.Contains(item))
        {
            // Only the first matching item is removed.
            _items.Remove(item);
            await UpdateItems();
        }
    }

    private async Task UpdateItems()
    {
        // Value is updated locally before the parent is told, so the component keeps showing the
        // joined list.
        Value = _items != null && _items.Any()
            ? string.Join(CurrentSeparateSymbol, _items)
            : String.Empty;

        await ValueChanged.InvokeAsync(Value);
    }
}

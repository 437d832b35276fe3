/*
 * Passes a multi-select list between a parent binding and the component's markup. _list holds the
 * values shown and is seeded once from Value.Items at initialization. Each change from the control
 * replaces both _list and Value before raising ValueChanged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;

public partial class MultiSelectListMetaData
{
    [Parameter]
    public bool                         Disabled { get; set; }

    [Parameter]
    public MultiSelectListMetaDataUi    Value    { get; set; }
    [Parameter]
    public EventCallback<MultiSelectListMetaDataUi>  ValueChanged { get; set; }

    private async Task OnValueChanged(string[] values)
    {
        _list = values;
        // A new MultiSelectListMetaDataUi with only Items set is created, instead of changing the
        // parent's instance.
        Value = new MultiSelectListMetaDataUi
        {
            Items = values
        };
        await ValueChanged.InvokeAsync(Value);
    }

    private string[] _list = Array.Empty<string>();

    protected override void OnInitialized()
    {
        _list = Value?.Items ?? Array.Empty<string>();
        base.OnInitialized();
    }
}

/*
 * Edits a transport-rule condition whose value is one identity string chosen from an
 * OmeConfigurationSelector inside a ConditionContainer. Selector changes go through
 * OnIdentityChanged and container deletes through DeleteConditionAsync. Both update Identity,
 * notify the parent through IdentityChanged, then call NotifyFieldChanged. Deleting additionally
 * nulls the value first and raises ConditionDeleted after the parent has seen it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.SharedControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public class OmeConfigurationConditionEditor<T> : ConditionEditorBase<T>
{
    [Parameter]
    [EditorRequired]
    [SupplyParameterFromQuery(Name="orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public string? Identity { get; set; }

    [Parameter]
    public EventCallback<string?> IdentityChanged { get; set; }

    protected override async Task DeleteConditionAsync()
    {
        Identity = null;
        await IdentityChanged.InvokeAsync(Identity);
        NotifyFieldChanged();

        await ConditionDeleted.InvokeAsync();
    }

    /// <summary>
    /// Follows the same order as the delete path: local value, then parent callback, then field
    /// notification. Keeping both paths in that order leaves Identity and the parent's copy in step
    /// before anything reacts to the field change.
    /// </summary>
    private async Task OnIdentityChanged(string? arg)
    {
        Identity = arg;
        await IdentityChanged.InvokeAsync(Identity);
        NotifyFieldChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConditionContainer<T>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<OmeConfigurationSelector>(5);
            childBuilder.AddComponentParameter(6, "AddNone", true);
            childBuilder.AddComponentParameter(7, "AllowClear", false);
            childBuilder.AddComponentParameter(8, "Archiving", false);
            childBuilder.AddComponentParameter(9, "Multiple", false);
            childBuilder.AddComponentParameter(10, "OrgItemId", OrgItemId);
            childBuilder.AddComponentParameter(11, "SelectedValue", Identity);
            // Creating the callback with this component as receiver makes it re-render after
            // OnIdentityChanged completes. The new Identity then flows back into the selector as
            // SelectedValue.
            childBuilder.AddComponentParameter(12, "SelectedValueChanged", EventCallback.Factory.Create<string?>(this, OnIdentityChanged));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

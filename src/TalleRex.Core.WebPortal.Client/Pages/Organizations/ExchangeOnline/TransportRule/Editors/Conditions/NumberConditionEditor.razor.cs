/*
 * Edits a numeric transport-rule condition of type T with a NumberInput inside a
 * ConditionContainer. Input changes and container deletes both write NumberValue, pass it to the
 * parent through NumberValueChanged, then call NotifyFieldChanged. Deleting also raises
 * ConditionDeleted after the reset.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public class NumberConditionEditor<T> : ConditionEditorBase<T>
{
    [Parameter]
    [EditorRequired]
    public T NumberValue { get; set; } = default!;

    [Parameter]
    public string? EditorLabel { get; set; }

    [Parameter]
    public EventCallback<T> NumberValueChanged { get; set; }

    /// <summary>
    /// Resetting uses default(T). For T = int the parent receives 0, and for T = int? it receives
    /// null, before ConditionDeleted fires.
    /// </summary>
    protected override async Task DeleteConditionAsync()
    {
        NumberValue = default!;
        await NumberValueChanged.InvokeAsync(NumberValue);
        NotifyFieldChanged();

        await ConditionDeleted.InvokeAsync();
    }

    private async Task OnNumberValueChanged(T arg)
    {
        NumberValue = arg;
        await NumberValueChanged.InvokeAsync(NumberValue);
        NotifyFieldChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers 0 to 7 are fixed literals because Blazor's render-tree diff matches
        // frames by them. Computing or reordering them at run time would make unchanged frames
        // look new on every render.
        builder.OpenComponent<ConditionContainer<T>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<NumberInput<T>>(5);
            childBuilder.AddComponentParameter(6, "Value", NumberValue);
            childBuilder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<T>(this, OnNumberValueChanged));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

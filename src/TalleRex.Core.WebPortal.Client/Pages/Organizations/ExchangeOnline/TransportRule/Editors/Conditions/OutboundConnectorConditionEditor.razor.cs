/*
 * Edits a transport-rule condition whose value is one outbound connector identity string, picked
 * in an OutboundConnectorSelector inside a ConditionContainer. The selector's SelectedValueChanged
 * and the container's OnDelete both route back here. Both store the value in Identity, pass it to
 * the parent through IdentityChanged, then call NotifyFieldChanged. Delete sets null first and
 * raises ConditionDeleted only after that.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.SharedControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public class OutboundConnectorConditionEditor<T> : ConditionEditorBase<T>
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

    /// <summary>
    /// ConditionDeleted is raised last, so the parent receives the null Identity before it handles
    /// the removal of this condition.
    /// </summary>
    protected override async Task DeleteConditionAsync()
    {
        Identity = null;
        await IdentityChanged.InvokeAsync(Identity);
        NotifyFieldChanged();

        await ConditionDeleted.InvokeAsync();
    }

    private async Task OnIdentityChanged(string? arg)
    {
        Identity = arg;
        await IdentityChanged.InvokeAsync(Identity);
        NotifyFieldChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The container receives For, Visible and the delete callback, and the selector is passed
        // as its ChildContent fragment. The sequence numbers 5 to 12 inside that fragment are
        // fixed literals so Blazor's diff can match those frames across renders.
        builder.OpenComponent<ConditionContainer<T>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<OutboundConnectorSelector>(5);
            childBuilder.AddComponentParameter(6, "AddNone", true);
            childBuilder.AddComponentParameter(7, "AllowClear", false);
            childBuilder.AddComponentParameter(8, "Archiving", false);
            childBuilder.AddComponentParameter(9, "Multiple", false);
            childBuilder.AddComponentParameter(10, "OrgItemId", OrgItemId);
            childBuilder.AddComponentParameter(11, "SelectedValue", Identity);
            childBuilder.AddComponentParameter(12, "SelectedValueChanged", EventCallback.Factory.Create<string?>(this, OnIdentityChanged));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

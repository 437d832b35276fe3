/*
 * Edits a transport-rule condition whose value is one message classification identity string,
 * shown inside a ConditionContainer that supplies the delete button. Selector changes and
 * container deletes both come back to this class. Each stores the value in Identity, passes it to
 * the parent through IdentityChanged, then calls NotifyFieldChanged. Deleting also sets the value
 * to null first and raises ConditionDeleted last.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.SharedControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public class MessageClassificationConditionEditor<T> : ConditionEditorBase<T>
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
    /// The value is cleared and pushed to the parent before ConditionDeleted is raised. A parent
    /// that removes the condition on that event therefore already holds null, not the last selected
    /// identity.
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
        builder.OpenComponent<ConditionContainer<T>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<MessageClassificationSelector>(5);
            childBuilder.AddComponentParameter(6, "AddNone", true);
            childBuilder.AddComponentParameter(7, "AllowClear", false);
            childBuilder.AddComponentParameter(8, "Archiving", false);
            // With Multiple off, the selector yields a single string that matches the string?
            // Identity parameter. Clearing is off in the selector, so DeleteConditionAsync is the
            // only path in this class that sets Identity to null.
            childBuilder.AddComponentParameter(9, "Multiple", false);
            childBuilder.AddComponentParameter(10, "OrgItemId", OrgItemId);
            childBuilder.AddComponentParameter(11, "SelectedValue", Identity);
            childBuilder.AddComponentParameter(12, "SelectedValueChanged", EventCallback.Factory.Create<string?>(this, OnIdentityChanged));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

/*
 * Edits a rights-management template condition, whose selected identity the parent binds two-way
 * through Identity and IdentityChanged. A new selection and a deletion each raise IdentityChanged
 * and call NotifyFieldChanged. A deletion first sets Identity to null and then raises
 * ConditionDeleted.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public partial class RmsTemplateConditionEditor<T> : ConditionEditorBase<T>
{
    [Parameter] [EditorRequired] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    
    [Parameter] [EditorRequired] public string? Identity { get; set; }
    [Parameter] public EventCallback<string?> IdentityChanged { get; set; }
    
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
}

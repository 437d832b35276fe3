/*
 * Edits one free-text transport rule condition by two-way binding, raising TextChanged and
 * NotifyFieldChanged after each change.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public partial class TextConditionEditor<T> : ConditionEditorBase<T>
{
    [Parameter]
    [EditorRequired]
    public string? Text { get; set; }

    [Parameter]
    public EventCallback<string?> TextChanged { get; set; }

    protected override async Task DeleteConditionAsync()
    {
        // Deleting sets the text to null rather than an empty string, and the parent receives null
        // before ConditionDeleted is raised.
        Text = null;
        await TextChanged.InvokeAsync(Text);
        NotifyFieldChanged();

        await ConditionDeleted.InvokeAsync();
    }

    private async Task OnTextChanged(string? arg)
    {
        Text = arg;
        await TextChanged.InvokeAsync(Text);
        NotifyFieldChanged();
    }
}

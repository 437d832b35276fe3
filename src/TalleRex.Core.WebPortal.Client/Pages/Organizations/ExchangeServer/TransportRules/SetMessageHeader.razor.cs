/*
 * Renders two labelled single-line text inputs, one for a message header's name and one for its
 * value. Each input is two-way bound through a parameter and its Changed callback. A change from
 * either input is first stored on this component and then passed on to the parent.
 */
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class SetMessageHeader : EditorComponentBase
{
    [Parameter] public string HeaderName { get; set; }
    [Parameter] public EventCallback<string> HeaderNameChanged { get; set; }
    [Parameter] public string HeaderValue { get; set; }
    [Parameter] public EventCallback<string> HeaderValueChanged { get; set; }

    /// <summary>
    /// Assigning before invoking keeps this component's next render in step with what the user
    /// typed, whatever the parent does with the callback.
    /// </summary>
    private async Task OnValueChanged(string value)
    {
        HeaderValue = value;
        await HeaderValueChanged.InvokeAsync(HeaderValue);
    }

    private async Task OnNameChanged(string name)
    {
        HeaderName = name;
        await HeaderNameChanged.InvokeAsync(HeaderName);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label.Header", null));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(labelContent =>
        {
            // The input is referenced by its fully qualified name; the generic argument string
            // fixes the type of the bound value.
            labelContent.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
            labelContent.AddComponentParameter(4, "Value", HeaderName);
            labelContent.AddComponentParameter(5, "ValueChanged",
                EventCallback.Factory.Create<string>(this, OnNameChanged));
            labelContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n");

        builder.OpenComponent<EditorWithLabel>(7);
        builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize(this, "Label.Value", null));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(labelContent =>
        {
            labelContent.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
            labelContent.AddComponentParameter(11, "Value", HeaderValue);
            labelContent.AddComponentParameter(12, "ValueChanged",
                EventCallback.Factory.Create<string>(this, OnValueChanged));
            labelContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

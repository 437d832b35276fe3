/*
 * Renders the AsyncArea section inside ShowcaseSection with two AsyncArea instances. The first
 * gets FetchString and shows its string result through a ChildContent template. The second gets
 * FetchInt plus a Track value taken from _track. Clicking Reload increments _track, and because
 * the callback is created with this component as receiver, the component re-renders and passes the
 * new Track value down. Both fetch methods wait on a cancellable delay before returning.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using ButtonComponent = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class AsyncAreaShowcase : ComponentBase
{
    /// <summary>
    /// Changed only by the Reload button; its value is sent as the Track parameter, boxed as
    /// object.
    /// </summary>
    private int _track;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "async-area");
        builder.AddComponentParameter(2, "Title", "AsyncArea");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Wraps an async data fetch — shows a Spinner until Data resolves")));
        builder.AddAttribute(6, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder body)
    {
        body.OpenElement(0, "div");
        body.AddAttribute(1, "class", "demo-section");
        body.AddMarkupContent(2, "<div class=\"demo-section-header\"><h3>String result</h3>\r\n                <span>Data=\"...\" returns a Task&lt;T&gt; — ChildContent is rendered with the value</span></div>\r\n            ");
        body.OpenComponent<AsyncArea<string>>(3);
        body.AddComponentParameter(4, "Data", new Func<CancellationToken, Task<string>>(FetchString));
        // The template receives the resolved string and adds it with AddContent, so the string is
        // HTML-encoded.
        body.AddAttribute(5, "ChildContent", (RenderFragment<string>)(data => content =>
        {
            content.AddMarkupContent(6, "<strong>Result:</strong> ");
            content.AddContent(7, data);
        }));
        body.CloseComponent();
        body.CloseElement();

        body.AddMarkupContent(8, "\r\n\r\n        ");

        body.OpenElement(9, "div");
        body.AddAttribute(10, "class", "demo-section");
        body.AddMarkupContent(11, "<div class=\"demo-section-header\"><h3>Reload via Track</h3>\r\n                <span>Changing Track restarts the fetch</span></div>\r\n            ");
        body.OpenComponent<ButtonComponent>(12);
        body.AddComponentParameter(13, "Style", ButtonStyle.Primary);
        // The lambda only increments the counter; the re-render comes from the receiver passed to
        // the factory, so no explicit StateHasChanged call is needed.
        body.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => { _track++; }));
        body.AddAttribute(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, "Reload")));
        body.CloseComponent();
        body.AddMarkupContent(17, "\r\n            ");
        body.OpenElement(18, "div");
        body.AddAttribute(19, "class", "mt-2");
        body.OpenComponent<AsyncArea<int>>(20);
        body.AddComponentParameter(21, "Data", new Func<CancellationToken, Task<int>>(FetchInt));
        // Gets a new value on each click, such as 0, then 1, then 2; the section header says a
        // change restarts the fetch.
        body.AddComponentParameter(22, "Track", (object)_track);
        body.AddAttribute(23, "ChildContent", (RenderFragment<int>)(value => content =>
        {
            content.AddMarkupContent(24, "<strong>Random:</strong> ");
            content.AddContent(25, value);
        }));
        body.CloseComponent();
        body.CloseElement();
        body.CloseElement();
    }

    /// <summary>
    /// The token is passed to Task.Delay, so cancellation during the 800 ms wait throws
    /// TaskCanceledException instead of returning the string.
    /// </summary>
    private async Task<string> FetchString(CancellationToken ct)
    {
        await Task.Delay(800, ct);
        return "Hello from async!";
    }

    /// <summary>
    /// Returns a value from 0 to 999, since the upper bound of Random.Next is exclusive, after a
    /// cancellable 600 ms wait.
    /// </summary>
    private async Task<int> FetchInt(CancellationToken ct)
    {
        await Task.Delay(600, ct);
        return System.Random.Shared.Next(0, 1000);
    }
}

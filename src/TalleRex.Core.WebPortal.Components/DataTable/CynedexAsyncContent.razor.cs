/*
 * Serves JavaScript requests for a row's asynchronous cell content. The JS side calls
 * GetAsyncContentInvoke with a row model and an element handle. The component raises
 * GetAsyncContent so the host can fill the callback args, then either returns the host's plain
 * string or renders ChildContent against the model the host supplied, through
 * ContentRenderService. Disposal sets a flag so later JS calls skip the host callback, and
 * releases the .NET reference and the JS objects set up by the base class.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.DataTable.Models;

namespace TalleRex.Core.WebPortal.Components.DataTable;

public partial class CynedexAsyncContent<TInput, TContent> : CynedexAsyncContentBase<TInput>, IAsyncDisposable, IDisposable
{
    private bool _isDisposed;
    [Inject] private HttpClient Http { get; set; }
    [Parameter] public EventCallback<GetAsyncContentCallbackArgs<TInput, TContent>> GetAsyncContent { get; set; }
    [Parameter] public RenderFragment<TContent> ChildContent { get; set; }

    [JSInvokable]
    public async Task<AsyncContentResult> GetAsyncContentInvoke(TInput model, AsyncContentElementReference element)
    {
        var args = new GetAsyncContentCallbackArgs<TInput, TContent>()
        {
            ModelJson = JsonSerializer.Serialize(model),
            ResultContent = string.Empty,
            Model = model
        };
        // The host callback is skipped when no handler is bound, after disposal, or when the JS
        // side has already canceled the element; the args then keep an empty ResultContent.
        if(GetAsyncContent.HasDelegate && !_isDisposed && !element.IsCanceled)
        {
            await GetAsyncContent.InvokeAsync(args);
        }

        // If the handler supplies no AsyncContentModel, or the element was canceled while the
        // handler ran, the plain ResultContent is returned without rendering.
        if (args.AsyncContentModel == null || element.IsCanceled)
        {
            return new AsyncContentResult()
            {
                Content = args.ResultContent,
                Element = element
            };
        }
        var service = new ContentRenderService<TInput>(Http);
        var content = await service.GetAsyncContentResult(model, ChildContent(args.AsyncContentModel));
        return new AsyncContentResult
        {
            Content = content,
            Element = element
        };
    }
    
    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        _isDisposed = true;
        NetObjectReference?.Dispose();
        if (AsyncContentJsComponent != null)
        {
            await AsyncContentJsComponent.DisposeAsync();
        }
        await Js.DisposeAsync();
    }

    /// <summary>
    /// The synchronous path only releases the .NET reference; the JS objects are disposed in
    /// DisposeAsync.
    /// </summary>
    public void Dispose()
    {
        NetObjectReference?.Dispose();
    }
}

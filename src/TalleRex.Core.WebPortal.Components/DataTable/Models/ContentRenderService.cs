using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using System.Text.Json;
using System.Net.Http.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Used to render content on host and after that on client
/// </summary>
/// <typeparam name="TInput">Type of the <typeparamref name="Model"/> from which content will be rendered</typeparam>
public class ContentRenderService<TInput>
{
    /// <summary>
    /// Instance of the client backend 
    /// </summary>
    private readonly HttpClient _http;

    /// <summary>
    /// Relative path, resolved against the BaseAddress of the injected HttpClient.
    /// </summary>
    const string ComponentRenderControllerUrl = $"api/Shared/ComponentRender/Render";

    /// <summary>
    /// The common service constructor using for rendering async content after data table load
    /// </summary>
    /// <param name="http">Http client</param>
    public ContentRenderService(HttpClient http)
    {
        _http = http;
    }

    /// <summary>
    /// Get the asynchronously rendered content of the <paramref name="model"/> and the <paramref name="fragment"/>
    /// </summary>
    /// <param name="model">The model used in the child of the user <see cref="RenderFragment"/></param>
    /// <param name="fragment">Render fragment, which may be pointed at any <see cref="Component"/> or on a simple markup</param>
    /// <returns>Html markup content string</returns>
    public async Task<string> GetAsyncContentResult(TInput model,
        RenderFragment fragment)
    {
        // Serialized before inspecting the fragment because the component branch sends this JSON
        // to the server.
        var modelJson = JsonSerializer.Serialize(model);
        var builder = new RenderTreeBuilder();
        // The fragment is written into a fresh builder so that its frames can be inspected without
        // attaching them to a renderer.
        builder.AddContent(1, fragment);
        var result = builder.ConvertToString();

        switch (result.ContentType)
        {
            case RenderContentType.Component:
                // Without an HttpClient, components cannot be rendered remotely, so an empty
                // string is returned instead of markup.
                if (_http == null)
                {
                    return string.Empty;
                }
                // The content here is the assembly-qualified name produced by ConvertToString, so
                // Type.GetType can resolve it.
                var componentType = Type.GetType(result.Content);
                var componentRenderOptions = new ComponentRenderOptions
                {
                    ComponentType = componentType.AssemblyQualifiedName,
                    ModelType = typeof(TInput).AssemblyQualifiedName,
                    Parameters = new Dictionary<string, string>
                    {
                        ["Model"] = modelJson
                    }
                };

                var httpResult = await _http.PostAsJsonAsync(ComponentRenderControllerUrl, componentRenderOptions);
                // Throws on any non-success status, so the non-OK branch below is only reached for
                // other 2xx codes, for example 204 gives "NoContent. " plus the body.
                httpResult.EnsureSuccessStatusCode();

                var resultContent = httpResult.StatusCode == HttpStatusCode.OK ?
                    await httpResult.Content.ReadAsStringAsync() :
                    $"{httpResult.StatusCode.ToString()}. {await httpResult.Content.ReadAsStringAsync()}";

                return resultContent;
            // Plain markup is returned as flattened locally, with no server round trip.
            case RenderContentType.Html:
            default:
                return result.Content;
        }
    }
}

/*
 * Renders a Razor component to an HTML string by driving ComponentTagHelper directly in static
 * render mode against the current HttpContext, outside any view.
 */
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Services;

public class ComponentRenderService(IHttpContextAccessor httpContextAccessor) : IScopedService
{
    public async Task<string> RenderComponentAsync(Type componentType, IDictionary<string, object> parameters)
    {
        var tagHelper = new ComponentTagHelper
        {
            ComponentType = componentType,
            RenderMode = RenderMode.Static,
            ViewContext = new ViewContext
            {
                HttpContext = httpContextAccessor.HttpContext,
            },
            Parameters = parameters
        };
        var componentId = $"id_{Guid.NewGuid():N}";
        // The tag helper needs a context with a unique id, and a fresh GUID in "N" form supplies
        // one per call.
        var tagHelperContext = new TagHelperContext(new TagHelperAttributeList(), new Dictionary<object, object>(), componentId);
        // Only the output's Content is written out below, so the empty tag name adds no wrapping
        // element to the markup.
        var tagHelperOutput = new TagHelperOutput("", new TagHelperAttributeList(), (b, encoder) => new (() => new DefaultTagHelperContent()));
        await tagHelper.ProcessAsync(tagHelperContext, tagHelperOutput);
        var tagHelperContent = tagHelperOutput.Content;
        var result = new StringWriter();
        tagHelperContent.WriteTo(result, HtmlEncoder.Default);
        var markupStr = result.ToString();
        return markupStr;
    }
}

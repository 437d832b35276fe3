/*
 * Renders a website editing tab that, once the virtual directory is present, shows an editable
 * table of custom HTTP headers and a common-headers editor, each behind its own flag. The table
 * pulls rows through GetHTTPHeaders, which builds a private working list from the directory's
 * headers on its first call. Adding and deleting edit that list, write it back to the directory as
 * a new array and reload the table through the captured reference. Cell inputs write into the row
 * objects themselves. GetChangedData drops rows with blank keys, trims the rest and returns the
 * directory.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Web;
using HttpHeaderUi = TalleRex.Core.WebPortal.Dto.Web.HttpHeaderUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.CustomHeaders;

public class CustomHeaders : ComponentBase
{
    [Inject] private IStringLocalizer<CustomHeaders> Loc { get; set; } = default!;

    [Parameter] public WebVirtualDirectoryUi? WebVirtualDirectory { get; set; }
    [Parameter] public bool CustomHeadersEnabled { get; set; }
    [Parameter] public bool CommonHeadersEnabled { get; set; }

    /// <summary>
    /// Assigned only when the table is rendered, which needs a non-null directory and
    /// CustomHeadersEnabled. AddCustomHeader and DeleteCustomHeader call Reload on it.
    /// </summary>
    private ISimpleTable _tableRef = default!;
    /// <summary>
    /// Stays null until the table first asks for data. Add, delete and GetChangedData all skip
    /// their work while it is null, so the directory's headers are left untouched if the table
    /// never loaded.
    /// </summary>
    private List<HttpHeaderUi> _httpHeaders = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "website-custom-headers");
        builder.AddAttribute(2, "aria-labelledby", "website-custom-headers-title");

        builder.OpenElement(3, "h2");
        builder.AddAttribute(4, "id", "website-custom-headers-title");
        builder.AddAttribute(5, "class", "website-tab-title");
        builder.AddContent(6, Loc["Title"].Value);
        builder.CloseElement();

        // While no directory has been supplied, only the title and a spinner render, and neither
        // section is built.
        if (WebVirtualDirectory == null)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "website-custom-headers-loading");
            builder.AddAttribute(9, "role", "status");
            builder.AddAttribute(10, "aria-live", "polite");
            builder.OpenComponent<Spinner>(11);
            builder.AddComponentParameter(12, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            if (CustomHeadersEnabled)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "website-custom-headers-section website-custom-headers-table-wrapper");

                builder.OpenComponent<SimpleTable<HttpHeaderUi>>(15);
                // The table calls this delegate to get its rows, both on load and on each Reload.
                builder.AddComponentParameter(16, "Data", new Func<Task<HttpHeaderUi[]>>(GetHTTPHeaders));
                builder.AddComponentParameter(17, "ShowInPanel", false);
                builder.AddComponentParameter(18, "ActionsBarClass", "website-custom-headers-toolbar");
                builder.AddComponentParameter(19, "ActionsBar", (RenderFragment)BuildActionsBar);
                builder.AddComponentParameter(20, "Columns", (RenderFragment)BuildColumns);
                // Captures the table instance so the add and delete handlers can make it fetch its
                // rows again.
                builder.AddComponentReferenceCapture(21, value => _tableRef = (SimpleTable<HttpHeaderUi>)value);
                builder.CloseComponent();

                builder.CloseElement();
            }

            if (CommonHeadersEnabled)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "website-custom-headers-section");

                builder.OpenElement(24, "h3");
                builder.AddAttribute(25, "class", "website-custom-headers-section-title");
                builder.AddContent(26, Loc["CommonHeadersSection"].Value);
                builder.CloseElement();

                builder.OpenComponent<CommonHeadersEditor>(27);
                // The directory is known to be non-null here because this is the else branch of
                // the null check.
                builder.AddComponentParameter(28, "Model", WebVirtualDirectory.CommonHeaders);
                builder.AddComponentParameter(29, "ModernLayout", true);
                builder.CloseComponent();

                builder.CloseElement();
            }
        }

        builder.CloseElement();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-tab-actions");

        builder.OpenComponent<Button>(2);
        builder.AddComponentParameter(3, "Class", "website-tab-add-button");
        builder.AddComponentParameter(4, "Style", ButtonStyle.Primary);
        // Binding the callback to this component makes the component re-render after the handler's
        // task finishes.
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, AddCustomHeader));
        builder.AddComponentParameter(6, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(8, Loc["AddCustomHeader"].Value);
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<HttpHeaderUi>>(0);
        builder.AddComponentParameter(1, "Width", (int?)240);
        builder.AddComponentParameter(2, "Field", (Expression<Func<HttpHeaderUi, object>>)(x => x.Key));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<HttpHeaderUi>)(context => cell =>
        {
            cell.OpenComponent<TextInput<string>>(4);
            cell.AddComponentParameter(5, "Value", context.Key);
            // Typing writes straight into the row object, so the working list sees the edit
            // without any reload.
            cell.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => context.Key = value));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<HttpHeaderUi>>(7);
        builder.AddComponentParameter(8, "Width", (int?)280);
        builder.AddComponentParameter(9, "Field", (Expression<Func<HttpHeaderUi, object>>)(x => x.Value));
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment<HttpHeaderUi>)(context => cell =>
        {
            cell.OpenComponent<TextInput<string>>(11);
            cell.AddComponentParameter(12, "Value", context.Value);
            cell.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => context.Value = value));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<HttpHeaderUi>>(14);
        builder.AddComponentParameter(15, "Width", (int?)72);
        builder.AddComponentParameter(16, "WidthUnit", SizeUnit.Px);
        builder.AddComponentParameter(17, "Title", Loc["Actions"].Value);
        builder.AddComponentParameter(18, "Class", "text-center website-custom-header-actions");
        builder.AddComponentParameter(19, "ChildContent", (RenderFragment<HttpHeaderUi>)(context => cell =>
        {
            cell.OpenComponent<LinkButton>(20);
            cell.AddComponentParameter(21, "Class", "website-custom-header-delete");
            cell.AddComponentParameter(22, "IconClass", "brilalin-trash");
            // The closure captures this row, so the click removes the row it was rendered with.
            cell.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, () => DeleteCustomHeader(context)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private Task<HttpHeaderUi[]> GetHTTPHeaders()
    {
        // The ??= builds the list only once, so later reloads return the edited list rather than
        // rereading the directory. If the directory or its HttpHeaders is null, the list starts
        // empty.
        _httpHeaders ??= WebVirtualDirectory?.HttpHeaders?.ToList() ?? [];

        // The table gets a fresh array on each call, but the rows in it are the same objects held
        // in the list.
        return Task.FromResult(_httpHeaders.ToArray());
    }

    private async Task AddCustomHeader()
    {
        // Both guards also stop a click from reaching _tableRef before the table has loaded its
        // data, because only the table's data call fills the list.
        if (_httpHeaders == null || WebVirtualDirectory == null)
            return;

        _httpHeaders.Add(new HttpHeaderUi
        {
            Key = string.Empty,
            Value = string.Empty
        });
        // Writing back on every change keeps the directory's HttpHeaders in step with the table,
        // including the new row with an empty key.
        WebVirtualDirectory.HttpHeaders = _httpHeaders.ToArray();
        await _tableRef.Reload();
    }

    private async Task DeleteCustomHeader(HttpHeaderUi header)
    {
        if (_httpHeaders == null || WebVirtualDirectory == null)
            return;
        
        // List.Remove drops the first matching element. If nothing matches, the list stays the
        // same, but the directory is still reassigned and the table reloaded.
        _httpHeaders.Remove(header);
        WebVirtualDirectory.HttpHeaders = _httpHeaders.ToArray();
        await _tableRef.Reload();
    }

    public WebVirtualDirectoryUi? GetChangedData()
    {
        // If the table never loaded, the directory is returned exactly as it was passed in.
        if (_httpHeaders != null && WebVirtualDirectory != null)
        {
            // The filter runs before trimming, so it drops keys that are null, empty or made only
            // of spaces, which would otherwise be saved as an empty name after the trim below.
            WebVirtualDirectory.HttpHeaders = _httpHeaders
                .Where(header => !string.IsNullOrWhiteSpace(header.Key))
                .ToArray();

            // The trim changes the row objects, which the working list shares. For example, a key
            // of "  X-Frame " becomes "X-Frame", and a null value stays null.
            foreach (var header in WebVirtualDirectory.HttpHeaders)
            {
                header.Key = header.Key?.Trim();
                header.Value = header.Value?.Trim();
            }
        }

        // Returns null when no directory was supplied.
        return WebVirtualDirectory;
    }
}

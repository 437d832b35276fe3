/*
 * Shows a collapsible panel of links to tool pages for the server given by ServerId. On
 * initialization it asks the server-info controller whether the server runs on a Windows platform,
 * and if so, a remote-desktop-sessions link comes before the four fixed tools. Each link navigates
 * to its control's URL with the server id as the id query parameter.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Globalization;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents;

public class ServerTools : ComponentBase
{
    [Parameter]
    public int ServerId { get; set; }

    /// <summary>
    /// Set once in OnInitializedAsync, and it stays false if that call throws, which leaves only
    /// the four fixed links.
    /// </summary>
    private bool _isWindowPlatformServer;

    /// <summary>
    /// Tools offered for every server, rendered in this order after the optional remote-desktop
    /// link.
    /// </summary>
    private List<Control> _serverTools = new List<Control>
    {
        Control.Servers_ServerTools_SystemService,
        Control.Servers_ServerTools_SystemProcesses,
        Control.Servers_ServerTools_EventViewer,
        Control.Servers_ServerTools_ServerReboot
    };

    [Inject]
    public IServerInfoController ServerInfoController { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isWindowPlatformServer = await ServerInfoController.IsWindowPlatformServer(ServerId);
        }
        catch (Exception ex)
        {
            // The error is shown as a toast rather than rethrown, so the panel still renders.
            await ErrorHelper.ToastError(JsRuntime, ex);
        }

        await base.OnInitializedAsync();
    }

    private void NavigateToServerTool(Control control)
    {
        // Only the query parameters are supplied, and the id is formatted with the invariant
        // culture so it never gets culture-specific formatting.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(control, null, null, null, new QueryParams()
            {
                {
                    QueryParam.Id, ServerId.ToString(CultureInfo.InvariantCulture)
                }
            })
        );
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(2, this.Localize("ServerTools"))));
        builder.AddAttribute(3, "Body", (RenderFragment)RenderToolLinks);
        builder.CloseComponent();
    }

    private void RenderToolLinks(RenderTreeBuilder builder)
    {
        if (_isWindowPlatformServer)
        {
            RenderToolLink(builder, Control.Servers_ServerTools_RemoteDesktopSessions);
        }

        foreach (var tool in _serverTools)
        {
            RenderToolLink(builder, tool);
        }
    }

    private void RenderToolLink(RenderTreeBuilder builder, Control tool)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-control form-label mt-1");
        builder.OpenComponent<LinkButton>(2);
        // Each callback captures its own tool, so every link opens its own page.
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => NavigateToServerTool(tool)));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(5, "span");
            // The control's Name serves as the localization key for the link label.
            content.AddContent(6, this.Localize(tool.Name));
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}

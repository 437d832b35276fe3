/*
 * Renders the authorized virtual-servers settings page. On initialization it fetches the virtual
 * server list from IVirtualServersController while a JS spinner is shown, then builds the markup
 * by hand in BuildRenderTree. The fetched list in _model and the _isLoading flag are the only
 * state shared between loading and rendering, and the content shows a Spinner until the list is
 * present. Each server becomes a link to its edit page wrapping a Panel with a service-count
 * badge, optional comments and its services listed by group. An add button above the list
 * navigates to the add page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualServers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/virtual-servers")]
public class Index : ComponentBase
{
    /// <summary>
    /// Null until the first load succeeds; if GetVirtualServers throws, it stays null and the page
    /// content keeps showing the Spinner.
    /// </summary>
    private List<VirtualServerInfoEntryUi>? _model;
    /// <summary>
    /// True only while OnInitializedAsync is awaiting the fetch; it is also passed to
    /// PageContainerExt as ShowSpinner.
    /// </summary>
    private bool _isLoading;

    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    [Inject]
    public IVirtualServersController VirtualServersController { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    public CommonJS CommonJs { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            _isLoading = true;
            // await using disposes the spinner handle when the try block exits, whether the fetch
            // returned or threw, so disposal happens before the catch block runs.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            _model = await VirtualServersController.GetVirtualServers();
        }
        catch (Exception ex)
        {
            // Failures are shown as a toast instead of being rethrown, so the component still
            // renders.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset in finally so the flag clears on success and failure alike; Blazor re-renders
            // once OnInitializedAsync completes.
            _isLoading = false;
        }
    }

    private void NavigateToAddServerPage()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.VirtualServers_Add));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, one per source position, so Blazor's diff can match
        // frames across renders. Frames produced inside loops reuse the same numbers, and any
        // newly added frame needs its own unused number.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.VirtualServers_Index);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.VirtualServers_Index);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            // Only the Spinner is opened and closed on this path, so returning early leaves the
            // builder's open and close calls balanced.
            if (_isLoading || _model == null)
            {
                content.OpenComponent<Spinner>(6);
                content.CloseComponent();
                return;
            }

            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "d-flex justify-content-end");
            content.OpenComponent<Button>(9);
            content.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, NavigateToAddServerPage));
            content.AddComponentParameter(11, "Style", ButtonStyle.Light);
            content.AddComponentParameter(12, "Type", ButtonType.Button);
            content.AddComponentParameter(13, "IconClass", IconsHelper.Class(IconUi.Plus));
            content.AddComponentParameter(14, "Class", "mt-2 mx-1 mb-2");
            // The page container is given Read access while this button is given Write.
            content.AddComponentParameter(15, "Access", (AuthAccessType?)AuthAccessType.Write);
            content.AddAttribute(16, "ChildContent", (RenderFragment)(buttonContent =>
            {
                buttonContent.AddContent(17, LocalizationHelper.Localize<Index>(this, "AddServer"));
            }));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(18, "\r\n        ");

            content.OpenElement(19, "div");
            content.AddAttribute(20, "class", "d-flex justify-content-between flex-wrap");
            foreach (var server in _model)
            {
                var queryParams = new QueryParams
                {
                    { QueryParam.Id, server.ServerId.ToString(CultureInfo.InvariantCulture) }
                };

                // The whole card is an anchor, so a click anywhere on the panel goes to the edit
                // page for this server's id.
                content.OpenElement(21, "a");
                content.AddAttribute(22, "href", UrlInfo.BuildUrl(Control.VirtualServers_Edit, null, null, null, queryParams));
                content.AddAttribute(23, "class", "col-12 col-md-6");
                content.OpenComponent<Panel>(24);
                content.AddComponentParameter(25, "Title", server.ServerName);
                content.AddAttribute(26, "ToolbarActions", (RenderFragment)(toolbar =>
                {
                    toolbar.OpenElement(27, "span");
                    toolbar.AddAttribute(28, "class", "mb-0 p-1 alert alert-info");
                    toolbar.AddAttribute(29, "style", "border-radius: 50px;");
                    toolbar.AddContent(30, server.ServicesNumber);
                    toolbar.AddContent(31, " services");
                    toolbar.CloseElement();
                }));
                content.AddAttribute(32, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenElement(33, "div");
                    panel.AddAttribute(34, "class", "col");
                    // The comments row is emitted only when there is text to show.
                    if (!string.IsNullOrEmpty(server.Comments))
                    {
                        panel.OpenElement(35, "div");
                        panel.AddAttribute(36, "class", "row");
                        panel.OpenElement(37, "span");
                        panel.AddAttribute(38, "class", "mb-0 w-100 alert alert-info");
                        panel.AddContent(39, server.Comments);
                        panel.CloseElement();
                        panel.CloseElement();
                    }

                    if (server.GroupedServices != null && server.GroupedServices.Any())
                    {
                        foreach (var group in server.GroupedServices)
                        {
                            // Groups with a null or empty service list are skipped entirely, so no
                            // heading is rendered without rows beneath it.
                            if (group.Services == null || !group.Services.Any())
                                continue;

                            // An unnamed group still lists its services, just without a heading
                            // row.
                            if (!string.IsNullOrEmpty(group.GroupName))
                            {
                                panel.OpenElement(40, "div");
                                panel.AddAttribute(41, "class", "row mt-2");
                                panel.OpenElement(42, "small");
                                panel.AddAttribute(43, "class", "text-muted font-weight-bold");
                                panel.AddContent(44, group.GroupName);
                                panel.CloseElement();
                                panel.CloseElement();
                            }

                            foreach (var service in group.Services)
                            {
                                panel.OpenElement(45, "div");
                                panel.AddAttribute(46, "class", "row mt-1");
                                panel.OpenElement(47, "small");
                                panel.AddContent(48, service.ServiceName);
                                // Added as raw markup, unlike the AddContent calls, which
                                // HTML-encode their text.
                                panel.AddMarkupContent(49, " — ");
                                panel.AddContent(50, service.ServerName);
                                panel.CloseElement();
                                panel.CloseElement();
                            }
                        }
                    }
                    // Closes the col div opened at the start of the panel body.
                    panel.CloseElement();
                }));
                content.CloseComponent();
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}

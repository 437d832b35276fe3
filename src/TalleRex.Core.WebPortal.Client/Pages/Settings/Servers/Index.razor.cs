/*
 * Lists the servers on a settings page. When the component initializes, it fetches the server list
 * from the injected controller while a spinner is shown, and stores the result in _model. The
 * render tree is written by hand and reads only _model and _isLoading. It wraps the page in
 * PageContainerExt, adds an "add server" button, and renders one collapsible panel per server.
 * Each panel's header links to that server's edit page and shows its service count. Each panel's
 * body shows the server's comments and a link to each of its services.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;
using QueryParam = TalleRex.Core.WebPortal.Shared.Consts.QueryParam;
using QueryParams = TalleRex.Core.WebPortal.Shared.Consts.QueryParams;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/servers/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Stays null until the list arrives, and remains null if the fetch throws, so
        /// RenderPageContent keeps showing the spinner in that case.
        /// </summary>
        private List<ServerInfoForListEntryUi> _model;
        /// <summary>
        /// Drives both the container's ShowSpinner parameter and the spinner check in
        /// RenderPageContent.
        /// </summary>
        private bool _isLoading;

        [Inject]
        public IJSRuntime Js { get; set; }

        [Inject]
        public IServerInfoController ServerInfoController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public CommonJS CommonJs { get; set; }

        /// <summary>
        /// Sets the loading flag, fetches the list, reports any failure as a toast, and clears the
        /// flag in every case. Blazor renders again once this method completes, so the list appears
        /// then.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            try
            {
                _isLoading = true;

                // The object returned by ShowSpinner is disposed when this block exits, including
                // when GetServersList throws, and that happens before the catch runs.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    _model = await ServerInfoController.GetServersList();
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so the page stays up with _model still null.
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Bound to the add button's OnClick below.
        /// </summary>
        void NavigateToAddServerPage()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Servers_AddServer));
        }

        /// <summary>
        /// Sequence numbers are literal constants so that Blazor's diffing can match each frame to
        /// its source position. They must not be computed or reordered between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.Servers_Index);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            builder.AddComponentParameter(3, "AccessControl", Control.Servers_Index);
            // The container receives Servers_Index as the access control, and View as the access
            // level this page requires.
            builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows only a spinner while loading, or when loading failed and no list exists. Otherwise
        /// it renders the button row followed by a wrapping row of panels.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            if (_isLoading || _model == null)
            {
                builder.OpenComponent<Spinner>(6);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex justify-content-end");
            builder.OpenComponent<Button>(9);
            // Passing this as the receiver makes the component re-render after the click handler
            // runs.
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, (Action)NavigateToAddServerPage));
            builder.AddComponentParameter(11, "Style", ButtonStyle.Success);
            builder.AddComponentParameter(12, "Type", ButtonType.Button);
            builder.AddComponentParameter(13, "IconClass", IconsHelper.Class(IconUi.Plus));
            builder.AddComponentParameter(14, "Class", "mt-2 mx-1 mb-2");
            // This button requests Create access, while the page itself requests only View.
            builder.AddComponentParameter(15, "Access", (AuthAccessType?)AuthAccessType.Create);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                content.AddContent(17, LocalizationHelper.Localize(this, "AddServer", null))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(18, "\r\n        ");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "d-flex justify-content-between flex-wrap");
            // Every iteration reuses the same sequence numbers and no key is set, so Blazor diffs
            // the panels by position in the list.
            foreach (var server in _model)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "col-12 col-md-6");
                builder.OpenComponent<CollapsedPanel>(23);
                builder.AddComponentParameter(24, "SeparateHeaderLink", true);
                // Header and Body are built as separate fragments. Each one captures the current
                // server, so every panel renders its own data.
                builder.AddAttribute(25, "Header", RenderServerHeader(server));
                builder.AddAttribute(35, "Body", RenderServerBody(server));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private RenderFragment RenderServerHeader(ServerInfoForListEntryUi server) => builder =>
        {
            // The server id is formatted with the invariant culture for the Id query parameter.
            // For example, server 42 produces "42" regardless of the user's locale.
            var editServerUrl = UrlInfo.BuildUrl(Control.Servers_EditServer, null, null, null, new QueryParams
            {
                { QueryParam.Id, server.ServerId.ToString(CultureInfo.InvariantCulture) }
            });

            builder.OpenElement(26, "a");
            builder.AddAttribute(27, "class", "bg-primary-500");
            builder.AddAttribute(28, "href", editServerUrl);
            builder.AddContent(29, server.ServerName);
            builder.CloseElement();

            builder.AddMarkupContent(30, "\r\n                            ");

            builder.OpenElement(31, "span");
            builder.AddAttribute(32, "class", "mb-0 ml-2 p-1 alert alert-info");
            builder.AddAttribute(33, "style", "font-size: 11px; border-radius: 50px;");
            // The localized ServicesCount text is used as a composite format string, so it must be
            // a valid format. server.ServicesCount fills its placeholder.
            builder.AddContent(34, string.Format(CultureInfo.InvariantCulture,
                LocalizationHelper.Localize(this, "ServicesCount", null), server.ServicesCount));
            builder.CloseElement();
        };

        private RenderFragment RenderServerBody(ServerInfoForListEntryUi server) => builder =>
        {
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "col");
            // The outer col div is always emitted; the comments row is added only when Comments
            // has text.
            if (!string.IsNullOrEmpty(server.Comments))
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "row");
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "mb-0 w-100 alert alert-info");
                builder.AddContent(42, server.Comments);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // When the server has a null or empty service collection, the body ends after the
            // comments div and the services container is not emitted.
            if (server.ServerServices == null || !server.ServerServices.Any())
            {
                return;
            }

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "col");
            foreach (var service in server.ServerServices)
            {
                // Both ServiceId (from the entry's Key) and the owning server's Id are passed, so
                // the edit page receives the service and its server together.
                var editServiceUrl = UrlInfo.BuildUrl(Control.Servers_EditService, null, null, null, new QueryParams
                {
                    { QueryParam.ServiceId, service.Key.ToString(CultureInfo.InvariantCulture) },
                    { QueryParam.Id, server.ServerId.ToString(CultureInfo.InvariantCulture) }
                });

                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "row mt-2");
                builder.OpenComponent<LinkButton>(47);
                // Each service link requests Edit access. Its text is the entry's Value.
                builder.AddComponentParameter(48, "Access", (AuthAccessType?)AuthAccessType.Edit);
                builder.AddComponentParameter(49, "Url", editServiceUrl);
                builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(51, service.Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        };
    }
}

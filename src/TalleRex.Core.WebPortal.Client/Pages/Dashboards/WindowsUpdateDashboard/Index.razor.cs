/*
 * Hand-built render tree for the authorized Windows Update dashboard route: a page title, then a
 * Shared.Authorize wrapper for the WindowsUpdateDashboard_Index control with Read access. Its
 * content is a WindowsUpdateDashboardPanel once a user id is known and a Spinner until then.
 * OnInitializedAsync fixes that id from the userId query value or, when absent, from the awaited
 * menu defaults.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/dashboards/windows-update-dashboard/index")]
    public class Index : ComponentBase
    {
        [Inject]
        TalleRex.Core.WebPortal.Client.Services.MenuSingleton Menu { get; set; } = null!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int? UserId { get; set; }

        /// <summary>
        /// Set only in OnInitializedAsync, which runs once per instance, so a later userId query
        /// change does not reach the render tree.
        /// </summary>
        private int? _userId;

        /// <summary>
        /// Literal sequence numbers let render diffing match frames, and each branch uses its own.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Windows Update Dashboard");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.OpenComponent<Shared.Authorize>(4);
            builder.AddComponentParameter(5, "Control", Control.WindowsUpdateDashboard_Index);
            builder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(7, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => contentBuilder =>
            {
                // While the menu defaults are awaited, Blazor can render with _userId still null,
                // which shows the spinner until initialization finishes.
                if (_userId.HasValue)
                {
                    contentBuilder.OpenComponent<WindowsUpdateDashboardPanel>(8);
                    contentBuilder.AddComponentParameter(9, "UserId", _userId.Value);
                    contentBuilder.CloseComponent();
                }
                else
                {
                    contentBuilder.OpenComponent<Spinner>(10);
                    contentBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            if (UserId is null)
            {
                var menuDefaultsData = await Menu.Defaults.Value;
                // If the defaults carry no user id, GetValueOrDefault yields 0, so _userId becomes
                // 0, HasValue is true and the panel renders with UserId 0.
                _userId = menuDefaultsData.UserId.GetValueOrDefault();
            }
            else
            {
                _userId = UserId;
            }
            await base.OnInitializedAsync();
        }
    }
}

/*
 * Wraps page content and decides, on first load and on every navigation, whether to show it as is,
 * show it under a maintenance warning, or replace it with a maintenance notice. CheckMode parses
 * the current address into a page control, asks the system controller for the maintenance mode and
 * stores one of three outcomes in the result field. BuildRenderTree then draws from that field
 * alone. The component subscribes to location changes in OnInitialized, and Dispose removes the
 * same handler.
 */
using System;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Authorization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using static TalleRex.Core.WebPortal.Dto.Settings.MaintenanceModeUi;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Client.Helpers;
namespace TalleRex.Core.WebPortal.Client.Shared;

public class MaintenanceModeComponent : ComponentBase, IDisposable
{
    /// <summary>
    /// The three rendering outcomes that CheckMode chooses and BuildRenderTree reads.
    /// </summary>
    private enum MaintenanceModeResult
    {
        MessageBoxWarning,
        Unavailable,
        Default,
    }
    [Parameter] public RenderFragment ChildContent { get; set; } = default!;
    [Inject] private IStringLocalizer<MaintenanceModeComponent> Loc { get; set; } = default!;
    [Inject] private ISystemController SystemController { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    /// <summary>
    /// Starts at Default, so the child content renders until the first check has finished.
    /// </summary>
    private MaintenanceModeResult result = MaintenanceModeResult.Default;

    /// <summary>
    /// Pages in this list stay usable during maintenance, with a warning shown above them. Any
    /// other page with a parsed control is replaced by the notice.
    /// </summary>
    private static Control[] messageControls = new Control[]
    {
        Control.ScheduledTasks_Index,
        Control.UserTasks_Index,
        Control.AuditLog_Index,
        Control.UserTask_Details,
        Control.SystemSettings_Security,
    };

    private MessageBoxMessage[] _messageBoxWarningMessages = new MessageBoxMessage[]
    {
        new MessageBoxMessage()
        {
            Type = MessageBoxType.Warning,
            Message = LocalizationHelper.Localize(typeof(MaintenanceModeComponent), "MaitenanceModeWarningMessage")
        }
    };

    /// <summary>
    /// Each branch uses its own fixed sequence numbers, which the renderer uses to diff trees, so
    /// they must stay constant for each call site. In the Unavailable branch the child content is
    /// not rendered at all.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        switch (result)
        {
            case MaintenanceModeResult.MessageBoxWarning:
                builder.OpenComponent<MessageBox>(8);
                builder.AddComponentParameter(9, nameof(MessageBox.DefaultMessages), _messageBoxWarningMessages);
                builder.AddComponentParameter(10, nameof(MessageBox.Visible), true);
                builder.CloseComponent();
                builder.AddContent(11, ChildContent);
                break;
            case MaintenanceModeResult.Unavailable:
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex flex-row mt-3 mb-4 p-0");
                builder.OpenElement(2, "i");
                builder.AddAttribute(3, "class", IconsHelper.Class(Dto.Common.IconUi.Cog) + " mr-2 fa-2x");
                builder.CloseElement();
                builder.AddMarkupContent(4, @"
           ");
                builder.AddMarkupContent(5, "<h1>Maintenance Mode</h1>");
                builder.CloseElement();
                builder.AddMarkupContent(6, @"
        ");
                builder.AddMarkupContent(7, "<div class=\"text-center\"><h3>The system is in a maintenance mode. Please try again later.</h3></div>");
                break;
            default:
                builder.AddContent(12, ChildContent);
                break;
        }
    }
    protected override void OnInitialized()
    {
        NavigationManager.LocationChanged += new EventHandler<LocationChangedEventArgs>(this.OnLocationChanged);
    }
    protected override async Task OnInitializedAsync()
    {
        await this.CheckMode();
    }
    /// <summary>
    /// Runs on every navigation. StateHasChanged redraws with the result the check has just stored,
    /// once the awaited call completes.
    /// </summary>
    private async void OnLocationChanged(object sender, LocationChangedEventArgs args)
    {
        await this.CheckMode();
        this.StateHasChanged();
    }
    private async Task CheckMode()
    {
        try
        {
            // An address that fails to parse leaves urlInfo null, which counts as having no
            // control. Such pages, and the update dashboard, render normally without asking the
            // server.
            UrlInfo.TryParse(NavigationManager.Uri, out UrlInfo? urlInfo);
            var pageControl = urlInfo?.Control;
            if (pageControl == null || pageControl == Control.UpdateDashboard_Index)
            {
                this.result = MaintenanceModeResult.Default;
                return;
            }

            var maintenanceMode = await SystemController.GetMaintenanceMode(NavigationManager.Uri);
            // When the mode is none, the result returns to the default, so a page that was once
            // blocked or warned renders normally after navigating once maintenance has ended.
            if (maintenanceMode != Off)
            {
                // For example, with maintenance on, the audit log index gets the warning plus its
                // own content, while a page whose control isn't listed gets only the maintenance
                // notice.
                if (messageControls.Contains(pageControl))
                {
                    this.result = MaintenanceModeResult.MessageBoxWarning;
                    return;
                }
                else
                {
                    this.result = MaintenanceModeResult.Unavailable;
                }
            }
            else
            {
                this.result = MaintenanceModeResult.Default;
            }
        }
        catch (Exception ex)
        {
            // Errors, including a failed server call, are only written to the console and leave
            // result as it was before the check.
            Console.WriteLine("Failed to check MaintenanceMode: " + ex.Message);
        }
    }
    public void Dispose()
    {
        NavigationManager.LocationChanged -= new EventHandler<LocationChangedEventArgs>(this.OnLocationChanged);
    }
}

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebManagement;

/// <summary>
/// The website edit page's remote management (IIS Web Management Service) tab: grants a management
/// account, changes its password or revokes it, as the Web Deploy publishing tab does for publishing.
/// </summary>
public partial class WebManagement : ComponentBase
{
    [Parameter]
    public int WebsiteId { get; set; }

    [Parameter]
    public WebVirtualDirectoryUi WebVirtualDirectory { get; set; } = null!;

    [Parameter]
    public EventCallback OnWebsiteSettingsChanged { get; set; }

    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<WebManagement> Loc { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    private WebPublishingAddEditSettings? _settings;
    private bool _isButtonsLoading;
    private int? _loadedWebsiteId;
    private bool? _loadedEnabledState;

    private bool IsManagementAvailable => WebVirtualDirectory?.WmSvcAvailable ?? false;

    private bool IsManagementEnabled => WebVirtualDirectory?.WmSvcSiteEnabled ?? false;

    protected override async Task OnParametersSetAsync()
    {
        if (WebVirtualDirectory == null)
            return;

        // The form is rebuilt only for another site or after the access was granted or revoked.
        if (_loadedWebsiteId == WebVirtualDirectory.Id && _loadedEnabledState == WebVirtualDirectory.WmSvcSiteEnabled)
            return;

        _settings = new WebPublishingAddEditSettings
        {
            AccountName = IsManagementEnabled
                ? WebVirtualDirectory.WmSvcAccountName?.Trim() ?? SuggestAccountName()
                : SuggestAccountName(),
            Password = string.Empty,
            ConfirmPassword = string.Empty,
            WebRemoteManagementEnabled = IsManagementEnabled,
            WebPasswordType = WebPasswordTypesUi.RemoteManagement,
            UserId = (await Menu.Defaults.Value).UserId.GetValueOrDefault()
        };
        _loadedWebsiteId = WebVirtualDirectory.Id;
        _loadedEnabledState = WebVirtualDirectory.WmSvcSiteEnabled;
    }

    private string GetStatusClass()
    {
        if (!IsManagementAvailable)
            return "website-publishing-status--unavailable";
        return IsManagementEnabled ? "website-publishing-status--enabled" : "website-publishing-status--disabled";
    }

    private string GetStatusIcon()
    {
        if (!IsManagementAvailable)
            return "fas fa-exclamation-triangle";
        return IsManagementEnabled ? "fas fa-check-circle" : "fas fa-info-circle";
    }

    private string GetStatusHeading()
    {
        if (!IsManagementAvailable)
            return Loc["WebManagementNotAvailable"];
        return IsManagementEnabled ? Loc["WebManagementEnabled"] : Loc["WebManagementNotEnabled"];
    }

    private string GetStatusDescription()
    {
        if (!IsManagementAvailable)
            return Loc["ContactAdministrator"];
        return IsManagementEnabled ? Loc["WebManagementEnabledInfo"] : Loc["WebManagementNotEnabledInfo"];
    }

    private async Task AfterValidDoAction()
    {
        if (WebVirtualDirectory == null || _settings == null)
            return;

        _isButtonsLoading = true;
        try
        {
            if (IsManagementEnabled)
            {
                await WebsiteController.ChangeWebManagementAccessPassword(WebsiteId, _settings.Password);
                await JsHelper.ToastSuccess(Js, Loc["ChangePasswordSuccess"]);
            }
            else
            {
                await WebsiteController.GrantWebManagementAccess(WebsiteId, _settings.AccountName, _settings.Password);
                await JsHelper.ToastSuccess(Js, Loc["EnableSuccess"]);
            }

            await OnWebsiteSettingsChanged.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, IsManagementEnabled ? Loc["ChangePasswordError"] : Loc["EnableError"]);
        }
        finally
        {
            _isButtonsLoading = false;
        }
    }

    private async Task DisableWebManagement()
    {
        try
        {
            if (!await JsHelper.ConfirmYesNo(Js, Loc["DisableConfirm"]))
                return;

            _isButtonsLoading = true;
            await WebsiteController.RevokeWebManagementAccess(WebsiteId);
            await JsHelper.ToastSuccess(Js, Loc["DisableSuccess"]);

            await OnWebsiteSettingsChanged.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["DisableError"]);
        }
        finally
        {
            _isButtonsLoading = false;
        }
    }

    /// <summary>
    /// The site's name cut to 14 characters (ending on a letter or digit), with the management suffix.
    /// </summary>
    private string SuggestAccountName()
    {
        var name = WebVirtualDirectory?.Name;
        if (name?.Length > 14)
        {
            name = name.Substring(0, 14);
            while (!string.IsNullOrEmpty(name) && !char.IsLetterOrDigit(name[^1]))
                name = name[..^1];
        }

        return name + "_admin";
    }
}

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

/// <summary>
/// The device settings tab of an Intune app: the settings assigned to the app, saved as one list.
/// Written from the first commit's generated output of IntuneAppDeviceSettings.razor (053's
/// Shared/Devices/_g.cs, which can't be built), in the shape of its sibling IntuneAppPolicies.
/// </summary>
public class IntuneAppDeviceSettings : ComponentBase
{
    [Inject]
    private IApplicationsController ApplicationsController { get; set; } = default!;

    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public int? PackageId { get; set; }

    [Parameter]
    public int IntuneAppId { get; set; }

    [Parameter]
    [EditorRequired]
    public Control ParentControl { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;

    private List<int> Model { get; set; } = new();

    private bool _isLoading = true;
    private bool _isUpdating;
    private SubmitButtonsPanel _buttonsPanel = default!;
    private IntuneAppDeviceSettingsList? _list;

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            Model = await ApplicationsController.GetDeviceSettingIdsByIntuneAppId(OrgItemId, IntuneAppId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e, LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Error.LoadDeviceSettings"));
        }
    }

    private async Task HandleSubmit()
    {
        _isUpdating = true;
        try
        {
            await BackgroundActions.RunActionAsync(async () => await ApplicationsController.SaveIntuneAppDeviceSettings(OrgItemId, IntuneAppId, Model),
                LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Init.UpdateDeviceSettings"),
                LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Success.UpdateDeviceSettings"));

            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(ParentControl, orgItemId: OrgItemId));
            }
            else
            {
                await LoadData();
                if (_list is not null)
                {
                    await _list.ReloadStatuses();
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e, LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Error.UpdateDeviceSettings"));
        }
        finally
        {
            _isUpdating = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<PortalEditForm>(1);
        builder.AddComponentParameter(2, "Model", Model);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(5);
        builder.AddComponentParameter(6, "ThinLayout", false);
        builder.AddComponentParameter(7, "BodyClass", "panel-body-content");
        builder.AddAttribute(8, "Header", (RenderFragment)(header =>
            header.AddContent(9, LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "DeviceSettings"))));
        builder.AddAttribute(10, "Body", (RenderFragment)BuildSettingsList);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(19);
        builder.AddComponentParameter(20, "ShowSaveButton", true);
        builder.AddComponentParameter(21, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(22, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentParameter(23, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentReferenceCapture(24, panel => _buttonsPanel = (SubmitButtonsPanel)panel);
        builder.CloseComponent();
    }

    private void BuildSettingsList(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IntuneAppDeviceSettingsList>(11);
        builder.AddComponentParameter(12, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(13, "PackageId", PackageId);
        builder.AddComponentParameter(14, "IntuneAppId", IntuneAppId);
        builder.AddComponentParameter(15, "AssignedSettingIds", Model);
        builder.AddComponentParameter(16, "AssignedSettingIdsChanged",
            EventCallback.Factory.Create<List<int>>(this, (List<int> value) => Model = value));
        builder.AddComponentReferenceCapture(17, list => _list = (IntuneAppDeviceSettingsList)list);
        builder.CloseComponent();
    }
}

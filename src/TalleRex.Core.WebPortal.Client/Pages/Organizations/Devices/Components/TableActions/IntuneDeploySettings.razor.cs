/*
 * Renders a button that opens a modal dialog for editing an organization's Windows agent Intune
 * deployment settings, and renders nothing when the organization lacks the Intune offer. On
 * initialization it checks the current user's view permission and the organization's offer. A
 * click clears the model, opens the dialog, then loads the edit permission, the cached O365
 * settings and the settings model. While the model is null the dialog shows a spinner; once loaded
 * it shows checkboxes that write straight into the model. Save sends the model back, then closes
 * the dialog with a success toast or shows the error.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;

public class IntuneDeploySettings:ComponentBase
{
  [Inject]
  public IDevicesController DevicesController { get; set; }
  
  [Inject]
  public IJSRuntime Js { get; set; }
  
  [Parameter]
  public int OrgItemId { get; set; }
  
  [CascadingParameter]
  public SimpleTable<DeviceRow> Table { get; set; }
  
  
  [Inject]
  private AuthStateProvider AuthStateProvider { get; set; }
  
  [Inject]
  private IOrganizationSharedController OrgSharedController { get; set; }
  
  
  /// <summary>
  /// Filled by the reference capture in BuildRenderTree, so it stays null until the component has
  /// rendered with the offer allowed.
  /// </summary>
  private ModalDialog _showIntuneDeployDialog;
  private bool _allowEdit;
  private bool _isIntuneDeployAllowedForOrg;
  
  
  /// <summary>
  /// Null means the settings are not loaded yet, and the dialog shows a spinner instead of
  /// checkboxes.
  /// </summary>
  private WindowsAgentIntuneDeploySettingsViewUi _model = null;

  
  
  protected override async Task OnInitializedAsync()
  {
    var authUser =await AuthStateProvider.GetCurrentUser();
    _isViewPermissionMissing = !AuthHelper.GetPermission(authUser, PeerPerm.DevicesIntuneDeploySettings).HasFlag(RoleAccessTypeUi.View);
    
    _isIntuneDeployAllowedForOrg = await DevicesController.OrgHasIntuneOffer(OrgItemId);
    await base.OnInitializedAsync();
  }
  
  /// <summary>
  /// Starts true so the button is disabled until OnInitializedAsync has checked the View flag.
  /// </summary>
  private bool _isViewPermissionMissing = true;
  
  private async Task Init()
  {
    // Re-renders before the awaits so the freshly opened dialog shows the spinner while the model
    // is still null.
    StateHasChanged();
    var  user = await AuthStateProvider.GetCurrentUser();
    var  _sharedOrgSettings = await OrgSharedController.GetOrganizationO365SettingsCashed(OrgItemId);
    
    // Editing needs both the Edit flag and O365 app permissions that are not read-only; otherwise
    // the checkboxes and the OK button are disabled.
    _allowEdit = AuthHelper.GetPermission(user, PeerPerm.DevicesIntuneDeploySettings).HasFlag(RoleAccessTypeUi.Edit) && !_sharedOrgSettings.AppPermissionsReadOnly;
    _model = await DevicesController.GetWindowsAgentIntuneDeploySettings(OrgItemId);
  }
  
  
  
  private async Task Save()
  {
    try
    {
      await DevicesController.SetWindowsAgentIntuneDeploySettings(OrgItemId, _model);
      await JsHelper.ToastSuccess(Js);
      // The dialog closes only after a successful save; on an exception it stays open and the
      // edited model is kept.
      await _showIntuneDeployDialog.Close();
    }
    catch (Exception e)
    {
      await ErrorHelper.ToastError(Js, e);
    }
  }
  
  private async Task ShowIntuneDeployClick()
  {
    // Clearing first keeps values from a previous opening from showing while the new ones load.
    _model = null;
    await _showIntuneDeployDialog.OpenDialog();
    await Init();
  }
  
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    // With no offer nothing is rendered, so no dialog reference is ever captured.
    if (!_isIntuneDeployAllowedForOrg)
      return;
    
    builder.OpenComponent<Button>(0);
    builder.AddComponentParameter(1, "Style", ButtonStyle.Secondary);
    builder.AddComponentParameter(2, "Class", "mr-1");
    builder.AddComponentParameter(3, "IconClass", "fas fa-asterisk");
    builder.AddComponentParameter(4, "Disabled", _isViewPermissionMissing);
    builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, ShowIntuneDeployClick));
    builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
      content.AddContent(7, LocalizationHelper.Localize(this, "ShowIntuneDeploySettings"))));
    builder.CloseComponent();
    
    builder.OpenComponent<ModalDialog>(8);
    builder.AddComponentParameter(9, "Title", LocalizationHelper.Localize(this, "IntuneDeploySettings"));
    builder.AddComponentParameter(10, "ShowOkButton", true);
    builder.AddComponentParameter(11, "OkButtonCaption", LocalizationHelper.Localize(this, "Save"));
    builder.AddComponentParameter(12, "OkButtonDisabled", !_allowEdit);
    builder.AddComponentParameter(13, "OnOkButtonClick", EventCallback.Factory.Create(this, Save));
    builder.AddComponentParameter(14, "ChildContent", (RenderFragment)RenderDialogContent);
    builder.AddComponentReferenceCapture(15, dialog => _showIntuneDeployDialog = (ModalDialog)dialog);
    builder.CloseComponent();
  }
  
  private void RenderDialogContent(RenderTreeBuilder builder)
  {
    if (_model == null)
    {
      builder.OpenComponent<Spinner>(0);
      builder.CloseComponent();
      return;
    }
    
    // Unchecking Enabled only hides the three options below; their values stay in the model and
    // are still sent on Save.
    AddCheckBoxGroup(builder, 1, x => x.Enabled, _model.Enabled, value => _model.Enabled = value);
    
    if (_model.Enabled)
    {
      AddCheckBoxGroup(builder, 2, x => x.AssignRequiredAllDevices, _model.AssignRequiredAllDevices, value => _model.AssignRequiredAllDevices = value);
      builder.AddMarkupContent(3, "\n");
      AddCheckBoxGroup(builder, 4, x => x.AssignRequiredAllUsers, _model.AssignRequiredAllUsers, value => _model.AssignRequiredAllUsers = value);
      builder.AddMarkupContent(5, "\n");
      AddCheckBoxGroup(builder, 6, x => x.LinkToEsp, _model.LinkToEsp, value => _model.LinkToEsp = value);
    }
  }
  
  /// <summary>
  /// The region scopes sequence numbers, so every call can reuse 0 to 6 while the outer sequence
  /// tells calls apart. The expression is used only to look up the localized label, and isChecked
  /// is the value read at render time.
  /// </summary>
  private void AddCheckBoxGroup(RenderTreeBuilder builder, int sequence, Expression<Func<WindowsAgentIntuneDeploySettingsViewUi, bool>> property, bool isChecked, Action<bool> setChecked)
  {
    builder.OpenRegion(sequence);
    builder.OpenComponent<FormGroup>(0);
    builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(group =>
    {
      group.OpenComponent<CheckBox>(2);
      group.AddComponentParameter(3, "Disabled", !_allowEdit);
      group.AddComponentParameter(4, "Label", LocalizationHelper.Localize(_model, property));
      group.AddComponentParameter(5, "Checked", isChecked);
      // The callback targets this component, so after each toggle it re-renders; toggling Enabled
      // then shows or hides the other options.
      group.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
      group.CloseComponent();
    }));
    builder.CloseComponent();
    builder.CloseRegion();
  }
}

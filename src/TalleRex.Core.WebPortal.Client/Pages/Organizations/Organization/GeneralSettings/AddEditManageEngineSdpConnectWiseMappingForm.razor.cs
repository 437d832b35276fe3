/*
 * Keeps an EditContext tied to the MappingField parameter and, on SaveMappingField, validates
 * through the rendered form, trims both values, then adds or updates the mapping through the
 * controller. Whether it adds or updates depends only on whether Id is zero. Success and failure
 * are both shown as toasts, and the bool result tells the caller whether the mapping was stored.
 * The form reference is set only after render, so saving before then returns false.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;

public partial class AddEditManageEngineSdpConnectWiseMappingForm : ComponentBase
{
    private EditContext? _editContext;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;
    [Inject]
    private IStringLocalizer<AddEditManageEngineSdpConnectWiseMappingForm> Loc { get; set; } = null!;
    [Inject]
    private IJSRuntime JS { get; set; } = null!;
    [Inject]
    private IManageEngineSdpController ManageEngineSdpController { get; set; } = null!;

    [Parameter]
    public ManageEngineSdpConnectWiseMappingUi MappingField { get; set; } = null!;

    protected override void OnParametersSet()
    {
        // A new EditContext is built only when a different model instance arrives, so re-renders
        // with the same object keep their validation state.
        if (MappingField != null && _editContext?.Model != MappingField)
            _editContext = new EditContext(MappingField);
    }

    public async Task<bool> SaveMappingField()
    {
        // Any missing piece or failed validation returns false without calling the controller.
        if (MappingField == null || _editContext == null || _form == null || !await _form.Validate())
        {
            return false;
        }

        // Trimming runs after validation, so validation checks the untrimmed text; a null value
        // stays null.
        MappingField.ManageEngineValue = MappingField.ManageEngineValue?.Trim();
        MappingField.CwValue = MappingField.CwValue?.Trim();

        try
        {
            // Id 0 marks a mapping that has not been stored yet.
            if (MappingField.Id == 0)
            {
                await ManageEngineSdpController.AddManageEngineSdpConnectWiseMapping(MappingField);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "SuccessMessage.MappingFieldAdded"));
            }
            else
            {
                await ManageEngineSdpController.UpdateManageEngineSdpConnectWiseMapping(MappingField);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "SuccessMesssage.MappingFieldUpdated"));
            }

            return true;
        }
        catch (Exception ex)
        {
            // Exceptions are toasted and reported as false rather than rethrown.
            await ErrorHelper.ToastError(JS, ex);
            return false;
        }
    }
}

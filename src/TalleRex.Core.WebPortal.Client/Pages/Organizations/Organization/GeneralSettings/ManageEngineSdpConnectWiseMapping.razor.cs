/*
 * Code-behind for the page that lists, adds, edits and deletes mapping entries for the
 * organization item given by OrgItemId, all through the injected controller. Opening the modal
 * stores a working entry in _mappingField, which the add/edit title logic reads. Saving is handed
 * to the form component, and only a successful save closes the modal and reloads the table.
 * Deleting asks for confirmation first, removes the entry through the controller, reloads the
 * table and tracks the affected row in _deletingId while the request runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings
{
    public partial class ManageEngineSdpConnectWiseMapping
    {

        [Inject]
        private IStringLocalizer<ManageEngineSdpConnectWiseMapping> Loc { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IconsService Icons { get; set; } = null!;
        [Inject]
        private IManageEngineSdpController ManageEngineSdpController { get; set; } = null!;

        [Parameter]
        public int OrgItemId { get; set; }

        private ISimpleTable _table = null!;
        private ModalDialog _addEditMappingFieldModal = null!;
        private AddEditManageEngineSdpConnectWiseMappingForm _addEditMappingFieldForm = null!;
        private int? _deletingId;

        private ManageEngineSdpConnectWiseMappingUi? _mappingField;

        /// <summary>
        /// Any load failure is shown as a five-second toast, and the method returns an empty array,
        /// so callers get no rows instead of an exception.
        /// </summary>
        private async Task<ManageEngineSdpConnectWiseMappingUi[]> GetMappingFields()
        {
            try
            {
                return (await ManageEngineSdpController.GetManageEngineSdpConnectWiseMapping(OrgItemId)).ToArray();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, Loc["ErrorMessage.GetMappingFieldsLoading"], 5000);
            }
            return [];
        }

        /// <summary>
        /// A null argument means adding: a new entry for this organization gets Company and Status
        /// as default types and empty values, with Id left unset. Otherwise the fields are copied
        /// into a new object, so form edits change the copy, not the passed row.
        /// </summary>
        private async Task OpenAddEditMappingFieldModal(ManageEngineSdpConnectWiseMappingUi? mappingField)
        {
            if (mappingField == null)
            {
                _mappingField = new ManageEngineSdpConnectWiseMappingUi
                {
                    ItemId = OrgItemId,
                    MappingType = ManageEngineSdpMappingType.Company,
                    FieldType = ManageEngineSdpMappingFieldType.Status,
                    ManageEngineValue = string.Empty,
                    CwValue = string.Empty
                };
            }
            else
            {
                _mappingField = new ManageEngineSdpConnectWiseMappingUi
                {
                    Id = mappingField.Id,
                    ItemId = mappingField.ItemId,
                    MappingType = mappingField.MappingType,
                    FieldType = mappingField.FieldType,
                    ManageEngineValue = mappingField.ManageEngineValue,
                    CwValue = mappingField.CwValue
                };
            }

            await _addEditMappingFieldModal.OpenDialog();
        }

        private async Task AddEditMappingField()
        {
            // Until the form component reference is assigned, a save request does nothing.
            if (_addEditMappingFieldForm == null)
            {
                return;
            }

            bool saved = false;
            try
            {
                // The busy state is set before saving and cleared in finally, so the dialog is
                // released even when saving throws.
                _addEditMappingFieldModal.SetInProcess(true);
                saved = await _addEditMappingFieldForm.SaveMappingField();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, null, 5000);
            }
            finally
            {
                _addEditMappingFieldModal.SetInProcess(false);
            }

            // saved stays false if saving throws or returns false, so the modal stays open with
            // the user's input.
            if (saved)
            {
                await _addEditMappingFieldModal.Close();
                await _table.Reload(true);
            }
        }

        private string GetAddEditModalTitle()
        {
            // With no working entry, or one whose Id is 0, the dialog is titled as adding.
            if (_mappingField == null || _mappingField.Id == 0)
            {
                return Loc["AddMappingFieldTitle"];
            }

            return Loc["EditMappingFieldTitle"];
        }

        private async Task DeleteMappingField(int mappingId)
        {
            if (!await JsHelper.ConfirmYesNo(JS, Loc["DeleteMappingFieldConfirm"], "brilalin-trash", true))
            {
                return;
            }

            // _deletingId marks the row being removed for the duration of the request. The finally
            // block clears it on both success and failure.
            _deletingId = mappingId;
            try
            {
                await ManageEngineSdpController.RemoveManageEngineSdpConnectWiseMapping(OrgItemId, mappingId);
                // The table reloads before the success toast, so a reload failure shows an error
                // toast even though the removal already succeeded.
                await _table.Reload(true);
                await JsHelper.ToastSuccess(JS, Loc["SuccessMessage.DeleteMappingField"], null, 5000);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, null, 5000);
            }
            finally
            {
                _deletingId = null;
            }
        }

    }
}

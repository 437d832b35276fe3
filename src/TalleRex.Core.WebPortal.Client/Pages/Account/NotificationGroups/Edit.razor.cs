/*
 * Edits the general settings of a notification group and can delete it. On initialization the
 * loaded group's recipient ids are copied into a working array. On submit the form is validated,
 * recipients are rebuilt from that array, the update is sent and a toast is shown; Save and Exit
 * then returns to the group index. Delete asks for confirmation first and navigates to the index
 * once it succeeds.
 */
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/notification-groups/edit")]
    public partial class Edit : NotificationGroupEditBase
    {
        /// <summary>
        /// Stays null until assigned; HandleSubmit returns early while it is null.
        /// </summary>
        EditForm _editForm;
        /// <summary>
        /// Starts empty, so a group without recipients is saved with an empty recipient array.
        /// </summary>
        int[] _recipientsIds = [];

        bool _isDeleting;
        bool _isUpdating;

        SubmitButtonsPanel _buttonsPanel;

        protected override void OnInitialized()
        {
            // Set before the base initialization runs, so General is already the current tab then.
            CurrentTab = NotificationGroupTabs.General;
            base.OnInitialized();
        }

        protected override async Task InitializeAsync()
        {
            try
            {
                // When the group or its recipients are null, the working array stays empty.
                if (NotificationGroup?.Recipients != null)
                    _recipientsIds = NotificationGroup.Recipients.Select(r => r.Id).ToArray();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        async Task HandleSubmit(EditContext context)
        {
            if (_editForm == null || NotificationGroup == null)
                return;

            // A failed validation returns before the updating flag is set.
            if (!await _editForm.Validate())
                return;

            try
            {
                _isUpdating = true;
                // Recipients are replaced by objects that carry only an id; ids [3, 7] become two
                // recipients with Id 3 and Id 7.
                NotificationGroup.Recipients = _recipientsIds.Select(id => new NotificationGroupPeerUi { Id = id }).ToArray();
                await Controller.UpdateNotificationGroup(NotificationGroup);
                UpdateCachedGroupName();
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "NotificationGroupUpdatedSuccessfully"));

                // Only a Save and Exit submit leaves the page; a plain save stays on it.
                if (_buttonsPanel.IsSaveAndExitSubmit)
                    NavigationManager.NavigateTo(
                        UrlInfo.BuildUrl(
                            Control.NotificationGroups_Index,
                            UserId));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Runs after both a successful update and a caught failure.
            _isUpdating = false;
        }

        async Task DeleteNotificationGroup()
        {
            // Cancelling the dialog, or a null group, exits without any call. The group name fills
            // the confirmation text.
            if (NotificationGroup == null || !await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize(this, "ConfirmDelete"), NotificationGroup.Name)))
                return;

            try
            {
                _isDeleting = true;

                await Controller.DeleteNotificationGroup(NotificationGroupId);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "NotificationGroupDeletedSuccessfully"));

                NavigationManager.NavigateTo(
                    UrlInfo.BuildUrl(
                        Control.NotificationGroups_Index,
                        UserId));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isDeleting = false;
            }
        }
    }
}

/*
 * Runs a modal for editing an Azure guest user. OpenDialog resets state, opens the dialog and
 * fetches the user. UpdateClick saves the display name and expiration, notifies the parent through
 * OnSave, then closes. The counter _loadVersion marks each open, retry or close, and async work
 * that finds it changed drops its results so they do not overwrite the current session.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers
{
    public partial class EditGuestUser : ComponentBase
    {
        private ModalDialog _editDialogRef;
        private EditGuestUserUi _editModel = new();
        private Guid _objectId;
        /// <summary>
        /// Incremented by OpenDialog, RetryLoadAsync and InvalidatePendingLoad; async work captures
        /// it and compares it after each await.
        /// </summary>
        private int _loadVersion;
        private bool _isLoading;
        private bool _isSaving;
        private string _loadErrorMessage;

        [Inject] IJSRuntime Js { get; set; }
        [Inject] private IAzureGuestUsersController GuestUsersController { get; set; }

        [Parameter]
        public EventCallback<GuestUserUi> OnSave { get; set; }

        [Parameter]
        public int OrgItemId { get; set; }

        public async Task OpenDialog(Guid objectId)
        {
            // Capturing the new value makes any load still running from an earlier open stale.
            int loadVersion = ++_loadVersion;
            _objectId = objectId;
            _editModel = new EditGuestUserUi();
            _loadErrorMessage = null;
            _isLoading = true;
            _isSaving = false;

            // Renders the reset loading state and yields before the dialog opens.
            StateHasChanged();
            await Task.Yield();

            await _editDialogRef.OpenDialog();
            await LoadGuestUserAsync(loadVersion);
        }

        private async Task LoadGuestUserAsync(int loadVersion)
        {
            // Exits if another open, retry or close happened before this load started.
            if (loadVersion != _loadVersion)
                return;

            _isLoading = true;
            _loadErrorMessage = null;

            try
            {
                EditGuestUserUi guestUser = await GuestUsersController.GetGuestUser(OrgItemId, _objectId);
                // If the dialog was reopened mid-fetch (captured 3, current 4), the old user is
                // dropped.
                if (loadVersion == _loadVersion)
                    _editModel = guestUser;
            }
            catch (Exception ex)
            {
                if (loadVersion != _loadVersion)
                    return;

                _loadErrorMessage = this.Localize("LoadErrorDescription");
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                if (loadVersion == _loadVersion)
                {
                    _isLoading = false;
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        private Task RetryLoadAsync()
        {
            // A new version stops a slower earlier load from overwriting the retried result.
            int loadVersion = ++_loadVersion;
            return LoadGuestUserAsync(loadVersion);
        }

        private Task CloseDialogAsync()
        {
            InvalidatePendingLoad();
            return _editDialogRef.Close();
        }

        private Task OnDialogClosed()
        {
            // A close during a save keeps the version, so the save can still finish, call OnSave
            // and show its toast.
            if (!_isSaving)
                InvalidatePendingLoad();

            return Task.CompletedTask;
        }

        private void InvalidatePendingLoad()
        {
            // Bumping the version orphans any in-flight load or save.
            _loadVersion++;
            _isLoading = false;
            _isSaving = false;
        }

        private async Task UpdateClick()
        {
            // Values are captured before any await, so a reset of _editModel during the calls does
            // not change what is sent.
            int sessionVersion = _loadVersion;
            int orgItemId = OrgItemId;
            Guid objectId = _editModel.ObjectId;
            string displayName = _editModel.DisplayName ?? string.Empty;
            string emailAddress = _editModel.EmailAddress;
            // ExpirationTimeInDays.Value is read only when expiration is defined; otherwise 0 is
            // sent.
            int expirationDays = _editModel.IsExpirationDefined
                ? _editModel.ExpirationTimeInDays.Value
                : 0;

            _isSaving = true;
            try
            {
                await GuestUsersController.SetGuestUserDisplayName(
                    orgItemId,
                    objectId.ToString(),
                    displayName);

                await GuestUsersController.UpdateGuestUserExpirationTime(
                    orgItemId,
                    objectId,
                    expirationDays);

                // After each await, the follow-up steps stop if the dialog was closed or reopened;
                // the server updates already made stay in place.
                if (sessionVersion != _loadVersion)
                    return;

                await OnSave.InvokeAsync(new GuestUserUi
                {
                    DisplayName = displayName,
                    EmailAddress = emailAddress
                });

                if (sessionVersion != _loadVersion)
                    return;

                await JsHelper.ToastSuccess(Js, this.Localize("UpdateSuccess"));

                if (sessionVersion == _loadVersion)
                    await CloseDialogAsync();
            }
            catch (Exception ex)
            {
                if (sessionVersion == _loadVersion)
                    await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // A stale save leaves _isSaving alone because InvalidatePendingLoad or OpenDialog
                // has already reset it.
                if (sessionVersion == _loadVersion)
                    _isSaving = false;
            }
        }
    }
}

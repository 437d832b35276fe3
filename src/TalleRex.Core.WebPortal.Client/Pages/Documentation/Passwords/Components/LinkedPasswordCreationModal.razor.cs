/*
 * Modal dialog that creates a new password already tagged with one linked item. OpenDialog looks
 * up the display name for that item, builds a new edition model holding UserId and the tag, and
 * then opens the dialog. OkClick checks the editor, asks for confirmation, calls Create, closes
 * the dialog and raises OnSuccess. Both methods save the parameter tuple before they await and
 * stop if the parent changed those parameters or the component was disposed in the meantime. The
 * _isOpening and _isSaving flags stop calls from overlapping, and OnClosed clears the model so the
 * next open starts from scratch.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
 using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;

public partial class LinkedPasswordCreationModal : IDisposable
{
    [Inject] private IconsService Icons { get; set; }
    [Inject] private IJSRuntime js { get; set; }
    [Inject] private IActiveUserEditController activeUserEdit { get; set; }
    [Inject] private IDocController doc { get; set; }
    [Inject] private IDocPasswordsController docPasswords { get; set; }

    private ModalDialog _modal;
    private PasswordEditor _PasswordEditor;
    private string ModalTitle => LocalizationHelper.Localize<LinkedPasswordCreationModal>(this, "ModalTitle");

    private DocPasswordEditionModel _model;
    private bool _shown;
    private bool _isSaving;
    private bool _isOpening;
    private bool _disposed;

    [Parameter, EditorRequired] public int LinkedItemId { get; set; }
    [Parameter, EditorRequired] public DocTagType LinkedItemType { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public EventCallback OnSuccess { get; set; }
    [Parameter] public EventCallback<Exception> OnError { get; set; }

    /// <summary>
    /// Clearing _shown and _model here lets OkClick tell, after its save returns, that the dialog
    /// was closed while the save was running.
    /// </summary>
    private void OnClosed()
    {
        _shown = false;
        _model = null;
        StateHasChanged();
    }

    public async Task OpenDialog()
    {
        // Opening is ignored while a save or another open is still running, or after disposal.
        if (_isSaving || _isOpening || _disposed)
        {
            return;
        }

        // Capture the tag context (UserId, LinkedItemId, LinkedItemType, OrgItemId) we're opening for.
        var context = (UserId, LinkedItemId, LinkedItemType, OrgItemId);
        _isOpening = true;

        try
        {
            var tagName = await GetTagName();
            // The tag lookup is awaited, so the parameters may have changed in the meantime; if
            // they did, the fetched name belongs to a different item and is thrown away.
            if (_disposed || context != (UserId, LinkedItemId, LinkedItemType, OrgItemId))
            {
                return;
            }

            _model = new DocPasswordEditionModel
            {
                AllowEditNotifyOnAccess = true,
            };

            var linkedTag = new DocTag
            {
                Id = LinkedItemId,
                Type = LinkedItemType,
                Name = tagName,
            };

            _model.UserId = UserId;
            // Union adds the linked tag only once, even if the new model's default tags already
            // contain an equal tag.
            _model.Tags = _model.Tags
                .Union([linkedTag])
                .ToArray();
            _shown = true;

            // The component re-renders with the new model before the dialog itself opens.
            StateHasChanged();
            await _modal.OpenDialog();
        }
        catch (Exception ex)
        {
            if (!_disposed)
            {
                await ErrorHelper.ToastError(js, ex);
            }
        }
        finally
        {
            _isOpening = false;
        }
    }

    private async Task OkClick()
    {
        if (_disposed || _isSaving || !_shown || _model == null || _PasswordEditor == null || !_PasswordEditor.Validate())
        {
            return;
        }

        // The model is captured locally so that the check after Create can see whether the dialog
        // still shows this same model instance.
        var model = _model;
        var context = (UserId, LinkedItemId, LinkedItemType, OrgItemId);

        _isSaving = true;
        // The dialog stays marked in process while the confirmation is showing, and the finally
        // block below always resets it.
        _modal.SetInProcess(true);

        try
        {
            if (!await JsHelper.Confirm(js, LocalizationHelper.Localize<LinkedPasswordCreationModal>(this, "ConfirmCreate"), Icons.Class(IconUi.PlusSquare)))
            {
                return;
            }

            if (_disposed || context != (UserId, LinkedItemId, LinkedItemType, OrgItemId))
            {
                return;
            }

            var spinner = await JsHelper.ShowSpinner(js);
            try
            {
                await docPasswords.Create(model, null);

                // The parent may have re-targeted the creation when the save call returned.
                if (_disposed || context != (UserId, LinkedItemId, LinkedItemType, OrgItemId))
                {
                    return;
                }

                // If the user closed the dialog or a new model replaced this one during the save,
                // the dialog is left alone, but OnSuccess still fires.
                if (_shown && ReferenceEquals(_model, model))
                {
                    await _modal.Close();
                }

                await OnSuccess.InvokeAsync();
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception ex)
        {
            if (!_disposed)
            {
                // Errors go to the parent when it supplied OnError; otherwise they appear as a
                // toast.
                if (OnError.HasDelegate)
                {
                    await OnError.InvokeAsync(ex);
                }
                else
                {
                    await ErrorHelper.ToastError(js, ex);
                }
            }
        }
        finally
        {
            _isSaving = false;

            // The modal is not touched after disposal.
            if (!_disposed)
            {
                _modal.SetInProcess(false);
            }
        }
    }

    /// <summary>
    /// Dispose only sets the flag, and running open or save calls check it after each await.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
    }

    private async Task<string> GetTagName()
    {
        // Only an OrgUser tag with a positive OrgItemId uses the active-user lookup; when
        // OrgItemId is null or 0, the general doc lookup is used.
        if (LinkedItemType == DocTagType.OrgUser && OrgItemId is > 0)
        {
            return await GetActiveUserTagName(OrgItemId.Value, LinkedItemId);
        }

        return await doc.GetTagName(UserId, LinkedItemType, LinkedItemId);
    }

    private async Task<string> GetActiveUserTagName(int orgItemId, int accountId)
    {
        try
        {
            return await activeUserEdit.GetActiveUserDisplayName(orgItemId, accountId);
        }
        catch
        {
            // If the lookup fails, the name falls back to the account id, so 42 gives "User #42";
            // errors from doc.GetTagName are not caught here and reach OpenDialog's toast.
            return $"User #{accountId}";
        }
    }
}

/*
 * Drives a two-step document access request inside a modal dialog. OpenDialog resets the
 * per-request state, stores the target record, opens the dialog and loads the confirmation types
 * once, keeping them for later openings. HandleOkButton is the single entry point for the OK
 * button: the first press sends a confirmation code and stores the returned request id, and the
 * next press submits that id with the entered code and reason, raises OnSuccess and closes the
 * dialog. The loading, sending and code-sent flags together decide whether the button is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public partial class DocAccessRequestCreationModal : ComponentBase
{
    /// <summary>
    /// Stays null until the first successful load and is never cleared, so later openings reuse it;
    /// sorting makes FirstOrDefault pick the lowest enum value.
    /// </summary>
    private SortedDictionary<DocAccessRequestConfirmType, string>? _confirmTypes;
    private DocAccessRequestConfirmType _confirmType;
    private Guid _requestId = Guid.Empty;
    private string _code = string.Empty;
    private string _reasonForAccess = string.Empty;
    private bool _isLoading = true;
    private ModalDialog? _modalDialogRef;
    private DocItemType _recordType;
    private bool _codeSent;
    private bool _isSending;
    private bool _showReasonForElevation;
    private int _recordId;

    [Parameter] public string? TitleIconClass { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter, EditorRequired] public EventCallback OnSuccess { get; set; }

    [Inject] private IDocAccessController DocAccessController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Before a code is sent, the selected type must be one of the loaded types; afterwards a
    /// non-blank code is required. If the types failed to load, ContainsKey yields null, null !=
    /// true, so the button stays disabled.
    /// </summary>
    private bool IsSubmitDisabled =>
        _isLoading ||
        _isSending ||
        (!_codeSent && _confirmTypes?.ContainsKey(_confirmType) != true) ||
        (_codeSent && string.IsNullOrWhiteSpace(_code));

    public bool IsLoading
    {
        get => _isLoading;
        // Re-renders only on an actual change, so repeated assignments cost nothing.
        set
        {
            if (_isLoading == value) return;
            _isLoading = value;
            StateHasChanged();
        }
    }

    public async Task OpenDialog(int recordId, DocItemType recordType, bool showReasonForElevation)
    {
        IsLoading = true;
        try
        {
            ResetData();
            _recordId = recordId;
            _recordType = recordType;
            _showReasonForElevation = showReasonForElevation;
            // The dialog is shown before the types are fetched, so the loading state is visible
            // while the request runs.
            await _modalDialogRef!.OpenDialog();

            if (_confirmTypes is null)
                _confirmTypes = new SortedDictionary<DocAccessRequestConfirmType, string>(
                    (await DocAccessController.GetDocAccessRequestConfirmTypes())
                    .ToDictionary(key => key, key => key.Localize()));

            // With an empty dictionary this yields the enum default, which is not a key, so
            // submitting stays disabled.
            _confirmType = _confirmTypes.FirstOrDefault().Key;

            // With only one option there is nothing to choose, so the code is sent without waiting
            // for the OK button.
            if (_confirmTypes.Count == 1)
                await SendCode();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Record fields and the cached confirmation types are left as they are; OpenDialog overwrites
    /// the record fields right after this call.
    /// </summary>
    private void ResetData()
    {
        _code = string.Empty;
        _reasonForAccess = string.Empty;
        _requestId = Guid.Empty;
        _confirmType = default;
        _codeSent = false;
        _isSending = false;
    }

    private async Task SendCode()
    {
        try
        {
            // On failure the error is toasted and _codeSent stays false, so the next OK press
            // tries sending again.
            _requestId = await DocAccessController.SendRequestItemAccessCreationConfirm(_confirmType);
            _codeSent = true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task Confirm()
    {
        try
        {
            // If this throws, OnSuccess is not raised and the dialog stays open, keeping the
            // entered code for a retry.
            await DocAccessController.RequestAccess(UserId, _requestId, _code, _recordType, _recordId, _reasonForAccess);
            await OnSuccess.InvokeAsync();
            await _modalDialogRef!.Close();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task HandleOkButton()
    {
        // Rechecks the same gate as the button, so a call made while a request is still running
        // returns here.
        if (IsSubmitDisabled)
            return;

        _isSending = true;
        _modalDialogRef!.SetInProcess(true);
        try
        {
            if (!_codeSent)
            {
                await SendCode();
                return;
            }

            await Confirm();
        }
        finally
        {
            _isSending = false;
            _modalDialogRef.SetInProcess(false);
        }
    }
}

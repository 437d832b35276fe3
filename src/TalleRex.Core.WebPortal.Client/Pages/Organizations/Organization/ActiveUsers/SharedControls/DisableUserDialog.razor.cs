using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Asks for the ticket number, reason and clean-up options before users are disabled. The options
/// the organization preselects or locks come from IUserActionsController.GetDisableUserDialogModel.
/// </summary>
public partial class DisableUserDialog : ComponentBase
{
    private ModalDialog? _modalDialog;
    private DisableUserDialogModelUi? _model;
    private string? _ticketNumber;
    private string? _reason;
    private string? _password;

    [Inject] public IUserActionsController UserActionsController { get; set; } = null!;
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnOkButtonClick { get; set; }

    public async Task OpenDisableUserDialog()
    {
        _ticketNumber = null;
        _reason = null;
        _password = null;
        _model = await UserActionsController.GetDisableUserDialogModel(OrgItemId);
        StateHasChanged();
        if (_modalDialog is not null)
            await _modalDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _modalDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        if (_modalDialog is not null)
            await _modalDialog.Close();
    }

    /// <summary>
    /// The disable action with what the dialog holds; the caller fills in the accounts and organization.
    /// </summary>
    public DoActionOptions GetDisableUserOptions()
    {
        var selected = _model?.SelectedOptions ?? [];
        bool? Has(DisableUserOptionUi option) => selected.Contains(option);

        return new DoActionOptions
        {
            SelectedAction = UserActionTypes.Disable,
            DisabledTicketNumber = _ticketNumber,
            DisabledReason = _reason,
            DisableUserOptionsUi = new DisableUserOptionsUi
            {
                RemoveAllRules = Has(DisableUserOptionUi.RemoveAllRules),
                ResetPassword = Has(DisableUserOptionUi.ResetPassword),
                RemoveAllMobileDevices = Has(DisableUserOptionUi.RemoveAllMobileDevices),
                RemoveFromAllGroups = Has(DisableUserOptionUi.RemoveFromAllGroups),
                HideFromGlobalAddressList = Has(DisableUserOptionUi.HideFromGlobalAddressList),
                Password = selected.Contains(DisableUserOptionUi.ResetPassword) && _model!.CanSetPassword ? _password : null,
                RevokeAllSessions = Has(DisableUserOptionUi.RevokeAllSessions),
                DisableOneDriveSharing = Has(DisableUserOptionUi.DisableOneDriveSharing),
                RemoveLicenses = Has(DisableUserOptionUi.RemoveLicenses),
                SuspendThirdPartyLicenses = Has(DisableUserOptionUi.SuspendThirdPartyLicenses)
            }
        };
    }

    private void SetOption(DisableUserOptionUi option, bool value)
    {
        if (_model is null || _model.LockedOptions.Contains(option))
            return;
        _model.SelectedOptions.Remove(option);
        if (value)
            _model.SelectedOptions.Add(option);
    }
}

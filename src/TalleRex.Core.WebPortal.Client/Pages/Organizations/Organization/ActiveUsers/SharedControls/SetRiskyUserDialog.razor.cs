/*
 * Wraps a ModalDialog that asks for a reason before users are marked as risky. The parent calls
 * OpenRiskyUserDialog to clear the previous reason and show the dialog. It then receives
 * OnOkButtonClick or OnCancelButtonClick from the dialog buttons. After that it can read
 * GetRiskyUserOptions, toggle SetInProcess and call CloseDialog. Text typed into the text area is
 * kept in RiskyUsersReason through the ValueChanged callback.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class SetRiskyUserDialog : ComponentBase
{
    [Parameter]
    public EventCallback OnOkButtonClick { get; set; }

    [Parameter]
    public EventCallback OnCancelButtonClick { get; set; }

    [Inject]
    private IStringLocalizer<SetRiskyUserDialog> L { get; set; }

    /// <summary>
    /// Set by the reference capture during rendering, so it is null until the dialog has rendered
    /// once; SetInProcess checks for that.
    /// </summary>
    private ModalDialog _setRiskyUsersDialog;

    public string RiskyUsersReason { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", (string)L["SetRiskyUsersDialogTitle"]);
        builder.AddComponentParameter(2, "ShowMessageBox", true);
        builder.AddComponentParameter(3, "Width", "600px");
        builder.AddComponentParameter(4, "OkButtonCaption", (string)L["SetRiskyUsersDialogBtn"]);
        builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, OnOkButtonClick));
        builder.AddComponentParameter(6, "OnCancelButtonClick", EventCallback.Factory.Create(this, OnCancelButtonClick));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EditorWithLabel>(8);
            content.AddComponentParameter(9, "Label", (string)L["Reason"]);
            content.AddAttribute(10, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(11);
                editor.AddComponentParameter(12, "Rows", (int?)6);
                editor.AddComponentParameter(13, "Value", RiskyUsersReason);
                // Each edit writes back to RiskyUsersReason, which is what GetRiskyUserOptions
                // later reads.
                editor.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { RiskyUsersReason = value; }));
                editor.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(15, value => { _setRiskyUsersDialog = (ModalDialog)value; });
        builder.CloseComponent();
    }

    public async Task OpenRiskyUserDialog()
    {
        // Cleared before opening so text from a previous use is neither shown nor sent again.
        RiskyUsersReason = null;
        await _setRiskyUsersDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        if (_setRiskyUsersDialog != null)
            _setRiskyUsersDialog.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        await _setRiskyUsersDialog.Close();
    }

    /// <summary>
    /// Builds the action request with SetAsRiskUser and the current reason, which is null if
    /// nothing was typed since the dialog opened.
    /// </summary>
    public DoActionOptions GetRiskyUserOptions() =>
        new DoActionOptions()
        {
            SelectedAction = UserActionTypes.SetAsRiskUser,
            SetRiskyUserOptionsUi = new SetRiskyUserOptionsUi()
            {
                Reason = RiskyUsersReason
            }
        };
}

/*
 * Shows a modal dialog with two dropdowns, one for the new-mail signature and one for the reply
 * signature, both filled from the same list of the organization's email signatures. A parent calls
 * OpenSignatureDialog through a component reference. That call loads the signatures for OrgItemId,
 * builds the dropdown items and then opens the modal. Pressing OK runs SetMailboxSignature, which
 * applies both chosen signature IDs to every selected mailbox by user principal name. While it
 * runs a spinner is shown, and the outcome is reported as a success or error toast.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;

public class SignatureMailboxAction : ComponentBase
{
    #region [ Injects ]

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<SignatureMailboxAction> Loc { get; set; }

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }

    [Inject]
    private IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; }

    #endregion

    #region [ Components ]

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the component
    /// has rendered once, and OpenSignatureDialog depends on that first render.
    /// </summary>
    private ModalDialog _mailboxSignatureModalDialog = null!;

    #endregion

    #region [ Fields ]

    private DropdownItem<int>[] _mailboxSignatures = null!;
    /// <summary>
    /// Holds dropdown keys, where 0 is the default entry. Neither selection is reset when the
    /// dialog is reopened, so the previous choice carries over.
    /// </summary>
    private int _mailboxSignatureSelected;
    private int _replySignatureSelected;

    #endregion

    #region [ Paras ]

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public IEnumerable<EOMailboxRow> SelectedItems { get; set; } = null!;

    #endregion

    #region [ Layout ]

    /// <summary>
    /// The sequence numbers 0 to 20 are written by hand. Each must stay unique and constant across
    /// renders so Blazor can diff the tree correctly.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Signature dialog
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", (string)Loc["ModalTitle"]);
        builder.AddComponentParameter(2, "Width", "800px");
        builder.AddComponentParameter(3, "OnOkButtonClick",
            EventCallback.Factory.Create(this, SetMailboxSignature));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            // New mail signature
            dialogBuilder.OpenComponent<EditorWithLabel>(5);
            dialogBuilder.AddComponentParameter(6, "Label", (string)Loc["ModalLabel.NewSignature"]);
            dialogBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenComponent<Dropdown<int>>(8);
                // Both dropdowns bind to the same array, so reloading the signatures updates both
                // lists together.
                editorBuilder.AddComponentParameter(9, "Items", (IEnumerable<DropdownItem<int>>)_mailboxSignatures);
                editorBuilder.AddComponentParameter(10, "SelectedKey", _mailboxSignatureSelected);
                editorBuilder.AddComponentParameter(11, "SelectedKeyChanged",
                    EventCallback.Factory.Create<int>(this, value => { _mailboxSignatureSelected = value; }));
                editorBuilder.CloseComponent();
            }));
            dialogBuilder.CloseComponent();
            dialogBuilder.AddMarkupContent(12, "\r\n    ");

            // Reply signature
            dialogBuilder.OpenComponent<EditorWithLabel>(13);
            dialogBuilder.AddComponentParameter(14, "Label", (string)Loc["ModalLabel.ReplySignature"]);
            dialogBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenComponent<Dropdown<int>>(16);
                editorBuilder.AddComponentParameter(17, "Items", (IEnumerable<DropdownItem<int>>)_mailboxSignatures);
                editorBuilder.AddComponentParameter(18, "SelectedKey", _replySignatureSelected);
                editorBuilder.AddComponentParameter(19, "SelectedKeyChanged",
                    EventCallback.Factory.Create<int>(this, value => { _replySignatureSelected = value; }));
                editorBuilder.CloseComponent();
            }));
            dialogBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(20, value => _mailboxSignatureModalDialog = (ModalDialog)value);
        builder.CloseComponent();
    }

    #endregion

    #region [ Methods ]

    /// <summary>
    /// The signatures are loaded before the dialog opens, so each opening shows the organization's
    /// current list. If loading throws, the dialog does not open.
    /// </summary>
    public async Task OpenSignatureDialog()
    {
        await GetMailboxSignatures();
        await _mailboxSignatureModalDialog.OpenDialog();
    }

    private async Task GetMailboxSignatures()
    {
        // Builds the dropdown items in order: the localized default at key 0 first, then each
        // signature keyed by its ID, with a null Name shown as empty. For example, signatures with
        // IDs 3 and 7 produce items 0, 3 and 7.
        EmailSignatureUi[] signatures = await OrganizationSharedController.GetOrganizationEmailSignatures(OrgItemId);

        // Convert to KeyValuePairs
        List<KeyValuePair<int, string>> signaturesKeyValuePair = [];

        // Add default
        signaturesKeyValuePair.Add(new KeyValuePair<int, string>(0, Loc["DefaultValue"]!));

        // Add signatures
        foreach (EmailSignatureUi signature in signatures)
            signaturesKeyValuePair.Add(new KeyValuePair<int, string>(signature.ID, signature.Name ?? string.Empty));

        // Set to dropdown
        _mailboxSignatures = signaturesKeyValuePair.ToDropDownItems();
    }

    /// <summary>
    /// Runs as the dialog's OK callback. Both selected keys, including 0 for the default, are sent
    /// for each mailbox in SelectedItems.
    /// </summary>
    private async Task SetMailboxSignature()
    {
        // Show waiting spinner
        await using GlobalSpinner spinner =
            await JsHelper.ShowSpinner(Js, Loc["SpinnerTitle"], true);

        // Each mailbox is updated one at a time. The first failure skips the remaining mailboxes
        // and shows an error toast, while mailboxes already processed keep their new signatures.
        // The spinner is disposed after either toast when the await using scope ends.
        try
        {
            // Run for each mailbox
            foreach (EOMailboxRow row in SelectedItems)
                await ExchangeOnlineMailboxController.SetMailBoxSignaturesByAccountName(OrgItemId,
                    row.UserPrincipalName, _mailboxSignatureSelected, _replySignatureSelected);

            // Show success message
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"]);
        }
        catch (Exception ex)
        {
            // Show toast
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    #endregion
}

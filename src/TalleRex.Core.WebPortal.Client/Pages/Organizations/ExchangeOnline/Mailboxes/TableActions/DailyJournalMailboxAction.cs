/*
 * A Blazor component that turns the daily journal email on for the mailboxes selected in a table,
 * with a chosen report frequency. OpenDailyJournalEmailDialog first loads the default frequency
 * for the organization and package into the selected field and then opens the modal. The dropdown
 * in the modal is bound to that same field. The confirm button calls EnableDailyJournalEmail with
 * true, which sends the user principal names of all selected rows together with the frequency to
 * the controller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;

public class DailyJournalMailboxAction : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; }
    /// <summary>
    /// Localizer keyed by the enum type; the dropdown uses each enum member's name as the lookup
    /// key for its label.
    /// </summary>
    [Inject] private IStringLocalizer<EmailSecurityRecipientProtectionReportFrequencyEnumUi> LocReportFrequency { get; set; }

    [Inject] private IStringLocalizer<DailyJournalMailboxAction> Loc { get; set; }
    [Inject] private IEmailSecurityController EmailSecurityController { get; set; }

    private ModalDialog _mailboxDailyJournalModalDialog;
    /// <summary>
    /// Shared by the default load, the dropdown binding and the send, so the value sent is whatever
    /// the user last picked, or the loaded default.
    /// </summary>
    private EmailSecurityRecipientProtectionReportFrequencyEnumUi _mailboxProtectionReportFrequencySelected;

    /// <summary>
    /// Expression-bodied, so the two options and their localized labels are built anew on each
    /// access.
    /// </summary>
    DropdownItem<EmailSecurityRecipientProtectionReportFrequencyEnumUi>[] DropdownReportFrequency =>
    [

        new(EmailSecurityRecipientProtectionReportFrequencyEnumUi.DailyProtectionSummaryOnly, LocReportFrequency[EmailSecurityRecipientProtectionReportFrequencyEnumUi.DailyProtectionSummaryOnly.ToString()]),
        new(EmailSecurityRecipientProtectionReportFrequencyEnumUi.MondayProtectionSummaryOnly, LocReportFrequency[EmailSecurityRecipientProtectionReportFrequencyEnumUi.MondayProtectionSummaryOnly.ToString()])

    ];

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter, EditorRequired] public IEnumerable<EOMailboxRow> SelectedItems { get; set; }



    public async Task OpenDailyJournalEmailDialog()
    {
        // There is no try here, so if loading the default fails the exception reaches the caller
        // and the dialog is not opened.
        _mailboxProtectionReportFrequencySelected =
            await EmailSecurityController.GetDefaultEmailSecurityRecipientProtectionReportFrequency(OrgItemId, PackageId);

        // The dialog reference comes from the render-time capture and is null before the first
        // render.
        await _mailboxDailyJournalModalDialog.OpenDialog();
    }

    /// <summary>
    /// A controller failure is shown as an error toast instead of the info toast, and the spinner is
    /// disposed either way.
    /// </summary>
    public async Task EnableDailyJournalEmail(bool enable)
    {
        // The flag selects the spinner title only; the same flag is passed on to the controller.
        var title = enable ? Loc["EnableSpinnerTitle"] : Loc["DisableSpinnerTitle"];
        var spinner = await JsHelper.ShowSpinner(Js, title);

        try
        {
            // SelectedItems is read at send time and every row is included, with no filtering by
            // account status.
            await EmailSecurityController.SetDailyJournalEmailForMultipleUsers(OrgItemId,
                SelectedItems.Select(mailbox => mailbox.UserPrincipalName).ToArray(), enable,
                _mailboxProtectionReportFrequencySelected);

            await JsHelper.ToastInfo(Js, Loc["InfoMessage"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            if (spinner != null) await spinner.DisposeAsync();
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ModalDialog>(0);
        __builder.AddComponentParameter(1, "Title", (string)(Loc["ModalTitle"]));
        __builder.AddComponentParameter(2, "Width", "800px");
        // The confirm button always passes true; disabling happens only when other code calls
        // EnableDailyJournalEmail(false) directly.
        __builder.AddComponentParameter(3, "OnOkButtonClick", EventCallback.Factory.Create(this, (Func<Task>)(() => { return EnableDailyJournalEmail(true); })));
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<EditorWithLabel>(5);
            __builder2.AddComponentParameter(6, "Label", (string)(Loc["ModalLabel"]));
            __builder2.AddAttribute(7, "ChildContent", (RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Dropdown<EmailSecurityRecipientProtectionReportFrequencyEnumUi>>(8);
                __builder3.AddComponentParameter(9, "Items", DropdownReportFrequency);
                __builder3.AddComponentParameter(10, "SelectedKey", _mailboxProtectionReportFrequencySelected);
                // Two-way binding that writes the chosen frequency back into
                // _mailboxProtectionReportFrequencySelected.
                __builder3.AddComponentParameter(11, "SelectedKeyChanged", EventCallback.Factory.Create<EmailSecurityRecipientProtectionReportFrequencyEnumUi>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _mailboxProtectionReportFrequencySelected = __value, _mailboxProtectionReportFrequencySelected)));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.AddComponentReferenceCapture(12, __value => _mailboxDailyJournalModalDialog = (ModalDialog)__value);
        __builder.CloseComponent();
    }
}

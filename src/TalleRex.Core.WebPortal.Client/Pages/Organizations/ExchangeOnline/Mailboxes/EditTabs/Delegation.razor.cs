/*
 * Shows and saves the delegation settings of one Exchange Online mailbox as a routed, authorized
 * page. PrepareData fetches the mailbox's delegation lists and stores each in a field.
 * BuildRenderTree shows five collapsible panels, each editing one list through its own change
 * callback. On a valid submit, HandleSubmit packs all the current lists into one model and sends
 * it back through the same mailbox controller. The mailbox, organization and user identifiers, the
 * loading and updating flags, and SubmitAsync come from the EditBase base class.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs
{
    /// <summary>
    /// Only authenticated users can reach the page, which renders inside MainLayout at the
    /// delegation route.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-online/mailboxes/delegation")]
    public class Delegation : EditBase
    {
        /// <summary>
        /// Added as a bare attribute, with no value, on each div this page renders so that styles
        /// keyed to that attribute match these elements.
        /// </summary>
        private const string CssScope = "b-9elqwm6e49";

        /// <summary>
        /// Accounts offered as extra candidates to the delegation lists; also the form model. It
        /// stays null until PrepareData runs, which hides the whole form until then.
        /// </summary>
        private ExchangeOnlineAccountUi[] _mailboxes;
        private ExchangeOnlineAccountUi[] _sendOnBehalfUsers;
        private ExchangeOnlineAccountUi[] _sendAsUsers;
        private ExchangeOnlineAccountUi[] _fullAccessUsers;
        private ExchangeOnlineAccountUi[] _calendarAccessUsers;
        private ExchangeOnlineAccountUi[] _contactsAccessUsers;
        /// <summary>
        /// Identifies this page as the Delegation tab to the base class.
        /// </summary>
        protected override Tabs? Tab => Tabs.Delegation;

        /// <summary>
        /// Loads the delegation data for the mailbox selected by OrgItemId and Name, and shows any
        /// warnings returned with it.
        /// </summary>
        protected override async Task PrepareData()
        {
            // A null Name is sent as an empty string, both here and on save.
            var result = await ExchangeOnlineMailboxController.GetMailboxDelegation(OrgItemId, Name ?? string.Empty);
            // Each list that comes back null is stored as an empty array. After loading, no field
            // is null, so the form renders and the submitted model carries empty lists rather than
            // nulls.
            _mailboxes = result.Mailboxes ?? [];
            _fullAccessUsers = result.FullAccessUsers ?? [];
            _calendarAccessUsers = result.CalendarAccessUsers ?? [];
            _contactsAccessUsers = result.ContactsAccessUsers ?? [];
            _sendAsUsers = result.SendAsUsers ?? [];
            _sendOnBehalfUsers = result.SendOnBehalfUsers ?? [];
            // Warnings are shown one at a time as error toasts, each awaited in turn. A null or
            // empty Warnings array shows nothing.
            if (result.Warnings is not null && result.Warnings.Length > 0)
            {
                foreach (string warning in result.Warnings)
                    await JsHelper.ToastError(Js, warning);
            }
        }

        /// <summary>
        /// Runs only on a valid submit of the EditForm. It reads the fields as they are at that
        /// moment, so it includes every change the account lists reported through their
        /// AccountsChanged callbacks.
        /// </summary>
        private Task HandleSubmit()
        {
            // Mailboxes is sent back with the five permission lists, even though this page never
            // changes it.
            var model = new ExchangeOnlineMailboxDelegationUi
            {
                CalendarAccessUsers = _calendarAccessUsers,
                ContactsAccessUsers = _contactsAccessUsers,
                FullAccessUsers = _fullAccessUsers,
                SendAsUsers = _sendAsUsers,
                SendOnBehalfUsers = _sendOnBehalfUsers,
                Mailboxes = _mailboxes
            };

            // SubmitAsync is handed a delegate, not a started task, so the base class decides when
            // the save call runs.
            return SubmitAsync(() => ExchangeOnlineMailboxController.SaveMailboxDelegation(OrgItemId, Name ?? string.Empty, model));
        }

        /// <summary>
        /// The tree is ActiveUserLayout, then PageContainerExt, then the mailbox tabs and then the
        /// spinner or the form. Sequence numbers are fixed literals that rise through the method,
        /// which lets Blazor diff renders. Gaps, such as the missing 44 and 58, are allowed, but a
        /// number must not be reused or computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each child level is passed as a RenderFragment lambda with its own builder. Code in
            // a lambda runs only when that level renders, not when BuildRenderTree runs.
            builder.OpenComponent<ActiveUserLayout>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<PageContainerExt>(2);
                layoutBuilder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EoMailboxEditDelegation);
                layoutBuilder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_EoMailboxes);
                layoutBuilder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
                // The title ignores its string argument and always returns the Title of the
                // mailbox edit control, not the delegation control passed as Control.
                layoutBuilder.AddComponentParameter(6, "GetTitle", (Func<string, string>)(_ => Control.SpaceExchangeServer_EoMailboxesEdit.Title));
                layoutBuilder.AddComponentParameter(7, "ContainerClass", "");
                layoutBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(pageBuilder =>
                {
                    // The tab strip is rendered before the loading check, so it stays visible
                    // while the spinner shows.
                    pageBuilder.OpenComponent<MailboxTabs>(9);
                    pageBuilder.AddComponentParameter(10, "OrgItemId", OrgItemId);
                    pageBuilder.AddComponentParameter(11, "PackageId", PackageId);
                    pageBuilder.AddComponentParameter(12, "AccountId", AccountId);
                    pageBuilder.AddComponentParameter(13, "UserId", UserId);
                    pageBuilder.AddComponentParameter(14, "Name", Name);
                    pageBuilder.AddComponentParameter(15, "SelectedTab", Tabs.Delegation);
                    pageBuilder.CloseComponent();

                    // While loading, only a spinner is drawn and the return leaves this fragment.
                    // The form below is skipped, but the outer components still close normally.
                    if (IsLoading)
                    {
                        pageBuilder.OpenElement(16, "div");
                        pageBuilder.AddAttribute(17, "class", "mailbox-settings-content");
                        pageBuilder.AddAttribute(18, CssScope);
                        pageBuilder.OpenComponent<Spinner>(19);
                        pageBuilder.AddComponentParameter(20, "DisplayLabel", true);
                        pageBuilder.CloseComponent();
                        pageBuilder.CloseElement();
                        return;
                    }

                    // This is false only before PrepareData has assigned the fields. Once loaded,
                    // the form always renders, even with an empty array.
                    if (_mailboxes != null)
                    {
                        pageBuilder.OpenElement(21, "div");
                        pageBuilder.AddAttribute(22, "class", "delegation-settings");
                        pageBuilder.AddAttribute(23, CssScope);
                        pageBuilder.OpenComponent<EditForm>(24);
                        // The mailboxes array is the EditForm model, so OnValidSubmit depends on
                        // whatever validation the form applies to that object.
                        pageBuilder.AddComponentParameter(25, "Model", (object)_mailboxes);
                        // The callback is created with this page as its receiver, so finishing the
                        // submit re-renders the page and refreshes the loading flags on the
                        // buttons.
                        pageBuilder.AddComponentParameter(26, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                        pageBuilder.AddAttribute(27, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                        {
                            formBuilder.OpenElement(28, "div");
                            formBuilder.AddAttribute(29, "class", "delegation-content");
                            formBuilder.AddAttribute(30, CssScope);

                            // The five panels share one pattern: a localized header and an
                            // ExchangeOnlineAccountsList bound to one field. The Send As, Send On
                            // Behalf and Full Access panels offer every mailbox as extra accounts.
                            // The Calendar and Contacts panels differ as noted below.
                            formBuilder.OpenComponent<CollapsedPanel>(31);
                            formBuilder.AddComponentParameter(32, "ThinLayout", true);
                            formBuilder.AddAttribute(33, "Header", (RenderFragment)(headerBuilder =>
                                headerBuilder.AddContent(34, LocalizationHelper.Localize<Delegation>(this, "SendAsPermission"))));
                            formBuilder.AddAttribute(35, "Body", (RenderFragment)(bodyBuilder =>
                            {
                                bodyBuilder.OpenElement(36, "div");
                                bodyBuilder.AddAttribute(37, "class", "mailbox-settings-content");
                                bodyBuilder.AddAttribute(38, CssScope);
                                // The list receives the current array and reports edits through
                                // AccountsChanged. It does not write the field itself.
                                bodyBuilder.OpenComponent<ExchangeOnlineAccountsList>(39);
                                bodyBuilder.AddComponentParameter(40, "ExtraAccounts", _mailboxes);
                                bodyBuilder.AddComponentParameter(41, "OrgItemId", OrgItemId);
                                bodyBuilder.AddComponentParameter(42, "Accounts", _sendAsUsers);
                                // Replacing the field, rather than changing the old array, means
                                // the next render passes the new array back down as Accounts.
                                bodyBuilder.AddComponentParameter(43, "AccountsChanged", EventCallback.Factory.Create<ExchangeOnlineAccountUi[]>(this, value => _sendAsUsers = value));
                                bodyBuilder.CloseComponent();
                                bodyBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();

                            formBuilder.OpenComponent<CollapsedPanel>(45);
                            formBuilder.AddComponentParameter(46, "ThinLayout", true);
                            formBuilder.AddAttribute(47, "Header", (RenderFragment)(headerBuilder =>
                                headerBuilder.AddContent(48, LocalizationHelper.Localize<Delegation>(this, "SendOnBehalf"))));
                            formBuilder.AddAttribute(49, "Body", (RenderFragment)(bodyBuilder =>
                            {
                                bodyBuilder.OpenElement(50, "div");
                                bodyBuilder.AddAttribute(51, "class", "mailbox-settings-content");
                                bodyBuilder.AddAttribute(52, CssScope);
                                bodyBuilder.OpenComponent<ExchangeOnlineAccountsList>(53);
                                bodyBuilder.AddComponentParameter(54, "ExtraAccounts", _mailboxes);
                                bodyBuilder.AddComponentParameter(55, "OrgItemId", OrgItemId);
                                bodyBuilder.AddComponentParameter(56, "Accounts", _sendOnBehalfUsers);
                                bodyBuilder.AddComponentParameter(57, "AccountsChanged", EventCallback.Factory.Create<ExchangeOnlineAccountUi[]>(this, value => _sendOnBehalfUsers = value));
                                bodyBuilder.CloseComponent();
                                bodyBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();

                            formBuilder.OpenComponent<CollapsedPanel>(59);
                            formBuilder.AddComponentParameter(60, "ThinLayout", true);
                            formBuilder.AddAttribute(61, "Header", (RenderFragment)(headerBuilder =>
                                headerBuilder.AddContent(62, LocalizationHelper.Localize<Delegation>(this, "FullAccess"))));
                            formBuilder.AddAttribute(63, "Body", (RenderFragment)(bodyBuilder =>
                            {
                                bodyBuilder.OpenElement(64, "div");
                                bodyBuilder.AddAttribute(65, "class", "mailbox-settings-content");
                                bodyBuilder.AddAttribute(66, CssScope);
                                bodyBuilder.OpenComponent<ExchangeOnlineAccountsList>(67);
                                bodyBuilder.AddComponentParameter(68, "ExtraAccounts", _mailboxes);
                                bodyBuilder.AddComponentParameter(69, "OrgItemId", OrgItemId);
                                bodyBuilder.AddComponentParameter(70, "Accounts", _fullAccessUsers);
                                bodyBuilder.AddComponentParameter(71, "AccountsChanged", EventCallback.Factory.Create<ExchangeOnlineAccountUi[]>(this, value => _fullAccessUsers = value));
                                bodyBuilder.CloseComponent();
                                bodyBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();

                            formBuilder.OpenComponent<CollapsedPanel>(73);
                            formBuilder.AddComponentParameter(74, "ThinLayout", true);
                            formBuilder.AddAttribute(75, "Header", (RenderFragment)(headerBuilder =>
                                headerBuilder.AddContent(76, LocalizationHelper.Localize<Delegation>(this, "CalendarAccess"))));
                            formBuilder.AddAttribute(77, "Body", (RenderFragment)(bodyBuilder =>
                            {
                                bodyBuilder.OpenElement(78, "div");
                                bodyBuilder.AddAttribute(79, "class", "mailbox-settings-content");
                                bodyBuilder.AddAttribute(80, CssScope);
                                bodyBuilder.OpenComponent<ExchangeOnlineAccountsList>(81);
                                // Only the Calendar and Contacts panels turn this flag on.
                                bodyBuilder.AddComponentParameter(82, "IsPublicFolderPermissionVisible", true);
                                bodyBuilder.AddComponentParameter(83, "OrgItemId", OrgItemId);
                                // User mailboxes are left out of the extra accounts here. For
                                // example, if the mailboxes are one UserMailbox and one of another
                                // type, only the second is offered. The filtered array is rebuilt
                                // on every render, and a null _mailboxes gives a null parameter.
                                bodyBuilder.AddComponentParameter(84, "ExtraAccounts", _mailboxes?.Where(m => m.Type != ExchangeOnlineRecipientTypeUi.UserMailbox).ToArray());
                                bodyBuilder.AddComponentParameter(85, "Accounts", _calendarAccessUsers);
                                bodyBuilder.AddComponentParameter(86, "AccountsChanged", EventCallback.Factory.Create<ExchangeOnlineAccountUi[]>(this, value => _calendarAccessUsers = value));
                                bodyBuilder.CloseComponent();
                                bodyBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();

                            formBuilder.OpenComponent<CollapsedPanel>(88);
                            formBuilder.AddComponentParameter(89, "ThinLayout", true);
                            formBuilder.AddAttribute(90, "Header", (RenderFragment)(headerBuilder =>
                                headerBuilder.AddContent(91, LocalizationHelper.Localize<Delegation>(this, "ContactsAccess"))));
                            formBuilder.AddAttribute(92, "Body", (RenderFragment)(bodyBuilder =>
                            {
                                bodyBuilder.OpenElement(93, "div");
                                bodyBuilder.AddAttribute(94, "class", "mailbox-settings-content");
                                bodyBuilder.AddAttribute(95, CssScope);
                                bodyBuilder.OpenComponent<ExchangeOnlineAccountsList>(96);
                                bodyBuilder.AddComponentParameter(97, "IsPublicFolderPermissionVisible", true);
                                bodyBuilder.AddComponentParameter(98, "OrgItemId", OrgItemId);
                                // This is the same filter as the Calendar panel, applied to
                                // Contacts access.
                                bodyBuilder.AddComponentParameter(99, "ExtraAccounts", _mailboxes?.Where(m => m.Type != ExchangeOnlineRecipientTypeUi.UserMailbox).ToArray());
                                bodyBuilder.AddComponentParameter(100, "Accounts", _contactsAccessUsers);
                                bodyBuilder.AddComponentParameter(101, "AccountsChanged", EventCallback.Factory.Create<ExchangeOnlineAccountUi[]>(this, value => _contactsAccessUsers = value));
                                bodyBuilder.CloseComponent();
                                bodyBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();

                            // Closes the delegation-content div, so the buttons panel renders
                            // below the five panels but still inside the form.
                            formBuilder.CloseElement();

                            // Both Save and Save-and-Exit are shown. Which one spins depends on
                            // which button began the update.
                            formBuilder.OpenComponent<SubmitButtonsPanel>(103);
                            formBuilder.AddComponentParameter(104, "ShowSaveButton", true);
                            formBuilder.AddComponentParameter(105, "ShowSaveAndExitButton", true);
                            // When IsUpdating is false, both flags are false and ButtonsPanel is
                            // not read. That matters on the first render, before the reference
                            // capture below has assigned it.
                            formBuilder.AddComponentParameter(106, "IsSaveAndExitLoading", IsUpdating && ButtonsPanel.IsSaveAndExitSubmit);
                            formBuilder.AddComponentParameter(107, "IsSaveLoading", IsUpdating && !ButtonsPanel.IsSaveAndExitSubmit);
                            // Stores the rendered buttons panel in the inherited ButtonsPanel
                            // member, so later renders can read IsSaveAndExitSubmit from it.
                            formBuilder.AddComponentReferenceCapture(108, value => ButtonsPanel = (SubmitButtonsPanel)value);
                            formBuilder.CloseComponent();
                        }));
                        pageBuilder.CloseComponent();
                        pageBuilder.CloseElement();
                    }
                }));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

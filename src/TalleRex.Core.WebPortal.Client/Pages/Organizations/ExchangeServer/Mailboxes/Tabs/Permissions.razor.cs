/*
 * Blazor page that loads, shows and saves the permission lists of one Exchange mailbox.
 * InitializeAsync fetches a MailboxPermissionsUi for the current OrgItemId and MailboxId into
 * _model, and a hand-built render tree wraps five collapsible account lists in the shared
 * EditMailbox form. Each list reads one array of _model and writes the user's edits straight back
 * to that same property. When the form submits validly, SubmitData sends the whole edited _model
 * back through the controller as a background action. _model must therefore be loaded before the
 * panels render, which the IsLoading spinner branch covers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/mailboxes/permissions")]
public partial class Permissions : EditMailboxBase
{
    /// <summary>
    /// Holds the permissions being edited and is shared by the load, render and submit paths. It is
    /// null until InitializeAsync succeeds, and it stays null if the load fails.
    /// </summary>
    private MailboxPermissionsUi _model = default!;

    /// <summary>
    /// Account picker filter shared by the Full Access, Send As and Send On Behalf lists. It allows
    /// mailboxes, distribution lists and shared mailboxes.
    /// </summary>
    private readonly ExchangeAccountOptions _fullAccessOptions = new()
    {
        Mailboxes = true,
        DistributionLists = true,
        SharedMailboxs = true
    };

    /// <summary>
    /// Narrower filter for the Calendar and Contacts lists. It allows mailboxes and distribution
    /// lists but not shared mailboxes.
    /// </summary>
    private readonly ExchangeAccountOptions _calendarOptions = new()
    {
        Mailboxes = true,
        DistributionLists = true
    };

    /// <summary>
    /// Runs through the base page's initialization hook and replaces _model with the server's
    /// current permission set.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        // A failed fetch is shown as a toast instead of being thrown, so the page still renders,
        // but without a model.
        try
        {
            _model = await MailboxController.GetMailboxPermissions(OrgItemId, MailboxId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Wired to the form's OnValidSubmit, so it runs only after the EditMailbox form has validated
    /// _model.
    /// </summary>
    private async Task SubmitData()
    {
        try
        {
            // Wraps the update in a background action that receives localized start and success
            // texts. The fourth argument is passed as an empty string. The whole model is sent, so
            // all five lists are saved together and not per panel.
            await BackgroundActions.RunActionAsync(
                async () => await MailboxController.UpdateMailboxPermissions(
                    OrgItemId, MailboxId, _model),
                LocalizationHelper.Localize<Permissions>(this, "Init.Permissions"),
                LocalizationHelper.Localize<Permissions>(this, "Success.Permissions"),
                "");
        }
        catch (Exception ex)
        {
            // Errors are shown as a toast, so a failed save leaves the user's edits in _model and
            // they can be submitted again.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Builds the markup by hand instead of from Razor. Sequence numbers 0 to 69 are fixed literals
    /// in increasing order, and the renderer's diff matches frames by them. Any new frame needs its
    /// own unused constant, not a computed or reused value.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #pragma warning disable CS8634
        __builder.OpenComponent<EditMailbox<MailboxPermissionsUi>>(0);
        __builder.AddComponentParameter(1, nameof(EditMailbox<MailboxPermissionsUi>.OrgItemId), OrgItemId);
        __builder.AddComponentParameter(2, nameof(EditMailbox<MailboxPermissionsUi>.PackageId), PackageId);
        __builder.AddComponentParameter(3, nameof(EditMailbox<MailboxPermissionsUi>.MailboxId), MailboxId);
        // Marks Permissions as the active tab in the shared mailbox tab strip.
        __builder.AddComponentParameter(4, nameof(EditMailbox<MailboxPermissionsUi>.CurrentTab), EditTabs.Permissions);
        __builder.AddComponentParameter(5, nameof(EditMailbox<MailboxPermissionsUi>.Model), _model);
        // Creating the callback with this as receiver makes the page re-render after SubmitData
        // finishes.
        __builder.AddComponentParameter(6, nameof(EditMailbox<MailboxPermissionsUi>.OnValidSubmit),
            EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(
                this, SubmitData));
        // The fragment below is re-run on every render of the page, so it always reflects the
        // current IsLoading state and the current _model arrays.
        __builder.AddAttribute(7, nameof(EditMailbox<MailboxPermissionsUi>.ChildContent),
            (RenderFragment)(__b2 =>
            {
                // While the base page reports loading, only a spinner is emitted. The early return
                // keeps the panels from reading _model before it has been fetched.
                if (IsLoading)
                {
                    __b2.OpenComponent<Spinner>(8);
                    __b2.CloseComponent();
                    return;
                }

                // First panel, for Full Access. Each of the five panels repeats the same pattern:
                // a thin CollapsedPanel with a centered body, a localized header and one
                // ExchangeAccountList bound to one model array.
                __b2.OpenComponent<CollapsedPanel>(9);
                __b2.AddComponentParameter(10, nameof(CollapsedPanel.ThinLayout), true);
                __b2.AddComponentParameter(11, nameof(CollapsedPanel.BodyClass),
                    "w-card-body ml-auto mr-auto");
                __b2.AddAttribute(12, nameof(CollapsedPanel.Header),
                    (RenderFragment)(__b3 =>
                        __b3.AddContent(13,
                            LocalizationHelper.Localize<Permissions>(this,
                                "Header.FullAccess"))));
                __b2.AddAttribute(14, nameof(CollapsedPanel.Body),
                    (RenderFragment)(__b3 =>
                    {
                        __b3.OpenComponent<ExchangeAccountList>(15);
                        __b3.AddComponentParameter(16, nameof(ExchangeAccountList.OrgItemId),
                            OrgItemId);
                        __b3.AddComponentParameter(17, nameof(ExchangeAccountList.Options),
                            _fullAccessOptions);
                        // Two-way binding by hand: the list gets the current array here, and
                        // AccountsChanged below stores its replacement.
                        __b3.AddComponentParameter(18, nameof(ExchangeAccountList.Accounts),
                            _model.FullAccessAccounts);
                        // The list hands back a new array. Assigning it to the model and
                        // re-rendering through the this receiver passes the new value back down as
                        // Accounts.
                        __b3.AddComponentParameter(19, nameof(ExchangeAccountList.AccountsChanged),
                            EventCallback.Factory.Create(this,
                                (ExchangeAccountUi[] value) =>
                                    _model.FullAccessAccounts = value));
                        __b3.CloseComponent();
                    }));
                __b2.CloseComponent();

                // Whitespace between panels only, matching the spacing Razor markup would produce.
                __b2.AddMarkupContent(20, "\r\n        ");
                // Second panel, Send As, using the same full-access filter.
                __b2.OpenComponent<CollapsedPanel>(21);
                __b2.AddComponentParameter(22, nameof(CollapsedPanel.ThinLayout), true);
                __b2.AddComponentParameter(23, nameof(CollapsedPanel.BodyClass),
                    "w-card-body ml-auto mr-auto");
                __b2.AddAttribute(24, nameof(CollapsedPanel.Header),
                    (RenderFragment)(__b3 =>
                        __b3.AddContent(25,
                            LocalizationHelper.Localize<Permissions>(this,
                                "Header.SendAs"))));
                __b2.AddAttribute(26, nameof(CollapsedPanel.Body),
                    (RenderFragment)(__b3 =>
                    {
                        __b3.OpenComponent<ExchangeAccountList>(27);
                        __b3.AddComponentParameter(28, nameof(ExchangeAccountList.OrgItemId),
                            OrgItemId);
                        // The Send As list deliberately reuses the full-access filter, so it can
                        // pick shared mailboxes too.
                        __b3.AddComponentParameter(29, nameof(ExchangeAccountList.Options),
                            _fullAccessOptions);
                        __b3.AddComponentParameter(30, nameof(ExchangeAccountList.Accounts),
                            _model.SendAsAccounts);
                        __b3.AddComponentParameter(31, nameof(ExchangeAccountList.AccountsChanged),
                            EventCallback.Factory.Create(this,
                                (ExchangeAccountUi[] value) =>
                                    _model.SendAsAccounts = value));
                        __b3.CloseComponent();
                    }));
                __b2.CloseComponent();

                __b2.AddMarkupContent(32, "\r\n        ");
                // Third panel, Send On Behalf, bound to OnBehalfOfAccounts.
                __b2.OpenComponent<CollapsedPanel>(33);
                __b2.AddComponentParameter(34, nameof(CollapsedPanel.ThinLayout), true);
                __b2.AddComponentParameter(35, nameof(CollapsedPanel.BodyClass),
                    "w-card-body ml-auto mr-auto");
                __b2.AddAttribute(36, nameof(CollapsedPanel.Header),
                    (RenderFragment)(__b3 =>
                        __b3.AddContent(37,
                            LocalizationHelper.Localize<Permissions>(this,
                                "Header.SendOnBehalf"))));
                __b2.AddAttribute(38, nameof(CollapsedPanel.Body),
                    (RenderFragment)(__b3 =>
                    {
                        __b3.OpenComponent<ExchangeAccountList>(39);
                        __b3.AddComponentParameter(40, nameof(ExchangeAccountList.OrgItemId),
                            OrgItemId);
                        __b3.AddComponentParameter(41, nameof(ExchangeAccountList.Options),
                            _fullAccessOptions);
                        __b3.AddComponentParameter(42, nameof(ExchangeAccountList.Accounts),
                            _model.OnBehalfOfAccounts);
                        __b3.AddComponentParameter(43, nameof(ExchangeAccountList.AccountsChanged),
                            EventCallback.Factory.Create(this,
                                (ExchangeAccountUi[] value) =>
                                    _model.OnBehalfOfAccounts = value));
                        __b3.CloseComponent();
                    }));
                __b2.CloseComponent();

                __b2.AddMarkupContent(44, "\r\n        ");
                // Fourth panel, Calendar access. It uses the narrower filter and shows the extra
                // permission control.
                __b2.OpenComponent<CollapsedPanel>(45);
                __b2.AddComponentParameter(46, nameof(CollapsedPanel.ThinLayout), true);
                __b2.AddComponentParameter(47, nameof(CollapsedPanel.BodyClass),
                    "w-card-body ml-auto mr-auto");
                __b2.AddAttribute(48, nameof(CollapsedPanel.Header),
                    (RenderFragment)(__b3 =>
                        __b3.AddContent(49,
                            LocalizationHelper.Localize<Permissions>(this,
                                "Header.CalendarAccess"))));
                __b2.AddAttribute(50, nameof(CollapsedPanel.Body),
                    (RenderFragment)(__b3 =>
                    {
                        __b3.OpenComponent<ExchangeAccountList>(51);
                        __b3.AddComponentParameter(52, nameof(ExchangeAccountList.OrgItemId),
                            OrgItemId);
                        __b3.AddComponentParameter(53, nameof(ExchangeAccountList.Options),
                            _calendarOptions);
                        // Shown only for the calendar and contacts lists. The three send and
                        // access lists leave it at the component's default.
                        __b3.AddComponentParameter(54,
                            nameof(ExchangeAccountList.PublicFolderPermissionVisible), true);
                        __b3.AddComponentParameter(55, nameof(ExchangeAccountList.Accounts),
                            _model.CalendarAccounts);
                        __b3.AddComponentParameter(56, nameof(ExchangeAccountList.AccountsChanged),
                            EventCallback.Factory.Create(this,
                                (ExchangeAccountUi[] value) =>
                                    _model.CalendarAccounts = value));
                        __b3.CloseComponent();
                    }));
                __b2.CloseComponent();

                __b2.AddMarkupContent(57, "\r\n        ");
                // Fifth and last panel, Contacts access. It mirrors the calendar panel but binds
                // ContactAccounts.
                __b2.OpenComponent<CollapsedPanel>(58);
                __b2.AddComponentParameter(59, nameof(CollapsedPanel.ThinLayout), true);
                __b2.AddComponentParameter(60, nameof(CollapsedPanel.BodyClass),
                    "w-card-body ml-auto mr-auto");
                __b2.AddAttribute(61, nameof(CollapsedPanel.Header),
                    (RenderFragment)(__b3 =>
                        __b3.AddContent(62,
                            LocalizationHelper.Localize<Permissions>(this,
                                "Header.ContactsAccess"))));
                __b2.AddAttribute(63, nameof(CollapsedPanel.Body),
                    (RenderFragment)(__b3 =>
                    {
                        __b3.OpenComponent<ExchangeAccountList>(64);
                        __b3.AddComponentParameter(65, nameof(ExchangeAccountList.OrgItemId),
                            OrgItemId);
                        __b3.AddComponentParameter(66, nameof(ExchangeAccountList.Options),
                            _calendarOptions);
                        __b3.AddComponentParameter(67,
                            nameof(ExchangeAccountList.PublicFolderPermissionVisible), true);
                        __b3.AddComponentParameter(68, nameof(ExchangeAccountList.Accounts),
                            _model.ContactAccounts);
                        __b3.AddComponentParameter(69, nameof(ExchangeAccountList.AccountsChanged),
                            EventCallback.Factory.Create(this,
                                (ExchangeAccountUi[] value) =>
                                    _model.ContactAccounts = value));
                        __b3.CloseComponent();
                    }));
                // Closes the last panel. Five panels in all are emitted when loading has finished.
                __b2.CloseComponent();
            }));
        // Closes the EditMailbox host opened at sequence 0, so the whole page is a single root
        // component.
        __builder.CloseComponent();
        #pragma warning restore CS8634
    }
}
